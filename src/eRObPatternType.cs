/*
 * Nine patterns valued 0 to 8, three for each difficulty in rising order.
 */
using UnityEngine;

public enum eRObPatternType
{
	Easy_1,
	Easy_2,
	Easy_3,

	Medium_1,
	Medium_2,
	Medium_3,

	Hard_1,
	Hard_2,
	Hard_3,
};
