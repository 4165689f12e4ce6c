/*
 * Inspector data for a road-object pattern; Storage groups patterns by difficulty, Easy by
 * default.
 */
using UnityEngine;

public class RoadPattern : MonoBehaviour
{
    //  look at inspector !
    public eRObPatternType rpType;
    public float Length = 0.0F;

    [HideInInspector]
    public RoadObjectElement[] roadObjects = null;

	public Road.eRoadDifficulty difficulty = Road.eRoadDifficulty.Easy;

}
