/// <summary>
/// Wraps an AIVehicle for special traffic of the given type. init moves the vehicle's forward speed
/// into its lateral component, zeroes the forward speed, and stores the direction and acceleration
/// modifier that the read-only properties expose. Each update destroys the car once it falls below
/// y = -5 and otherwise accelerates it while it can move; the other virtual hooks are empty here.
/// </summary>
public class SpecialAIVehicle
{
	protected eSpecAIVehicles type;
	
	protected AIVehicle vehicle;
	protected UnityEngine.Transform trans;
	protected int dir = 1;
	protected float accModifier = 1.0f;
	
	public SpecialAIVehicle(AIVehicle veh, int _dir, float acc, eSpecAIVehicles type)
	{
		init(veh, _dir, acc, type);
	}

    public float AccModifier
    {
        get { return accModifier; }
    }

    public int Dir
    {
        get { return dir; }
    }
		
	public bool IsTrain 		{ get { return type == eSpecAIVehicles.Train; } }
	public bool IsOfficalCar 	{ get { return type == eSpecAIVehicles.OfficialCars; } }
	public bool IsCrossCar 		{ get { return type == eSpecAIVehicles.CrossCars; } }
	
	protected virtual void init(AIVehicle veh, int _dir, float acc, eSpecAIVehicles type)
	{
		this.vehicle = veh;
		vehicle.speed.x = vehicle.speed.z;
		vehicle.speed.z = 0.0f;
		
		trans = vehicle.transform;
		dir = _dir;
		accModifier = acc;
		this.type = type;
	}
	
	public virtual void accelerate()
	{
		
	}
	public virtual void clampSpeed()
	{
		
	}
	
	public virtual void stopAudioSources()
	{
		
	}
	
	public virtual void update()
	{
		if (trans.position.y < -5.0f)
		{
			vehicle.destroyCar();
			return;
		}
		
		if (vehicle.CanMove)
		{
			vehicle.accelerate();
		}
	}
}
