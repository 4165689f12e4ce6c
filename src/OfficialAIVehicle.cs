/*
 * Special-vehicle behavior for official cars, attached through AIVehicle.setOfficialVehicle: they
 * drive forward along Z, capped at the player's speed plus 10, and keep the x where init found
 * them.
 */
using UnityEngine;

public class OfficialAIVehicle : SpecialAIVehicle {
	private float startPosX;
	
	public OfficialAIVehicle(AIVehicle veh, int _dir, float acc, eSpecAIVehicles type) : base(veh, _dir, acc, type) {
		 
	}
	
	protected override void init(AIVehicle veh, int _dir, float acc, eSpecAIVehicles type) {
		vehicle = veh;
		trans = vehicle.transform;
		dir = _dir;
		accModifier = acc;
		this.type = type;
		
		startPosX = trans.position.x;
	}
	
	public override void accelerate() {
	  // Forward acceleration is scaled by accModifier, so 1.5 gives half again the car's own rate.
	  vehicle.speed += new Vector3(0.0f, 0.0f, vehicle.ActualAcceleration * Time.fixedDeltaTime * accModifier);
	}
	
	public override void clampSpeed() {
		float maxSpeed = Gamelogic.GM().playerVehicle.speed.z + 10.0f;
		vehicle.speed.z = Mathf.Clamp(vehicle.speed.z, 0.0f, maxSpeed);
	}
	
	public override void update() {
		float playerZ = Gamelogic.GM().LastPlayerZ;
		// Removed once it falls below y -5, or once it is more than 100 ahead of the player; the
		// distance test applies only while LastPlayerZ is positive.
		if (trans.position.y < -5.0f || (playerZ > 0.0f && playerZ + 100 < trans.position.z)) {
	      vehicle.destroyCar();
	      return;
	    }
		
		// Snaps back to startPosX after drifting more than 0.2 sideways.
		if (Mathf.Abs(trans.position.x - startPosX) > 0.2f) {
             vehicle.transform.position = new Vector3(startPosX, trans.position.y, trans.position.z);
	    }
		
		
	    if (vehicle.CanMove)
	       vehicle.accelerate();
	}
	
	/// <summary>
	/// Stops every playing AudioSource on the vehicle, such as the siren.
	/// </summary>
	public override void stopAudioSources() {
	   AudioSource[] sources = vehicle.GetComponents<AudioSource>();
	   if (sources != null) {
	      for (int i = 0; i < sources.Length; i++) {
		      if (sources[i].isPlaying) sources[i].Stop();
          }
       }
    }
}
