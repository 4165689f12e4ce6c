/*
 * Base car behaviour shared by its subclasses: it keeps a speed vector, with z forward and x
 * lateral, that the steering, braking and acceleration methods change and that move applies
 * through the rigidbody on each physics step. Awake runs awake, setWheels and a forced brake-light
 * reset in that order, so subclasses can override each stage. Update passes the in-game flag to
 * _update, and FixedUpdate moves the car only while Gamelogic reports the game state. An
 * engine-started flag lets startEngine and stopVehicle each apply their effects once per start or
 * stop.
 */
using UnityEngine;
using System.Collections;

public class Vehicle : MonoBehaviour
{
	private const float eMagicWheelParams 				= 3.0f;

    public GameObject[] brakeLights;
    public GameObject body;
    public Material bustedMaterial;
    public Material secondaryMaterial;
    /// <summary>
    /// x is lateral speed and z forward speed; the turn methods keep y at 0.
    /// </summary>
    public Vector3 speed;
    public GameObject softShadow;
    [HideInInspector]
    public float lowSoundPitch;
    [HideInInspector]
    public float normalSoundPitch;
    [HideInInspector]
    public float highSoundPitch;
    public AudioClip crashSound;

    protected Wheel[] wheels;

    protected bool _canMove;

    protected Rigidbody rb;
    protected BoxCollider _collider;
    protected AudioSource audioSource;
    [HideInInspector]
    public VehicleParams vehicleParams;
    protected VehicleCommonParams vehicleCommonParams;
    protected bool _engineStarted;
    protected bool lastBrakeLightState;

	public bool rotateWheels							= true;
	protected float actualAcceleration 					= 1.0f;
	
	/// <summary>
	/// Multiplies the whole displacement in move, so -1 reverses the car's travel.
	/// </summary>
	[HideInInspector]
	public float trafficDir								= 1.0f;
	[HideInInspector]
	public int laneIdx									= -1;

    public AudioSource AudioSource
    {
        get { return audioSource; }
    }

    [HideInInspector]
    public float ActualAcceleration
    {
        get { return actualAcceleration; }
    }
	
	/// <summary>
	/// Setting it also switches wheel rotation, so wheels must already be set.
	/// </summary>
	public bool CanMove
	{
		get { return _canMove; }
		set
		{
			_canMove = value;
			
			setWheelRotation(_canMove);
		}
	}

	/// <summary>
	/// awake runs first so the subclass fields exist when setWheels runs. The brake lights are
	/// forced off because lastBrakeLightState starts false and an unforced call would return
	/// without touching them.
	/// </summary>
	void Awake()
	{
		awake();
        setWheels();
        setBrakeLights(false, true);
	}

	protected virtual void awake()
	{
		speed 		= new Vector3(0.0f, 0.0f, 0.0f);
        rb = GetComponent<Rigidbody>();
        _collider = GetComponent<BoxCollider>();
        audioSource = GetComponent<AudioSource>();
	}
	
	void Start()
	{
		start();
	}
	
	protected virtual void setWheels()
	{
		wheels = GetComponentsInChildren<Wheel>();
	}
	
	protected virtual void start()
	{
		laneIdx = TrafficGenerator.getLaneIdx(this.transform.position.x);
	}
	
	/// <summary>
	/// Returns at once if the engine is already running, so the sound and wheel start happen once
	/// per start.
	/// </summary>
	public virtual void startEngine()
	{
		if (_engineStarted)
		{
			return;
		}
		
		_engineStarted = true;
		rotateWheels = true;
		
		startEngineSound();
		
		setWheelRotation(true);
	}
	
	protected virtual void setWheelRotation(bool enabled)
	{
		for(int i = 0; i < wheels.Length; ++i)
		{
			wheels[i].enabledRotation = enabled;
		}
	}
	
	public void setColliderEnabled(bool enabled)
	{
		if (_collider != null)
		{
			_collider.enabled = enabled;
		}
	}
	
	/// <summary>
	/// The body is put to sleep before it turns kinematic, and woken only after it becomes dynamic
	/// again.
	/// </summary>
	public void setPhysicsEnabled(bool enabled)
	{
		if (_collider != null)
			_collider.enabled = enabled;
		
		if (rb != null)
		{
			if (!enabled)
			{
				rb.Sleep();
				rb.isKinematic 					= true;
			}
			else
			{
				rb.isKinematic					= false;
				rb.WakeUp();
			}
		}
	}

	/// <summary>
	/// Does nothing while sound is off; the pitch is reset to 1.0 here, and PlayerVehicle.move
	/// overrides it on later physics steps.
	/// </summary>
	public void startEngineSound()
	{
        if (!User.Instance.SoundEnabled)
        {
            return;
        }

		audioSource.pitch = 1.0f;
		
		if (!audioSource.isPlaying)
		{
			audioSource.Play();
		}
	}
	
	public virtual void stopAudioSource()
	{
		if (audioSource.isPlaying)
		{
			audioSource.Stop();
		}
	}

