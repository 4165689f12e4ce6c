/*
 * Time units valued 0 to 2: Day, then Hour, then Minute.
 */
using UnityEngine;

public enum eTimeOffSet
{
	Day,
	Hour,
	Minute
}
