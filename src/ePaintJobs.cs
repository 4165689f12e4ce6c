using UnityEngine;

/// <summary>
/// Paint jobs with multiple textures.
/// </summary>
public enum ePaintJobs
{
	Paint_A,
	Paint_B,
	Paint_C,
	/// <summary>
	/// Max equals 3, the paint count; add new paints before it.
	/// </summary>
	Max
};
