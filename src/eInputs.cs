using UnityEngine;

/// <summary>
///	The possible input values sent from the controllers.
/// </summary>
public enum eInputs
{
	Accelerate,
	Brake,
	TurnLeft,
	TurnRight,
	/// <summary>
	/// Max is not an input; its value 4 counts the members above.
	/// </summary>
	Max
}
