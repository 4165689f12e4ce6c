/*
 * CBLevelType
 */
 
namespace ChartboostSDK
{
	/// <summary>
	/// Sequential level kinds valued 1 to 5, so the default value 0 is unnamed.
	/// </summary>
	public enum CBLevelType
	{
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA = 2,
		CHARACTER_LEVEL = 3,
		OTHER_SEQUENTIAL = 4,
		OTHER_NONSEQUENTIAL = 5
	}
}
