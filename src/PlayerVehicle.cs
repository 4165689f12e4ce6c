/*
 * Drives the player's car: it reads tilt or button input each frame, turns it into forward and
 * lateral speed through the Vehicle base methods, and sets the engine pitch from that speed as the
 * car moves. It also builds the car's look from the saved profile, replacing the wheels with the
 * chosen rims, attaching custom items into three slots and swapping the body paint material. Each
 * button has a small state that buttonPressed and buttonReleased set, handleInput consumes, and
 * releaseInput resets when play resumes. Collisions go to the game logic, and trigger hits on the
 * Part layer collect parts or coins.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerVehicle : Vehicle{
	/// <summary>
	/// ID is cast to int and used as an index into VehicleParams.vehicleParamss and the user's
	/// per-vehicle data, so the numeric order of these values has to match those tables; Invalid is
	/// set apart at 999.
	/// </summary>
	public enum eVehicle
	{
		Charger,
		PickUp,
		HotRoad,
		Corvette,
        Rally,
        Nascar,
        RacingCamion,
        F1,
        SchoolBus,
        Taxi,
        Ambulance,
        FireTruck,
        Ferrari,
        Porsche,
        Lambo,
        Pagani,
        FordT,
        Belair,
        RollsRoyce,
        BT57,
        Max,
        Invalid = 999,
	}
	
	const float eAccelerationHelperMin 			= 2.0f;
	
	public eVehicle ID;

	public Transform bodyParent;
    /// <summary>
    /// Empty marker objects holding each original wheel's local pose, built in awake; changeRim
    /// reads them because the wheel objects themselves are destroyed and replaced.
    /// </summary>
    GameObject[] rimDatas;
    /// <summary>
    /// Read only in awake, so a control method changed later is not picked up by this instance.
    /// </summary>
    private Constants.eControl control;
    /// <summary>
    /// Whether the previous movable _update ran in game; when it flips to true, _update releases
    /// all inputs first.
    /// </summary>
    private bool wasIngame;

	/// <summary>
	/// Per-button state indexed by eInputs: 0 idle, 1 held, 2 released and waiting for handleInput
	/// to apply the release and set it back to 0.
	/// </summary>
	[HideInInspector]
	public int[] inputs 						= new int[(int)eInputs.Max];
	/// <summary>
	/// Seconds each turn button has been held; reset to 0 on release so the next hold starts again
	/// at half steering force.
	/// </summary>
	private float[] inputTimers					= new float[(int)eInputs.Max];

	private bool isAnimBack;

	/// <summary>
	/// One instance per custom-item slot; slots are numbered from 1, so slot n is stored at index n
	/// - 1.
	/// </summary>
	[HideInInspector]
	protected UniqueItem[] customItems = new UniqueItem[3];
	
	protected override void awake()
	{
		base.awake();

        // The collider size is written into the parameters so they describe this model's actual
        // box.
        vehicleParams = VehicleParams.vehicleParamss[(int)ID];
        vehicleCommonParams = new VehicleCommonParams(VehicleCommonParams.vhcCmmParams);
        vehicleParams.VehicleSize = new Vector3(_collider.size.x, _collider.size.y, _collider.size.z);
		
		// Forward speed gained per second of accelerate calls: TopSpeed 60 and Acceleration 4 give
		// 15, so with a 0.02 s fixed step each accelerate call adds 0.3.
		actualAcceleration = vehicleParams.TopSpeed / vehicleParams.Acceleration;
		
		for(int i = 0; i < inputs.Length; ++i)
		{
			inputs[i] 		= 0;
			inputTimers[i]	= 0.0f;
		}
		
		for(int i = 0; i < customItems.Length; ++i)
		{
			customItems[i] = null;
		}
		
		// The car starts at the common minimum speed rather than standing still.
		speed.z = vehicleCommonParams.MinSpeedLimit;
		
		audioSource.volume = 0.2f;

        control = (Constants.eControl)User.Instance.ControlMethod;

        int paintJob = User.Instance.getVehicleActPaintJob((int)ID);
        changeColor(paintJob);

        // These are the model's original wheels; their poses are recorded in rimDatas before
        // Vehicle.Awake calls setWheels, which replaces them.
        wheels = GetComponentsInChildren<Wheel>();
        if (wheels != null)
        {
            rimDatas = new GameObject[wheels.Length];
            for (int i = 0; i < wheels.Length; ++i)
            {
                // Each marker is parented to the car and copies its wheel's local pose, so a new
                // rim can later be put in the same place.
                rimDatas[i] = new GameObject("RimDummy_" + i);
                rimDatas[i].transform.parent = this.transform;
                rimDatas[i].transform.localPosition = wheels[i].transform.localPosition;
                rimDatas[i].transform.localRotation = wheels[i].transform.localRotation;
                rimDatas[i].transform.localScale = wheels[i].transform.localScale;
            }
        }

		setCustomItem();
	}
	
	/// <summary>
	/// Called from Vehicle.Awake after awake, so wheels and rimDatas already exist; a saved rim of
	/// -1 means none was chosen and the vehicle's default is used.
	/// </summary>
	protected override void setWheels()
	{
        int actRim = User.Instance.getVehicleActRim((int)ID);
        if (actRim == -1)
        {
            actRim = VehicleParams.getVehicleDefaultRims((int)ID);
        }
        changeRim(actRim);
	}

    /// <summary>
    /// Replaces every wheel with a fresh instance of the rim prefab at the pose stored in rimDatas;
    /// rimID -1 or no wheels leaves the car unchanged. The second argument to getRim is whether
    /// Gamelogic.GM() returns null.
    /// </summary>
    public void changeRim(int rimID, bool needGarageMaterial = false)
    {
        if (rimID != -1 && wheels != null)
        {
            Rim rimPrefab = Storage.Instance.getRim(rimID, Gamelogic.GM() == null);
            for (int i = 0; i < wheels.Length; ++i)
            {
                Vector3 rimPos = rimDatas[i].transform.localPosition;
                Quaternion rimRot = rimDatas[i].transform.localRotation;
                Vector3 rimScale = rimDatas[i].transform.localScale;
                // DestroyImmediate removes the old wheel at once instead of at frame end, so it
                // never exists alongside its replacement.
                DestroyImmediate(wheels[i].gameObject);
                Rim rim = Instantiate(rimPrefab);
                rim.transform.parent = this.transform;
                rim.transform.localPosition = rimPos;
                rim.transform.localRotation = rimRot;
                rim.transform.localScale = rimScale;
                if (needGarageMaterial)
                {
                    rim.changeGarageMaterial();
                }
                else
                {
                    rim.changeBaseMaterial();
                }
                // wheels now refers to the rim's Wheel component, so later calls such as
                // changeRimMaterial and setWheelRotation act on the new rims.
                wheels[i] = rim.GetComponent<Wheel>();
            }
        }
    }
    /// <summary>
    /// Expects every wheel to carry a Rim component, which holds once changeRim has run.
    /// </summary>
    public void changeRimMaterial(bool needGarageMaterial)
    {
        for (int i = 0; i < wheels.Length; ++i)
        {
            Rim rim = wheels[i].GetComponent<Rim>();
            if (needGarageMaterial)
            {
                rim.changeGarageMaterial();
            }
            else
            {
                rim.changeBaseMaterial();
            }
        }
    }

	
	/// <summary>
	/// Instantiates each saved item for this vehicle, using isAttached as the slot number from 1 to
	/// 3. Items with no placement data for this vehicle are destroyed again, so only placed items
	/// fill a slot.
	/// </summary>
	private void setCustomItem()
	{
		List<VehicleItemData> itemList = User.Instance.getVehicleCustomItems((int)ID, true);
		
		for (int i = 0; i < itemList.Count; ++i)
		{
            int slot = itemList[i].isAttached;
			UniqueItem itemPrefab = Storage.Instance.getCustomItem(slot, itemList[i].item);
			UniqueItem item = GameObject.Instantiate(itemPrefab);
			ItemCarData icData = CustomizationManager.CUMManager.getItemData(slot, itemList[i].item, (int)ID);
			if (icData != null)
			{
				item.transform.parent = this.bodyParent;
				item.transform.localPosition = icData.pos;
				item.transform.localRotation = icData.rot;
				item.transform.localScale = icData.scale;
				
				customItems[slot - 1] = item;
			}
			else Destroy(item.gameObject);
		}
	}
	
	/// <summary>
	/// Empties the slot, then, when attach is true, instantiates the item and places it under
	/// bodyParent with the pose from icData. Slots count from 1, so slot must be 1 to 3 to fall
	/// inside customItems.
	/// </summary>
	public void changeCustomItem(int slot, ItemCarData icData, bool attach)
	{
		int item = icData.item;

		// destroy the old item on the specified slop
		UniqueItem oldItem = customItems[slot - 1];
		if (oldItem != null)
		{
			DestroyImmediate(oldItem.gameObject);
			customItems[slot - 1] = null;
		}
		
		// if it needs to be removed, stop here (ex. wing on taxi)
		if (attach == false)
		{
			return;
		}

        UniqueItem itemPrefab = Storage.Instance.getCustomItem(slot, item);
		UniqueItem newItem = GameObject.Instantiate(itemPrefab);

		if (icData != null)
		{
            newItem.transform.parent = this.bodyParent;
            newItem.transform.localPosition = icData.pos;
            newItem.transform.localRotation = icData.rot;
            newItem.transform.localScale = icData.scale;

            customItems[slot - 1] = newItem;
		}
	}

    /// <summary>
    /// Runs every frame from Vehicle.Update. Leaving the game clears wasIngame; while the car can't
    /// move the method returns before touching wasIngame or the inputs.
    /// </summary>
    protected override void _update(bool _ingame)
	{
		base._update(_ingame);
		
		// set the wasIngame param
        if (!_ingame)
		{
			wasIngame = false;
			return;
		}

		if (!_canMove)
		{
			return;
		}
		
		/*
		(if 
		+) we're in game
		+) and the vehicle can move (car nothing is over it)
		+) and it's on tilt control
		-> then we want to read the tilt sensor
		*/
		if (control == Constants.eControl.Tilt)
		{
			handleTiltControl();
		}
		
		// make sure the inputs are reseted
		if (_ingame != wasIngame)
		{
			// On the first movable in-game frame after a pause, held buttons become released and
			// the rest idle, so handleInput straightens and motor-brakes instead of acting on
			// stale presses.
			releaseInput();
		}
		wasIngame = _ingame;
		
		handleInput();
	}
	
	/// <summary>
	/// Maps the device's sideways tilt to steering: below 0.05 the car goes straight, from 0.375 up
	/// the force is full, and between them the force is twice the tilt, so x = -0.2 gives
	/// turnLeft(0.4).
	/// </summary>
	private void handleTiltControl()
	{
		float input = Input.acceleration.x;
		
		if (Mathf.Abs(input) < 0.05f)
		{
			straightMove();
		}
		else
		{
			float force = 1.0f;
            if (Mathf.Abs(input) >= 0.375f)
            {
                force = 1.0f;
            }
            else
            {
                force = Mathf.Abs(input) * 2;
            }
			if (input < 0)
			{
				turnLeft(force);
			}
			else
			{
				turnRight(force);
			}
		}
	}

    private void handleKeyboard()
    {
    }
	
	/// <summary>
	/// The hold timer is not touched here; buttonReleased and releaseInput are what set it back to
	/// 0.
	/// </summary>
	public void buttonPressed(eInputs btn)
	{
		inputs[(int)btn] = 1;
	}
	
	public void buttonReleased(eInputs btn)
	{
        int i = (int)btn;
		inputs[i] 			= 2;
		inputTimers[i]	= 0.0f;
	}
	
	/// <summary>
	/// Held buttons become released so handleInput applies their release once; every other state,
	/// including a pending release, becomes idle.
	/// </summary>
	public void releaseInput()
	{
		for(int i = 0; i < inputs.Length; ++i)
		{
			inputs[i] = inputs[i] == 1 ? 2 : 0;
			inputTimers[i]	= 0.0f;
		}
	}
	
	/// <summary>
	/// Applies the button states to speed once per call. It returns early only when Gamelogic.GM()
	/// exists and is not in game; with no such object it still runs.
	/// </summary>
	public void handleInput()
	{
		if (Gamelogic.GM() != null && !Gamelogic.GM().isIngame())
		{
			return;
		}
        bool accelerated = false;
		
		if (inputs[(int)eInputs.TurnLeft] == 1)
		{
			inputTimers[(int)eInputs.TurnLeft] += Time.deltaTime;
			// Steering uses half force for the first 0.1 s of a hold, about six frames at 60 fps,
			// then full force.
			float force = inputTimers[(int)eInputs.TurnLeft] <= 0.1f ? 0.5f : 1.0f;
			
			turnLeft(force);
		}
		
		if (inputs[(int)eInputs.TurnRight] == 1)
		{
			inputTimers[(int)eInputs.TurnRight] += Time.deltaTime;
			float force = inputTimers[(int)eInputs.TurnRight] <= 0.1f ? 0.5f : 1.0f;
			
			turnRight(force);
		}
		
		if (inputs[(int)eInputs.Accelerate] == 1)
		{
            accelerated = true;
			accelerate();
		}
		
		// Braking turns the brake lights on and any call without the brake held turns them off;
		// move reads that light state to choose the gear table.
		if (inputs[(int)eInputs.Brake] == 1)
		{
			braking();
		}
		else
		{
			setBrakeLights(false);
		}
		
		// if the button is released, we need to reset the timer
		if (inputs[(int)eInputs.TurnLeft] == 2)
		{
			straightMove();
			inputs[(int)eInputs.TurnLeft] = 0;
		}
	
		if (inputs[(int)eInputs.TurnRight] == 2)
		{
			straightMove();
			inputs[(int)eInputs.TurnRight] = 0;
		}

        // In a call where accelerate is released, both this branch and the check below apply motor
        // braking.
        if (inputs[(int)eInputs.Accelerate] == 2)
        {
            motorbraking();
            inputs[(int)eInputs.Accelerate] = 0;
        }
		
		if (inputs[(int)eInputs.Brake] == 2)
		{
			motorbraking();
			inputs[(int)eInputs.Brake] = 0;
		}
		
        // Every call without accelerate held takes MotorBraking off forward speed, down to
        // MinSpeedLimit.
        if (!accelerated)
        {
            motorbraking();
        }

        // Called on every handleInput, so the tilt animation restarts from the current rotation
        // each frame.
        ChangeCarRotation();
	}
	
	/// <summary>
	/// Sets forward speed straight to the minimum limit and leaves lateral speed as it is.
	/// </summary>
	public void emergencyBrake()
	{
		speed.z = vehicleCommonParams.MinSpeedLimit;
	}
	
	protected override void move()
	{
		// call vehicle move function
		base.move();
		
		float[] limits = vehicleParams.GearLimits;
		
		// we want to remove 3rd and 4nd speed if user has touchpad to release
		if (lastBrakeLightState)
		{
			// With the brake lights on only the first and last gear limits are kept, so the bands
			// between them merge into one.
			limits = new float[] { limits[0], limits[limits.Length - 1] };
		}
		
		float speedNow = speed.z;
		
		float[] pitches = new float[] { 
			0.0f, 
			0.0f, 
			0.1f, 
			0.2f, 
			0.3f, 
			0.3f, 
			0.3f, 
			0.3f 
		};
		// Finds the first limit above the current speed; if the speed is at or above every limit,
		// the pitch keeps its previous value.
		for(int i = 0; i < limits.Length; ++i)
		{
			if (limits[i] > speedNow)
			{
				// it's here!
				float[] interval = new float[2];
				if (i == 0)
				{
					interval[0] = 0.0f;
					interval[1] = limits[i];
				}
				else
				{
					interval[0] = limits[i - 1];
					interval[1] = limits[i];
				}
				// bandProgress runs from 0 to 1 across the band: with limits {10, 20, 30} and
				// speed 25, i = 2, the band is 20..30 and progress is 0.5.
				float bandProgress = (speedNow - interval[0]) / (interval[1] - interval[0]);
				float minPitch = 1.25f;
				// The first two bands rise from 1.0; higher bands never go below 1.25, so the
				// example gives max(1.25, 1.5) = 1.5.
				float pitch = i <= 1 ? 1.0f + bandProgress : Mathf.Max(minPitch, 1.0f + bandProgress);
				audioSource.pitch = pitch;
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Replaces the base per-frame slerp with a coroutine animation. On tilt control, a lateral
	/// speed that is nonzero but under 0.3 leaves the rotation as it is.
	/// </summary>
	protected override void ChangeCarRotation()
	{
		// don't change rotation if tilt control and the car is being controled
		if (control == Constants.eControl.Tilt
            && Mathf.Abs(speed.x) > 0.0f && Mathf.Abs(speed.x) < 0.3f)
		{
			return;
		}
		
		// stopBackAnim stops every coroutine on this component, including an earlier turn
		// animation, so only one runs at a time.
		stopBackAnim();
		StartCoroutine(startTurnAnim());
	}
	
	/// <summary>
	/// Eases the body toward 5 degrees of yaw and roll in the turn direction and the car root
	/// toward 5 degrees of yaw, or both back to level, in world space. t grows by fixedDeltaTime *
	/// speedMul per step: 0.02 * 12 is 0.24, so about five steps. The root uses t * 0.75 and covers
	/// only three quarters of the way by the end.
	/// </summary>
	IEnumerator startTurnAnim()
	{
		float t = 0.0f;
		isAnimBack = true;
		Quaternion q = this.bodyParent.rotation;
        Quaternion parentQ = this.transform.rotation;
		float speedMul = 12.0f;
		
		Quaternion target;
        Quaternion parentTarget;
		if (speed.x > 0)
		{
            target = Quaternion.Euler (0, 5, 5);
            parentTarget = Quaternion.Euler(0f, 5f, 0f);
		}
		else if (speed.x < 0)
		{
            target = Quaternion.Euler (0, -5, -5);
            parentTarget = Quaternion.Euler(0f, -5f, 0f);
		}
		else
		{
			target = Quaternion.Euler (0, 0, 0);
            parentTarget = Quaternion.Euler(0f, 0f, 0f);
			speedMul = 7.5f;
		}

		while (t < 1.0f)
		{
			float step = Time.fixedDeltaTime;
			t += step * speedMul;
			
			if (t > 1F) t = 1F;
			
			Quaternion temp = Quaternion.Slerp (q, target, t);
			bodyParent.rotation = temp;

            temp = Quaternion.Slerp(parentQ, parentTarget, t * 0.75f);
            this.transform.rotation = temp;
			
			yield return new WaitForSeconds(step);
		}
		
		this.isAnimBack = false;
	}
	
	/// <summary>
	/// Crash handling is left to Gamelogic.GM(); when it returns null, collisions do nothing here.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
        if (Gamelogic.GM() != null)
        {
            Gamelogic.GM().handleCrash(this, collision);
        }
	}
	
	/// <summary>
	/// Stops animations and engine sound, frees all rigidbody constraints, and throws the car with
	/// an impulse from a point 1 to 3 units to the side opposite trafficDir and 5 units behind. The
	/// car is therefore pushed toward trafficDir's side and along +z.
	/// </summary>
	public void crashedEffect(int trafficDir)
	{
		// disable the car shadow, no need anymore
		setSoftShadowEnable(false);
		stopBackAnim();
        stopAudioSource();
		
		rb.constraints = RigidbodyConstraints.None;
		rb.AddExplosionForce(12000.0f,
			rb.position + new Vector3(UnityEngine.Random.Range(1.0f, 3.0f) * -trafficDir, 0.0f, -5.0f),
			100.0f,
			UnityEngine.Random.Range(1.0f, 2.0f),
			ForceMode.Impulse
		);
	}
	
	/// <summary>
	/// Only triggers on the Part layer are handled; the hit object is destroyed whether it holds a
	/// part, a coin or neither.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (!Gamelogic.GM().isIngame())
		{
			return;
		}
		
		Constants.eLayers triggerLayer = (Constants.eLayers) other.gameObject.layer;
		switch (triggerLayer)
		{
			case Constants.eLayers.Part:
			{
				Part part = other.gameObject.GetComponent<Part>();
				if (part != null)
				{
					// this is a real part
					if (part.vehiclePart != -1)
					{
						SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_PartFound, 1);

                        // Owning bonus item 1 doubles the collected count, while the mission
                        // counter below still gets 1.
                        int addValue = 1;
                        if (User.Instance.hasBonusItem(1))
                        {
                            addValue = 2;
                        }

                        User.Instance.addVehiclePart(part.vehiclePart, addValue);

                        // The HUD text shows the collected and required counts for that vehicle
                        // after the addition.
                        int partsRequired = VehicleParams.vehicleParamss[part.vehiclePart].partsRequired;
                        int actualCollected = User.Instance.getCollectedVehicleParts(part.vehiclePart);
                        Gamelogic.GM().CarPartsFound += addValue;
                        GUI2D.Instance.Hud().setPartFound(VehicleParams.vehicleParamss[part.vehiclePart].Name + "(" + actualCollected + "/" + partsRequired + ")");

                        Gamelogic.GM().sendMissionParam(eMissionParamType.CarParts, 1, false);
						
						// The popup appears whenever the vehicle reports unlocked after this
						// pickup.
						if (User.Instance.isVehicleUnlocked(part.vehiclePart))
						{
							string msg = "CONGRATULATION!\n YOU JUST UNLOCKED A NEW VEHICLE: " + VehicleParams.vehicleParamss[part.vehiclePart].Name + " !";
							Gamelogic.GM().showRewardPopup(msg);
						}
					}
					
					// if we have a theme part that's another story :D
					if (part.mapPart != -1)
					{
						// One Part can carry both a vehicle part and a map part, and then counts
						// for both.
						SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_MapPartFound, 1);

                        int addValue = 1;
                        if (User.Instance.hasBonusItem(1))
                        {
                            addValue = 2;
                        }

						User.Instance.addMapPart(part.mapPart, addValue);
						Gamelogic.GM().MapPartsFound += addValue;
                        int partsRequired = Road.themes[part.mapPart].parts;
                        int actualCollected = User.Instance.getCollectedMapParts(part.mapPart);
                        GUI2D.Instance.Hud().setPartFound(Road.themeNames[part.mapPart] + "(" + actualCollected + "/" + partsRequired + ")");
						
						if (User.Instance.isMapUnlocked(part.mapPart))
						{
							string msg = "CONGRATULATION!\n YOU JUST UNLOCKED A NEW MAP: " + Road.themeNames[part.mapPart] + " !";
							Gamelogic.GM().showRewardPopup(msg);
						}
					}
					
					// Progress is saved once per pickup, after both kinds of part are recorded.
					User.Instance.saveData();
				}
				else
				{
					// An object on the Part layer without a Part component counts as a coin if it
					// carries a Coin.
					Coin c = other.gameObject.GetComponent<Coin>();
					
					if (c)
					{
						Gamelogic.GM().coinPickedUp();
                    }
				}
				
				GameObject.Destroy(other.gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// Stops all coroutines on this component, not only the turn animation.
	/// </summary>
	private void stopBackAnim()
	{
		isAnimBack = false;
		StopAllCoroutines();
	}

	/// <summary>
	/// Coroutines and sound are stopped before DestroyImmediate removes the object at once.
	/// </summary>
	public void destroyCar()
	{
		stopBackAnim();
        stopAudioSource();
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// Inclusive, so a speed exactly at GameBalance.HighSpeedLimit counts as high.
	/// </summary>
	public bool isOnHighSpeed()
	{
		return speed.z >= GameBalance.HighSpeedLimit;
	}

	public bool hasPerk(ePerks perk)
	{
		return vehicleParams.perk == perk;
	}
	
	/// <summary>
	/// The coroutine runs on GUI2D.Instance, so StopAllCoroutines on this car does not cut it
	/// short; three off/on cycles of 0.1 s last about 0.6 s.
	/// </summary>
	public void startBlinkingCar()
	{
		GUI2D.Instance.StartCoroutine(blinkingCar());
	}
	
	IEnumerator blinkingCar()
	{
		int idx = 0;
		
		while (idx < 3)
		{
			bodyParent.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			bodyParent.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			++idx;
		}
	}

	public void changeColor(int colorTo)
	{
		upatePaintJob(colorTo);	
	}

    /// <summary>
    /// Looks up the paint prefab for this vehicle; if none exists the current material stays. Only
    /// the body's MeshRenderer material is swapped.
    /// </summary>
    private void upatePaintJob(int pJob)
    {
        PaintJob pPrefab = Storage.Instance.getPaintJob(pJob, (int)ID);
        if (pPrefab == null)
        {
            return;
        }

        if (body != null)
        {
            MeshRenderer mRend = body.GetComponent<MeshRenderer>();
            mRend.material = pPrefab.mPaintJob;
        }
    }
}
