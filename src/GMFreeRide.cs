/*
 * Runs a free-drive mode with no scoring: init turns on invulnerableMode, and the empty overrides
 * switch off parts, basic mode params, official cars, coin HUD and mission updates, leaving only
 * the speed HUD. Hitting traffic or a train halts that AI vehicle and pauses the player's physics.
 * Hitting a road object halts the player, and after 0.25 s continueGame re-enables it and calls
 * revive, which clears traffic and road objects before _continue brakes and blinks the car.
 */
using UnityEngine;
using System.Collections;

public class GMFreeRide : GameMode
{
	public GMFreeRide () : base()
	{}
	
	public override void init()
	{
		base.init();
		invulnerableMode = true;
	}
	
	protected override void generateParts()
	{}
	
	protected override void updateBasicGameModeParams(float playerZ)
	{}
	
	protected override void updateOfficialCars()
	{}
	
	protected override void updateCollectedCoinsGUI()
	{}
	
	public override void sendMissionParam(eMissionParamType mParam, float param, bool canSendAfterDeath = false)
	{}
	
	public override void updateGUI()
	{
		if(GUI2D.Instance.Hud() != null)
		{
			GUI2D.Instance.Hud().updateSpeed(Util.convertSpeedToHUD(playerVehicle.speed.z));
		}
	}
	
	public override void handleCrash(PlayerVehicle v,Collision collision)
	{
		if(!isIngame())
		{
			return;
		}
		
		Constants.eLayers layer = (Constants.eLayers)collision.gameObject.layer;
		
		switch(layer)
		{
		case Constants.eLayers.TrafficVehicles:
		case Constants.eLayers.Train:
			AIVehicle avCar = collision.gameObject.GetComponent<AIVehicle>();
			if(!avCar.IsCrashed)
			{
				avCar.CanMove = false;
				avCar.haltVehicle();
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Game_Car_Crash_1 ,1);
			}
			// Player physics pause and the AI car's crash call happen even when that car was
			// already crashed; only the halt and the crash sound are skipped.
			v.pausePhysics();
			avCar.crash(0.2f);
			break;
			
		case Constants.eLayers.RoadObject:
			SoundManager.Instance.PlayRandom2D(SoundManager.eSoundClip2D.fx_Game_Car_Crash_2,4,1);
			revivePos = v.transform.position;
			revivePos.y = gamelogic.playerStartPos.y;
			v.CanMove = false;
			v.haltVehicle();
			v.pausePhysics();
			
			gamelogic.StartCoroutine(continueGame());
			break;
		}
	}
	
	IEnumerator continueGame()
	{
		yield return new WaitForSeconds(0.25f);
		playerVehicle.CanMove = true;
		revive();
	}
	
	public override void revive()
	{
		reviveDistance = distTaken + 50;
		trafficManager.clearTraffic();
		RoadGenerator.Instance.clearRoadObjects();
		gamelogic.StartCoroutine(_continue());
	}
		
	protected IEnumerator _continue()
	{
	    playerVehicle.emergencyBrake();
		// Each yield return 1 waits one frame.
		yield return 1;	
		yield return 1;	
		yield return 1;
		playerVehicle.startBlinkingCar();
		yield return 1;		
		yield return 1;
		yield return 1;
	}
}
