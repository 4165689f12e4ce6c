using UnityEngine;

/// <summary>
/// On the pickable part prefabs. GameMode sets the vehicle or map the part belongs to; -1 means
/// none.
/// </summary>
public class Part : MonoBehaviour
{
    public int vehiclePart = -1;
    public int mapPart = -1;
}
