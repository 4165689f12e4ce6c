/*
 * Results held as three int arrays plus a high-score flag; the arrays start null.
 */
using UnityEngine;

public struct ResultsData
{
	public int[] parts;
	public int[] scoreVals;
	public int[] coinVals;
	public bool wasHiScore;
}