    /// <summary>
    /// Turns the car a fraction fixedDeltaTime * SteeringSpeed of the way per call toward
    /// MaxWheelAngle of yaw on the side of lateral motion, or back to straight.
    /// </summary>
    protected virtual void ChangeCarRotation()
    {
        if (speed.x > 0)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, vehicleCommonParams.MaxWheelAngle, 0), Time.fixedDeltaTime * vehicleCommonParams.SteeringSpeed);
        }
        else if (speed.x < 0)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, -vehicleCommonParams.MaxWheelAngle, 0), Time.fixedDeltaTime * vehicleCommonParams.SteeringSpeed);
        }
        else
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 0), Time.fixedDeltaTime * vehicleCommonParams.SteeringSpeed);
        }
    }
	
	/// <summary>
	/// Lateral speed grows with forward speed: speed.z 30, MaxSpeedLimit 60, Steering 4 and force
	/// 0.5 give 1.0, which is clamped into SteeringLimits[0..1] and then negated to steer left.
	/// </summary>
	protected virtual void turnLeft(float force)
	{
		float speedX 		= (speed.z / vehicleCommonParams.MaxSpeedLimit * vehicleParams.Steering) * force;

		if (speedX > vehicleCommonParams.SteeringLimits[1])
		{
			speedX = vehicleCommonParams.SteeringLimits[1];
		}
        if (speedX < vehicleCommonParams.SteeringLimits[0])
        {
            speedX = vehicleCommonParams.SteeringLimits[0];
        }
		
		speed 				= new Vector3(-speedX, 0.0f, speed.z);
	}
	
	protected virtual void turnRight(float force)
	{
		float speedX 		= (speed.z / vehicleCommonParams.MaxSpeedLimit * vehicleParams.Steering) * force;

		if (speedX > vehicleCommonParams.SteeringLimits[1])
		{
			speedX = vehicleCommonParams.SteeringLimits[1];
		}
		if (speedX < vehicleCommonParams.SteeringLimits[0])
		{
			speedX = vehicleCommonParams.SteeringLimits[0];
		}
		
		speed				= new Vector3(speedX, 0.0f, speed.z);
	}
	
	/// <summary>
	/// Each call takes Braking off forward speed, down to MinSpeedLimit.
	/// </summary>
	protected void braking()
	{
		speed				-= new Vector3(0.0f, 0.0f, vehicleParams.Braking);
		
		if (speed.z < vehicleCommonParams.MinSpeedLimit)
		{
			speed.z 		= vehicleCommonParams.MinSpeedLimit;
		}

		setBrakeLights(true);
	}

	/// <summary>
	/// Skips the work when the state is unchanged unless force is set; only the first brake light
	/// object is toggled.
	/// </summary>
	protected void setBrakeLights(bool vis, bool force = false)
	{
		if (!force && lastBrakeLightState == vis)
		{
			return;
		}

        GameObject go = brakeLights.Length > 0 ? brakeLights[0] : null;
        if (go != null)
        {
            go.SetActive(vis);
        }
		
		lastBrakeLightState = vis;
	}
	
	protected void straightMove()
	{
		speed 				= new Vector3(0.0f, 0.0f, speed.z);
	}
	
	/// <summary>
	/// No upper limit here; move clamps forward speed to TopSpeed.
	/// </summary>
	public virtual void accelerate()
	{
        speed += new Vector3(0.0f, 0.0f, actualAcceleration * Time.fixedDeltaTime);
	}
	
	protected void motorbraking()
	{
		speed -= new Vector3(0.0f, 0.0f, vehicleCommonParams.MotorBraking);
		
		if (speed.z < vehicleCommonParams.MinSpeedLimit)
		{
			speed.z = vehicleCommonParams.MinSpeedLimit;
		}
	}
	
	/// <summary>
	/// Clamps forward speed into 0..TopSpeed, stops the engine at exactly 0, and moves by speed *
	/// fixedDeltaTime * trafficDir: speed (1, 0, 20) at 0.02 s moves 0.02 sideways and 0.4 forward.
	/// </summary>
	protected virtual void move()
	{
		if (_canMove)
		{
			speed.z = Mathf.Clamp(speed.z, 0, vehicleParams.TopSpeed);
			
			if (speed.z == 0)
			{
				stopVehicle();
			}

            rb.MovePosition(transform.position + speed * Time.fixedDeltaTime * trafficDir);
		}
	}
	
	/// <summary>
	/// Physics movement happens only while Gamelogic reports the game state.
	/// </summary>
	void FixedUpdate()
	{
		if (!Gamelogic.isIngameState())
		{
			return;
		}
		
		move();
	}
	
	protected virtual void _update(bool isIngame)
	{
	}
	
	// Update is called once per frame
	void Update()
	{
        _update(Gamelogic.isIngameState());
    }
	
	/// <summary>
	/// Zeroes every speed component before stopping the engine.
	/// </summary>
	public virtual void haltVehicle()
	{
        speed = Vector3.zero;
        stopVehicle();
	}
	
	/// <summary>
	/// Returns early if the engine is already stopped, so wheels and sound are switched off once.
	/// </summary>
	public void stopVehicle()
	{
		if (!_engineStarted)
		{
			return;
		}
		
		_engineStarted 					= false;
		rotateWheels 					= false;
		
		setWheelRotation(false);
		stopAudioSource();
	}
	
	public void setSoftShadowEnable(bool e)
	{
		if (softShadow != null)
		{
			softShadow.SetActive(e);
		}
	}
	
	public void pausePhysics()
	{
		StartCoroutine(_pausePhysics());	
	}
	
	/// <summary>
	/// Yielding a plain value waits one frame, so the body sleeps for a single frame.
	/// </summary>
	protected IEnumerator _pausePhysics()
	{
		rb.Sleep();
		yield return 1;
		rb.WakeUp();
	}

	/// <summary>
	/// Falls back to GetComponent when awake hasn't cached the collider yet; a box 5 units or
	/// longer along z counts as long.
	/// </summary>
	public bool isLongVehicle()
	{
		if (_collider == null)
		{
			BoxCollider bc = GetComponent<BoxCollider>();
			if (bc.size.z >= 5.0f)
			{
				return true;
			}
		}
		else
		{
			if (_collider.size.z >= 5.0f)
			{
				return true;
			}
		}
		
		return false;
	}
}
