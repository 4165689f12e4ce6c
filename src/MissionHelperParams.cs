/*
 * Mutable per-round counters used by game modes for mission checks; reset restores start values.
 */
using UnityEngine;

public struct MissionHelperParams
{
    public bool    wasSendPlayRoundEvent;

    public int     lastLane;
    public float   sameLaneDist;
    public float   oppositeLaneDist;
    public float   checkEvadeRoadObjct;
    public int     evadedRoadObj;
    public int     carSwipedOut;
    public int []  lastCompletedMissions;

    public void reset()
    {
        wasSendPlayRoundEvent = false;

        // -1 means no lane has been recorded yet.
        lastLane = -1;
        sameLaneDist = 0;
        oppositeLaneDist = 0;
        checkEvadeRoadObjct = 5;
        evadedRoadObj = 0;
        carSwipedOut = 0;
        // A new array is allocated, so struct copies made before reset keep the previous array.
        lastCompletedMissions = new int[3];
        for (int i = 0; i < lastCompletedMissions.Length; i++)
        {
            lastCompletedMissions[i] = -1;
        }
    }
}
