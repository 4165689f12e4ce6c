/*
 * Serializable mission ID and progress slots; reset zeroes slots 0 to 2, and updateData copies
 * three values from p.
 */
using UnityEngine;

[System.Serializable]
public class MissionData
{
	public int mID;
	public float[] mParams;
	
	public void reset()
	{
		for(int i = 0; i < Mission.eMaxMissionParams; ++i) 
			mParams[i] = 0;
	}
	
	public void updateData(float[] p)
	{
		for(int i = 0; i < Mission.eMaxMissionParams; ++i)
		{
			mParams[i] = p[i];
		}
	}
}
