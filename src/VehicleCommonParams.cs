//
// VehicleCommon class
//
//
public class VehicleCommonParams
{
	public float MaxWheelAngle = 10;
	public float TurnDirX = 5;
	public float WheelsRotationSpeed = 5;
	public float SteeringSpeed = 10;
	public float MotorBraking = 0.05f;
	/// <summary>
	/// Two-element array, 0.1 and 7 by default.
	/// </summary>
	public float[] SteeringLimits = new float[2]{0.1f,7};
	public float MinSpeedLimit = 10f;
	public float MaxSpeedLimit = 100;	
	
	public VehicleCommonParams()
	{
	}
	
	/// <summary>
	/// Copies every field, but SteeringLimits is assigned by reference, so the copy and the source
	/// share one array.
	/// </summary>
	public VehicleCommonParams(VehicleCommonParams vcp)
	{
		MaxWheelAngle = vcp.MaxWheelAngle;
		WheelsRotationSpeed = vcp.WheelsRotationSpeed;
		MotorBraking = vcp.MotorBraking;
		TurnDirX = vcp.TurnDirX;
		MinSpeedLimit = vcp.MinSpeedLimit;
		SteeringLimits = vcp.SteeringLimits;
		SteeringSpeed = vcp.SteeringSpeed;
		MaxSpeedLimit = vcp.MaxSpeedLimit;
	}
	
	/// <summary>
	/// Static default instance built from the field initializers.
	/// </summary>
	public static VehicleCommonParams vhcCmmParams = new VehicleCommonParams();
}
