/*
 * Scene singleton that builds the active game mode and passes Unity's frame callbacks to it. Awake
 * registers the instance and caches the world transform and the camera's starting position. Start
 * calls init, which reads the user's stored mode, creates the matching GameMode and has it
 * initialise and create the player vehicle. Static helpers give other code null-checked access to
 * the mode, its player vehicle and its traffic manager.
 */
using UnityEngine;


public class Gamelogic : MonoBehaviour
{
    public static Gamelogic Instance = null;
    public PlayerVehicle.eVehicle VehicleIDDebug = PlayerVehicle.eVehicle.F1;   //debug code

    public GameObject world = null;

    public Camera mainCamera;
    private Vector3 mainCamStartPos;
    [HideInInspector]
    
    public GameMode gameMode = null;

    public Vector3 playerStartPos = new Vector3(0, 0, 5);

    // the camera follow distance behind the player
    public float cameraFollowDist = 8.5f;

    public Vector3 MainCamStartPos
    {
        get { return mainCamStartPos; }
    }

    private Transform worldTrans;

    void Awake()
    {
        // A newer instance destroys the previous component, so Instance always points at the most
        // recently awakened one.
        if (Instance != null)
        {
            DestroyImmediate(Instance);
        }

        Instance = this;

        worldTrans = world.transform;
        // Recorded in Awake, before Start runs init.
        mainCamStartPos = mainCamera.gameObject.transform.position;
    }

    // Use this for initialization
    void Start()
    {
        init();

        Debug.Log("Start");
    }

    // Update is called once per frame
    void Update()
    {
        // Does nothing until initGameMode has assigned a mode.
        if (gameMode != null)
            gameMode.update();
    }

    void FixedUpdate()
    {
        // Runs at the physics timestep rather than once per frame, and calls the mode's
        // lateUpdate.
        if (gameMode != null)
            gameMode.lateUpdate();
    }

    public Transform getWorldTransform()
    {
        return worldTrans;
    }

    public void init()
    {
        mainCamera.gameObject.transform.position += new Vector3(0, 0, 0);
        initGameMode((eGameModes)User.Instance.getGameMode());
    }
    

    public void initGameMode(eGameModes gm)
    {
        // A value with no matching case leaves gameMode as it was. If it is still null, the init
        // call below throws NullReferenceException.
        switch (gm)
        {
            case eGameModes.FreeRide:
                gameMode = new GMFreeRide();
                break;
            case eGameModes.OneWay:
                gameMode = new GMOneWay();
                break;
            case eGameModes.TwoWay:
                gameMode = new GMTwoWay();
                break;
            case eGameModes.TimeChallenge:
                gameMode = new GMTimeChallenge();
                break;
            default:
                break;
        }
        // The mode is initialised before its player vehicle is created, but it is not started
        // here.
        gameMode.init();
        gameMode.createPlayerVehicle();
    }

    /// <summary>
    /// Starting is kept separate from initGameMode, so a caller must invoke this once the mode
    /// should begin.
    /// </summary>
    public void startGameMode()
    {
        if (gameMode != null)
            gameMode.start();
    }

    /// <summary>
    /// Returns null if no Gamelogic has awakened yet or no mode has been created.
    /// </summary>
    public static PlayerVehicle getPlayerVehicle()
    {
        if (Gamelogic.Instance != null && Gamelogic.Instance.gameMode != null)
            return Gamelogic.Instance.gameMode.playerVehicle;
        return null;
    }

    public static GameMode GM()
    {
        if (Gamelogic.Instance != null)
            return Gamelogic.Instance.gameMode;
        return null;
    }

    public static bool isIngameState()
    {

        return (GM() != null && GM().isIngame());
    }    

    public static TrafficGenerator TFGen()
    {
        if (Gamelogic.Instance != null && Gamelogic.Instance.gameMode != null)
            return Gamelogic.Instance.gameMode.trafficManager;
        return null;
    }
}
