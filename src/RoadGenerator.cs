/*
 * Streams an endless road along z from pooled pieces. Awake fills a pool with two inactive copies
 * of each road prefab of the user's map. updateRoads takes the player's z and returns pieces more
 * than 30 units behind it to the pool. It then appends pieces at actZ until the road ahead covers
 * GENERATE_DISTANCE, and rebuilds the list of road objects on the laid pieces. Piece types come
 * from a queue of up to five shuffled, distinct types, and Storage.Instance and User.Instance must
 * exist before Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadGenerator : MonoBehaviour
{
    /// <summary>
    /// A piece is recycled once the player passes its end by more than this; for a piece at z 0
    /// with length 40, that is when dist exceeds 70.
    /// </summary>
    private const float eMinRemoveRoadDistance = 30;

    /// <summary>
    /// How much Road-Pieces we need to store at Start.
    /// Gap/Other Road + Straight road
    /// </summary>
    private const int eStartPoolSize = 2;

    /// <summary>
    /// Needed for Pool-Storage
    /// </summary>
    private const int eMaxGenType = 5;

    //  look at inspector
    public Camera mainCamera;
    public float[] generateDistances = new float[] { 100.0F, 72.0F, 140.0f, 140.0f };
    public float DEBUG_CAMERA_MOVE_SPEED = 5.0F;

    [HideInInspector]
    private float _genDistance = 72.0F;
    public float GENERATE_DISTANCE
    {
        get
        {
            return _genDistance;
        }
        set
        {
            _genDistance = value;
        }
    }

    private GameObject clouds = null;

    private GameObject poolGO;

    private Road actRoad = null;

    /// <summary>
    /// Inactive pieces grouped by road type; keys are created only in uploadPool, for the loaded
    /// map's prefabs.
    /// </summary>
    private Dictionary<int,List<Road>> roadPool = new Dictionary<int, List<Road>>();

    private List<Road> actualRoads = new List<Road>();

    private List<RoadObject> nonTrafficAreas = new List<RoadObject>();

    private float actZ = 0;
    /// <summary>
    /// Road objects go on a piece once actZ reaches this z.
    /// </summary>
    private float nextRoadObjectDist = GameBalance.getOffSetZForRoadPatternsForInit();

    private List<int> roadTypes = new List<int>();

    private static RoadGenerator _inst = null;
    public static RoadGenerator Instance
    {
        get
        {
            return _inst;
        }
    }

    private void Awake()
    {
        // A newer generator destroys the older component, so Instance points to the newest.
        if (Instance != null)
            DestroyImmediate(_inst);

        _inst = this;

        uploadPool(User.Instance.getMap());
    }

    private void Start()
    {
        nextRoadObjectDist = (Gamelogic.GM() != null ? Gamelogic.GM().getMinDistForRoadPattern() : GameBalance.offSetZForRoadPatterns[0]);
        createClouds();
    }

    /// <summary>
    /// Builds two inactive copies per road prefab of the theme; two prefabs sharing a roadType make
    /// Dictionary.Add throw.
    /// </summary>
    public void uploadPool(int theme)
    {
        poolGO = new GameObject("ROAD POOL");

        //  we move this to another place 
        poolGO.transform.position = new Vector3(10000, 10000, 10000);

        List<Road> rPrefabs = Storage.Instance.getRoadPrefabsByTheme(theme);
        for (int r = 0; r < rPrefabs.Count; r++)
        {
            int type = (int)rPrefabs[r].roadType;
            roadPool.Add(type, new List<Road>());
            for (int u = 0; u < eStartPoolSize; u++)
            {
                Road rp = Instantiate(rPrefabs[r]);
                rp.transform.parent = poolGO.transform;
                rp.transform.localPosition = Vector3.zero;
                rp.deactivate(true);//  to have a normal start
                roadPool[type].Add(rp);
            }
        }
    }

    /// <summary>
    /// The first pass pools pieces far behind dist and makes the piece containing dist actRoad. It
    /// also subtracts from GENERATE_DISTANCE the part of each remaining piece that lies ahead of
    /// dist. Example: with a target of 72, one piece at z 0 with length 40 and dist 10 leaves 42,
    /// so pieces of length 25 are added twice (42, then 17, then -8). Last, the road-object list is
    /// rebuilt.
    /// </summary>
    public void updateRoads(float dist)
    {
        int[] toRemove = new int[actualRoads.Count];

        float new_gen_dist = GENERATE_DISTANCE;
        for (int i = 0; i < actualRoads.Count; i++)
        {
            float roadEndZ = actualRoads[i].getRoadTransform().position.z + actualRoads[i].length;
            if (dist > roadEndZ + eMinRemoveRoadDistance)
            {
                actualRoads[i].deactivate(false);
                addRoadToPool((int)actualRoads[i].roadType, actualRoads[i]);
                toRemove[i] = 1;
            }
            else
            {
                toRemove[i] = 0;

                if (dist < roadEndZ)
                {
                    if (dist >= actualRoads[i].getRoadTransform().position.z)
                    {
                        this.actRoad = actualRoads[i];
                    }
                }

                // A piece wholly ahead counts its full length; the one under the player counts
                // only its rest.
                if (dist < roadEndZ)
                {
                    new_gen_dist -= Mathf.Min(roadEndZ - dist, actualRoads[i].length);
                }
            }
        }

        int max = actualRoads.Count;
        // Backwards, so earlier indices stay valid after each RemoveAt.
        for (int j = max - 1; j >= 0; j--)
        {
            if (toRemove[j] == 1)
            {
                actualRoads.RemoveAt(j);
            }
        }

        //  add new
        max = actualRoads.Count;
        // At most 1000 pieces per call, even for zero-length pieces.
        for (int i = 1000; new_gen_dist > 0.0F && i > 0; i--)
        {
            Road nextRoad = getNextRoadType();

            nextRoad.transform.parent = Gamelogic.Instance.getWorldTransform();
            nextRoad.transform.position = new Vector3(0, 0, actZ);
            nextRoad.activate();
            // Patterns are spaced at least roadPatternGenDist apart, measured between piece
            // starts.
            if (actZ >= nextRoadObjectDist)
            {
                nextRoad.generateRoadObjectPattern(actZ);
                nextRoadObjectDist = actZ + GameBalance.roadPatternGenDist;
            }
            actZ += nextRoad.length;
            actualRoads.Add(nextRoad);

            new_gen_dist -= nextRoad.length;
        }

        //  refill nonTrafficAreas

        max = actualRoads.Count;
        nonTrafficAreas.Clear();
        for (int i = 0; i < max; i++)
        {
            RoadObject[] ro = actualRoads[i].getRoadObjects();
            if (ro != null)
            {
                for (int j = 0; j < ro.Length; j++)
                {
                    nonTrafficAreas.Add(ro[j]);
                }
            }
        }
    }

    /// <summary>
    /// Takes the first pooled piece of the type or, when none is left, instantiates an inactive
    /// one; a type without a pool key makes the lookup throw.
    /// </summary>
    public Road getRoadFromPool(int type)
    {
        Road road = roadPool[type].Count > 0 ? roadPool[type][0] : null;
        if (road == null)
        {
            Road rPref = Storage.Instance.getRoadPrefab(User.Instance.getMap(), type);
            road = Instantiate(rPref);
            road.transform.parent = poolGO.transform;
            road.deactivate(true); //  i know very special, but a must have for pool
        }
        else
        {
            roadPool[type].RemoveAt(0);
        }
        return road;
    }

    public void addRoadToPool(int roadType, Road r)
    {
        r.transform.parent = poolGO.transform;
        r.transform.localPosition = Vector3.zero;
        roadPool[roadType].Add(r);
    }

    /// <summary>
    /// Returns the live list, which each updateRoads clears and refills.
    /// </summary>
    public List<RoadObject> getNonTrafficAreas()
    {
        return nonTrafficAreas;
    }

    /// <summary>
    /// Queues up to five distinct types in random order by drawing without replacement from a local
    /// list. Prefabs that can't start a pattern are eligible only once actZ passes 100.
    /// </summary>
    private void generateRoadTypes()
    {
        List<Road> roadPrefs = Storage.Instance.getRoadPrefabsByTheme(User.Instance.getMap());
        List<int> roadTypes = new List<int>();

        for (int i = 0; i < roadPrefs.Count; i++)
        {
            if (roadPrefs[i].canStartPattern || (!roadPrefs[i].canStartPattern && this.actZ > 100.0F))
                roadTypes.Add((int)roadPrefs[i].roadType);
        }

        //  now generate Storage
        int max = roadTypes.Count > eMaxGenType ? eMaxGenType : roadTypes.Count;
        for (int i = 0; i < max; i++)
        {
            int idx = Random.Range(0, roadTypes.Count);
            this.roadTypes.Add(roadTypes[idx]);
            roadTypes.RemoveAt(idx);
        }
    }

    /// <summary>
    /// Refills the type queue when it is empty, then pops its head.
    /// </summary>
    public Road getNextRoadType()
    {
        if (roadTypes.Count == 0)
        {
            generateRoadTypes();
        }

        int type = roadTypes[0];
        Road road = getRoadFromPool(type);
        roadTypes.RemoveAt(0);
        return road;
    }

    /// <summary>
    /// Pools every laid piece and restarts at z 0 with an empty type queue; unlike Start, it needs
    /// Gamelogic.GM() to be non-null.
    /// </summary>
    public void reset()
    {
        actZ = 0;
        nextRoadObjectDist = Gamelogic.GM().getMinDistForRoadPattern();
        for (int i = 0; i < actualRoads.Count; i++)
        {
            actualRoads[i].deactivate(false);
            addRoadToPool((int)actualRoads[i].roadType, actualRoads[i]);
        }
        roadTypes.Clear();
        actualRoads.Clear();
        nonTrafficAreas.Clear();

        resetClouds();
    }

    public void clearRoadObjects()
    {
        //  road Object may interact with other traffic
        //  this function disables ready objects
        int max = actualRoads.Count;
        for (int i = 0; i < max; i++)
        {
            if (actualRoads[i] != null)
            {
                actualRoads[i].clearRoadObjects();
            }
        }
    }

    public int getAvoidedRoadObjects()
    {
        int avoided = 0;

        int max = actualRoads.Count;
        for (int i = 0; i < max; i++)
        {
            if (actualRoads[i] != null)
            {
                avoided += actualRoads[i].getAvoidedRoadObjects(Gamelogic.GM().LastPlayerZ);
            }
        }
        return avoided;
    }

    /// <summary>
    /// Keeps the clouds at the camera's x and y and drifts them back in z by a tenth of the
    /// player's z speed per second, so 5 units per second at speed 50.
    /// </summary>
    public void updateClouds()
    {
        if (clouds == null) { return; }
        float speed = (Gamelogic.GM().playerVehicle.speed.z)*0.1F;
        Vector3 cameraPos = mainCamera.gameObject.transform.position;
        clouds.transform.position = new Vector3(cameraPos.x, cameraPos.y, clouds.transform.position.z - 1 * Time.deltaTime * speed);
    }

    private void createClouds()
    {
        // Clouds exist only at High graphics quality or above, and never on Hills.
        if (User.Instance.GraphicsQuality < (int)Constants.eGraphicsQuality.High) return;
		if (User.Instance.getMap () == (int)Road.eRoadTheme.Hills) {
			return;
		}


        GameObject pref = Storage.Instance.getClouds(0);
        clouds = GameObject.Instantiate(pref);
        clouds.transform.parent = mainCamera.gameObject.transform;
        // Integer Random.Range excludes 300, so the z offset is 10 to 299.
        clouds.transform.position += new Vector3(0, 0, Random.Range(10,300));
    }

    private void destroyClouds()
    {
        if (clouds != null)
        {
            DestroyImmediate(clouds.gameObject);
            clouds = null;
        }
    }

    private void resetClouds()
    {
        if (clouds != null)
        { 
            clouds.transform.position = mainCamera.gameObject.transform.position;
        }
    }
}
