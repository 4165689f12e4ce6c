/*
 * Hood, Top and Back are valued 1 to 3, so Count is 4.
 */
using UnityEngine;

public enum eItemSlot
{
	Invalid = -1,
	Hood = 1,
	Top,
	Back,
	Count
}
