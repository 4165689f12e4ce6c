/*
 * Marks an object placed on a road, with its type, size and flags for being passed or near-missed.
 * On Start, when needSpawnChilds is set, a coin is spawned at the local position of each existing
 * child and a CoinAnimHandler is added.
 */
using UnityEngine;

public class RoadObject : MonoBehaviour
{
    [System.Serializable]
    public enum eRoadObjectType
    {
        [HideInInspector]
        Unknown,

        RoadWork_1,
        RoadWork_2,
        RoadWork_3,
        RoadWork_4,
        RoadWork_5,

        Coin_A,
        Coin_B,
        Coin_C,
        Coin_Max,

        [HideInInspector]
        Max,
    }

    public eRoadObjectType objectType;
    public bool needSpawnChilds = false;

    [HideInInspector]
    public bool isOverPassed = false;

    [HideInInspector]
    public bool NearMissed = false;

    public Vector3 size = new Vector3(1.0F, 1.0F, 1.0F);

    private void Awake()
    {
    }

    private void Start()
    {
        if (needSpawnChilds)
        {
            // Read once before the loop, so the coins, which also become children, are never
            // visited and only the original markers are used.
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject pickableObject = GameObject.Instantiate(Storage.Instance.getPickableObject(Constants.ePickableObjects.Coin));
                pickableObject.transform.parent = this.transform;
                pickableObject.transform.localPosition = this.transform.GetChild(i).localPosition;
            }

            gameObject.AddComponent<CoinAnimHandler>();
        }
    }

}
