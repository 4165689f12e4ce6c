/*
 * CBClickError
 *
 * Reasons why a click might not fire.
 */

namespace ChartboostSDK
{
	public enum CBClickError
	{
		/// <summary>
		/// UriInvalid is pinned to 0; the later reasons follow as 1, 2 and 3.
		/// </summary>
		UriInvalid = 0,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	}
}
