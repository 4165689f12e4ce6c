/*
 * Runs one round of the endless driving game. init() prepares the world, createPlayerVehicle()
 * spawns the car, and start() resets every per-round counter and switches to Ingame. While Ingame,
 * update() and lateUpdate() are called each frame and advance distance, score, near misses,
 * missions, official-car spawns, roads, traffic, HUD and part drops. A crash goes through
 * handleCrash, killPlayer and gameOver to the endGame coroutine, then finish() offers a revive or
 * the results, and createResults pays rewards once per round. The class is not a MonoBehaviour, so
 * every delayed step runs as a coroutine started on the Gamelogic singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameMode {

    private const float eOfficialCarStartTimer = 0.5f; //in secs
    /// <summary>
    /// Seconds the HUD coin counter stays visible after the last pickup; every pickup restarts
    /// coinTimer at this value.
    /// </summary>
    private const float eCoinPickUpShowTime = 1f;
    /// <summary>
    /// Only Ingame lets update() and lateUpdate() do work. EndGame also blocks mission events sent
    /// through sendMissionParam without canSendAfterDeath.
    /// </summary>
    public enum eGameModeState
    {
        Invalid = -1,
        Prepare,
        Ingame,
        Pause,
        Restarting,
        EndGame,
    }

    /// <summary>
    /// Stays Invalid from construction until init() sets Prepare.
    /// </summary>
    public eGameModeState gmState = eGameModeState.Invalid;
    public PlayerVehicle playerVehicle;
    protected Gamelogic gamelogic;
    protected bool debugMode = false;

    public TrafficGenerator trafficManager;
    public TrafficGenerator.eTrafficDir trafficDir = TrafficGenerator.eTrafficDir.TwoWay;

    /// <summary>
    /// Static, so they survive rounds; setCleanRoads flips both together.
    /// </summary>
    public static bool DEBUG_CLEAN_ROADS = false;
    public static bool DEBUG_NO_TRAFFIC = false; 


    /// <summary>
    /// Sum of per-frame forward (z) movement since start(); it feeds missions, the results, the
    /// cash reward and the achievements.
    /// </summary>
    protected float distTaken = 0f;
    protected float scoreTaken = 0f;
    /// <summary>
    /// hiSpeedTimeTaken is the current high-speed streak and drops to 0 when the car slows;
    /// hiSpeedTimeTakenTotal keeps the whole round's time for the results.
    /// </summary>
    protected float hiSpeedTimeTaken = 0f;
    protected float hiSpeedTimeTakenTotal = 0f;

    protected int collectedCoins;

    /// <summary>
    /// nearMisses is the current chain, cleared when nearMissTimer runs out, and scales each
    /// near-miss score; nearMissesTotal counts the whole round.
    /// </summary>
    protected int nearMisses;
    protected int nearMissesTotal;
    protected float nearMissTimer = GameBalance.NearMissTimeLimit;
    /// <summary>
    /// Static and not cleared by start(), so it keeps counting across rounds; generateParts zeroes
    /// it only when a part becomes due.
    /// </summary>
    public static float ingameGlobalTimeElapsed = 0f;
    protected float ingameTimeElapsed;

    protected float officialCarTimer = 0f;
    /// <summary>
    /// Threshold for the periodic roll: an official car comes only when Random.Range(0, 100) lands
    /// above this value.
    /// </summary>
    protected int officialCarChance = GameBalance.eOfficialCarSpawnChance;

    protected int scoreEarnedState = 0;//0 - no score status,1 - score got,2 - reward doubled

    protected int reviveCounter = 0;
    protected float reviveDistance = 0f;


    /// <summary>
    /// -1 means no part is pending; generateParts sets these and generateNextVehicleParts /
    /// generateNextMapParts consume them.
    /// </summary>
    protected int nextVehiclePart = -1;
    protected int nextMapPart = -1;

    protected int mapPartsFound = 0;
    protected int carPartsFound = 0;

    protected bool invulnerableMode = false;
    public static bool DEBUG_OLD_TOUCH_CONTROL = false;

    /// <summary>
    /// True only in state 1, so it turns false again once the reward is marked doubled (state 2).
    /// </summary>
    public bool IsScoreWasEarned
    {
        get { return scoreEarnedState == 1; }
    }
    public bool IsRewardDoubled
    {
        get { return scoreEarnedState == 2; }
    }
    /// <summary>
    /// Writes the raw state value; for example assigning 2 makes IsRewardDoubled true.
    /// </summary>
    public int RewardDoubled
    {
        set { scoreEarnedState = value; }
    }
    public float ReviveDistance
    {
        get { return reviveDistance; }
    }
    public int MapPartsFound
    {
        get { return mapPartsFound; }
        set { mapPartsFound = value; }
    }

    public int CarPartsFound
    {
        get { return carPartsFound; }
        set { carPartsFound = value; }
    }
    public int NextVehiclePart
    {
        get { return nextVehiclePart; }
    }
    public int NextMapPart
    {
        get { return nextMapPart; }
    }
    public bool IsInvulnerable
    {
        get { return invulnerableMode; }
    }

    /// <summary>
    /// Player z from the previous frame; the next frame's distDiff is measured from it, and
    /// official-car placement and near-miss checks use it.
    /// </summary>
    protected float lastPlayerZ = 0f;

    /// <summary>
    /// Per-round mission tracking (lane, same-lane distance, evaded objects, announced missions),
    /// cleared in start().
    /// </summary>
    protected MissionHelperParams mHelper = new MissionHelperParams();

    /// <summary>
    /// playNextMusic keeps these to avoid restarting a track that is already the chosen one.
    /// </summary>
    private AudioSource musicSrc = null;
    private SoundManager.eSoundClip2D lastPlayedClip = SoundManager.eSoundClip2D.fx_Menu;

    private float _debugDistTimer = 0f;

    /// <summary>
    /// Lane position picked when the warning appears; spawnOfficialCar overwrites its z with a
    /// fresh one.
    /// </summary>
    private Vector3 nextOfficialCarPos;
    private AIVehicle officialCar;
    private GameObject officialCarWarning;
    protected float officialHudTimer = 0f;

    /// <summary>
    /// coinTimer counts down the on-screen coin display and coinCollectToShow is the number shown
    /// in it; both restart on each pickup.
    /// </summary>
    private float coinTimer = 0f;
    private int coinCollectToShow = 0;

    /// <summary>
    /// Filled by createResults and handed to the results screen by createResultsGUI, so
    /// createResults must run first.
    /// </summary>
    protected ResultsData rData;

    /// <summary>
    /// Takes the Gamelogic singleton and builds its own TrafficGenerator; nothing plays until
    /// init() and start().
    /// </summary>
    public GameMode()
    {
        gamelogic = Gamelogic.Instance;
        gmState = GameMode.eGameModeState.Invalid;
        trafficManager = new TrafficGenerator();
    }

    /// <summary>
    /// Destroys an official car left from the previous round before the world is rebuilt. Sets
    /// Prepare only; start() is what enables play.
    /// </summary>
    public virtual void init()
    {
        gmState = GameMode.eGameModeState.Prepare;
        if (officialCar != null)
        {
            GameObject.Destroy(officialCar.gameObject);
            officialCar = null;
        }
        initWorld();
        // Pausing the AudioListener silences all game audio when the user has sound turned off.
        AudioListener.pause = !User.Instance.SoundEnabled;
    }
    /// <summary>
    /// Instantiates the prefab of the user's selected vehicle under the world transform. revive
    /// uses this overload to place the car at revivePos.
    /// </summary>
    public void createPlayerVehicle(Vector3 startPos)
    {
        playerVehicle = GameObject.Instantiate(Storage.Instance.getVehiclePrefab(User.Instance.getVehicle()));
        playerVehicle.transform.parent = gamelogic.getWorldTransform();
        playerVehicle.transform.position = startPos;
    }
    public void createPlayerVehicle()
    {
        // Records the start z; start() later sets lastPlayerZ to 0 again.
        createPlayerVehicle(gamelogic.playerStartPos);
        lastPlayerZ = gamelogic.playerStartPos.z;
    }

    /// <summary>
    /// The selected map index chooses the road generation distance. updateRoads(0) builds road
    /// ahead of the origin before the player moves.
    /// </summary>
    protected void initWorld()
    {
        int map = User.Instance.getMap();
        RoadGenerator.Instance.GENERATE_DISTANCE = RoadGenerator.Instance.generateDistances[map];
        RoadGenerator.Instance.updateRoads(0f);
        Debug.Log("initWorld - " + RoadGenerator.Instance.GENERATE_DISTANCE);
    }

    /// <summary>
    /// Needs playerVehicle to exist already. Because lastPlayerZ is zeroed here, the first update
    /// adds the car's whole current z to distTaken.
    /// </summary>
    public virtual void start()
    {
        gmState = GameMode.eGameModeState.Ingame;
        playerVehicle.CanMove = true;
        playerVehicle.startEngine();

        distTaken = 0f;
        scoreTaken = 0f;
        reviveDistance = 0f;
        lastPlayerZ = 0f;
        ingameTimeElapsed = 0f;
        _debugDistTimer = 0f;

        nextVehiclePart = -1;
        nextMapPart = -1;

        reviveCounter = 0;
        nearMisses = 0;
        nearMissesTotal = 0;
        nearMissTimer = GameBalance.NearMissTimeLimit;

        mapPartsFound = 0;
        carPartsFound = 0;

        hiSpeedTimeTakenTotal = 0f;
        hiSpeedTimeTaken = 0f;

        mHelper.reset();
        // Seeding lastLane with the current lane lets same-lane distance build up from the first
        // frame.
        mHelper.lastLane = TrafficGenerator.getLaneIdx(playerVehicle.transform.position.x);

        scoreEarnedState = 0;
        User.Instance.IngameAdSession = 0;

        resetOfficialCarParams();

        collectedCoins = 0;
        coinTimer = 0f;
        coinCollectToShow = 0;

        GUI2D.Instance.Hud().showControlsTutorial();

        playNextMusic();

        // Hides a warning left over from the last round and moves it back under the world.
        unParentOfficialCarWarning();
    }

    public float LastPlayerZ
    {
        get { return lastPlayerZ; }
    }

    /// <summary>
    /// Does nothing outside Ingame. Order per frame: distance, score and missions from the new z,
    /// then official cars, then roads and traffic around the player's z, then HUD, timers and part
    /// drops.
    /// </summary>
    public void update()
    {

        if (gmState != GameMode.eGameModeState.Ingame) return;

        // Escape is also the Android back button in Unity. The early return stops the paused frame
        // from advancing anything else.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Gamelogic.GM().pause();
            GUI2D.Instance.CreatePauseMenu();
            return;
        }

        float playerZ = playerVehicle.transform.position.z;

        updateBasicGameModeParams(playerZ);
        updateOfficialCars();

        if (RoadGenerator.Instance != null)
        {
            RoadGenerator.Instance.updateRoads(playerZ);
            trafficManager.update(playerZ, trafficDir);
        }
        updateGUI();
        updateIngameTimers();
        generateParts();

    }

    /// <summary>
    /// Both flags start false and always flip together, so they stay equal unless set elsewhere.
    /// </summary>
    public static void setCleanRoads()
    {
        DEBUG_NO_TRAFFIC = !DEBUG_NO_TRAFFIC;
        DEBUG_CLEAN_ROADS = !DEBUG_CLEAN_ROADS;

    }

    void updateDebugStuffs()
    {
        // Space forces an official-car warning without waiting for the periodic roll.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            startSpawnOfficialCar();
        }
    }

    /// <summary>
    /// Restores the normal chance and zeroes the period, spawn and HUD timers, so no warning or
    /// spawn carries over into a new round.
    /// </summary>
    void resetOfficialCarParams()
    {
        officialCarChance = GameBalance.eOfficialCarSpawnChance;
        officialCarTimer = 0f;
        officialCarStartTimer = 0f;
        officialHudTimer = 0f;        
    }

    /// <summary>
    /// Seconds until the warned official car spawns; a value above 0 means a spawn is pending (see
    /// updateOfficialCars).
    /// </summary>
    protected float officialCarStartTimer = 0f;
    /// <summary>
    /// The raised threshold lasts only until the next periodic roll. At 60, only rolls 61 to 99
    /// pass, which is 39 of the 100 possible values.
    /// </summary>
    public void callOfficialCar()
    {
        officialCarChance = 60;
    }
    /// <summary>
    /// Starts a 2.5 s countdown to the spawn and chooses the lane one index below the player's
    /// lane, 20 units behind. It also shows a red HUD marker and places the warning object near the
    /// player. The HUD timer of 3.5 s keeps the marker up about 1 s after the car appears.
    /// </summary>
    protected void startSpawnOfficialCar()
    {
        officialCarStartTimer = 2.5f;
        
        //set pos
        Vector3 lanePos = Gamelogic.TFGen().getStartPos(TrafficGenerator.getLaneIdx(playerVehicle.transform.position.x) - 1, lastPlayerZ - 20f);
        nextOfficialCarPos = lanePos;
        // lateUpdate keeps the camera at playerZ minus cameraFollowDist, so camera z plus
        // cameraFollowDist is about the player's z. The marker therefore sits 1.35 units behind
        // the player.
        lanePos.z = gamelogic.mainCamera.gameObject.transform.position.z + gamelogic.cameraFollowDist - 1.35f;
        Vector3 uiPos = new Vector3(lanePos.x, lanePos.y, lanePos.z);

        GUI2D.Instance.Hud().setOfficalCarArriving(uiPos, new Color(1f, 0f, 0f));
        officialHudTimer = 3.5f;

        lanePos.z = gamelogic.mainCamera.gameObject.transform.position.z + gamelogic.cameraFollowDist;
        // One warning object is created and then reused by toggling it active.
        if (officialCarWarning == null)
        {
            officialCarWarning = GameObject.Instantiate(Storage.Instance.officialCarWarningPrefab);
        }
        else
        {
            officialCarWarning.SetActive(true);
        }

        // Parenting to the camera makes the warning move with the view while the car approaches.
        officialCarWarning.transform.parent = gamelogic.mainCamera.transform;
        officialCarWarning.transform.position = lanePos;
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_CB_Call_1, 1);
    }

    /// <summary>
    /// Called from start() and finish() so the warning is not left attached to the camera between
    /// rounds.
    /// </summary>
    public void unParentOfficialCarWarning()
    {
        if (officialCarWarning != null)
        {
            officialCarWarning.transform.parent = gamelogic.world.transform;
            officialCarWarning.SetActive(false);
        }

    }
    /// <summary>
    /// The car appears 20 units behind the player, rotated 180 degrees with trafficDir 1. It gets
    /// the next traffic ID and is registered with the traffic generator, so it is tracked like
    /// other traffic.
    /// </summary>
    protected void spawnOfficialCar()
    {
        officialCar = GameObject.Instantiate(Storage.Instance.getOfficialCar());
        officialCar.speedType = AIVehicle.eAIVehicleType.OfficialCar;
        officialCar.transform.parent = Gamelogic.Instance.getWorldTransform();

        nextOfficialCarPos.z = lastPlayerZ - 20f;
        officialCar.transform.position = nextOfficialCarPos;
        officialCar.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        officialCar.trafficDir = 1f;

        officialCar.setOfficialVehicle(1, 5f);
        officialCar.TrafficID = Gamelogic.TFGen().nextTrafficID++;
        Gamelogic.TFGen().addTrafficVehicle(officialCar);
    }
    /// <summary>
    /// Runs after update so the camera uses the car's final position for the frame. The camera
    /// follows in z only while the car moves forward and keeps its x and y.
    /// </summary>
    public void lateUpdate()
    {
        if (gmState != GameMode.eGameModeState.Ingame) return;
        
        RoadGenerator.Instance.updateClouds();


        if (playerVehicle.speed.z > 0f)
        {
            gamelogic.mainCamera.gameObject.transform.position = new Vector3(gamelogic.mainCamera.gameObject.transform.position.x,
                                                                              gamelogic.mainCamera.gameObject.transform.position.y, 
                                                                              playerVehicle.transform.position.z - gamelogic.cameraFollowDist);
        }
    }

    /// <summary>
    /// The base mode uses the first entry of each GameBalance table; subclasses may override to
    /// shift where patterns and cross traffic begin.
    /// </summary>
    public virtual int getMinDistForRoadPattern()
    {
        return GameBalance.offSetZForRoadPatterns[0];
    }
    public virtual int getMinDistForCrossTraffic()
    {
        return GameBalance.offSetZForCrossTraffic[0];
    }

    /// <summary>
    /// distDiff is this frame's forward movement: with lastPlayerZ 100 and playerZ 103.5 it is 3.5,
    /// and that is added to distTaken.
    /// </summary>
    protected virtual void updateBasicGameModeParams(float playerZ)
    {
        float distDiff = playerZ - lastPlayerZ;
        distTaken += distDiff;
        lastPlayerZ = playerZ;

        updateNearMiss();

        // The played-round event fires once per round, when distTaken first passes 200.
        if (distTaken > 200f && !mHelper.wasSendPlayRoundEvent)
        {
            MissionManager.Instance.sendEvent(eMissionParamType.Round, 1f);
            mHelper.wasSendPlayRoundEvent = true;
        }

        float playerX = playerVehicle.transform.position.x;

        // Movement counts toward same-lane distance only if the lane index is unchanged since last
        // frame; any lane change resets it to 0.
        if (mHelper.lastLane == TrafficGenerator.getLaneIdx(playerX))
        {
            mHelper.sameLaneDist += distDiff;

            MissionManager.Instance.sendEvent(eMissionParamType.SameLaneDistance, mHelper.sameLaneDist, false);

        }
        else
        {
            mHelper.sameLaneDist = 0f;
        }

        mHelper.lastLane = TrafficGenerator.getLaneIdx(playerX);

        MissionManager.Instance.sendEvent(eMissionParamType.Distance, distDiff);
        MissionManager.Instance.sendEvent(eMissionParamType.DistanceMin, distDiff, eMissionParamType.DistanceMax, distDiff);
        
        // After the minimum road-pattern distance, the road generator is polled for avoided
        // objects once every 5 units of travel instead of every frame.
        if (playerZ > getMinDistForRoadPattern())
        {
            mHelper.checkEvadeRoadObjct -= distDiff;
            if (mHelper.checkEvadeRoadObjct <= 0f)
            {
                mHelper.checkEvadeRoadObjct = 5f;
                int thisRoundEvaded = RoadGenerator.Instance.getAvoidedRoadObjects();
                if (thisRoundEvaded > 0)
                {
                    mHelper.evadedRoadObj += thisRoundEvaded;
                    MissionManager.Instance.sendEvent(eMissionParamType.RoadBlocksEvaded, thisRoundEvaded);
                }
            }
        }

        // Reads missions 0 to 2, so MissionManager must hold at least three. lastCompletedMissions
        // stores the announced ID so each completion is shown once. The break announces at most
        // one per frame, and the rest follow on later frames.
        Mission m;
        for (int i = 0; i < 3; i++)
        {
            m = MissionManager.Instance.missions[i];
            if (m.isCompleted())
            {
                if (mHelper.lastCompletedMissions[i] != m.ID)
                {
                    GUI2D.Instance.Hud().showMissionComplete(i);
                    SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Game_Mission_Complete);
                    mHelper.lastCompletedMissions[i] = m.ID;
                    User.Instance.saveData();
                    break;
                }
            }
        }

        // Calls the float overload, which adds score; the int overload only refreshes the HUD.
        updateScore(distDiff);
    }

    /// <summary>
    /// When nearMissTimer crosses 0 the chain is reset, so a later near miss scores from the base
    /// value again.
    /// </summary>
    protected virtual void updateIngameTimers()
    {
        ingameTimeElapsed += Time.deltaTime;
        ingameGlobalTimeElapsed += Time.deltaTime;
        if (nearMissTimer > 0f)
        {
            nearMissTimer -= Time.deltaTime;
            if (nearMissTimer < 0f)
            {
                nearMissTimer = 0f;
                nearMisses = 0;
            }
        }
    }

    /// <summary>
    /// officialCarTimer counts up to the period. revive subtracts 5 s from it, which delays the
    /// next roll.
    /// </summary>
    protected virtual void updateOfficialCars()
    {
        officialCarTimer += Time.deltaTime;

        if (officialCarStartTimer > 0f)
        {
            officialCarStartTimer -= Time.deltaTime;
            if (officialCarStartTimer <= 0f)
            {
                spawnOfficialCar();
            }
        }

        if (officialHudTimer > 0f)
        {
            officialHudTimer -= Time.deltaTime;
            if (officialHudTimer <= 0f)
            {
                GUI2D.Instance.Hud().HideOfficalCarUI();
            }
        }

        // Every period there is one roll and the timer restarts, so there is at most one warning
        // per period from this path.
        if (officialCarTimer > GameBalance.eOfficialCarTimePeriodInSec)
        {
            officialCarTimer = 0f;
            // Random.Range with ints excludes the max, giving 0 to 99; a spawn happens only above
            // the threshold.
            if (UnityEngine.Random.Range(0, 100) > officialCarChance)
            {
                startSpawnOfficialCar();
            }
            // Restoring the default means callOfficialCar affects only one roll.
            officialCarChance = GameBalance.eOfficialCarSpawnChance;
        }
    }

    /// <summary>
    /// All score goes through here so the Score mission sees every increment.
    /// </summary>
    private void addScore(float newScrVal)
    {
        scoreTaken += newScrVal;
        MissionManager.Instance.sendEvent(eMissionParamType.Score, newScrVal);
    }

    /// <summary>
    /// Distance score is distDiff times ScoreDistanceMultiplier. While at high speed it also adds
    /// deltaTime times ScoreHiSpeedMultiplier and grows both high-speed timers. Slowing down clears
    /// only the current streak.
    /// </summary>
    protected virtual void updateScore(float distDiff)
    {
        bool isFast = playerVehicle.isOnHighSpeed();

        float val = distDiff * GameBalance.ScoreDistanceMultiplier;
        addScore(val);

        float dtPart = Time.deltaTime;
        if (isFast)
        {
            hiSpeedTimeTaken += dtPart;
            hiSpeedTimeTakenTotal += dtPart;
            val = dtPart * GameBalance.ScoreHiSpeedMultiplier;
            addScore(val);

            MissionManager.Instance.sendEvent(eMissionParamType.HiSpeedTime, dtPart);
            MissionManager.Instance.sendEvent(eMissionParamType.DistanceOnHiSpeed, distDiff);
        }
        else
        {
            hiSpeedTimeTaken = 0f;
        }

        MissionManager.Instance.sendEvent(eMissionParamType.Time, dtPart);
    }

    /// <summary>
    /// Ignored outside Ingame, so a second collision after death does nothing: endGame sets EndGame
    /// synchronously when gameOver starts it.
    /// </summary>
    public virtual void handleCrash(PlayerVehicle v, Collision collision)
    {
        if (!isIngame()) return;

        Constants.eLayers layer = (Constants.eLayers)collision.gameObject.layer;
        switch (layer)
        {
            // A busted car never kills: it pauses the player's physics and pays its crash reward
            // once per car. A car that is not busted but already crashed does not kill either.
            // Every traffic hit ends with aiV.crash(0.2f).
            case Constants.eLayers.TrafficVehicles:

                AIVehicle aiV = collision.gameObject.GetComponent<AIVehicle>();
                bool shouldKill = true;

                if (!aiV.IsBusted)
                {
                    aiV.CanMove = false;
                    aiV.haltVehicle();
                    if (!aiV.IsCrashed)
                    {
                        // The crashed vehicle's ID is sent as a float and is allowed even after
                        // death.
                        sendMissionParam(eMissionParamType.CarType, Util.castFloatFromInt((int)aiV.ID), true);

                    }
                    else
                    {
                        shouldKill = false;
                    }
                }
                else
                {
                    shouldKill = false;
                    v.pausePhysics();

                    if (!aiV.IsBustedByVehicle)
                    {
                        GUI2D.Instance.Hud().setBustedCarVal(aiV.transform.position, GameBalance.BustedVehicleCrashReward, new Color(1f, 0.5f, 0.5f));
                        aiV.IsBustedByVehicle = true;
                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Game_Car_Crash_1);
                        mHelper.carSwipedOut++;
                    }
                }
                aiV.crash(0.2f);
                if (shouldKill)
                {

                    killPlayer(v, (int)aiV.trafficDir);
                }

                break;

            // A train always kills; its mission param is allowed after death.
            case Constants.eLayers.Train:
                AIVehicle aiT = collision.gameObject.GetComponent<AIVehicle>();
                sendMissionParam(eMissionParamType.TrainCrash, 1f, true);
                aiT.CanMove = false;

                aiT.setPhysicsEnabled(false);
                aiT.haltVehicle();
                aiT.stopAudioSource();
                killPlayer(v, (int)aiT.trafficDir);

                break;

            // Road objects kill with direction 1 because they have no traffic direction.
            case Constants.eLayers.RoadObject:
                killPlayer(v, 1);
                break;
        }


    }

    /// <summary>
    /// Stores revivePos at the crash x and z but at the start height, so a revived car spawns on
    /// the road surface. It then halts the car, plays the crash effect and ends the game.
    /// </summary>
    void killPlayer(PlayerVehicle v, int trafficDir)
    {
        SoundManager.Instance.PlayRandom2D(SoundManager.eSoundClip2D.fx_Game_Car_Crash_2, 4);

        revivePos = v.transform.position;
        revivePos.y = gamelogic.playerStartPos.y;

        v.haltVehicle();
        v.CanMove = false;

        v.crashedEffect(trafficDir);

        gameOver(false);
    }

    /// <summary>
    /// Checked only at speed.z of 25 or more. An object counts when it is 0.5 to 3 units behind the
    /// player and the side gap is within NearMissDistance. The side gap is the centre distance
    /// minus both half-widths. For example, widths 2 and 2 with centres 2.3 apart give a gap of
    /// 0.3. Overlapping objects (gap not positive) never count.
    /// </summary>
    protected virtual void updateNearMiss()
    {

        if (playerVehicle.speed.z < 25f) return;

        List<AIVehicle> listTraffic = trafficManager.getTrafficVehicles();
        float px = playerVehicle.transform.position.x;

        for(int i = 0; i < listTraffic.Count; i++)
        {
            // The NearMissed flag stops one vehicle from scoring on several frames while it stays
            // in the 0.5 to 3 band.
            if (listTraffic[i].hasSpecialVehicle()) continue;
            if (listTraffic[i].NearMissed) continue;
            Vector3 targetPos = listTraffic[i].transform.position;
            
            float distBehindPlayer = lastPlayerZ - targetPos.z;
            if (distBehindPlayer > 0.5f && distBehindPlayer < 3)
            {
                float _distX = Mathf.Abs(px - targetPos.x);
                float _addedUpWidths = (playerVehicle.vehicleParams.VehicleSize.x * 0.5f) + (listTraffic[i].vehicleParams.VehicleSize.x * 0.5f);

                if (_addedUpWidths < _distX)
                {
                    float _distSideMinus = Mathf.Abs(_distX - _addedUpWidths);
                    if (_distSideMinus <= GameBalance.NearMissDistance)
                    {   //near miss
                        listTraffic[i].NearMissed = true;
                        nearMisses++;
                        nearMissesTotal++;
                        // Score grows with the chain and is capped: the third in a chain gives 3
                        // times ScoreNearMiss, unless ScoreNearMissMax is lower.
                        int score = Mathf.Min(GameBalance.ScoreNearMissMax, GameBalance.ScoreNearMiss * nearMisses);
                        addScore(score);
                        GUI2D.Instance.Hud().setNearMiss(playerVehicle.transform.position, score);
                        MissionManager.Instance.sendEvent(eMissionParamType.NearMiss, 1f);
                        SoundManager.Instance.PlayRandom2D(SoundManager.eSoundClip2D.fx_NearMiss_1, 3);
                        nearMissTimer = GameBalance.NearMissTimeLimit;
                    }
                }
            }
        }

        // Non-traffic road areas use the same test, with their own size.x as the width.
        List<RoadObject> nonTrafficAreas = RoadGenerator.Instance.getNonTrafficAreas();
        for (int i = 0; i < nonTrafficAreas.Count; i++)
        {
            if (nonTrafficAreas[i].NearMissed) continue;
            Vector3 targetPos = nonTrafficAreas[i].transform.position;

            float distBehindPlayer = lastPlayerZ - targetPos.z;
            if (distBehindPlayer > 0.5f && distBehindPlayer < 3)
            {
                float _distX = Mathf.Abs(px - targetPos.x);
                float _addedUpWidths = (playerVehicle.vehicleParams.VehicleSize.x * 0.5f) + (nonTrafficAreas[i].size.x * 0.5f);

                if (_addedUpWidths < _distX)
                {
                    float _distSideMinus = Mathf.Abs(_distX - _addedUpWidths);
                    if (_distSideMinus <= GameBalance.NearMissDistance)
                    {   //near miss
                        nonTrafficAreas[i].NearMissed = true;
                        nearMisses++;
                        nearMissesTotal++;
                        int score = Mathf.Min(GameBalance.ScoreNearMissMax, GameBalance.ScoreNearMiss * nearMisses);
                        addScore(score);
                        GUI2D.Instance.Hud().setNearMiss(playerVehicle.transform.position, score);
                        MissionManager.Instance.sendEvent(eMissionParamType.NearMiss, 1f);
                        SoundManager.Instance.PlayRandom2D(SoundManager.eSoundClip2D.fx_NearMiss_1, 3);
                        nearMissTimer = GameBalance.NearMissTimeLimit;                        
                    }
                }
            }

        }
    }

 

    protected virtual void updateHUDDistance(float d)
    {
        GUI2D.Instance.Hud().updateDistance(d);
    }

    /// <summary>
    /// Despite the name, this int overload only updates the HUD; updateGUI calls it with
    /// (int)scoreTaken.
    /// </summary>
    protected virtual void updateScore(int score)
    {
        GUI2D.Instance.Hud().updateScore(score);
    }

    /// <summary>
    /// While the timer runs, the count follows the player. When it expires, the count resets, a
    /// register sound plays and the display is removed.
    /// </summary>
    protected virtual void updateCollectedCoinsGUI()
    {
        if (coinTimer > 0f)
        {
            coinTimer -= Time.deltaTime;
            if (coinTimer <= 0f)
            {
                coinCollectToShow = 0;
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_CoinPickRegister);
                GUI2D.Instance.Hud().destroyCollectedCoins();
            }
            else
            {
                Vector3 playerPos = playerVehicle.transform.position;
                GUI2D.Instance.Hud().updateCollectedCoins(playerPos, coinCollectToShow);
            }
       }
           
    }

    public virtual void updateGUI()
    {
        if (GUI2D.Instance.Hud() != null)
        {
            updateHUDDistance(distTaken);
            GUI2D.Instance.Hud().updateSpeed(Util.convertSpeedToHUD(playerVehicle.speed.z));
            updateScore((int)scoreTaken);

            bool isFast = playerVehicle.isOnHighSpeed();

            if (isFast)
            {
                GUI2D.Instance.Hud().setHiSpeedLabels(true);
                GUI2D.Instance.Hud().updateHiSpeed(hiSpeedTimeTaken);
            }
            else
            {
                GUI2D.Instance.Hud().setHiSpeedLabels(false);
            }

            updateCollectedCoinsGUI();
        }
    }

    public bool isPaused()
    {
        return gmState == eGameModeState.Pause;
    }
    public bool isIngame()
    {
        return gmState == eGameModeState.Ingame;
    }
    /// <summary>
    /// The Pause state makes update() and lateUpdate() return early, and the car is stopped.
    /// </summary>
    public void pause()
    {
        gmState = eGameModeState.Pause;
        playerVehicle.CanMove = false;
        playerVehicle.stopVehicle();
    }


    /// <summary>
    /// Only starts the HUD countdown; gmState stays Pause until onResume runs.
    /// </summary>
    public void resume()
    {
        GUI2D.Instance.Hud().start321();
    }

    /// <summary>
    /// Control comes back one frame after the state turns Ingame, through setControl.
    /// </summary>
    public void onResume()
    {
        playerVehicle.CanMove = true;
        playerVehicle.startEngine();
        gmState = eGameModeState.Ingame;
        gamelogic.StartCoroutine(setControl());

    }

    IEnumerator setControl()
    {
        // Yielding a plain value waits one frame.
        yield return 1;
        GUI2D.Instance.Hud().setControlEnabled();
    }


    /// <summary>
    /// Swaps the HUD for a loading screen and destroys the car. It removes every world child
    /// without a Road component, resets roads, traffic and missions, and then onRestart rebuilds
    /// the round.
    /// </summary>
    public void restart()
    {
        gmState = eGameModeState.Restarting;
        GUI2D.Instance.DestroyHUD();
        GUI2D.Instance.CreateLoading();
        if (playerVehicle != null)
        {
            playerVehicle.destroyCar();
        }

        for (int i = 0; i < gamelogic.world.transform.childCount; i++)
        {
            Road r = gamelogic.world.transform.GetChild(i).GetComponent<Road>();
            if (r == null)
            {
                // DestroyImmediate removes the child at once, so the next child moves into index
                // i; i-- keeps the loop from skipping it.
                GameObject.DestroyImmediate(gamelogic.world.transform.GetChild(i).gameObject);
                i--;
                continue;
            }
        }

        RoadGenerator.Instance.reset();
        trafficManager.reset();

        MissionManager.Instance.updateMissions();

        gamelogic.StartCoroutine(onRestart());

    }

    /// <summary>
    /// start() needs the car, so it runs last. The 0.1 s wait comes after init() builds roads, and
    /// the 0.5 s wait comes before the HUD replaces the loading screen.
    /// </summary>
    IEnumerator onRestart()
    {
        init();

        yield return new WaitForSeconds(0.1f);

        createPlayerVehicle();
        gamelogic.mainCamera.gameObject.transform.position = gamelogic.MainCamStartPos;

        yield return new WaitForSeconds(0.5f);
        GUI2D.Instance.CreateHUD();
        GUI2D.Instance.DestroyLoading(true);
        start();
    }

    protected Vector3 revivePos;
    /// <summary>
    /// Each revive raises the next ticket price. reviveDistance is distTaken plus 50, and traffic
    /// and road objects are cleared. Any pending official-car spawn is cancelled and the next roll
    /// is pushed back 5 s.
    /// </summary>
    public virtual void revive()
    {
        GUI2D.Instance.CreateHUD();
        SoundManager.Instance.Stop2D(SoundManager.eSoundClip2D.fx_TrainCross);
        reviveCounter++;
        reviveDistance = distTaken + 50f;
        trafficManager.clearTraffic();
        RoadGenerator.Instance.clearRoadObjects();
        officialCarStartTimer = 0f;
        officialCarTimer -= 5f;

        playerVehicle.destroyCar();
        gamelogic.StartCoroutine(_revive());

    }

    /// <summary>
    /// Spreads the rebuild over frames: the car is recreated at revivePos, starts blinking, and
    /// three frames later onResume returns the state to Ingame.
    /// </summary>
    protected IEnumerator _revive()
    {
        yield return 1;
        yield return 1;
        createPlayerVehicle(revivePos);
        yield return 1;
        playerVehicle.startBlinkingCar();
        yield return 1;
        yield return 1;
        yield return 1;
        onResume();
        playerVehicle.startEngine();
    }

    /// <summary>
    /// A revive is offered when lastPlayerZ is at least 500 and cash covers 100 times
    /// (reviveCounter + 1); the second revive costs 200. The ExtraLife_1 perk allows the first one
    /// regardless. An uncompleted FirstCarPurchase tutorial blocks every revive.
    /// </summary>
    public virtual void finish()
    {
        int ticketPrice = 100 * (reviveCounter + 1);
        bool isValid = lastPlayerZ >= 500  && User.Instance.Cash >= ticketPrice;
        if (playerVehicle.hasPerk(ePerks.ExtraLife_1) && reviveCounter<1)
        {
            isValid = true;
        }
        if (!User.Instance.isTutorialCompleted(Constants.eTutorial.FirstCarPurchase))
        {
            isValid = false;
        }
        unParentOfficialCarWarning();
        if (isValid)
        {
            onReviveShown();
        }
        else
        {
            showResults(0f);
        }

    }

    /// <summary>
    /// Uses the same price rule as finish, except that the perk's first revive is free.
    /// </summary>
    protected void onReviveShown()
    {
        GUI2D.Instance.DestroyHUD();
        GUI2D.Instance.CreateRevivePopup();
        int ticketPrice = 100 * (reviveCounter + 1);
        if (playerVehicle.hasPerk(ePerks.ExtraLife_1) && reviveCounter < 1)
        {
            ticketPrice = 0;
        }
        GUI2D.Instance.RevivePopup.Price = ticketPrice;
    }

    public void showResults(float wTime = 0.5f)
    {
        createResults();
        gamelogic.StartCoroutine(onResultsShown(wTime));
    }

    /// <summary>
    /// Order matters to the results screen: distance, total near misses, total high-speed time,
    /// coins picked up.
    /// </summary>
    public float[] getBasicIngameStats()
    {
        return new float[]{
                                distTaken,
                                nearMissesTotal,
                                hiSpeedTimeTakenTotal,
                                collectedCoins
                            };
    }

    IEnumerator onResultsShown(float wTime)
    {
        yield return new WaitForSeconds(wTime);
        GUI2D.Instance.DestroyHUD();
        GUI2D.Instance.CreateMissionResults();
        GUI2D.Instance.getMissionResults().setStats(getBasicIngameStats());
    }

    /// <summary>
    /// Slots 0 to 4 hold base value, map bonus %, car bonus %, class bonus % and final value, for
    /// both score and coins.
    /// </summary>
    protected void initResultsData()
    {
        rData.parts = new int[2];
        rData.parts[0] = carPartsFound;
        rData.parts[1] = mapPartsFound;


        rData.scoreVals = new int[5];
        rData.coinVals = new int[5];
        for (int i = 0; i < rData.scoreVals.Length; i++)
        {
            rData.scoreVals[i] = 0;
            rData.coinVals[i] = 0;
        }
    }

    protected void updateSessionDatas()
    {
    }

    /// <summary>
    /// Rewards are paid only while scoreEarnedState is 0, and it is then set to 1, so running this
    /// again recalculates without paying twice.
    /// </summary>
    public virtual void createResults()
    {
        initResultsData();

        // Time bonus is the seconds played times ScoreIngameTimeMultiplier, raised by the game
        // mode's bonus percentage, and then added to scoreTaken.
        float score = scoreTaken + (ingameTimeElapsed) * GameBalance.ScoreIngameTimeMultiplier * (1f + GameBalance.GameModeScoreBonuses[User.Instance.getGameMode()] * 0.01f);
        rData.scoreVals[0] = (int)score;

        int map = User.Instance.getMap();
        bool isCityBonusEnabled = true;
        // On the City map with the city bonus off, the map bonus is 0 for both score and cash.
        if(map == (int)Road.eRoadTheme.City && !User.Instance.isCityBonusEnabled())
        {
            isCityBonusEnabled = false;
        }

        int bonus = isCityBonusEnabled ? Road.getThemeBonusVal(map, (int)Road.eThemeBonus.ScoreBonus) : 0;
        int total = bonus;
        rData.scoreVals[1] = bonus;

        bonus = VehicleParams.getVehilceBonusVal(User.Instance.getVehicle(), (int)ePerks.ScoreBonus_1);
        total += bonus;
        rData.scoreVals[2] = bonus;


        int vCat = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)User.Instance.getVehicle());


        bonus = VehicleParams.getVehilceClassBonusVal(User.Instance.getVehicle(), User.Instance.getUnlockedVehiclesInCategory(vCat), (int)ePerks.ScoreBonus_1);
        total += bonus;
        rData.scoreVals[3] = bonus;

        // Percent bonuses add up before being applied: base 1000 with 10 + 5 + 0 gives 1000 × 1.15
        // = 1150.
        int finalScore = (int)System.Math.Round(rData.scoreVals[0] * (1f + (total * 0.01f)));
        rData.scoreVals[4] = finalScore;

        rData.wasHiScore = setHiScore(finalScore);

        if (debugMode)
        {
            Debug.Log("RESULTS - Distance: " + distTaken + " Ms");
            Debug.Log("RESULTS - Time: " + ingameTimeElapsed + " secs");
            Debug.Log("RESULTS - NearMisses: " + nearMissesTotal);
            Debug.Log("RESULTS - HiSpeed: " + hiSpeedTimeTakenTotal + " secs");
            Debug.Log("RESULTS - MapScoreBonus: " + rData.scoreVals[1] + "%");
            Debug.Log("RESULTS - CarScoreBonus: " + rData.scoreVals[2] + "%");
            Debug.Log("RESULTS - ClassScoreBonus: " + rData.scoreVals[3] + "%");
            Debug.Log("RESULTS - HighScore: " + score);
        }



        bonus = isCityBonusEnabled ? Road.getThemeBonusVal(map, (int)Road.eThemeBonus.CashBonus) : 0;
        total = bonus;
        rData.coinVals[1] = bonus;
        bonus = VehicleParams.getVehilceBonusVal(User.Instance.getVehicle(), (int)ePerks.CashBonus_1);
        total += bonus;
        rData.coinVals[2] = bonus;
        bonus = VehicleParams.getVehilceClassBonusVal(User.Instance.getVehicle(), User.Instance.getUnlockedVehiclesInCategory(vCat), (int)ePerks.CashBonus_1);
        total += bonus;
        rData.coinVals[3] = bonus;

        int baseScore = rData.scoreVals[0];
        // Cash from score is 0.6% of the base score, truncated: 1000 gives 6. Road coins are added
        // at eCoinValue each.
        int cashOnly = (int)(baseScore * 0.01f * 0.6f);
        cashOnly += collectedCoins * GameBalance.eCoinValue;
        rData.coinVals[0] = cashOnly;
        if (debugMode)
        {
            Debug.Log("RESULTS - cashEarned: " + cashOnly + " coins");
            Debug.Log("RESULTS - collected coins on road: " + collectedCoins + " coins");
        }

        int newCash = (int)System.Math.Round(cashOnly * (1f + (total * 0.01f)));
        // The bonus item doubles cash after the percent bonuses are applied.
        if (User.Instance.hasBonusItem((int)StoreManager.eBonusItem.x2_Coins_AfterRound))
            newCash *= 2;
        rData.coinVals[4] = newCash;
        if (debugMode)
        {
            Debug.Log("RESULTS - MapRewardBonus: " + rData.coinVals[1] + "%");
            Debug.Log("RESULTS - CarRewardBonus: " + rData.coinVals[2] + "%");
            Debug.Log("RESULTS - ClassRewardBonus: " + rData.coinVals[3] + "%");
            Debug.Log("RESULTS - finalCashEarned: " + newCash + " coins");
        }

        if (scoreEarnedState == 0)
        {
            MissionManager.Instance.sendEvent(eMissionParamType.Coins, cashOnly);

            User.Instance.addCash(newCash);

            User.Instance.DistanceToFreeVideo += distTaken;
            User.Instance.IngameAdSession += distTaken;

            User.Instance.saveData();

            uploadAchievements();

            scoreEarnedState = 1;

            // A round of 1500 or more distance enables the rating popup.
            if (distTaken >= 1500)
            {
                RatingManager.Instance.EnableRatingPopup = true;
            }

            updateSessionDatas();
        }
    }

    /// <summary>
    /// Needs createResults to have filled rData first.
    /// </summary>
    public void createResultsGUI()
    {
        GUI2D.Instance.CreateResults();
        GUI2D.Instance.ResultsGUI().setResults(rData);
    }

    /// <summary>
    /// The first counter advances by whole hundreds of this round's distance. The other two add
    /// each round's distance to a stored remainder and advance by whole thousands. For example,
    /// stored 700 plus 1800 gives 2 and stores 500.
    /// </summary>
    void uploadAchievements()
    {
        int val;
        val = (int)(distTaken * 0.01f);
        GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_1", val);

        float storedMeter = User.Instance.getAchievementHelperData("YOUR_ACHIEVEMENT_ID_2");

        float totalMeter = distTaken + storedMeter;
        val = (int)(totalMeter * 0.001f);
        float remainingMeter = totalMeter - (val * 1000);

        User.Instance.setAchievementHelperData("YOUR_ACHIEVEMENT_ID_2", remainingMeter);
        GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_2", val);

        storedMeter = User.Instance.getAchievementHelperData("YOUR_ACHIEVEMENT_ID_3");

        totalMeter = distTaken + storedMeter;
        val = (int)(totalMeter * 0.001f);
        remainingMeter = totalMeter - (val * 1000);
        User.Instance.setAchievementHelperData("YOUR_ACHIEVEMENT_ID_3", remainingMeter);
        GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_3", val);

        if (mHelper.evadedRoadObj > 0)
        {
            GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_4", mHelper.evadedRoadObj);
            GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_5", mHelper.evadedRoadObj);
            GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_6", mHelper.evadedRoadObj);
        }

        if (mHelper.carSwipedOut > 0)
        {
            GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_7", mHelper.carSwipedOut);
            GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_8", mHelper.carSwipedOut);
            GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_9", mHelper.carSwipedOut);
        }
    }

    /// <summary>
    /// The base mode records no high score and always returns false; subclasses override it.
    /// </summary>
    public virtual bool setHiScore(int score)
    {
        return false;
    }

    /// <summary>
    /// Halts traffic and stops the train-crossing sound before the end sequence starts.
    /// </summary>
    public virtual void gameOver(bool wasSuccess = false)
    {
        MissionManager.Instance.sendEvent(eMissionParamType.Crash, 1);
        SoundManager.Instance.Stop2D(SoundManager.eSoundClip2D.fx_TrainCross);
        trafficManager.resetRadioPlay();
        haltCrossTraffic();

        gamelogic.StartCoroutine(endGame());
    }

    /// <summary>
    /// Code before the first yield runs at StartCoroutine, so EndGame is set immediately and the
    /// same frame's collisions are ignored. finish() follows 0.5 s later.
    /// </summary>
    protected IEnumerator endGame()
    {
        gmState = eGameModeState.EndGame;
        yield return new WaitForSeconds(0.5f);
        finish();
    }

    protected void haltCrossTraffic()
    {
        trafficManager.haltTraffic();
    }

    /// <summary>
    /// Runs once the global timer reaches the user's next part time. It resets the timer and the
    /// stored time, clears pending parts, and picks one kind. A vehicle part is chosen when the 0
    /// to 99 roll is at most the odds or no map part is left.
    /// </summary>
    protected virtual void generateParts()
    {
        float nextPartTime = User.Instance.getNextPartTime();
        if (nextPartTime > ingameGlobalTimeElapsed) return;

        ingameGlobalTimeElapsed = 0;

        User.Instance.setNextPartTime(-1);
        nextVehiclePart = -1;
        nextMapPart = -1;
        int partOdd = randomizePartChance();

        if (partOdd == -1) return;

        int mapPart = User.Instance.getNextMapPart();
        if (UnityEngine.Random.Range(0, 100) <= partOdd || mapPart == -1)
        {
            nextVehiclePart = User.Instance.getNextVehiclePart();
        }
        else
        {
            nextMapPart = mapPart;
        }
    }

    /// <summary>
    /// Returns the percent chance of a vehicle part, or -1 when none remain. Three vehicle and one
    /// map part give 75. One and nine give 10, which is clamped up to 20. With no map parts left
    /// the result is 100, since the clamp is skipped.
    /// </summary>
    public static int randomizePartChance()
    {
        int remVehParts = User.Instance.getRemainingVehicleParts();
        int remMapParts = User.Instance.getRemainingMapParts();
        int remTotal = remVehParts + remMapParts;

        if (remTotal == 0)
        {
            return -1;
        }

        float ratio = (float)remVehParts / (float)remTotal;
        int odd = (int)(100f * ratio);
        if (remMapParts > 0)
        {
            odd = Mathf.Clamp(odd, 20, 80);
        }
        return odd;
    }

    /// <summary>
    /// Gives the spawned pickup the pending part and clears it. A player who hasn't done the part
    /// tutorial is paused to see it.
    /// </summary>
    public void generateNextVehicleParts(Vector3 pos)
    {
        GameObject pGo = GameObject.Instantiate(Storage.Instance.getPickableObject(Constants.ePickableObjects.VehiclePart));
        pGo.transform.parent = Gamelogic.Instance.getWorldTransform();
        pGo.transform.position = pos + new Vector3(0f, 0f, 0f);
        Part part = pGo.GetComponent<Part>();
        if (part != null)
        {
            part.vehiclePart = nextVehiclePart;
        }
        nextVehiclePart = -1;
        if (!User.Instance.isTutorialCompleted(Constants.eTutorial.Part))
        {
            showPartTutorial();
        }
    }
    public void generateNextMapParts(Vector3 pos)
    {
        GameObject pGo = GameObject.Instantiate(Storage.Instance.getPickableObject(Constants.ePickableObjects.MapPart));
        pGo.transform.parent = Gamelogic.Instance.getWorldTransform();
        pGo.transform.position = pos + new Vector3(0f, 0f, 0f);
        Part part = pGo.GetComponent<Part>();
        if (part != null)
        {
            part.mapPart = nextMapPart;
        }
        nextMapPart = -1;

        if (!User.Instance.isTutorialCompleted(Constants.eTutorial.Part))
        {
            showPartTutorial();
        }
    }

    /// <summary>
    /// Pausing stops the round while the popup is open; onTutorialPartOk then resumes it.
    /// </summary>
    public void showPartTutorial()
    {
        pause();
        GUI2D.Instance.CreateTutorialPart();
        GUI2D.Instance.TutorialPart.onOkDelegate += new TutorialPart.OnOkDelegate(onTutorialPartOk);
    }

    /// <summary>
    /// Unsubscribes first so a later tutorial popup does not call this twice. Data is saved only
    /// when completeTutorial reports a change.
    /// </summary>
    public void onTutorialPartOk()
    {
        GUI2D.Instance.TutorialPart.onOkDelegate -= onTutorialPartOk;
        if (User.Instance.completeTutorial(Constants.eTutorial.Part))
        {
            User.Instance.saveData();
        }
        resume();
    }
    /// <summary>
    /// The condition reduces to canSendAfterDeath or gmState not being EndGame.
    /// </summary>
    virtual public void sendMissionParam(eMissionParamType mParam, float param, bool canSendAfterDeath = false)
    {
        if(canSendAfterDeath || (!canSendAfterDeath && this.gmState != GameMode.eGameModeState.EndGame))
        {
            MissionManager.Instance.sendEvent(mParam, param);
        }
    }

    public void showRewardPopup(string desc)
    {
        pause();
        GUI2D.Instance.CreateRewardPopup();
        GUI2D.Instance.RewardPopup.setDesc(desc);
        GUI2D.Instance.RewardPopup.onOkDelegate += new RewardPopup.OnOkDelegate(onRewardOK);
    }

    /// <summary>
    /// Number of queued coin sounds, capped at 5.
    /// </summary>
    protected int coinPickUpSoundStacked = 0;
    protected AudioSource coinPickAudioSrc = null;
    /// <summary>
    /// The first pickup creates the audio source. Later pickups replay it when idle, or queue a
    /// replay while it plays. The first queued replay starts the playCoinPickUps coroutine.
    /// </summary>
    public void coinPickedUp()
    {
        collectedCoins++;
        coinTimer = eCoinPickUpShowTime;
        coinCollectToShow++;

        if(coinPickAudioSrc == null)
        {
            coinPickAudioSrc = SoundManager.Instance.Play2DWithAudio(SoundManager.eSoundClip2D.fx_CoinPickUp_1);
        }
        else
        {
            if(!coinPickAudioSrc.isPlaying)
            {
                coinPickAudioSrc.Play();
            }
            else
            {
                if(coinPickUpSoundStacked < 5)
                {
                    coinPickUpSoundStacked++;
                }

                if(coinPickUpSoundStacked == 1)
                {
                    gamelogic.StartCoroutine(playCoinPickUps());
                }
            }
        }
    }


    /// <summary>
    /// Every two frames, plays one queued replay if the source has finished, until the queue is
    /// empty.
    /// </summary>
    IEnumerator playCoinPickUps()
    {
       while (coinPickUpSoundStacked > 0)
        {
            yield return 1;
            yield return 1;

            if (coinPickAudioSrc != null && !coinPickAudioSrc.isPlaying)
            {
                coinPickUpSoundStacked--;
                coinPickAudioSrc.Play();
            }
        }
        yield return 1;
    }

    public void onRewardOK()
    {
        // A new delegate for the same method and target compares equal, so this removes the
        // earlier subscription.
        GUI2D.Instance.RewardPopup.onOkDelegate -= new RewardPopup.OnOkDelegate(onRewardOK);
        resume();
    }

    /// <summary>
    /// Picks one of two tracks at even odds; if it matches the last pick, the current track keeps
    /// playing. lastPlayedClip starts as a menu clip, so the first call always starts music.
    /// </summary>
    protected void playNextMusic()
    {
        if (!User.Instance.MusicEnabled) return;

        SoundManager.eSoundClip2D _clip;
        if(UnityEngine.Random.Range(0f, 1f) <= 0.5)
        {
            _clip = SoundManager.eSoundClip2D.msc_Traffic_Free_1;
        }
        else
        {
            _clip = SoundManager.eSoundClip2D.msc_Traffic_Free_2;
        }

        if (lastPlayedClip != _clip)
        {
            if(musicSrc != null)
            {
                musicSrc.Stop();
            }
            musicSrc = SoundManager.Instance.PlayMusic(_clip, SoundManager.MusicVolume);
            
        }

        lastPlayedClip = _clip;

    }
}
