/*
 * Runs the garage screen. Touch input either spins the front menu car or swipes between vehicle
 * categories. The stat panel, unlock/customize button, arrows and category markers follow the car
 * at Game.Instance.actMenuCarOrder[Garage.catCategory][0]. Unlock, play and back actions are
 * routed from here. State is shared through the static Garage.carCatIdx and Garage.catCategory,
 * which calculateIndexes sets at start and the category swipes move. Popups are wired by adding
 * this object's handlers to GUI2D delegates and removing them in the matching close handlers.
 * isAnimating blocks car, category, back, unlock and play actions while the camera slides.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GarageGUI : WindowGUI {
    /// <summary>
    /// Values are used as indexes into carStatsLbl, so the label array order must follow this enum.
    /// </summary>
    public enum eCarStats {
        Name = 0,
        Class,
        Speed,
        Handling,
        Brake,
        Bonus,
        Parts,
        Max
    }

    // the stat panel which holds all the car stat texts
    public Image carStatPanel;
    // the button that represents a car's locked status
    public Button unlockBtn;
    // the texts that give info regarding the unlocking process of the car
    public Text[] unlockLbl;
    public Text[] carStatsLbl;
    /// <summary>
    /// Entry 0 shows the unlocked count, 1 the category perk, 2 the category name, as filled in
    /// setCarStats.
    /// </summary>
    public Text[] classStatsLbl;
    public Image classStatPanel;
    /// <summary>
    /// Entries 0 and 1 are the car-switch hints and entry 2 is the category-switch hint, as
    /// handleTutorial uses them.
    /// </summary>
    public Image[] tutorials;
    /// <summary>
    /// Entry 0 is hidden when the car in order slot 3 is premium, entry 1 when the front car (slot
    /// 0) is premium.
    /// </summary>
    public Button[] carChangeArrows;
    public Image lockIcon;
    public Button dragButton;
    public Image PartImg;
    /// <summary>
    /// Indexed by Garage.carCatIdx; changeCategory hides the old marker and shows the new one, so
    /// only the current category's marker stays active.
    /// </summary>
    public Image[] categoryMarkers;
    public Image bonusBadge;
    public Text bonusPriceLbl;

    /// <summary>
    /// Set by changeCategory and cleared at the end of moveCamera.
    /// </summary>
    private bool isAnimating = false;
    /// <summary>
    /// Per-tutorial stage for this screen: 0 not shown yet, 1 hint showing, 2 finished. Entry 0 is
    /// SwitchCar and entry 1 is SwitchCategory.
    /// </summary>
    private int[] tutorialStates = new int[3];

    /// <summary>
    /// Vehicle at the moment the screen opened; checkVehicle and onPlay save user data only when
    /// the chosen car differs from it.
    /// </summary>
    private int lastSelectedVehicle = -1;

    /// <summary>
    /// -1 means no override, so CurrentVehicle falls back to the user's stored vehicle.
    /// </summary>
    private int _currentVehicle = -1;
    /// <summary>
    /// Previous carCatIdx, kept so changeCategory can hide that category's marker.
    /// </summary>
    private int lastCategoryIdx = 0;

    /// <summary>
    /// Captured in Start; back restores the camera rotation from lastCamRot.
    /// </summary>
    private Vector3 lastCamPos;
    private Vector3 lastCamRot;

    private int dragMode = -1;

    // Use this for initialization
    void Start() {
        // calculateIndexes must run first, because setCameraPos, setCarStats, setUnlockBtn and the
        // marker lookup all read Garage.catCategory or Garage.carCatIdx.
        int currVeh = CurrentVehicle;
        lastSelectedVehicle = currVeh;

        calculateIndexes(currVeh);

        lastCategoryIdx = Garage.carCatIdx;
        // Read before setCameraPos moves the camera, so these hold the camera pose from before the
        // garage.
        lastCamPos = Camera.main.gameObject.transform.localPosition;
        lastCamRot = Camera.main.gameObject.transform.localEulerAngles;

        // set pos & rot of camera depending on the current car's class
        setCameraPos(CurrentVehicle);

        // set the stat texts
        setCarStats(currVeh);

        //set the locked status        
        setUnlockBtn();

        categoryMarkers[Garage.carCatIdx].gameObject.SetActive(true);

        handleTutorial(Constants.eTutorial.SwitchCar);

        // onClosed removes this subscription.
        IAPManager.Instance.onPurchaseFINISHED += new IAPManager.OnPurchaseFINISHED(onPurchaseFINISHED);

        Game.Instance.updateMenuCarsVis();
        // Seeds the drag angle from the car's current rotation, so the first drag continues from
        // there instead of snapping to zero.
        vehRotY = Game.Instance.getMenuCarRotationY(CurrentVehicle);
    }

    // sets the camera position & rotation depending on the vehicle's size
    private void setCameraPos(int vehID) {
        // The camera's x comes from the current category's camPositions entry, while y, z and
        // rotation come from the entry for the vehicle's size class.
        int camClass = VehicleParams.getVehicleSizeForCamera(vehID);

        setCameraPos(new Vector3(Garage.camPositions[Garage.catCategory].x, Garage.cameraPositions[camClass].y, Garage.cameraPositions[camClass].z), Garage.cameraRotations[camClass]);
    }

    /// <summary>
    /// Position is set in world space but rotation as local Euler angles.
    /// </summary>
    private void setCameraPos(Vector3 pos, Vector3 rot) {
        Camera.main.gameObject.transform.position = pos;
        Camera.main.gameObject.transform.localEulerAngles = rot;
    }

    void Update() {
        // if tutorial panel is open -> no swipe input
        if (GUI2D.Instance.TutorialPremiumCar != null) {
            return;
        }

        swipeWithTouch();

        if (Input.GetKeyUp(KeyCode.Escape)) {
            back();
        }
    }

    /// <summary>
    /// isSwipe allows one category change per touch until the finger lifts. isDragMode is switched
    /// on by setSwipeStartPos when the touch starts on the front car.
    /// </summary>
    private bool isSwipe = false;
    private bool isTouch = false;
    private bool isInStationary = false;
    private bool isDragMode = false;

    /// <summary>
    /// Only the first touch is read. Each phase updates the shared flags so a single touch either
    /// rotates the car or changes category, never both.
    /// </summary>
    private void swipeWithTouch() {
        if (Input.touchCount > 0) {
            Touch touch = Input.touches[0];

            switch (touch.phase) {
                case TouchPhase.Began:
                    // Records the start point and may switch on drag mode if the finger lands on
                    // the front car.
                    setSwipeStartPos();
                    isInStationary = false;
                    break;
                case TouchPhase.Moved:
                    isTouch = true;
                    isInStationary = false;

                    if (isDragMode) {
                        Vector2 movePos = touch.position;

                        handleDragMove(movePos);
                    } else {
                        #region handle swipe
                        // Only horizontal distance counts. minSwipeDistX is Screen.width / 12 in
                        // integer division, e.g. 90 px on a 1080 px wide screen.
                        float distance = (new Vector3(touch.position.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude;

                        if (distance > minSwipeDistX) {
                            // A rightward swipe goes to the previous category and a leftward swipe
                            // to the next one. isSwipe then blocks further changes until the touch
                            // ends.
                            float f = Mathf.Sign(touch.position.x - startPos.x);

                            if (f > 0 && !isSwipe) //begin swipe right
                            {
                                isTouch = false;
                                isSwipe = true;
                                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Swipe, 1);
                                changeCategoryLeft();
                            } else if (f < 0 && !isSwipe) //begin swipe left
                            {
                                isTouch = false;
                                isSwipe = true;
                                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Swipe, 1);
                                changeCategoryRight();
                            }
                        }
                        #endregion
                    }
                    break;
                case TouchPhase.Stationary:
                    // setSwipeStartPos moves the start point to where the finger rests, so later
                    // Moved distances count from there. Restoring wasDragging means a resting
                    // finger cannot start drag mode; only Began can.
                    bool wasDragging = isDragMode;

                    setSwipeStartPos();

                    isDragMode = wasDragging;

                    if (isDragMode) {
                        // startPos was just set to this same position, so the offset is zero. This
                        // call only sets lastDragForce to zero and rotates nothing.
                        handleDragMove(touch.position);
                    }

                    isInStationary = true;
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    // Lifting or cancelling the touch clears all modes, so the next touch starts
                    // fresh.
                    isTouch = false;
                    isSwipe = false;
                    isDragMode = false;
                    isInStationary = false;
                    break;
            }
        }
    }

    private void setSwipeStartPos() {
        // Casts a ray up to 1000 units through the point. Drag mode starts only when the hit
        // object has a PlayerVehicle whose ID matches the front car of the current category.
        startPos = Input.touches[0].position;

        RaycastHit raycastHit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(startPos);

        if (Physics.Raycast(ray, out raycastHit, 1000f)) {
            Transform hitTransform = raycastHit.transform;

            if (hitTransform != null) {
                PlayerVehicle pVehicle = hitTransform.GetComponent<PlayerVehicle>();

                if (pVehicle != null) {
                    int activeVehID = (int)Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;

                    if (activeVehID == (int)pVehicle.ID) {
                        isDragMode = true;
                        // Refreshes the stored angle so dragging continues from the car's present
                        // rotation.
                        vehRotY = Game.Instance.getMenuCarRotationY(activeVehID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mouse version of the touch handling. A swipe is judged on release from the normalized
    /// direction. For example, a release at offset (100, 300) normalizes to x ≈ 0.316, which is
    /// over 0.25, so it counts as a rightward swipe and calls changeCategoryLeft.
    /// </summary>
    private void swipeWithMouse() {
        if (Input.GetMouseButtonDown(0)) {
            setSwipeStartPos();
        }

        if (isDragMode && (Input.GetMouseButton(0))) {
            Vector2 inputPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            handleDragMove(inputPos);
        } else if (Input.GetMouseButtonUp(0)) {
            if (isDragMode) {
                isDragMode = false;
            } else {
                Vector3 endPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);

                Vector2 swipeDir = new Vector2(endPos.x - startPos.x, endPos.y - startPos.y);
                swipeDir.Normalize();

                float dir = swipeDir.x;
                if (dir < -.25f) {
                    SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Swipe, 1);
                    changeCategoryRight();
                }

                if (dir > .25f) {
                    SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Swipe, 1);
                    changeCategoryLeft();
                }

                // Resets the start point so the next release is measured from here.
                setSwipeStartPos();
            }
        }
    }

    float vehRotY = 0f;
    float lastDragForce = 0f;

    /// <summary>
    /// The offset is always measured from startPos, which is not moved while dragging, so each call
    /// adds rotation in proportion to the total offset. At 200 px right, force is 2 and
    /// lastDragForce is -2, so every Moved frame turns the car another 2 degrees. Force caps at 30
    /// from 3000 px. A purely vertical drag leaves drag.x at 0 and rotates nothing.
    /// </summary>
    private void handleDragMove(Vector2 inputPos) {
        Vector3 movePos = new Vector3(inputPos.x, inputPos.y, 0);
        Vector2 swipeDir = new Vector2(movePos.x - startPos.x, movePos.y - startPos.y);
        Vector2 drag = swipeDir;

        drag.Normalize();

        float force = Mathf.Clamp(Mathf.Abs(swipeDir.x * 0.01f), 0f, 30f);

        lastDragForce = -drag.x * force;

        if (drag.x < 0f) {
            rotateMenuCar(lastDragForce);
        }

        if (drag.x > 0f) {
            rotateMenuCar(lastDragForce);
        }
    }

    private void rotateMenuCar(float drag) {
        // vehRotY accumulates, and the front car is given this absolute Y rotation rather than a
        // delta.
        vehRotY += drag;
        int actVehID = (int)Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;

        Game.Instance.rotateMenuCar(actVehID, new Vector3(0f, vehRotY, 0f));
    }

    public int CurrentVehicle {
        set { _currentVehicle = value; }
        // Returns the override when set; otherwise it returns the user's stored vehicle.
        get { return _currentVehicle == -1 ? User.Instance.getVehicle() : _currentVehicle; }
    }

    // calculates the class and subClass indexes for a given vehicle
    public static void calculateIndexes(int currVeh) {
        // Static so updateMenuVehicles can call it. It sets both shared indexes from one vehicle:
        // carCatIdx is its position in the category list and catCategory is its category value.
        int vehicleCategory = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)currVeh);

        Garage.carCatIdx = VehicleParams.getCarCategoryIndex(currVeh);
        Garage.catCategory = vehicleCategory;
    }

    // sets the stat text for a given car (vehicle ID)
    // - Name
    // - Speed
    // - Handling
    // - Brake
    // - PERK
    // for premium car -> parts progress + parts amount IF IT IS NOT UNLOCKED
    public void setCarStats(int vID) {
        // name
        carStatsLbl[(int)eCarStats.Name].text = VehicleParams.vehicleParamss[vID].Name;

        // stats as dashes
        int carClass = (int)VehicleParams.vehicleParamss[vID].vehicleClass;
        // Class stats come from Garage.catCategory rather than from vID, so catCategory must
        // already match the shown car. Each stat is drawn as one "d" per point from
        // vehicleKamuParams for the car's class, e.g. a value of 3 gives "ddd". A value of 0 or
        // less leaves the label empty.
        string speedDashes = string.Empty;
        for (int m = 0; m < VehicleParams.vehicleKamuParams[carClass][0]; m++) {
            speedDashes += "d";
        }
        carStatsLbl[(int)eCarStats.Speed].text = speedDashes;

        string handlingDashes = string.Empty;
        for (int m = 0; m < VehicleParams.vehicleKamuParams[carClass][1]; m++) {
            handlingDashes += "d";
        }
        carStatsLbl[(int)eCarStats.Handling].text = handlingDashes;

        string brakeDashes = string.Empty;
        for (int m = 0; m < VehicleParams.vehicleKamuParams[carClass][2]; m++) {
            brakeDashes += "d";
        }
        carStatsLbl[(int)eCarStats.Brake].text = brakeDashes;

        // class info
        // class perk 
        //unlocked cars in class 

        int unlockedVehiclesInCategory = User.Instance.getUnlockedVehiclesInCategory(Garage.catCategory);

        // For example, 2 unlocked cars shows "2/4", with the fixed MAX_UNLOCKED_COUNT as the
        // total.
        classStatsLbl[0].text = unlockedVehiclesInCategory + "/" + MAX_UNLOCKED_COUNT;

        // category perk bonus
        int perkVal = VehicleParams.getClassPerkVal((ePerks)GameBalance.carCategoryBonuses[Garage.catCategory][0]);
        // The category perk is the first entry of that category's carCategoryBonuses.
        classStatsLbl[1].text = VehicleParams.getPerkStr((ePerks)GameBalance.carCategoryBonuses[Garage.catCategory][0], perkVal);

        if (carClass == (int)VehicleParams.eVehicleClass.PREMIUM) {
            carStatsLbl[(int)eCarStats.Bonus].gameObject.SetActive(true);

            carStatsLbl[(int)eCarStats.Bonus].text = "BONUS: " + VehicleParams.getPerkStr(VehicleParams.vehicleParamss[vID].perk, VehicleParams.getVehiclePerkVal(VehicleParams.vehicleParamss[vID].perk));

            int parts = User.Instance.getCollectedVehicleParts(vID);

            // Negative part counts are shown as 0.
            parts = Mathf.Max(0, parts);

            carStatsLbl[(int)eCarStats.Parts].gameObject.SetActive(true);

            int actVeh = (int)Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;

            // Part progress such as "3/10" is shown only while the front car is still locked.
            if (!User.Instance.isVehicleUnlocked(actVeh)) {
                carStatsLbl[(int)eCarStats.Parts].text = parts + "/" + VehicleParams.vehicleParamss[vID].partsRequired;
                PartImg.transform.gameObject.SetActive(true);
            } else {
                // if unlocked don't show parts anymore.
                PartImg.transform.gameObject.SetActive(false);
                carStatsLbl[(int)eCarStats.Parts].gameObject.SetActive(false);
            }

            carStatsLbl[(int)eCarStats.Name].color = new Color(1f, 0.847f, 0f, 1f);

            // Opens the premium-car tutorial popup each time a premium car is shown, until that
            // tutorial is completed.
            handleTutorial(Constants.eTutorial.PremiumCar);
        } else {
            carStatsLbl[(int)eCarStats.Bonus].gameObject.SetActive(false);
            carStatsLbl[(int)eCarStats.Parts].gameObject.SetActive(false);
            carStatsLbl[(int)eCarStats.Name].color = new Color(1f, 1f, 1f, 1f);
            PartImg.transform.gameObject.SetActive(false);
        }

        classStatsLbl[2].text = "" + VehicleParams.carClassNames[Garage.catCategory];

        Game.Instance.updateMenuCarMaterials(false);
    }

    // sets the unlock button depending if the car is locked or not
    private void setUnlockBtn() {
        // A locked premium car shows its store price in unlockLbl[1]. A locked normal car shows
        // its coin price in unlockLbl[0], and the bonus badge when price.bonus is above 0, e.g.
        // bonus 20 shows "20%". An unlocked car turns the button into the customize button.
        int actVeh = (int)Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;

        if (!User.Instance.isVehicleUnlocked(actVeh)) //try to unlock the car
        {
            unlockBtn.gameObject.SetActive(true);
            lockIcon.gameObject.SetActive(true);

            // depending on the car class, change prefix
            int vehicleClass = (int)VehicleParams.vehicleParamss[actVeh].vehicleClass;

            // premium
            if (vehicleClass == (int)VehicleParams.eVehicleClass.PREMIUM) {
                unlockLbl[0].gameObject.SetActive(false);
                unlockLbl[1].gameObject.SetActive(true);
                unlockLbl[1].text = IAPManager.Instance.getItemPrice(Constants.getVehicleIAP(actVeh));

                bonusBadge.gameObject.SetActive(false);
            }
            // normal
            else {
                unlockLbl[0].gameObject.SetActive(true);
                unlockLbl[1].gameObject.SetActive(false);
                
                ItemPrice price = VehicleParams.getVehicleCoinPrice(actVeh);
                unlockLbl[0].text = "o" + price.price;

                bonusBadge.gameObject.SetActive(price.bonus > 0);
                bonusPriceLbl.text = price.bonus + "%";
            }

            unlockLbl[0].transform.localScale = new Vector3(1f, 1f, 1f);

            // The button's animator stays off while the car is locked.
            Animator anim = unlockBtn.GetComponentInChildren<Animator>();
            if (anim != null) {
                anim.enabled = false;
            }

        } else {
            unlockLbl[0].gameObject.SetActive(true);
            unlockLbl[1].gameObject.SetActive(false);
            
            unlockLbl[0].text = "CUSTOMIZE".ToUpperInvariant();
            unlockLbl[0].transform.localScale = new Vector3(.9f, 1f, .9f);
            lockIcon.gameObject.SetActive(false);

            // Only a category whose front car is unlocked is recorded as the last valid one.
            Garage.lastValidCarCat = Garage.catCategory;

            bonusBadge.gameObject.SetActive(false);

            Animator anim = unlockBtn.GetComponentInChildren<Animator>();
            if (anim != null) {
                // The button animates only until the customization feature has been shown once;
                // unlock sets that flag.
                anim.enabled = !User.Instance.isFeatureShowed(Constants.eFeatureShowed.Customization);
            }
        }

        // Arrow visibility depends on the new front car, so it is refreshed on every button
        // update.
        updateCarChangeArrows();
    }

    // changes the category to the left
    private void changeCategoryLeft() {
        // Ignored while the camera slides or a confirm or not-enough-money popup is open. At index
        // 0 the decrement is undone and nothing changes, e.g. 0 → -1 → 0.
        if (isAnimating || (GUI2D.Instance.ConfirmPopUp != null) || (GUI2D.Instance.NotEnoughMoneyPopup != null)) return;

        lastCategoryIdx = Garage.carCatIdx;
        Garage.carCatIdx--;
        if (Garage.carCatIdx < 0) {
            Garage.carCatIdx = 0;
            return;
        } else {
            changeCategory();
        }
    }

    // changes the category to the right
    private void changeCategoryRight() {
        // Mirrors changeCategoryLeft. At the last index the increment is undone and nothing
        // changes.
        if (isAnimating || (GUI2D.Instance.ConfirmPopUp != null) || (GUI2D.Instance.NotEnoughMoneyPopup != null)) return;

        lastCategoryIdx = Garage.carCatIdx;
        Garage.carCatIdx++;
        if (Garage.carCatIdx >= VehicleParams.categories.Length) {
            Garage.carCatIdx = VehicleParams.categories.Length - 1;
            return;
        } else {
            changeCategory();
        }
    }

    /// <summary>
    /// catCategory is updated first, because the stat, button and visibility updates all read it.
    /// It stays equal to VehicleParams.categories[carCatIdx].
    /// </summary>
    private void changeCategory() {
        isAnimating = true;
        Garage.catCategory = VehicleParams.categories[Garage.carCatIdx];

        categoryMarkers[lastCategoryIdx].gameObject.SetActive(false);
        categoryMarkers[Garage.carCatIdx].gameObject.SetActive(true);

        PlayerVehicle.eVehicle actMenuCarID = Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;

        // set the stat texts
        setCarStats((int)actMenuCarID);

        // set the locked status        
        setUnlockBtn();

        Game.Instance.updateMenuCarsVis();

        // The coroutine clears isAnimating when the camera arrives, which unblocks input.
        StartCoroutine(moveCamera());

        handleTutorial(Constants.eTutorial.SwitchCategory);
    }

    private const int MAX_UNLOCKED_COUNT = 4;
    /// <summary>
    /// Computed once when the object is created, using integer division.
    /// </summary>
    private float minSwipeDistX = Screen.width / 12;
    private Vector3 startPos = Vector3.zero;

    private Vector2 lastInputPos = new Vector2(0, 0);

    // the camera should animate on swipping left and right
    private IEnumerator moveCamera() {
        // t rises by 0.05 per step, so the slide takes 20 steps. Each step waits at least 0.01 s
        // and at least one frame, e.g. about a third of a second at 60 fps. Only x moves toward
        // the category's camera x. The final setCameraPos then snaps y, z and rotation to the
        // front car's size class.
        float t = 0;

        Vector3 sPos = Camera.main.gameObject.transform.position;

        while (t < 1) {
            float step = 0.01f;
            t += step * 5f;

            if (t > 1) {
                t = 1;
            }

            float x = Mathf.Lerp(sPos.x, Garage.camPositions[Garage.catCategory].x, t);
            Camera.main.gameObject.transform.position = new Vector3(x, sPos.y, sPos.z);

            yield return new WaitForSeconds(step);
        }

        isAnimating = false;

        PlayerVehicle.eVehicle actMenuCarID = Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;
        int actVehID = (int)actMenuCarID;

        setCameraPos(actVehID);
    }

    public void changeCarLeft() {
        if (isAnimating) return;
        GUI2D.playTapSound();

        // The two buttons pass opposite directions to Game.changeMenuCar; slot 0 is then read as
        // the new front car.
        changeCar(0, 1);
    }

    public void changeCarRight() {
        if (isAnimating) return;
        GUI2D.playTapSound();

        changeCar(0, -1);
    }

    private void changeCar(int from, int dir) {
        // Resets the drag start so a touch in progress does not carry the old offset onto the new
        // car.
        setSwipeStartPos();

        Game.Instance.changeMenuCar(from, dir);

        PlayerVehicle.eVehicle actMenuCarID = Game.Instance.actMenuCarOrder[Garage.catCategory][from].vehicleID;

        int actVehID = (int)actMenuCarID;

        // set the stat texts
        setCarStats(actVehID);

        // set the locked status        
        setUnlockBtn();

        setCameraPos(actVehID);

        // Forcing stage 1 makes the next handleTutorial call take the hide-and-complete branch, so
        // any car change finishes the car-switch tutorial if it is not yet completed.
        tutorialStates[0] = 1;

        handleTutorial(Constants.eTutorial.SwitchCar);
    }

    private void updateCarChangeArrows() {
        // Reads order slots 3 and 0, so each category's order list needs at least four entries.
        PlayerVehicle.eVehicle indexR = Game.Instance.actMenuCarOrder[Garage.catCategory][3].vehicleID;
        PlayerVehicle.eVehicle index0 = Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;

        int vehClassR = (int)VehicleParams.vehicleParamss[(int)indexR].vehicleClass;
        int vehClass0 = (int)VehicleParams.vehicleParamss[(int)index0].vehicleClass;

        carChangeArrows[0].gameObject.SetActive(vehClassR != (int)VehicleParams.eVehicleClass.PREMIUM);
        carChangeArrows[1].gameObject.SetActive(vehClass0 != (int)VehicleParams.eVehicleClass.PREMIUM);
    }

    /// <summary>
    /// Runs on leaving the screen. A locked front car is dropped: the stored vehicle is restored
    /// through updateMenuVehicles, which also moves catCategory, and the camera goes to that
    /// category's position. An unlocked front car becomes the user's vehicle.
    /// </summary>
    private void checkVehicle() {
        int actVehID = (int)Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;

        if (!User.Instance.isVehicleUnlocked(actVehID)) {
            updateMenuVehicles();
            Camera.main.gameObject.transform.position = Garage.camPositions[Garage.catCategory];
        } else {
            User.Instance.setVehicle(actVehID);
            Game.Instance.updateMenuCarMaterials(true);
            Game.Instance.updateMenuCarVis(false);
        }

        // Saves only when the final car differs from the one at opening.
        if (lastSelectedVehicle != actVehID) {
            User.Instance.saveData();
        }
    }

    /// <summary>
    /// Recomputes the shared indexes from the stored vehicle before rebuilding the menu cars.
    /// </summary>
    public static void updateMenuVehicles() {
        calculateIndexes(User.Instance.getVehicle());
        Game.Instance.setMenuVehicle(true);
    }

    public void back() {
        if (isAnimating) return;

        // checkVehicle may change catCategory, so it runs before the camera lookup that reads it.
        checkVehicle();
        setCameraPos(Garage.camPositions[Garage.catCategory], lastCamRot);
        Game.Instance.changeState(eGameState.Garage, eGameState.MainMenu);
        GUI2D.playTapSound();
    }

    private void _unlockCar(int vehID) {
        // Vehicle class 3 goes through a store purchase. Other classes pay coins, with either a
        // not-enough-money popup or a confirmation popup whose handlers are removed by the close
        // methods below.
        int vehClass = (int)VehicleParams.vehicleParamss[vehID].vehicleClass;

        if (vehClass == 3) {
            IAPManager.Instance.purchaseItem(Constants.getVehicleIAP(vehID));
        } else {
            int p = VehicleParams.getVehicleCoinPrice(vehID).price;
            if (User.Instance.Cash < p) {
                GUI2D.Instance.CreateNotEnoughMoneyPopup();

                GUI2D.Instance.NotEnoughMoneyPopup.backDelegate += onNotEnoughMoneyClose;
                GUI2D.Instance.NotEnoughMoneyPopup.videoAdDelegate += onVideoAd;
                GUI2D.Instance.NotEnoughMoneyPopup.iapDelegate += onIAP;
            } else {
                GUI2D.Instance.CreateConfirmPopup();
                GUI2D.Instance.ConfirmPopUp.setTitle("UNLOCK");
                string vehName = VehicleParams.vehicleParamss[vehID].Name;

                GUI2D.Instance.ConfirmPopUp.setDesc("ARE YOU SURE YOU WANT TO UNLOCK THE " + vehName + " FOR " + p + " o?");
                GUI2D.Instance.ConfirmPopUp.declineDelegate += onPurchaseRefused;
                GUI2D.Instance.ConfirmPopUp.acceptDelegate += onPurchaseConfirmed;
            }
        }
    }

    /// <summary>
    /// An unlocked car opens customization and sets the Customization bit in FeatureShown once,
    /// saving it. This also stops the button animation on later visits. A locked car starts the
    /// purchase flow.
    /// </summary>
    public void unlock() {
        if (isAnimating) return;

        setSwipeStartPos();

        PlayerVehicle.eVehicle actVeh = Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;
        int actVehID = (int)actVeh;
        if (User.Instance.isVehicleUnlocked(actVehID)) {
            if (!User.Instance.isFeatureShowed(Constants.eFeatureShowed.Customization)) {
                User.Instance.FeatureShown |= (byte)Constants.eFeatureShowed.Customization;
                User.Instance.saveData();
            }
            Game.Instance.changeState(eGameState.Garage, eGameState.Customization);
        } else {
            _unlockCar(actVehID);
        }
    }

    private void closePurchaseConfirmedPopup() {
        setSwipeStartPos();

        // Removes the handlers added in _unlockCar, so they do not fire again on a later popup.
        GUI2D.Instance.ConfirmPopUp.declineDelegate -= onPurchaseRefused;
        GUI2D.Instance.ConfirmPopUp.acceptDelegate -= onPurchaseConfirmed;
    }

    /// <summary>
    /// Handlers are removed first, then the front car is bought, the data saved, and the screen
    /// refreshed.
    /// </summary>
    public void onPurchaseConfirmed() {
        closePurchaseConfirmedPopup();

        PlayerVehicle.eVehicle actVeh = Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;
        int actVehID = (int)actVeh;

        User.Instance.purchaseVehicle(actVehID);
        User.Instance.saveData();

        updateCarGUI();
    }

    /// <summary>
    /// setUnlockBtn turns the button into customize and hides the part display. An extra
    /// achievement is unlocked when the car is premium.
    /// </summary>
    public void updateCarGUI() {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_CarUnlocked, 1);

        setUnlockBtn();
        PartImg.transform.gameObject.SetActive(false);
        carStatsLbl[(int)eCarStats.Parts].gameObject.SetActive(false);

        RatingManager.Instance.showRatingGUI((int)Constants.eRating.UnlockCar);
        GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_1");
        GameServicesManager.Instance.increaseAchievement("ACHIEVEMENT_ID_PLACEHOLDER_2", 1);
        GameServicesManager.Instance.increaseAchievement("ACHIEVEMENT_ID_PLACEHOLDER_3", 1);

        PlayerVehicle.eVehicle actVeh = Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;
        int actVehID = (int)actVeh;

        int vehClass = (int)VehicleParams.vehicleParamss[actVehID].vehicleClass;

        if (vehClass == (int)VehicleParams.eVehicleClass.PREMIUM) {
            GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_4");
        }
    }

    public void onPurchaseFINISHED(string item, bool completed) {
    }

    public void onPurchaseRefused() {
        closePurchaseConfirmedPopup();
    }

    /// <summary>
    /// Removes the handlers that onPlay added to the confirm popup.
    /// </summary>
    public void onUnlockRefused() {
        setSwipeStartPos();

        GUI2D.Instance.ConfirmPopUp.declineDelegate -= onUnlockRefused;
        GUI2D.Instance.ConfirmPopUp.acceptDelegate -= onUnlockConfirmed;
    }

    /// <summary>
    /// Removes the onPlay handlers first, then takes the same path as the unlock button.
    /// </summary>
    public void onUnlockConfirmed() {
        onUnlockRefused();

        unlock();
    }

    /// <summary>
    /// Handlers are removed before CloseNotEnoughMoneyPopup while the popup reference is still in
    /// hand.
    /// </summary>
    private void closeNotEnoughMoneyPopup() {
        setSwipeStartPos();

        GUI2D.Instance.NotEnoughMoneyPopup.backDelegate -= onNotEnoughMoneyClose;
        GUI2D.Instance.NotEnoughMoneyPopup.videoAdDelegate -= onVideoAd;
        GUI2D.Instance.NotEnoughMoneyPopup.iapDelegate -= onIAP;

        GUI2D.Instance.CloseNotEnoughMoneyPopup();
    }

    public void onNotEnoughMoneyClose() {
        closeNotEnoughMoneyPopup();
    }

    /// <summary>
    /// The video-ad choice takes the same path as the purchase choice and opens the IAP screen.
    /// </summary>
    public void onVideoAd() {
        onIAP();
    }

    public void onIAP() {
        closeNotEnoughMoneyPopup();

        GUI2D.Instance.CreateIAPGUI();
    }

    /// <summary>
    /// A locked car opens a popup asking to get it, and accepting it leads to unlock. An unlocked
    /// car becomes the user's vehicle, is saved only if it changed, and the game moves to mode
    /// selection.
    /// </summary>
    public void onPlay() {
        if (isAnimating) return;

        GUI2D.playTapSound();

        PlayerVehicle.eVehicle selectedVeh = Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;
        int selectedVehID = (int)selectedVeh;

        if (!User.Instance.isVehicleUnlocked(selectedVehID)) {
            int carClass = (int)VehicleParams.vehicleParamss[selectedVehID].vehicleClass;
            GUI2D.Instance.CreateConfirmPopup();
            GUI2D.Instance.ConfirmPopUp.setTitle("UNLOCK");
            string vehName = VehicleParams.vehicleParamss[selectedVehID].Name;
            GUI2D.Instance.ConfirmPopUp.setDesc(vehName + " IS NOT UNLOCKED YET. WOULD YOU LIKE TO GET IT?");
            GUI2D.Instance.ConfirmPopUp.declineDelegate += onUnlockRefused;
            GUI2D.Instance.ConfirmPopUp.acceptDelegate += onUnlockConfirmed;
        } else {
            User.Instance.setVehicle(selectedVehID);

            if (lastSelectedVehicle != selectedVehID) {
                User.Instance.saveData();
            }

            Game.Instance.changeState(eGameState.Garage, eGameState.GameModeSelection);
        }
    }

    public void onClosed() {
        IAPManager.Instance.onPurchaseFINISHED -= onPurchaseFINISHED;
    }

    /// <summary>
    /// Each of the two switch tutorials is a two-call sequence: the first call shows the hint and
    /// the second hides it and completes it. For example, Start shows the car hints; the first car
    /// change completes them and, through the chained call, shows the category hint; the next
    /// category change completes that one.
    /// </summary>
    private void handleTutorial(Constants.eTutorial t) {
        switch (t) {
            case Constants.eTutorial.SwitchCar:
                if (!User.Instance.isTutorialCompleted(Constants.eTutorial.SwitchCar)) {
                    if (tutorialStates[0] == 0) {
                        tutorials[0].transform.gameObject.SetActive(true);
                        tutorials[1].transform.gameObject.SetActive(true);

                        tutorialStates[0] = 1;
                    } else if (tutorialStates[0] == 1) {
                        tutorials[0].transform.gameObject.SetActive(false);
                        tutorials[1].transform.gameObject.SetActive(false);

                        // Saves only when completeTutorial reports a change.
                        if (User.Instance.completeTutorial(Constants.eTutorial.SwitchCar)) {
                            User.Instance.saveData();
                        }

                        tutorialStates[0] = 2;

                        handleTutorial(Constants.eTutorial.SwitchCategory);
                    } else {
                        return;
                    }
                }
                break;
            case Constants.eTutorial.SwitchCategory:
                // The category hint is held back until the car-switch tutorial is complete.
                if (!User.Instance.isTutorialCompleted(Constants.eTutorial.SwitchCar)) return;

                if (!User.Instance.isTutorialCompleted(Constants.eTutorial.SwitchCategory)) {
                    if (tutorialStates[1] == 0) {
                        tutorials[2].transform.gameObject.SetActive(true);

                        tutorialStates[1] = 1;
                    } else if (tutorialStates[1] == 1) {
                        tutorials[2].transform.gameObject.SetActive(false);

                        if (User.Instance.completeTutorial(Constants.eTutorial.SwitchCategory)) {
                            User.Instance.saveData();
                        }

                        tutorialStates[1] = 2;
                    } else {
                        return;
                    }
                }
                break;
            case Constants.eTutorial.PremiumCar:
                if (!User.Instance.isTutorialCompleted(Constants.eTutorial.PremiumCar)) {
                    // While this popup exists, Update ignores swipe input.
                    GUI2D.Instance.CreateTutorialPremiumCar();

                    GUI2D.Instance.TutorialPremiumCar.onOkDelegate += onPremiumCarTutorialOk;
                }
                break;
        }
    }

    /// <summary>
    /// Removes its own handler, then completes the premium tutorial and saves only when that
    /// reports a change.
    /// </summary>
    public void onPremiumCarTutorialOk() {
        setSwipeStartPos();

        GUI2D.Instance.TutorialPremiumCar.onOkDelegate -= onPremiumCarTutorialOk;

        GUI2D.playTapSound();

        if (User.Instance.completeTutorial(Constants.eTutorial.PremiumCar)) {
            User.Instance.saveData();
        }
    }
}
