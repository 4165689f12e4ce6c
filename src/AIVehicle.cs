/*
 * Drives each computer-controlled traffic car. awake sets randomized speed and braking parameters,
 * and start sets up lane-change state and sounds. Each _update then either runs baseUpdate or
 * hands control to an attached SpecialAIVehicle (cross or official car). baseUpdate despawns cars
 * far from the player, calls checkObstacles to set needBraking, and steers toward targetLane after
 * a checkpoint triggers changeLane. Collisions mark cars busted or crashed, halt them and call the
 * official car, while destroyCar deregisters the TrafficID and frees the shared TrafficGenerator
 * radio slot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AIVehicle : Vehicle { 

	/// <summary>
	/// Z distance between successive lane-change checkpoints once a checkpoint is passed without
	/// being blocked.
	/// </summary>
	private const float eNextChangeLaneOffset = 100.0f;
	/// <summary>
	/// Seconds the car waits, counted in fixed steps, before it starts steering into the new lane.
	/// </summary>
	private const float eChangeLaneTime        = 1.0f;
	/// <summary>
	/// Extra Z distance added to the checkpoint when a non-traffic area blocks a lane change, so
	/// the check repeats soon after.
	/// </summary>
	private const float eCheckChangeLaneDistAgain = 30.0f;

	public enum eAIVehicle {
	  Sedan_A = 0, 
	  Sedan_B, 
	  Sedan_C,
	
	  PickUp_A, 
	  PickUp_B, 
	  PickUp_C,
	
	  Van_A, 
	  Van_B, 
	  Van_C, 
	
	  Jeep_A, 
	  Jeep_B,
	  Jeep_C,

	  Truck_A,
	  
	  Van_Truck_A,
	  Van_Truck_B, 
	  Van_Truck_C,
	  
	  DumpTruck,
	  
	  Truck_B,
	  Truck_C,
	  Truck_A_Trailer, 
	  Truck_B_Trailer, 
	  Truck_C_Trailer, 
	  Truck_A_Tank, 
	  Truck_B_Tank, 
	  Truck_C_Tank,
	  /// <summary>
	  /// Max is a count sentinel, not a model.
	  /// </summary>
	  Max
	};
	
	public enum eAIVehicleType {
		Slow = 0,
		Average,
		Fast,
		SlowTrain,
		FastTrain,
		CrossCar,
		OfficialCar
	};

	
	public enum eAIVehicleHornType {
	    Car,
		Truck
    };
	
  public eAIVehicle ID;
  /// <summary>
  /// Cast to int, it indexes VehicleParams.aiVehicleParamss in awake, so the enum order must match
  /// that table.
  /// </summary>
  public eAIVehicleType speedType = eAIVehicleType.Average;
  public eAIVehicleHornType hornType;
  
  /// <summary>
  /// Null for ordinary traffic; when set, move, accelerate, _update and checkObstacles follow its
  /// rules instead.
  /// </summary>
  protected SpecialAIVehicle specialVehicle = null;
  
  
  private bool nearMissed    = false;
  private bool isCrashed     = false;
  private bool isBusted      = false;
  private bool isBustedByVehicle = false;
  
  public bool NearMissed {
	  get {return nearMissed;}
	  set {nearMissed = value;}
  }
  
  public bool IsCrashed {
	  get {return isCrashed;}
	  set {isCrashed = value;}
  }
  
  public bool IsBusted {
	  get {return isBusted;}
	  set {isBusted = value;}
  }
  
  public bool IsBustedByVehicle {
	  get {return isBustedByVehicle;}
	  set {isBustedByVehicle = value;}
  }
  
  public GameObject[] turnSignalLights;
  
  /// <summary>
  /// -1 until assigned; checkObstacles uses it to skip this car in the traffic list, and destroyCar
  /// passes it to remTrafficVehicle.
  /// </summary>
  private int _trafficID  = -1;
  
  public int TrafficID {
	  get {return _trafficID;}
	  set {_trafficID = value;}
  }
  
  public bool hasSpecialVehicle() {
	  return specialVehicle != null;
  }
  
  public bool isOffialVehicle() {
	  return specialVehicle != null && specialVehicle.IsOfficalCar;
  }
  
  /// <summary>
  /// Lanes are 1-based, since TrafficGenerator.startPosX is read at targetLane-1; a value different
  /// from laneIdx means a change is under way.
  /// </summary>
  private int targetLane = -1;
  
  /// <summary>
  /// Forward look-ahead for braking, replaced in awake by a random value from
  /// VehicleParams.AIBrakingDistance.
  /// </summary>
  private float baseCheckDist = 10.0f;
  /// <summary>
  /// Relative offset until start adds the spawn Z, after which it is an absolute Z checkpoint.
  /// </summary>
  private float _nextChangeLaneDist = 20.0f;
  private bool canChangeLane = true;
  /// <summary>
  /// Countdown in seconds, restored to eChangeLaneTime after each completed change.
  /// </summary>
  private float changeLaneTime = eChangeLaneTime;
  
  //UNITY FUNC
  protected override void awake() {
	  base.awake();
	  vehicleParams = new VehicleParams(VehicleParams.aiVehicleParamss[(int)speedType]);
	  vehicleCommonParams = new VehicleCommonParams(VehicleCommonParams.vhcCmmParams);
	  
	  // The float overload of Random.Range includes both limits, so TopSpeed can equal either
	  // SpeedLimits entry.
	  vehicleParams.TopSpeed = UnityEngine.Random.Range(vehicleParams.SpeedLimits[0],vehicleParams.SpeedLimits[1]);
	  // Acceleration works as seconds to reach TopSpeed: TopSpeed 30 with Acceleration 5 gives 6,
	  // which accelerate adds per second in fixed-step slices.
	  actualAcceleration = vehicleParams.TopSpeed / vehicleParams.Acceleration;
	  
	  vehicleParams.VehicleSize = new Vector3(_collider.size.x, _collider.size.y, _collider.size.z);
	  
	  _playerVeh = Gamelogic.Instance.gameMode.playerVehicle;
	  
	  baseCheckDist = UnityEngine.Random.Range(VehicleParams.AIBrakingDistance[0], VehicleParams.AIBrakingDistance[1]);
	  
	  vehicleCommonParams.MinSpeedLimit = 0;
	  
	  speed.z = VehicleParams.AIStartSpeed;
  }
  
  protected override void start() {
	  base.start();
	  // Only trafficDir 1 cars change lanes; the checkpoint test in baseUpdate also requires it.
	  canChangeLane = trafficDir == 1;
	  targetLane = laneIdx;
	  _nextChangeLaneDist += transform.position.z;
	  _canMove = true;
	  setBrakeLights(false, false);
	  setIndexLights(0, false);
	  setIndexLights(1, false);
	  
	  if (User.Instance.SoundEnabled) {
	     initVehicleSounds();
	  }
  }
  
  /// <summary>
  /// -1 none, 0 horn clip loaded but silent, 1 radio playing and holding the shared slot, 2 horn
  /// pending, 3 horn already played.
  /// </summary>
  private int audioTypePlaying = -1;
  
  private void initVehicleSounds() {
	  if (!hasSpecialVehicle()) {
	     if (canPlayRadio()) {
		     // The int overload of Random.Range excludes its upper bound, so radio clips 1 to 7
		     // are picked, car horns 1 to 5 and truck horns 1 to 2.
		     audioSource.clip = SoundManager.Instance.GetSound("fx_CarRadio_" + UnityEngine.Random.Range(1, 8));
	         audioSource.volume = 1.0f;
		     audioSource.Play();
		     TrafficGenerator.isRadioPlay = true;
		     TrafficGenerator.radioPlayChance = TrafficGenerator.eDefaultRadioPlayChance;
		     audioTypePlaying = 1;
	     } else {
		     if (hornType == eAIVehicleHornType.Car) {
			     audioSource.clip = SoundManager.Instance.GetSound("fx_CarHorn_" + UnityEngine.Random.Range(1, 6));
		     } else {
			     audioSource.clip = SoundManager.Instance.GetSound("fx_TruckHorn_" + UnityEngine.Random.Range(1, 3));
		     }
	         audioSource.volume = 1.0f;
		     // Rolls 0 to 99, so 21 of 100 cars mark a horn that baseUpdate may play once near the
		     // player.
		     audioTypePlaying = UnityEngine.Random.Range(0, 100) <= 20 ? 2 : 0;
	     }
	  } else if (isOffialVehicle()) {
		  audioSource.clip = SoundManager.Instance.GetSound3D(SoundManager.eSoundClip3D.fx_Siren_1.ToString());
	      audioSource.volume = 1.0f;
		  audioSource.Play();
	  }
  }
  
  public bool canPlayRadio() {
	  // Only one radio plays at a time across all cars, and only on trafficDir 1 cars.
	  bool baseCondition = trafficDir == 1 && !TrafficGenerator.isRadioPlay;
	  bool chanceCondition = UnityEngine.Random.Range(0, 100) <= TrafficGenerator.radioPlayChance;
	  // Each eligible car that misses the roll raises the shared chance by 5, e.g. from 20 to 25,
	  // until one plays and initVehicleSounds resets it.
	  if (baseCondition && !chanceCondition) {
		  TrafficGenerator.radioPlayChance += 5; 
	  }
	  return baseCondition && chanceCondition; 
  }
  
  /// <summary>
  /// Left empty, so AI cars skip the engine-start step.
  /// </summary>
  public override void startEngine() {
  }

  protected override void setWheelRotation(bool enabled) {
  }
  
  private PlayerVehicle _playerVeh;
  
  private bool canUseHorn(float myZ, float playerZ) {
    if (!User.Instance.SoundEnabled) return false;
    // The horn sounds only when marked pending and within 20 units of the player along Z.
    return audioTypePlaying == 2 && Mathf.Abs(myZ - playerZ) < 20.0f;
  }
  
  private bool needBraking = false;
  private int lastLaneTarget = -1;
  
  private void baseUpdate() {
	  var myZ = transform.position.z;
	  if (_playerVeh) {
		var playerZ = _playerVeh.transform.position.z;
  	    // Despawns once the player is more than 30 units ahead of the car, or the car is more than
  	    // GENERATE_DISTANCE ahead of the player.
  	    if (playerZ > myZ + 30.0f || playerZ + RoadGenerator.Instance.GENERATE_DISTANCE < myZ) {
    		 destroyCar();
    		 return;
    	}
    	if (canUseHorn(myZ, playerZ)) {
		 // Setting 3 with looping off makes the horn a single play.
		 audioTypePlaying = 3;
    		 audioSource.loop = false;
    		 audioSource.Play();
    	}
	  }
	  if (_canMove) {
		//check collisions
		checkObstacles();
	  
	    //check change lane point
        if (trafficDir == 1 && _nextChangeLaneDist <= myZ) {
          // On passing the checkpoint, setChangeLane may block the change and push the checkpoint
          // 30 further. Otherwise the next checkpoint moves 100 ahead, and the ChangeLaneChance
          // roll may call changeLane unless a change is already pending.
          setChangeLane();
           if (canChangeLane) {
             _nextChangeLaneDist += eNextChangeLaneOffset;
             if (laneIdx == targetLane && UnityEngine.Random.Range(0,100) <= VehicleParams.ChangeLaneChance) {
                changeLane();
             }
          }
        }
    
        //check change lane time
        bool isBraking = false;
        // While a change is pending, neither accelerate nor braking runs, so forward speed is
        // held.
        if (laneIdx != targetLane) {
          var targetX = TrafficGenerator.startPosX[targetLane-1];

          // Arrival occurs once x passes the target lane's start x, with a 0.1 margin. The lane is
          // then taken over, sideways speed stops and the timer resets.
          if (laneIdx < targetLane && (targetX <= transform.position.x - 0.1f) || laneIdx > targetLane && (targetX >= transform.position.x - 0.1f)) {
            laneIdx = targetLane;
            speed.x = 0.0f;
            changeLaneTime = eChangeLaneTime;
          } else if (laneIdx < targetLane) {
             // Starts the right indicator only on the step the target changes; the coroutine ends
             // itself when laneIdx reaches targetLane.
             if (lastLaneTarget != targetLane) StartCoroutine("updateIndexLights", 1);
             // Steering begins after eChangeLaneTime has elapsed, e.g. 1 second at 0.02 s per
             // fixed step is 50 steps.
             changeLaneTime -= Time.fixedDeltaTime;
             if (changeLaneTime <= 0.0f) {
                turnRight(1.0f);
             }
          } else {
            if (lastLaneTarget != targetLane) StartCoroutine("updateIndexLights", 0);
            changeLaneTime -= Time.fixedDeltaTime;
            if (changeLaneTime <= 0.0f) {
              turnLeft(1.0f);
            }
          }
       } else if (!needBraking) {
        accelerate();
      } else {
         braking();
         isBraking = true;
      } 
	  
	  if (!isBraking) setBrakeLights(false, false);
	  
	  // Remembered so the indicator coroutine starts only once per new target.
	  lastLaneTarget = targetLane;
	  }
  }
  
  /// <summary>
  /// Halted cars (_canMove false) stay put; special vehicles move along their own direction instead
  /// of the base movement.
  /// </summary>
  protected override void move() {
	if (_canMove) {
		if (specialVehicle == null)
		  base.move();
		else 
		  moveHorizontalDir();
	}
  }
  
  private void moveHorizontalDir() {
	specialVehicle.clampSpeed();
	// speed is scaled by specialVehicle.Dir, so its sign sets the direction of travel.
	rb.MovePosition(transform.position + speed * Time.fixedDeltaTime * specialVehicle.Dir);
  }
    
  public override void accelerate() {
	  // Ordinary cars gain Z speed only; special vehicles apply their own axis and scaling.
	  if ( specialVehicle == null)
	 speed+= new Vector3(0.0f, 0.0f, actualAcceleration * Time.fixedDeltaTime);
	 else specialVehicle.accelerate();
  }
  
  protected override void _update(bool _ingame) {
	base._update(_ingame);
	if (!_ingame) return;
	
	// Crashed cars are removed once thrown more than 9 units sideways from x 0, or more than 15
	// units up or down.
	if (isCrashed) {
		if ((Mathf.Abs(transform.position.x) - 9.0f > 0.0f || Mathf.Abs(transform.position.y) > 15.0f)) {
			destroyCar();
		    return;
		}
	} 
	
	
	if (specialVehicle == null)  {
		baseUpdate();
	}
	else  { 
		specialVehicle.update();
	}
  }
  
  /// <summary>
  /// Blinks indicator idx (0 left, 1 right) every 0.2 s until the lane change completes, then
  /// switches it off. idx -1 blinks both lights and keeps looping until the coroutine is stopped by
  /// name or by destroyCar.
  /// </summary>
  IEnumerator updateIndexLights(int idx) {
    bool vis = true;
    
    while (laneIdx != targetLane || idx == -1) {    
      if (idx == -1) {  
        setIndexLights(0, vis);
        setIndexLights(1, vis);
      } else {
        setIndexLights(idx, vis);
      }
	  yield return new WaitForSeconds(0.2f);
      vis = !vis;
    }
	
    if (idx == -1) {
      setIndexLights(0, false);
      setIndexLights(1, false);
    } else {
        setIndexLights(idx, false);
    }
	
    
    yield return 0;
  }
  
  protected void setIndexLights(int idx, bool vis) {
    // Skips missing or out-of-range lights, so cars without indicators still work.
    if (idx < turnSignalLights.Length && turnSignalLights[idx] != null) 
      turnSignalLights[idx].SetActive(vis);
  }

  public void setCrossVehicle(int dir, float acc, bool isTrain = false) {
	  // Replaces normal driving with sideways crossing; trains get the Train type.
	  specialVehicle = new CrossAIVehicle(this, dir, acc, isTrain ? eSpecAIVehicles.Train : eSpecAIVehicles.CrossCars);
  }
  
  public void setOfficialVehicle(int dir, float acc) {
	 specialVehicle = new OfficialAIVehicle(this, dir, acc, eSpecAIVehicles.OfficialCars); 
  }
  
  public void destroyCar() {
	  // Guarded so cleanup still runs when the game mode or traffic manager is gone.
	  if (Gamelogic.Instance != null && Gamelogic.Instance.gameMode != null && Gamelogic.Instance.gameMode.trafficManager != null) {
         Gamelogic.Instance.gameMode.trafficManager.remTrafficVehicle(TrafficID);
	  }
	  StopAllCoroutines();
	  stopAudioSource();
	  
	  // Frees the shared radio slot so another car may play.
	  if (audioTypePlaying == 1) 
			TrafficGenerator.isRadioPlay = false;
	  Destroy(gameObject);  
  }
  
  public override void stopAudioSource() {
	  base.stopAudioSource();
      if (isOffialVehicle()) {
	     // Official cars also stop every AudioSource on the object, including the siren.
	     specialVehicle.stopAudioSources();
      }
  }
  
  /// <summary>
  /// Frees all rigidbody constraints and applies an impulse explosion centred 1.5 to 3 units toward
  /// the trafficDir side and 5 units behind, with an upward modifier from 0.2 to 1.2.
  /// </summary>
  public void crash(float colliderOffDelay = 0.2f) {
	  
	isCrashed = true;
	setSoftShadowEnable(false);
	rb.constraints = RigidbodyConstraints.None;
	rb.AddExplosionForce(15000.0f, rb.position + new Vector3(UnityEngine.Random.Range(1.5f,3.0f) * trafficDir, 0.0f, -5.0f), 100.0f, UnityEngine.Random.Range(0.2f, 1.2f), ForceMode.Impulse);
	StartCoroutine(colliderOff(colliderOffDelay));
  }
  
  IEnumerator colliderOff(float colliderOffDelay) {
	  _collider.enabled = false;
	  yield return new WaitForSeconds(colliderOffDelay);
	  _collider.enabled = true;
  }
  
  void OnCollisionEnter(Collision collision) {
    switch ((Constants.eLayers)collision.gameObject.layer) {
	  case Constants.eLayers.TrafficVehicles: 
	  
		bool crashSelf = false;
		bool crashRemote = false;
		bool isCommonCrash = false;
		  
		var remoteVehicle = collision.gameObject.GetComponent<AIVehicle>();
        switch ((Constants.eLayers)gameObject.layer) {
	      case Constants.eLayers.TrafficVehicles: 	        
		    // If either car is special, this car crashes unless it is official (an official car
		    // pauses its physics instead), and the other car crashes unless it is official. Two
		    // ordinary cars are both halted and busted, without crash physics.
		    if (specialVehicle != null || (remoteVehicle != null && remoteVehicle.specialVehicle != null)) {
				
				if (!isOffialVehicle())
					crashSelf = true;
				else {
					pausePhysics();
				}
				
				if (remoteVehicle != null && !remoteVehicle.isOffialVehicle())
				   crashRemote = true;
		    } else {
				 isCommonCrash = true;
		    }
		    break;
	      // When this object is on the Train layer, the other car is crashed and this one pauses
	      // its physics.
	      case Constants.eLayers.Train: 		   
           crashRemote = true;
		   pausePhysics();
           break;
        }
		
	     // A thrown car is stopped, busted and then crashed; if this car is official, the crash
	     // sound also plays.
	     if (crashRemote && remoteVehicle != null) {
		   remoteVehicle.CanMove = false;
		   remoteVehicle.haltVehicle();
		   
		   remoteVehicle.busted();
		   
		   
		   remoteVehicle.crash();
		   
		   if (isOffialVehicle()) {
		      SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Game_Car_Crash_1);
		   }
		 }
		 
		 if (crashSelf) {
		   _canMove = false;
		   
		   haltVehicle();
		   crash();
		 } else if (isCommonCrash) {
		   _canMove = false;
		   haltVehicle();
		   
		   busted();
		   
		   if (remoteVehicle != null) {
		     remoteVehicle.CanMove = false;
		     remoteVehicle.haltVehicle();
		     remoteVehicle.busted();
		   }
		}
	     
		 // Every traffic collision, however resolved, calls the official car.
		 Gamelogic.GM().callOfficialCar();
		 
		
		 break;
	   // On hitting a road object, an official car pauses its physics and hides the object, while
	   // any other car halts and becomes busted.
	   case Constants.eLayers.RoadObject: 
	      if (isOffialVehicle()) {
			pausePhysics();
	        collision.gameObject.SetActive(false);
	      } else {
	        _canMove = false;
	        haltVehicle();

	        busted();
	      }
		 Gamelogic.GM().callOfficialCar();
	     break;
	  }
  }
  
  
  /// <summary>
  /// Busted cars show bustedMaterial on the body mesh.
  /// </summary>
  public void busted() {
	IsBusted = true;
	
	if (body != null) {
	    MeshRenderer meshRenderer = body.GetComponent<MeshRenderer>();
	    meshRenderer.material = bustedMaterial;
	}
  }
  
  
  /// <summary>
  /// Blocks a lane change when the car's rear edge lies within a non-traffic area's Z span, and the
  /// car's centre is within 1.1 plus half the area's width in x. For example, an area 4 wide blocks
  /// within 3.1 units; the checkpoint then moves 30 further.
  /// </summary>
  protected void setChangeLane() {
    canChangeLane = true;
    var nonTrafficAreas = RoadGenerator.Instance.getNonTrafficAreas();
    for (int i = 0; i < nonTrafficAreas.Count; i++) {
      var roPos = nonTrafficAreas[i].transform.position;
      var myZ = transform.position.z - vehicleParams.VehicleSize.z * 0.5f;
      var halfLength = nonTrafficAreas[i].size.z * 0.5f;
      var roZ = new float[]{roPos.z - halfLength, roPos.z + halfLength};
      if (myZ >= roZ[0] && myZ <= roZ[1]) {
        var myX = Mathf.Abs(transform.position.x - roPos.x);
        var roXScale = nonTrafficAreas[i].size.x;
        var summWidth = 1.1f + roXScale * 0.5f;
        if (summWidth >= myX) {
          canChangeLane = false;
          _nextChangeLaneDist += eCheckChangeLaneDistAgain;
          break;
        }
      }
    }
  }
  
  /// <summary>
  /// Sets needBraking from the first hit among three checks: same-direction traffic, then the
  /// player (trafficDir 1 only), then non-traffic areas. Special vehicles other than cross cars
  /// skip all three checks.
  /// </summary>
  protected void checkObstacles() {
	if (specialVehicle != null && !specialVehicle.IsCrossCar) return;
  
    var vehicles = Gamelogic.Instance.gameMode.trafficManager.getTrafficVehicles();
    needBraking = false;
    for (int i = 0; i < vehicles.Count; i++) { 
	  if (TrafficID == vehicles[i].TrafficID) continue;
      if (trafficDir != vehicles[i].trafficDir) continue;
      var remPos = vehicles[i].transform.position;
      var myZ = transform.position.z;
      // Look-ahead is baseCheckDist unless that is shorter than the car, in which case it is the
      // car length plus 4; base 8 with length 10 gives 14.
      var checkDist = baseCheckDist < vehicleParams.VehicleSize.z ? vehicleParams.VehicleSize.z + 4.0f : baseCheckDist;
      // Only vehicles ahead in the travel direction and within checkDist count.
      if ((myZ < remPos.z && myZ  + trafficDir * checkDist >= remPos.z && trafficDir == 1) ||
          (myZ > remPos.z && myZ + trafficDir * checkDist <= remPos.z && trafficDir == -1)) {
        var myX = Mathf.Abs(transform.position.x - remPos.x);
        var summWidth = vehicleParams.VehicleSize.x *0.5f + vehicles[i].vehicleParams.VehicleSize.x * 0.5f;
        // Brakes when the two widths overlap in x and the vehicle ahead isn't at least 5 faster.
        if (summWidth >= myX && vehicles[i].speed.z < speed.z + 5) {
          needBraking = true;
          break;
        }
      }
    }
	
    if (needBraking) return;
	
    if (trafficDir == 1 && _playerVeh != null) {
      var remPos = _playerVeh.transform.position;
      var myZ = transform.position.z;
	  
	  var checkDist = baseCheckDist < vehicleParams.VehicleSize.z ? vehicleParams.VehicleSize.z + 4.0f : baseCheckDist;
      if (myZ < remPos.z && myZ + trafficDir * checkDist >= remPos.z && trafficDir == 1) {
        var myX = Mathf.Abs(transform.position.x - remPos.x);
        var summWidth = vehicleParams.VehicleSize.x * 0.5f + _playerVeh.vehicleParams.VehicleSize.x * 0.5f;
        if (summWidth >= myX && _playerVeh.speed.z < speed.z + 5.0f) {
          needBraking = true; 
        }
      }
    }
	
    if (needBraking) return;    
	
    var nonTrafficAreas = RoadGenerator.Instance.getNonTrafficAreas();
    for (int i = 0; i < nonTrafficAreas.Count; i++) {
      var roPos = nonTrafficAreas[i].transform.position;
      var myZ = transform.position.z;
      // Look-ahead reaches 4 past contact between the two bodies; an area 20 long and a car 4 long
      // give 16 between centres.
      var checkDist = (nonTrafficAreas[i].size.z + vehicleParams.VehicleSize.z) * 0.5f + 4.0f;
      if ((myZ < roPos.z && myZ + trafficDir * checkDist >= roPos.z && trafficDir == 1) ||
          (myZ > roPos.z && myZ + trafficDir * checkDist <= roPos.z && trafficDir == -1)) {
        var myX = Mathf.Abs(transform.position.x - roPos.x);
        var roXScale = nonTrafficAreas[i].size.x;
        var summWidth = vehicleParams.VehicleSize.x * 0.5f + roXScale * 0.5f;
        if (summWidth >= myX) {
           needBraking = true;
           break;
        }
      }
    }
  }
  
  
   protected void changeLane() {
    // laneIdx -1 leaves targetLane unchanged.
    if (laneIdx == -1) return;
    
   // In one-way traffic lanes 1 and 2 swap. Otherwise lane 3 goes to 4 and any other lane goes to 3.
   if (Gamelogic.GM().trafficDir == TrafficGenerator.eTrafficDir.OneWay && laneIdx < 3) {
    targetLane = laneIdx == 1? 2 : 1;
    } else {
    targetLane = laneIdx == 3 ? 4 : 3;
    }
   }
   
  /// <summary>
  /// Also frees the radio slot and switches the indicators to blinking both lights, which continues
  /// until destroyCar stops all coroutines.
  /// </summary>
  public override void haltVehicle() {
    base.haltVehicle();
    stopAudioSource();
	if (audioTypePlaying == 1) TrafficGenerator.isRadioPlay = false;
	StopCoroutine("updateIndexLights");
	StartCoroutine("updateIndexLights", -1);
  }
}
