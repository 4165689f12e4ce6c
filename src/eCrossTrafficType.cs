/// <summary>
/// Two cross traffic kinds, with Train as 0 and Vehicles as 1.
/// </summary>
public enum eCrossTrafficType
{
	Train,
	Vehicles
}
