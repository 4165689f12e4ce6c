using UnityEngine;

/// <summary>
/// Defines mission param flags.
/// </summary>
public enum eMissionParamFlags
{
	// 0001
    Additive = 1,
	// 0010
    Conjuctive = 2,

    /// <summary>
    /// Mask 15 selects the low four bits, covering Additive (1) and Conjuctive (2).
    /// </summary>
    Mask = 15,
}
