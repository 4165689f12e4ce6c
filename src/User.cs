/*
 * Keeps the player's persistent progress in one UserData object and exposes it through a lazily
 * created singleton whose getter loads the save and applies the stored graphics quality. saveData
 * turns the data into JSON, compresses it with Zipper, encrypts it with RC4 and writes it to
 * PlayerPrefs under a primary key. It also copies the same string to a backup key, but only once
 * the 300 interval checked by Util.isTimeElapsed has passed. loadData reverses those steps, falls
 * back to the backup key on failure, resets to defaults when nothing usable is found, and runs
 * checkData to migrate older saves. The remaining methods read or change lists inside data (owned
 * vehicles, item attachments, map and vehicle parts, scores, offers) by linear scan, and none of
 * them save, so callers must call saveData to persist a change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class User {

    #region DATA
    /// <summary>
    /// Written into data.version by init and saveData; checkData compares a loaded save's version
    /// against thresholds below this value (10 and 21) to decide which migrations to run.
    /// </summary>
    private const int INT_DATA_VERSION = 23;
    /// <summary>
    /// Primary save slot, rewritten on every saveData call and read first by loadData.
    /// </summary>
    private const string PKEY = "PlayerData";
    /// <summary>
    /// Backup slot holding a copy in the same encoded format, written less often than the primary
    /// and read when the primary cannot be read or decoded.
    /// </summary>
    private const string PKEY_B = "PlayerDataB";
    /// <summary>
    /// Used by RC4 in both saveData and loadData, so both directions must use the same key for a
    /// stored save to decode.
    /// </summary>
    private const string ENCRYPT_KEY = "ENCRYPTION_KEY_PLACEHOLDER";

    /// <summary>
    /// Null until loadData or init assigns it; every accessor below dereferences it without a
    /// check.
    /// </summary>
    private UserData data;
    public UserData Data { get {return data;} }

    /// <summary>
    /// Tick count of the last backup write; starting it at the current time makes the first backup
    /// wait a full interval after the object is created.
    /// </summary>
    private long saveTimer;
    /// <summary>
    /// Kept on the User object and not in UserData, so it is not saved and starts at zero each run.
    /// </summary>
    private float ingameAdSession;
    /// <summary>
    /// Per-achievement running values held only in memory; they are not part of UserData and are
    /// lost when the app closes.
    /// </summary>
    private Dictionary<string, float> achievementHelper = new Dictionary<string, float>();
    #endregion

    #region SINGLETONINSTANCE
	/// <summary>
	/// Assigned before loadData runs, so code reached during loading that asks for User.Instance
	/// gets this same partly loaded object instead of building a second one.
	/// </summary>
	private static User _instance = null;
	public static User Instance {
        get { 
            if (_instance == null) { 
                _instance = new User();
                _instance.loadData();
                // Graphics quality is applied only here, once, right after the first load; later
                // changes to GraphicsQuality are not applied by this class.
                Util.setGraphicsQuality(
                    (Constants.eGraphicsQuality)_instance.GraphicsQuality
                );
            } 
            return _instance;
        }
		// Empty setter: assigning Instance has no effect.
		private set { }
    }
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// Only starts the backup timer; data stays null until loadData or init fills it.
    /// </summary>
    public User() {
        this.saveTimer = Util.GetNow().Ticks;
    }
    #endregion

    #region INIT-RESET-LOADING-SAVING
    /// <summary>
    /// Builds a fresh UserData with new-player defaults. It assumes the UserData constructor
    /// already allocates the missions, missionsCompleted and tutorialsCompleted arrays and the list
    /// fields, since it indexes and adds to them without creating them.
    /// </summary>
    public void init() {
        this.data = new UserData();

        this.data.score = 0;
        this.data.cash = 0;
        this.data.lastSelectedVehicle = -1; //Inital selected vehicle - none
        MapData mapData = new MapData();
        mapData.mapID = 0; //Init default map
        this.data.lastSelectedMap = mapData.mapID;
        mapData.parts = 0; //Init default map - with 0 parts which means is unlocked
        this.data.maps.Add(mapData);
        this.data.lastSelectGameMode = 0;
        this.data.distanceTaken = 0;
        this.data.nextPartTime = GameBalance.DefaultNextPartTime;

        // Three difficulty counters, one per mission slot, matching the three slots filled below.
        for(int i = 0; i < 3; ++i) {
            this.data.missionsCompleted[i] = 0;
        }
        for (int i = 0; i < 3; ++i) {
            this.data.missions[i] = new MissionData();
            // The mission must be generated first so that missions[i].ID read two lines later
            // belongs to this slot's new mission.
            MissionManager.Instance.generateMission(i, true);
            this.data.missions[i].mParams = new float[Mission.eMaxMissionParams];
            this.data.missions[i].mID = MissionManager.Instance.missions[i].ID;
            this.data.missions[i].reset();
        }
        this.data.lastCollectedDay = 0;
        this.data.dailyBonusTimer = Util.GetNow().Ticks;
        this.data.dailyBonusDayDiff = 0;

        this.data.graphicsQuality = (int)GameBalance.defaultGraphQuality;
        this.data.controlMethod = (int)Constants.eControlMethod.TOUCH;

        this.data.speedMeasurement = (int)Constants.eSpeedMeasurement.MPH;

        for (int i = 0; i < this.data.tutorialsCompleted.Length; i++) {
            this.data.tutorialsCompleted[i] = 0;
        }

        this.data.hiScore = 0;
        this.data.hiScoreTwoWay = 0;

        this.data.premiumUser = 0;

        this.data.version = INT_DATA_VERSION;

        this.data.autoDetail = 0;

        this.data.distToFreeVideo = 0f;

        this.data.ratingState = 0;

        this.data.ratingTimer = Util.GetNow().Ticks;

        this.data.missionBtnPressed = 0;

        this.data.soundOn = 1;
        this.data.musicOn = 1;

        // Offers are cleared before SpecialOfferManager.init runs so the manager starts from an
        // empty persisted list.
        this.data.specialOffers.Clear ();

        this.data.timeTrialUnlockProgress = 0;
        this.data.hiScoreTimeTrial = 0;

        this.data.hiStage = 0;

        this.data.featureShown = 0;

        // Runs last, after every field of data is set, so the manager sees complete defaults.
        SpecialOfferManager.Instance.init ();
    }

    /// <summary>
    /// Only reinitialises in memory; nothing is written to PlayerPrefs until a later saveData.
    /// </summary>
    public void reset() {
        this.init();
    }

    /// <summary>
    /// Normally reads the primary key; loadAgainFromBSave reads the backup key instead and is
    /// passed only by the retry inside this method, which limits retries to one.
    /// </summary>
    public void loadData(bool loadAgainFromBSave = false) {
        string surrogateDataStr = String.Empty;
        bool loadCrush = false;
        try {
            surrogateDataStr = !loadAgainFromBSave ? PlayerPrefs.GetString(PKEY, String.Empty) : PlayerPrefs.GetString(PKEY_B, String.Empty);
            // No stored string means a new player, so defaults are built and saved at once, which
            // creates the primary key for the next launch.
            if (String.IsNullOrEmpty(surrogateDataStr))
            {
                reset();
                this.saveData();
                return;
            }
        } catch (Exception e) {
            // Reached only if reading the primary key threw; loadCrush records that the backup is
            // already being used so a later decode failure does not retry again.
            try {
                surrogateDataStr = PlayerPrefs.GetString(PKEY_B, String.Empty);
                loadCrush = true;
                if (String.IsNullOrEmpty(surrogateDataStr))
                {
                    // Here the defaults are not saved, so nothing in PlayerPrefs changes on this
                    // path.
                    reset();
                    return;
                }
            } catch (Exception e2) {
                reset();
                return;
            }
        }

        try {
            // Decoding runs the saveData steps in reverse order: decrypt, then unzip, then parse
            // JSON; a failure at any step lands in the catch below.
            string zippedDataStr = RC4.Decrypt(ENCRYPT_KEY, surrogateDataStr);
            string surrogateDataStrJson = Zipper.UnzipString(zippedDataStr);
            Debug.Log("loadData@2 - " + surrogateDataStrJson.Length);
            UserData surrogateData = JsonUtility.FromJson<UserData>(surrogateDataStrJson);

            // Assigned through _instance; on the Instance getter path that field already refers to
            // this object.
            _instance.data = surrogateData;
            // May rewrite parts of the loaded data for older versions and save immediately.
            this.checkData();

            // The mission managers and offer manager get the loaded state only after migration, so
            // they never see pre-migration values.
            MissionManager.Instance.setMissionDatas(surrogateData.missions);

            for(int si = 0; si< surrogateData.specialOffers.Count; si++)
                SpecialOfferManager.Instance.upload (surrogateData.specialOffers [si]);

        } catch (Exception e) {
            // Falls back to defaults, then retries once from the backup if the primary was being
            // read and no fallback has happened yet. If the backup is empty, the retry takes the
            // new-player path above and saves those defaults.
            reset();
            if (!loadCrush && !loadAgainFromBSave)
                loadData(true);
            Debug.Log("loadData - Exception - "+e.ToString());
        }
    }

    public void saveData() {
        // Stamps the current version so checkData on the next load skips migrations that have
        // already run.
        this.data.version = INT_DATA_VERSION;
        string surrogateDataStrJson = JsonUtility.ToJson(this.data);
        string zippedDataStr = Zipper.ZipString(surrogateDataStrJson);
        string surrogateDataStr = RC4.Encrypt(ENCRYPT_KEY, zippedDataStr);

        // The backup is refreshed only when the interval since saveTimer has elapsed; otherwise
        // only the primary is written, so the backup can lag behind. For example, two saves close
        // together update the backup at most once.
        if (Util.isTimeElapsed(saveTimer, 300)) {
            saveTimer = Util.GetNow().Ticks;
            PlayerPrefs.SetString(PKEY, surrogateDataStr);
            PlayerPrefs.SetString(PKEY_B, surrogateDataStr);
        }
        else
        {
            PlayerPrefs.SetString(PKEY, surrogateDataStr);
        }
    }

    /// <summary>
    /// Migrations for saves written by earlier versions. It saves only when at least one rule
    /// changed something, so an up-to-date save is not rewritten on every load.
    /// </summary>
    public void checkData() {
        bool changes = false;
        // A zero rating timer is treated as unset and restarted from now.
        if (this.data.ratingTimer == 0) {
            this.data.ratingTimer = Util.GetNow().Ticks;
            changes = true;
        }
        //some data could be set default from init - because update...
        if (this.data.version <= 10) {
            this.data.soundOn = 1;
            this.data.musicOn = 1;
            this.data.tutorialsCompleted[6] = 1;
            this.data.tutorialsCompleted[7] = 1;
            changes = true;
        }
        // Below version 21 each owned vehicle gets its default paint job and rims entries;
        // addVehicleItem attaches them and does not duplicate an existing entry. A save at version
        // 15 skips the block above but runs this one.
        if (this.data.version < 21) {
            // Create a dummy attach item for each unlocked car
            int vID = 0;
            for (int i = 0; i < this.data.vehicles.Count; i++) {
                vID = this.data.vehicles[i];
                this.addVehicleItem(vID, (int)eVehicleItemType.PaintJobs, (int)Constants.eVehicleAttachItems.REGULAR_PJ);
                this.addVehicleItem(vID, (int)eVehicleItemType.Rims, VehicleParams.getVehicleDefaultRims(vID));
            }
            changes = true;
        }

        // saveData also stamps INT_DATA_VERSION, so these migrations do not run again on the next
        // load.
        if (changes)
            this.saveData();
    }

    //Graphics quality
    public int GraphicsQuality {
        // Stored as an int and cast to Constants.eGraphicsQuality only by the Instance getter; the
        // setter neither applies nor saves the value.
        get {
            return this.data.graphicsQuality;
        } set {
            this.data.graphicsQuality = value;
        }
    }

    #endregion

    #region SET-GET-PROGRESS-METHODS
    //
    //  GET-SET VEHICLE
    public void setVehicle(int vID) {
        // No check that the vehicle is owned or valid; -1 is the initial value set by init.
        this.data.lastSelectedVehicle = vID;
    }

    public int getVehicle() {
        return this.data.lastSelectedVehicle;
    }

    /// <summary>
    /// Returns false and changes nothing when the vehicle is already owned. Otherwise it records
    /// the vehicle, attaches its default paint job and rims, and unlocks the category achievement
    /// when this addition brings the category's owned count to exactly four.
    /// </summary>
    public bool addVehicle(int vID) {
        for(int i = 0; i < this.data.vehicles.Count; i++) {
            if (this.data.vehicles[i] == vID)
                return false;
        }

        // The category is looked up before the add; the count taken afterwards includes the new
        // vehicle.
        int cat = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)vID);
        this.data.vehicles.Add(vID);
        this.addVehicleItem(vID, (int)eVehicleItemType.PaintJobs, (int)Constants.eVehicleAttachItems.REGULAR_PJ);
        this.addVehicleItem(vID, (int)eVehicleItemType.Rims, VehicleParams.getVehicleDefaultRims(vID));
        int count = getUnlockedVehiclesInCategory(cat);
        // Exactly four, so the achievement fires only on the fourth vehicle of a category and not
        // again for a fifth; categories without a case below unlock nothing.
        if (count == 4) {
            switch((VehicleParams.eCarCategories)cat) {
                case VehicleParams.eCarCategories.Muscle:
                    GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_1");
                    break;
                case VehicleParams.eCarCategories.Race:
                    GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_2");
                    break;
                case VehicleParams.eCarCategories.City:
                    GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_3");
                    break;
                case VehicleParams.eCarCategories.Sport:
                    GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_4");
                    break;
                case VehicleParams.eCarCategories.OldTimer:
                    GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_5");
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Passing -1 to getVehicleItems returns entries in any attach state, so both owned and
    /// equipped paint jobs are listed.
    /// </summary>
    public List<VehicleItemData> getVehiclePaintJobs(int vID) {
        List<VehicleItemData> itemsArr = getVehicleItems(vID, -1);
        List<VehicleItemData> pjs = new List<VehicleItemData>();
        var count = itemsArr.Count;
        for (int i = 0; i < count; i++) {
            if (itemsArr[i].type == (int)eVehicleItemType.PaintJobs) {
                pjs.Add(itemsArr[i]);
            }
        }
        return pjs;
    }
    /// <summary>
    /// Returns the first attached paint-job entry, and REGULAR_PJ when none is attached.
    /// </summary>
    public int getVehicleActPaintJob(int vID) {
        List<VehicleItemData> itemsArr = getVehicleItems(vID, (int)Constants.eVehicleItemAttach.ATTACH);
        int count = itemsArr.Count;
        int paintJob = (int)Constants.eVehicleAttachItems.REGULAR_PJ;
        for (int i = 0; i < count; i++) {
            if (itemsArr[i].type == (int)eVehicleItemType.PaintJobs) {
                paintJob = itemsArr[i].item;
                break;
            }
        }
        return paintJob;
    }
    /// <summary>
    /// Like the paint-job lookup, but returns -1 instead of a default rim when no rim is attached.
    /// </summary>
    public int getVehicleActRim(int vID) {
        List<VehicleItemData> itemsArr = getVehicleItems(vID, (int)Constants.eVehicleItemAttach.ATTACH);
        int count = itemsArr.Count;
        int rim = -1;
        for (int i = 0; i < count; i++) {
            if (itemsArr[i].type == (int)eVehicleItemType.Rims) {
                rim = itemsArr[i].item;
                break;
            }
        }
        return rim;
    }

    public List<VehicleItemData> getVehicleRims(int vID) {
        List<VehicleItemData> itemsArr = getVehicleItems(vID, -1);
        List<VehicleItemData> rims = new List<VehicleItemData>();
        var count = itemsArr.Count;
        for (int i = 0; i < count; i++) {
            if (itemsArr[i].type == (int)eVehicleItemType.Rims) {
                rims.Add(itemsArr[i]);
            }
        }
        return rims;
    }

    /// <summary>
    /// Price and class are read before the vehicle is added. Premium vehicles are paid for with
    /// their full parts requirement through addVehiclePart, and other classes with the coin price
    /// through addCash.
    /// </summary>
    public void purchaseVehicle(int vID) {
        int vclass = (int)VehicleParams.vehicleParamss[vID].vehicleClass;
        int price = VehicleParams.getVehicleCoinPrice(vID).price;

        this.addVehicle(vID);

        if (vclass == (int)VehicleParams.eVehicleClass.PREMIUM) {
            this.addVehiclePart(vID, VehicleParams.vehicleParamss[vID].partsRequired);
        } else {
            this.addCash(-price);
        }
    }

    /// <summary>
    /// Linear scan of the owned vehicle IDs.
    /// </summary>
    public bool isVehicleUnlocked(int vID) {
        for (int i = 0; i < this.data.vehicles.Count; i++) {
            if (this.data.vehicles[i] == vID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Counts owned vehicles that VehicleParams places in the given category; addVehicle uses it
    /// for the four-in-a-category rule.
    /// </summary>
    public int getUnlockedVehiclesInCategory(int category) {
        int count = 0;
        for (int i = 0; i < this.data.vehicles.Count; i++) {
            if (VehicleParams.isVehicleInCategory(category, (PlayerVehicle.eVehicle)this.data.vehicles[i])) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Attaches the item and creates its entry if the vehicle does not have one yet.
    /// </summary>
    public void addVehicleItem(int vID, int iType, int item, int slot = -1) {
        this.updateVehicleItem(vID, iType, item, (int)Constants.eVehicleItemAttach.ATTACH, slot);
    }
    /// <summary>
    /// onlyUpdate is true, so detaching an item the vehicle has no entry for changes nothing and
    /// adds nothing.
    /// </summary>
    public void detachVehicleItem(int vID, int iType, int item, int slot = -1) {
        this.updateVehicleItem(vID, iType, item, (int)Constants.eVehicleItemAttach.DETACH, slot, true);
    }
    /// <summary>
    /// Like addVehicleItem, but an item without an entry is not created, only existing entries are
    /// updated.
    /// </summary>
    public void attachVehicleItem(int vID, int iType, int item, int slot = -1) {
        this.updateVehicleItem(vID, iType, item, (int)Constants.eVehicleItemAttach.ATTACH, slot, true);
    }
    /// <summary>
    /// Writes the status straight onto the first matching entry without the exclusivity rules of
    /// updateVehicleItem; if no entry matches, nothing changes.
    /// </summary>
    public void updateVehicleItemStatus(int vID, int iType, int item, int status) {
        int itemsArrLenght = this.data.vItemDatas.Count;
        List<VehicleItemData> itemArr = new List<VehicleItemData>();
        for (int i = 0; i < itemsArrLenght; i++) {
            if (this.data.vItemDatas[i].vehicleID == vID &&
                this.data.vItemDatas[i].type == iType)
            {
                //sem mam dat itemy daneho tipu pre dane vozidlo
                itemArr.Add(this.data.vItemDatas[i]);
                if (this.data.vItemDatas[i].item == item) {
                    //nasiel som itemec
                    this.data.vItemDatas[i].isAttached = status;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// True only when the vehicle has custom entries for all three Easter items in allEI, whatever
    /// their attach state; for example, two of the three gives false.
    /// </summary>
    public bool isAllEasterItemCollected(int vID) {
        int itemsArrLenght = this.data.vItemDatas.Count;
        int collected = 0;
        int[] allEI = { (int)Constants.eVehicleAttachItems.EASTER_BUNNY_HAT, 
                        (int)Constants.eVehicleAttachItems.EASTER_EGG_RIM, 
                        (int)Constants.eVehicleAttachItems.EASTER_PJ 
                    };
        for (int i = 0; i < itemsArrLenght; i++) {
            if (this.data.vItemDatas[i].vehicleID == vID &&
                this.data.vItemDatas[i].type == (int)eVehicleItemType.Custom)
            {
                for (int a = 0; a < allEI.Length; a++ ) {
                    if (allEI[a] == this.data.vItemDatas[i].item) {
                        collected++;
                        break;
                    }
                }
            }
        }
        if (allEI.Length == collected)
            return true;
        return false;
    }

    /// <summary>
    /// Every entry of this vehicle and type is collected into itemArr for the reset loops below.
    /// vid is the one whose item matches, and stays null when the item has no entry yet.
    /// </summary>
    private void updateVehicleItem(int vID, int iType, int item, int isAttached, int slot, bool onlyUpdate = false) {
        // isAttached holds DETACH, ATTACH, or for custom items the slot number they occupy, which
        // getVehicleItems treats as attached when positive.
        int itemsArrLenght = this.data.vItemDatas.Count;
        List<VehicleItemData> itemArr = new List<VehicleItemData>();
        VehicleItemData vid = null;
        for (int i = 0; i < itemsArrLenght; i++) {
            if (this.data.vItemDatas[i].vehicleID == vID &&
                this.data.vItemDatas[i].type == iType)
            {
                //sem mam dat itemy daneho tipu pre dane vozidlo
                itemArr.Add(this.data.vItemDatas[i]);
                if (this.data.vItemDatas[i].item == item) {
                    //nasiel som itemec
                    vid = this.data.vItemDatas[i];
                }
            }
        }
        // When a paint job is detached, the REGULAR_PJ entry is attached first so the vehicle
        // keeps a paint job; then the target itself is detached.
        if (isAttached == (int)Constants.eVehicleItemAttach.DETACH) {
            switch((eVehicleItemType)iType) {
                //atachnute paintjoby, ak zakazem regular, dam regular
                case eVehicleItemType.PaintJobs:
                    for (int a = 0; a < itemArr.Count; a++) {
                        if (itemArr[a].item == (int)Constants.eVehicleAttachItems.REGULAR_PJ) {
                            itemArr[a].isAttached = (int)Constants.eVehicleItemAttach.ATTACH;
                            break;
                        }
                    }
                    if (vid != null) {
                        vid.isAttached = isAttached;
                        return;
                    }
                    break;
                // Rims follow the same rule, using the vehicle's default rim from VehicleParams as
                // the replacement.
                case eVehicleItemType.Rims:
                    int defRim = VehicleParams.getVehicleDefaultRims(vID);
                    for (int a = 0; a < itemArr.Count; a++) {
                        if (itemArr[a].item == defRim) {
                            itemArr[a].isAttached = (int)Constants.eVehicleItemAttach.ATTACH;
                            break;
                        }
                    }
                    if (vid != null) {
                        vid.isAttached = isAttached;
                        return;
                    }
                    break;
                // Custom items have no replacement; only the target is detached, and the early
                // return means no entry is ever created on this path.
                case eVehicleItemType.Custom:
                    //zakazem custom, mozem zakazat a aj retunovat...
                    if (vid != null) {
                        vid.isAttached = (int)Constants.eVehicleItemAttach.DETACH;
                    }
                    return;
            }
        } else {
            // Paint jobs and rims are exclusive per vehicle. The first other attached entry is
            // detached, which relies on at most one entry of each type being attached at a time,
            // and then the target is attached.
            switch((eVehicleItemType)iType) {
                //atachnute paintjoby, ak atachnem tu co nemam, ostatne zakazem
                case eVehicleItemType.PaintJobs:
                case eVehicleItemType.Rims:
                    for (int a = 0; a < itemArr.Count; a++ ) {
                        if (itemArr[a].item == item)
                            continue;
                        if (itemArr[a].isAttached == (int)Constants.eVehicleItemAttach.ATTACH) {
                            itemArr[a].isAttached = (int)Constants.eVehicleItemAttach.DETACH;
                            break;
                        }
                    }
                    if (vid != null) {
                        vid.isAttached = isAttached;
                        return;
                    }
                    break;
                // Custom items are exclusive per slot. Another item holding the same slot value is
                // detached and the target takes the slot number; for example, attaching a hat to
                // slot 2 detaches whichever custom item held 2.
                case eVehicleItemType.Custom:
                    for (int a = 0; a < itemArr.Count; a++) {
                        if (itemArr[a].item == item)
                            continue;
                        if (itemArr [a].isAttached == slot) {
                            itemArr[a].isAttached = (int)Constants.eVehicleItemAttach.DETACH;
                            break;
                        }
                    }
                    if (vid != null) {
                        vid.isAttached = slot;
                        return;
                    }
                    //else vo funkcii dole pridam
                    isAttached = slot;
                    break;
            }
        }

        //itemec sa nenasiel v tomto pripade nam staci updatnut...
        if (onlyUpdate)
            return;

        // Appended with the state chosen above, after any other entries of the same type were
        // already detached.
        vid = new VehicleItemData();
        vid.vehicleID = vID;
        vid.type = iType;
        vid.item = item;
        vid.isAttached = isAttached;
        this.data.vItemDatas.Add(vid);
    }


    /// <summary>
    /// -1 returns every entry for the vehicle. Asking for ATTACH also matches any positive state,
    /// so custom items stored with a slot number count as attached.
    /// </summary>
    public List<VehicleItemData> getVehicleItems(int vID, int isAttached) {
        List<VehicleItemData> vIDArr = new List<VehicleItemData>();
        var count = this.data.vItemDatas.Count;
        for (int i = 0; i < count; i++) {
            if (this.data.vItemDatas[i].vehicleID == vID) {
                if (isAttached == -1 || this.data.vItemDatas[i].isAttached == isAttached
                    || (isAttached == (int)Constants.eVehicleItemAttach.ATTACH && this.data.vItemDatas[i].isAttached > 0))
                {
                    vIDArr.Add(this.data.vItemDatas[i]);
                }
            }
        }
        return vIDArr;
    }

    /// <summary>
    /// With needAttached, only custom entries with a positive state, meaning attached to some slot,
    /// are returned.
    /// </summary>
    public List<VehicleItemData> getVehicleCustomItems(int vID, bool needAttached = false) {
        List<VehicleItemData> vIDArr = new List<VehicleItemData>();
        var count = this.data.vItemDatas.Count;
        for (int i = 0; i < count; i++) {
            if (this.data.vItemDatas[i].vehicleID == vID && this.data.vItemDatas[i].type == (int)eVehicleItemType.Custom)
            {
                if (needAttached) {
                    if (this.data.vItemDatas[i].isAttached > 0)
                        vIDArr.Add(this.data.vItemDatas[i]);
                } else {
                    vIDArr.Add(this.data.vItemDatas[i]);
                }
            }
        }
        return vIDArr;
    }

    //
    //  GET-SET MAP
    public void setMap(int mID) {
        this.data.lastSelectedMap = mID;
    }

    public int getMap() {
        return this.data.lastSelectedMap;
    }

    /// <summary>
    /// A map entry with zero remaining parts counts as unlocked; entries still collecting parts are
    /// skipped.
    /// </summary>
    public int getUnlockedMaps() {
        int mapsc = 0;
        for(int i = 0; i < this.data.maps.Count; i++) {
            if (this.data.maps[i].parts == 0)
                mapsc++;
        }
        return mapsc;
    }
    /// <summary>
    /// Entries store remaining parts, so the result is the number collected: a theme needing 10
    /// with 4 remaining returns 6. Returns 0 when the map has no entry.
    /// </summary>
    public int getMapParts(int mID) {
        for(int i = 0; i < this.data.maps.Count; i++) {
            if (this.data.maps[i].mapID == mID) {
                return Road.themes[mID].parts - this.data.maps[i].parts;
            }
        }
        return 0;
    }

    /// <summary>
    /// True only when the unlocked count reaches Road.themes.Length; for example, with 5 themes all
    /// 5 must be unlocked.
    /// </summary>
    public bool isCityBonusEnabled() {
        return this.getUnlockedMaps() > Road.themes.Length - 1;
    }

    public bool isMapUnlocked(int mID) {
        for(int i = 0; i < this.data.maps.Count; i++) {
            if (this.data.maps[i].mapID == mID && this.data.maps[i].parts == 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Sets remaining parts to zero on an existing entry, or appends an already unlocked entry when
    /// the map has none.
    /// </summary>
    public void unlockMap(int mID) {
        for(int i = 0; i < this.data.maps.Count; i++) {
            if (this.data.maps[i].mapID == mID) {
                this.data.maps[i].parts = 0;
                return;
            }
        }
        MapData mapData = new MapData();
        mapData.mapID = mID;
        mapData.parts = 0;
        this.data.maps.Add(mapData);
    }

    //
    //  GET-SET GAME-MODE
    public void setGameMode(int gID) {
        this.data.lastSelectGameMode = gID;
    }

    public int getGameMode() {
        return this.data.lastSelectGameMode;
    }

    //
    //  GET-SET NEXT PART TIME
    public float getNextPartTime() {
        return this.data.nextPartTime;
    }

    /// <summary>
    /// The default of -1 is a sentinel that computes a new time from bonuses; any other value is
    /// stored as given.
    /// </summary>
    public void setNextPartTime(float time = -1) {
        if (time == -1) {
            //cas na ziskanie dalsej casti je 40s, ak hrac hra auto so safe-strategiou vie ziskat part trebars 30s
            int vehBonus = VehicleParams.getVehilceBonusVal(this.getVehicle(), (int)VehicleParams.eVehBonusType.NextPartTime);
            vehBonus += Road.getThemeBonusVal(this.getMap(), (int)Road.eThemeBonus.NextPartTime);
            int vehCategory = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)this.getVehicle());
            // Goes through User.Instance rather than this; for the singleton these are the same
            // object.
            vehBonus += VehicleParams.getVehilceClassBonusVal(this.getVehicle(), User.Instance.getUnlockedVehiclesInCategory(vehCategory),
                                                                          (int)VehicleParams.eVehBonusType.NextPartTime);
            // The base is the default time plus a random offset within plus or minus
            // NextPartTimeRandom.
            this.data.nextPartTime = GameBalance.DefaultNextPartTime + UnityEngine.Random.Range(-GameBalance.NextPartTimeRandom, GameBalance.NextPartTimeRandom);
            // The factor has a floor of 0.4. A rolled base of 40 with a bonus of 25 gives 40 ×
            // 0.75 = 30, while a bonus of 80 still gives 40 × 0.4 = 16; a negative bonus gives a
            // factor above 1 and a longer time.
            float factor = Mathf.Max(0.4f, 1f - (vehBonus * 0.01f));
            this.data.nextPartTime = this.data.nextPartTime * factor;
        } else {
            this.data.nextPartTime = time;
        }
    }

    /// <summary>
    /// Updates data.score, not the hiScore field behind HiScore, and only when the new score is
    /// higher.
    /// </summary>
    public void setHighScore(int newScore) {
        if (newScore > this.data.score)
            this.data.score = newScore;
    }

    public void addDistanceTaken(float dist) {
        this.data.distanceTaken += dist;
    }

    //
    // GET-SET CASH - eg MONEY
    public bool addCash(int csh) {
        int oldCash = this.data.cash;
        this.data.cash += csh;
        if (this.data.cash < 0)
        {
            this.data.cash = oldCash;
            return false;
        }
        return true;
    }

    public int Cash { get { return this.data.cash; } }


    //
    // GET-SET UNIQUE VEHICLES or MAPS
    public void addVehiclePart(int vID, int parts) {
        bool isFound = false;
        VehicleData ud = null;
        for(int i = 0; i < this.data.uniqueVehicles.Count; i++) {
            if (this.data.uniqueVehicles[i].vehicleID == vID) {
                ud = this.data.uniqueVehicles[i];
                isFound = true;
                break;
            }
        }
        if (isFound) {
            ud.parts -= parts;
            if (ud.parts <= 0) {
                this.addVehicle(vID); //vehicle is now unlocked!
                GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_6");
                ud.parts = 0;
            }
        } else {
            ud = new VehicleData();
            ud.vehicleID = vID;
            ud.parts = VehicleParams.vehicleParamss[vID].partsRequired - parts;
            this.data.uniqueVehicles.Add(ud);
        }
    }

    /// <summary>
    /// Same scheme for maps: entries store remaining parts, and clamping to zero is what
    /// getUnlockedMaps and isMapUnlocked treat as unlocked.
    /// </summary>
    public void addMapPart(int mID, int parts) {
        bool isFound = false;
        MapData md = null;
        for(int i = 0; i < this.data.maps.Count; i++) {
            if (this.data.maps[i].mapID == mID) {
                md = this.data.maps[i];
                isFound = true;
                break;
            }
        }
        if (isFound) {
            md.parts -= parts;
            if (md.parts <= 0) {
                md.parts = 0; //map is now unlocked!
            }
        } else {
            md = new MapData();
            md.mapID = mID;
            md.parts = Road.themes[mID].parts - parts;
            this.data.maps.Add(md);
        }
    }


    /// <summary>
    /// Converts the stored remaining count back to collected parts: a requirement of 8 with 3
    /// remaining gives 5. Returns -1 when the vehicle has no entry, which callers below treat as
    /// nothing collected.
    /// </summary>
    public int getCollectedVehicleParts(int vehID) {
        for(int i = 0; i < this.data.uniqueVehicles.Count; i++) {
            if (this.data.uniqueVehicles[i].vehicleID == vehID) {
                return VehicleParams.vehicleParamss[vehID].partsRequired - this.data.uniqueVehicles[i].parts;
            }
        }
        return -1;
    }

    public int getCollectedMapParts(int mapID) {
        for(int i = 0; i < this.data.maps.Count; i++) {
            if (this.data.maps[i].mapID == mapID) {
                return Road.themes[mapID].parts - this.data.maps[i].parts;
            }
        }
        return -1;
    }

    //
    //  VEHICLE PARTS
    public int getRemainingVehicleParts() {
        int remainingParts = 0;
        int myVehCategory = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)this.getVehicle());
        for(int i = 0; i < VehicleParams.vehicleParamss.Length; i++) {
            VehicleParams vp = VehicleParams.vehicleParamss[i];
            int vehCategory = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)i);
            if (vp.partsRequired == 0 || vehCategory != myVehCategory)
                continue;
            int cVehParts = this.getCollectedVehicleParts(i);
            remainingParts += cVehParts == -1 ? vp.partsRequired : vp.partsRequired - cVehParts;
        }
        return remainingParts;
    }

    //
    //  MAPS PARTS
    public int getRemainingMapParts() {
        // Sums the parts still missing over every theme that needs parts; maps without an entry
        // count their full requirement.
        int remainingParts = 0;
        for(int i = 0; i < Road.themes.Length; i++) {
            if (Road.themes[i].parts == 0)
                continue;
            int cMapParts = this.getCollectedMapParts(i);
            remainingParts += cMapParts == -1 ? Road.themes[i].parts : Road.themes[i].parts - cMapParts;
        }
        return remainingParts;
    }

    /// <summary>
    /// Returns the lowest-indexed parts-based vehicle in the current category that still needs
    /// parts, or -1 when all are complete.
    /// </summary>
    public int getNextVehiclePart() {
        int myVehCategory = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)this.getVehicle());
        for(int i = 0; i < VehicleParams.vehicleParamss.Length; i++) {
            VehicleParams vp = VehicleParams.vehicleParamss[i];
            int vehCategory = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)i);
            if (vp.partsRequired == 0 || vehCategory != myVehCategory)
                continue;
            int cVehParts = this.getCollectedVehicleParts(i);
            int toCollectParts = cVehParts == -1 ? vp.partsRequired : vp.partsRequired - cVehParts;
            if (toCollectParts > 0)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Returns the lowest-indexed theme that still needs parts, or -1 when every theme is complete.
    /// </summary>
    public int getNextMapPart() {
        for(int i = 0; i < Road.themes.Length; i++) {
            if (Road.themes[i].parts == 0)
                continue;
            int cMapParts = this.getCollectedMapParts(i);
            int toCollectParts = cMapParts == -1 ? Road.themes[i].parts : Road.themes[i].parts - cMapParts;
            if (toCollectParts > 0)
                return i;
        }
        return -1;
    }

    //
    //  MISSIONS SETTER
    public int getCompletedMissionByDiff(eMissionDifficulties diff) {
        // Indexes by the difficulty's int value, so it relies on that value falling within the
        // three counters created by init.
        return this.data.missionsCompleted[(int)diff];
    }

    public void updateCompletedMissionByDiff(eMissionDifficulties diff) {
        this.data.missionsCompleted[(int)diff]++;
    }

    /// <summary>
    /// The mission ID is always copied. newData clears the slot's progress, otherwise the slot
    /// takes over md's parameters.
    /// </summary>
    public void setMissionData(int idx, MissionData md, bool newData = false ) {
        this.data.missions[idx].mID = md.mID;
        if (newData) {
            //RESET
            this.data.missions[idx].reset();
        } else {
            this.data.missions[idx].updateData(md.mParams);
        }
    }

    public MissionData getMissionData(int idx) {
        // An index outside the missions array returns null instead of throwing.
        if (idx >= 0 && idx < this.data.missions.Length)
            return this.data.missions[idx];
        return null;
    }

    //
    //  DAILY BONUS SETTER
    public int DailyBonusDay {
        get {
            return this.data.lastCollectedDay;
        } set {
            this.data.lastCollectedDay = value;
        }
    }

    public int DailyBonusDayDiff {
        get {
            return this.data.dailyBonusDayDiff;
        } set {
            this.data.dailyBonusDayDiff = value;
        }
    }

    public long DailyBonusTimer {
        get {
            return this.data.dailyBonusTimer;
        } set {
            this.data.dailyBonusTimer = value;
        }
    }

    /// <summary>
    /// Adds the item only once; a second add of the same item is ignored.
    /// </summary>
    public void addBonusItem(int item) {
        bool itn = this.hasBonusItem(item);
        if (itn)
            return;
        this.data.bonusItems.Add(item);
    }

    public bool hasBonusItem(int item) {
        for(int i = 0; i < this.data.bonusItems.Count; i++) {
            if (this.data.bonusItems[i] == item) {
                return true;
            }
        }
        return false;
    }


    //
    // CONTROL METHOD
    public int ControlMethod {
        get {
            return this.data.controlMethod;
        } set {
            this.data.controlMethod = value;
        }
    }
    public bool isTouchControl() {
        return this.data.controlMethod == (int)Constants.eControlMethod.TOUCH;
    }

    //
    //  TUTORIALS
    public bool isTutorialCompleted(Constants.eTutorial tutorial) {
        int idx = (int)tutorial;
        // An index outside the array returns false, and only a stored value of 1 counts as
        // completed.
        return idx >= 0 && idx < this.data.tutorialsCompleted.Length ? this.data.tutorialsCompleted[idx] == 1 : false;
    }

    /// <summary>
    /// Returns true only on the first completion; an index outside the array or an already
    /// completed tutorial returns false.
    /// </summary>
    public bool completeTutorial(Constants.eTutorial tutorial) {
        int idx = (int)tutorial;
        if (idx >= 0 && idx < this.data.tutorialsCompleted.Length && this.data.tutorialsCompleted[idx] == 0) {
            this.data.tutorialsCompleted[idx] = 1;
            return true;
        }
        return false;
    }

    //
    //  GET-SET SPEED MEASUREMENT
    public int SpeedMeasurement {
        get {
            return this.data.speedMeasurement;
        } set {
            this.data.speedMeasurement = value;
        }
    }

    //
    //  GET-SET HISCORE
    public int HiScore {
        get {
            return this.data.hiScore;
        } set {
            this.data.hiScore = value;
        }
    }

    //
    //  GET-SET HISCORE2WAY
    public int HiScoreTwoWay {
        get {
            return this.data.hiScoreTwoWay;
        } set {
            this.data.hiScoreTwoWay = value;
        }
    }

    //
    //  GET-SET PREMIUM USER
    public int PremiumUser {
        get {
            return this.data.premiumUser;
        } set {
            this.data.premiumUser = value;
        }
    }
    public bool isPremiumUser() {
        // Any stored value other than NOT_PREMIUM counts as premium.
        return this.data.premiumUser == (int)Constants.eUserNoPremium.NOT_PREMIUM ? false : true;
    }
    public int getPurchasableCars() {
        int cash = this.Cash;
        int count = 0;
        for (int i = 0; i < VehicleParams.vehicleParamss.Length; i++) {
            if (VehicleParams.vehicleParamss[i].partsRequired > 0)
                continue;
            // A car costing exactly the cash counts, as the garage sells it. Parts-unlocked and
            // owned vehicles are not counted.
            if (VehicleParams.vehicleParamss[i].price <= cash && !this.isVehicleUnlocked(i)) {
                count++;
            }
        }
        return count;
    }


    //
    // GLOBAL RATING VIDEO DISTANCE
    public float DistanceToFreeVideo {
        get {
            return this.data.distToFreeVideo;
        } set {
            this.data.distToFreeVideo = value;
        }
    }

    //
    // QUALITY
    public int AutoDetail {
        get {
            return this.data.autoDetail;
        } set {
            this.data.autoDetail = value;
        }
    }

    //
    // RATING
    public int RatingState {
        get {
            return this.data.ratingState;
        } set {
            this.data.ratingState = value;
        }
    }

    public long RatingTimer {
        get {
            return this.data.ratingTimer;
        } set {
            this.data.ratingTimer = value;
        }
    }

    //
    // HISCORE PER-MAP
    public int getHiScorePerMap(int gm, int map) {
        for (int i = 0; i < this.data.hiScoreDatas.Count; i++) {
            if (this.data.hiScoreDatas[i].gmID == gm &&
                this.data.hiScoreDatas[i].mapID == map)
            {
                return this.data.hiScoreDatas[i].score;
            }
        }
        return 0;
    }
    /// <summary>
    /// Overwrites the stored score without comparing, or appends a new entry for a pair seen for
    /// the first time.
    /// </summary>
    public void setHiScorePerMap(int gm, int map, int score) {
        bool found = false;
        for (int i = 0; i < this.data.hiScoreDatas.Count; i++) {
            if (this.data.hiScoreDatas[i].gmID == gm &&
                this.data.hiScoreDatas[i].mapID == map)
            {
                this.data.hiScoreDatas[i].score = score;
                found = true;
                break;
            }
        }
        if (!found) {
            HiScoreData hsd = new HiScoreData();
            hsd.gmID = gm;
            hsd.mapID = map;
            hsd.score = score;
            this.data.hiScoreDatas.Add(hsd);
        }
    }

    //
    // MISSIONS
    public int MissionBtnPressed {
        get {
            return this.data.missionBtnPressed;
        } set {
            this.data.missionBtnPressed = value;
        }
    }

    // SOUND MUSIC
    public bool SoundEnabled {
        get {
            // Stored as 1 or 0; any stored value other than 1 reads as disabled.
            return this.data.soundOn == 1;
        } set {
            this.data.soundOn = value ? 1 : 0;
        }
    }
    public bool MusicEnabled {
        get {
           return this.data.musicOn == 1;
        } set {
           this.data.musicOn = value ? 1 : 0;
        }
    }

    // SESSIONS
    public float IngameAdSession {
        get {
            return this.ingameAdSession;
        } set {
            this.ingameAdSession = value;
        }
    }

    //
    // SPECIAL OFFER
    //
    public void setSpecialOffer(SpecialOffer offer) {
        for (int i = 0; i < this.data.specialOffers.Count; i++) {
            if (this.data.specialOffers[i].id == offer.id) {
                this.data.specialOffers[i] = offer;
                return;
            }
        }

        this.data.specialOffers.Add (offer);
    }

    public SpecialOffer getSpecialOffer(int offer) {
        for (int i = 0; i < this.data.specialOffers.Count; i++) {
            if (this.data.specialOffers[i].id == offer)
                return this.data.specialOffers[i];
        }
        return null;
    }

    /// <summary>
    /// Removes the first offer whose id matches; does nothing when none does.
    /// </summary>
    public void remSpecialOffer(SpecialOffer offer) {
        for (int i = 0; i < this.data.specialOffers.Count; i++) {
            if (this.data.specialOffers[i].id == offer.id) {
                this.data.specialOffers.RemoveAt (i);
                return;
            }
        }
    }

    public int TimeTrialUnlockProgress {
        get {
            return this.data.timeTrialUnlockProgress;
        } set {
            this.data.timeTrialUnlockProgress = value;
        }
    }
    public bool isTimeTrialUnlocked() {
        // Time trial counts as unlocked once progress reaches 15.
        return this.TimeTrialUnlockProgress >= 15 ? true : false;
    }

    public int HiScoreTimeTrial {
        get {
            return this.data.hiScoreTimeTrial;
        } set {
            this.data.hiScoreTimeTrial = value;
        }
    }

    public int HiStage {
        get {
            return this.data.hiStage;
        } set {
            this.data.hiStage = value;
        }
    }

    public int FeatureShown {
        get {
            return this.data.featureShown;
        } set {
            this.data.featureShown = value;
        }
    }

    public bool isFeatureShowed(Constants.eFeatureShowed feature) {
        // FeatureShown is a bit mask, and a feature counts as shown when its bit is set: a mask of
        // 6 with a feature value of 4 gives 6 & 4 = 4, so true.
        return (this.FeatureShown & (int)feature) == 0 ? false : true;
    }

    // GameServices
    public void addAchievementHelperData(string ach, float data) {
        // Accumulates onto the stored value, starting from 0 for a key seen for the first time.
        if (!this.achievementHelper.ContainsKey(ach)) {
            this.achievementHelper.Add(ach, 0f);
        }
        this.achievementHelper[ach] += data;
    }
    /// <summary>
    /// Overwrites the stored value, creating the key if needed.
    /// </summary>
    public void setAchievementHelperData(string ach, float data) {
        if (!this.achievementHelper.ContainsKey(ach)) {
            this.achievementHelper.Add(ach, data);
        }
        this.achievementHelper[ach] = data;
    }
    public float getAchievementHelperData(string ach) {
        // Returns 0 for a key that was never added or set.
        return this.achievementHelper.ContainsKey(ach) ? this.achievementHelper[ach] : 0f;
    }
    #endregion
}
