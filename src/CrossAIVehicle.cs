/*
 * Special-vehicle behavior for cars and trains that cross the road sideways, attached through
 * AIVehicle.setCrossVehicle. init turns a car's forward speed into x speed, or starts a train's
 * sound, and zeroes Z speed. accelerate and clampSpeed then work on x. update removes the vehicle
 * once it falls below y -5 and reports an evaded train or crossing car to the mission system.
 */
using UnityEngine;

public class CrossAIVehicle : SpecialAIVehicle {
	
	public CrossAIVehicle(AIVehicle veh, int _dir, float acc, eSpecAIVehicles type) : base(veh, _dir, acc, type) {
	}

	protected override void init(AIVehicle veh, int _dir, float acc, eSpecAIVehicles type) {
		 vehicle = veh;
		 if (!IsTrain) {
       	    vehicle.speed.x = vehicle.speed.z;
		 } else if (User.Instance.SoundEnabled) {
		    vehicle.AudioSource.volume = 1.0f;
		    vehicle.AudioSource.Play();
		 }
		 vehicle.speed.z = 0.0f;
		 trans = vehicle.transform;

		 dir = _dir;
		 accModifier = acc;
		 this.type = type;
	}
	
	public override void accelerate() {
	   vehicle.speed += new Vector3(vehicle.ActualAcceleration * Time.fixedDeltaTime, 0.0f, 0.0f);
	}
	
	public override void clampSpeed() {
	   vehicle.speed.x = Mathf.Clamp(vehicle.speed.x, 0.0f, vehicle.vehicleParams.TopSpeed);
	}
	
	public override void update() {
	  if (trans.position.y < -5.0f) {
		  if (Gamelogic.GM() != null) {
			 if (IsTrain) {
				 Gamelogic.GM().sendMissionParam(eMissionParamType.TrainEvaded, 1);
				 SoundManager.Instance.Stop2D(SoundManager.eSoundClip2D.fx_TrainCross);
			 } else 
		       Gamelogic.GM().sendMissionParam(eMissionParamType.CrossVehicleEvaded, 1);
		  }
		 vehicle.destroyCar();
		  return;
	  }
	  if (vehicle.CanMove)
	    vehicle.accelerate();
	}
}
