/*
 * CBStatusBarBehavior
 */
 
namespace ChartboostSDK
{
	/// <summary>
	/// Three status bar options valued 0 to 2, with Ignore as the default value.
	/// </summary>
	public enum CBStatusBarBehavior
	{
		Ignore = 0,
		RespectButtons = 1,
		Respect = 2
	}
}
