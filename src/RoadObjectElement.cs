/*
 * Inspector data pairing a road-object type with a SpawnChance, default 100.
 */
using UnityEngine;

public class RoadObjectElement : MonoBehaviour
{
    public RoadObject.eRoadObjectType objectType;
    public int SpawnChance = 100;

}
