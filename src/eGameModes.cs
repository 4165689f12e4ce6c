/// <summary>
/// Four game modes valued 0 to 3, with FreeRide as the default value.
/// </summary>
public enum eGameModes
{
	FreeRide,
	OneWay,
	TwoWay,
	TimeChallenge
};
