/*
 * Runs the vehicle customization screen. It builds a row of item cards for paint jobs, rims, or
 * custom items in one of three slots. Tapping a card previews it on the menu car, and the screen
 * totals the price of picked items the player does not own yet. On leaving, it writes attach and
 * detach status back to the user's data. Start snapshots the attached items into lastAttachedItems
 * and gathers the supported custom items. updateCategory and updateFilters rebuild the card row,
 * OnSelectedItem records picks in selectedItems (read later by updateCosts, checkItems,
 * onUnlockConfirmed and updateSelectedItems), and touch drags rotate the car.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// Start must run before any button callback, because it fills vehID, the camera and rotation
/// snapshots, lastAttachedItems and customItemSupported, which later methods read without checks.
/// </summary>
public class CustomizationGUI : WindowGUI
{
    /// <summary>
    /// Indexes itemCards. PaintJob and Rim come first, then Hood, Top and Back, which castFromSlot
    /// reaches as Hood plus (slot - 1), so slot 1 gives Hood and slot 3 gives Back.
    /// </summary>
    public enum eCardListType
    {
        PaintJob,
        Rim,
        Hood,
        Top,
        Back
    };

    /// <summary>
    /// Item and type pair used to mark which entries updateSelectedItems has already written.
    /// </summary>
    public class sMiniItemInfo
    {
        public int item;
        public int type;

        public sMiniItemInfo(int i, int t)
        {
            this.item = i;
            this.type = t;
        }
    }

    /// <summary>
    /// Same signature as OnSelectedItem, which every card receives through setInfo as its tap
    /// handler.
    /// </summary>
    public delegate void OnSelectDelegate(int item, CustomItemCard card);
    public RectTransform itemListBgr;
    public ScrollRect scrollList;
    /// <summary>
    /// Indexed by the integer value of eVehicleItemType, both in setCategoryActive and by the hint
    /// animators on entries 1 and 2.
    /// </summary>
    public Button[] categoryButtons;
    public Button[] customFilterBtns;
    public Button unlockBtn;
    public Text unlockLbl;
    public Sprite[] categoryActiveSprites;
    public Sprite[] categoryInActiveSprites;
    /// <summary>
    /// Filter sprite arrays hold one icon per slot at index slot - 1, plus the button background at
    /// index 3, which setFilterActive and updateCategory use for every filter button.
    /// </summary>
    public Sprite[] filterActiveSprites;
    public Sprite[] filterInActiveSprites;
    public Image[] filterImgs;
    public Text categoryLbl;
    public Image bonusBadge;
    public Text bonusPriceLbl;

    /// <summary>
    /// Starts as Invalid so the first updateCategory call from Start is not skipped by its
    /// same-category check.
    /// </summary>
    private eVehicleItemType category = eVehicleItemType.Invalid;
    private eItemSlot filter = eItemSlot.Invalid;
    /// <summary>
    /// One list per eCardListType. getLastSelectedItem searches these by item id to find the card
    /// to fall back to.
    /// </summary>
    private List<CustomItemCard>[] itemCards = new List<CustomItemCard>[]{
        new List<CustomItemCard>(),
        new List<CustomItemCard>(),
        new List<CustomItemCard>(),
        new List<CustomItemCard>(),
        new List<CustomItemCard>()
    };
    /// <summary>
    /// At most one entry per type and item id pair, as addToSelectedItems keeps it. Deselected
    /// entries stay with isOn false, so saving can still write a detach for them.
    /// </summary>
    private List<ShopItemInfo> selectedItems = new List<ShopItemInfo>();

    /// <summary>
    /// The highlighted card in the row now shown. Every rebuild of the row sets it to null before
    /// new cards are made.
    /// </summary>
    private CustomItemCard lastSelectedCard = null;
    /// <summary>
    /// Sum of prices of entries that are on and not unlocked, as last computed by updateCosts.
    /// Unlock and the warning popup show and charge this amount.
    /// </summary>
    private int costs = 0;
    /// <summary>
    /// Items attached to this vehicle when the screen opened. They serve as fallbacks when a pick
    /// is undone and as the baseline for detecting a change worth saving.
    /// </summary>
    private List<ShopItemInfo> lastAttachedItems = new List<ShopItemInfo>();
    /// <summary>
    /// Index slot - 1 holds the custom items this vehicle supports for that slot, with their
    /// prices, sorted cheapest first by Start.
    /// </summary>
    private List<ShopItemInfo>[] customItemSupported = new List<ShopItemInfo>[] { new List<ShopItemInfo>(), new List<ShopItemInfo>(), new List<ShopItemInfo>() };

    private int vehID = -1;
    private Vector2 lastInputPos = new Vector2(0f, 0f);
    private Vector3 lastCamPos, lastCamRot;
    /// <summary>
    /// Progress from 0 to 1 of the slow-down after a drag ends. Update stops easing once it reaches
    /// 1.
    /// </summary>
    private float dragTimer = 0F;
    /// <summary>
    /// Rotation of the menu car at open. It is restored on leaving and when switching away from the
    /// Back filter.
    /// </summary>
    private Vector3 lastRot;
    private bool isInDragMode = false;
    private Vector3 startPos;
    /// <summary>
    /// Y angle this screen last sent to Game.rotateMenuCar. Drags add to it, and setDragStartPos
    /// reloads it from the car.
    /// </summary>
    private float vehRotY;
    /// <summary>
    /// Per-frame Y rotation from the last drag move. Update eases it toward zero after the finger
    /// lifts.
    /// </summary>
    private float lastDragForce = 0f;
    /// <summary>
    /// True after the first Stationary touch frame. It lets later stationary frames re-anchor the
    /// drag start instead of restarting the slow-down.
    /// </summary>
    private bool isInStationary = false;

    /// <summary>
    /// Indexed by VehicleParams.getVehicleSizeForCamera. Start uses only the y and z of a position
    /// and keeps the camera's own x.
    /// </summary>
    public List<Vector3> cameraPositions = new List<Vector3>();
    public List<Vector3> cameraRotations = new List<Vector3>();

    void Start()
    {
        // Saved so onGoToMenu can put the camera back where it was before this screen moved it.
        this.lastCamPos = Camera.main.gameObject.transform.localPosition;
        this.lastCamRot = Camera.main.gameObject.transform.localEulerAngles;

        // The first car of the current garage category is the one being customized. Its rotation
        // is kept for restoring later.
        this.lastRot = Game.Instance.menuCarPos[Garage.catCategory][0].vehRotation;
        this.vehRotY = this.lastRot.y;
        // Stays hidden until updateCosts finds a total above zero.
        this.unlockBtn.gameObject.SetActive(false);

        this.vehID = (int)Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID;

        int camClass = VehicleParams.getVehicleSizeForCamera(this.vehID);

        Camera.main.gameObject.transform.position = new Vector3(this.lastCamPos.x, this.cameraPositions[camClass].y, this.cameraPositions[camClass].z);
        Camera.main.gameObject.transform.localEulerAngles = this.cameraRotations[camClass];

        int carClass = (int)VehicleParams.vehicleParamss[this.vehID].vehicleClass;
        // j is the custom slot number 1 to 3. Item ids from getStart(j) up to, but not including,
        // getMax(j) are kept when the vehicle supports them.
        for (int j = 1; j <= 3; ++j)
        {
            int max = (int)UniqueItem.getMax(j);
            int start = (int)UniqueItem.getStart(j);

            for (int i = start; i < max; ++i)
            {
                if (CustomizationManager.CUMManager.isCustomItemSupported(this.vehID, i))
                {
                    this.customItemSupported[j - 1].Add(new ShopItemInfo(
                                                            CustomizationManager.CUMManager.getItemData(j, i, this.vehID),
                                                            GameBalance.getCustomItemPrice(carClass, j - 1, i)));
                }                
            }

            // Orders by price ascending, with null entries moved after all others. For example,
            // prices 300, null, 100 become 100, 300, null. List.Sort is not stable, so items with
            // equal prices may swap places.
            this.customItemSupported[j - 1].Sort((ShopItemInfo i1, ShopItemInfo i2) =>
            {
                if (i1 != null && i2 != null)
                {
                    return i1.price.CompareTo(i2.price);
                }
                else if (i1 == null && i2 == null)
                {
                    return 0;
                }
                else
                {
                    if (i1 != null)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            });
            
        }

        // Snapshot taken once. Changes made on this screen never update it, so fallbacks always
        // point to what was attached at open.
        List<VehicleItemData> attachedItems = User.Instance.getVehicleItems(this.vehID, (int)Constants.eVehicleItemAttach.ATTACH);
        for (int i = 0, l = attachedItems.Count; i < l; ++i)
        {
            // getLastSelectedItem matches these entries by type, item id and slot, and
            // updateSelectedItems matches them by type and item id.
            this.lastAttachedItems.Add(new ShopItemInfo(attachedItems[i].type,
                                                        attachedItems[i].item,
                                                        true,
                                                        attachedItems[i].isAttached,
                                                        true));
        }

        // Opens on paint jobs. This also sets the category button sprite and builds the first card
        // row.
        this.updateCategory(eVehicleItemType.PaintJobs);

        bool showed = User.Instance.isFeatureShowed(Constants.eFeatureShowed.CustomCategories);
        // The hint animations on category buttons 1 and 2 run only while the custom categories
        // feature is not yet marked as shown.
        this.setAnimators(!showed);
    }

    void Update()
    {
        // Touch handling runs first, so a release in this frame resets dragTimer before the
        // slow-down below uses it.
        this.dragWithTouch();
        // Runs only after a drag has ended with a nonzero force. It steps the angle by a value
        // interpolated from lastDragForce toward 0 as dragTimer rises to 1, which takes one second
        // of frame time.
        if (!this.isInDragMode && this.lastDragForce != 0f && this.dragTimer < 1f)
        {
            this.dragTimer += Time.deltaTime;
            this.dragTimer = Mathf.Min(1f, this.dragTimer);

            float f = Mathfx.Lerp(this.lastDragForce, 0f, this.dragTimer);
            this.rotateMenuCar(f);
        }
    }

    private void resetDragParams()
    {
        // Restarts the slow-down from its beginning. lastDragForce is left as is, so the slow-down
        // starts from the last drag speed.
        this.dragTimer = 0f;
    }

    private void setAnimators(bool e)
    {
        // Only buttons 1 and 2 carry hint animators. A button without an Animator is skipped.
        Animator categoryFilter1 = this.categoryButtons[1].GetComponent<Animator>();
        Animator categoryFilter2 = this.categoryButtons[2].GetComponent<Animator>();

        if (categoryFilter1 != null)
        {
            categoryFilter1.enabled = e;
        }

        if (categoryFilter2 != null)
        {
            categoryFilter2.enabled = e;
        }
    }

    private void updateTutorials()
    {
        bool show = User.Instance.isFeatureShowed(Constants.eFeatureShowed.CustomCategories);
        if (!show)
        {
            // Sets the CustomCategories bit and saves at once, so the hint animations stop now. They
            // stay off on later opens as long as isFeatureShowed reads this bit.
            User.Instance.FeatureShown = (User.Instance.FeatureShown | (int)Constants.eFeatureShowed.CustomCategories);
            User.Instance.saveData();
            this.setAnimators(false);
        }
    }

    private void updateCategory(eVehicleItemType cat)
    {
        // Runs before the same-category check, so any category tap re-checks whether the current
        // touch is on the car.
        this.setDragStartPos();
        if (cat == this.category)
        {
            return;
        }

        // Only Rims and Custom call updateTutorials, so the hint animations stay until the player
        // opens one of those two.
        switch (cat)
        {
            case eVehicleItemType.PaintJobs:
                {
                    this.setFiltersVis(false);
                    this.categoryLbl.text = "PAINTJOBS";
                    break;
                }

            case eVehicleItemType.Rims:
                {
                    this.setFiltersVis(false);
                    this.categoryLbl.text = "RIMS";
                    this.updateTutorials();

                    break;
                }

            case eVehicleItemType.Custom:
                {
                    this.setFiltersVis(true);
                    // Resets every filter to its inactive look. setItems then makes Hood active
                    // through updateFilters.
                    for (int i = 0; i < this.customFilterBtns.Length; ++i)
                    {
                        this.filterImgs[i].sprite = this.filterInActiveSprites[i];
                        this.customFilterBtns[i].image.sprite = this.filterInActiveSprites[3];
                    }

                    this.categoryLbl.text = "CUSTOM ITEMS";
                    this.updateTutorials();
                    break;
                }
        }

        // setCategoryActive reads the old category from this.category, so it must run before the
        // assignment, and setItems switches on the new value, so it must run after.
        this.setCategoryActive(cat);        
        this.category = cat;
        this.setItems();
    }

    private void setFiltersVis(bool vis)
    {
        for (int i = 0; i < this.customFilterBtns.Length; ++i)
        {
            this.customFilterBtns[i].gameObject.SetActive(vis);
        }
    }

    private void setCategoryActive(eVehicleItemType newCat)
    {
        // A stored value of -1 means no button was active yet, so no sprite is reset.
        int oldCat = (int)this.category;
        if (oldCat != -1)
        {
            this.categoryButtons[oldCat].image.sprite = this.categoryInActiveSprites[oldCat];
        }

        this.categoryButtons[(int)newCat].image.sprite = this.categoryActiveSprites[(int)newCat];
    }

    private void setFilterActive(eItemSlot newFilter)
    {
        // A filter value s uses index s - 1 for its icon. For example, switching from slot 2 to
        // slot 3 resets icon index 1 and lights icon index 2. The button backgrounds swap only
        // sprite index 3 between the two arrays.
        int oldFilter = (int)this.filter;
        if (oldFilter != -1)
        {
            this.filterImgs[oldFilter - 1].sprite = this.filterInActiveSprites[oldFilter - 1];
            this.customFilterBtns[oldFilter - 1].image.sprite = this.filterInActiveSprites[3];
        }

        this.filterImgs[(int)newFilter - 1].sprite = this.filterActiveSprites[(int)newFilter - 1];
        this.customFilterBtns[(int)newFilter - 1].image.sprite = this.filterActiveSprites[3];
    }

    /// <summary>
    /// Called after a purchase. It marks a card as owned and selected when an on, unlocked entry of
    /// the shown category has its item id. Slot is not compared, and children without a
    /// CustomItemCard are skipped.
    /// </summary>
    private void updateItems()
    {
        int itemCount = this.itemListBgr.childCount - 1;
        for (int i = itemCount; i >= 0; --i)
        {
            CustomItemCard card = this.itemListBgr.GetChild(i).GetComponent<CustomItemCard>();
            if (card == null)
            {
                continue;
            }

            for (int j = 0; j < this.selectedItems.Count; ++j)
            {
                if (!this.selectedItems[j].isUnlocked || !this.selectedItems[j].isOn)
                {
                    continue;
                }

                if (card.ItemID == this.selectedItems[j].itemID)
                {
                    if (this.selectedItems[j].type == (int)this.category)
                    {
                        card.IsUnlocked = true;
                        card.updateSelection(true, true);
                        break;
                    }
                }
            }
        }
    }

    private void addItemCardToList(eCardListType idx, CustomItemCard card)
    {
        this.itemCards[(int)idx].Add(card);
    }

    private void clearItemCardList(eCardListType idx)
    {
        this.itemCards[(int)idx].Clear();
    }

    private void setItems()
    {
        // Walks children from last to first. DestroyImmediate removes each one at once, so the
        // indexes still to be visited stay valid.
        int itemCount = this.itemListBgr.childCount - 1;
        for (int i = itemCount; i >= 0; --i)
        {
            DestroyImmediate(this.itemListBgr.GetChild(i).gameObject);
        }
        this.lastSelectedCard = null;

        int carClass = (int)VehicleParams.vehicleParamss[this.vehID].vehicleClass;
        switch (this.category)
        {
            case eVehicleItemType.PaintJobs:
                {
                    this.setPaintJobItems(carClass);
                    break;
                }

            case eVehicleItemType.Rims:
                {
                    this.setRimItems(carClass);
                    break;
                }

            case eVehicleItemType.Custom:
                {
                    // The custom category always opens on the Hood slot. OnCustomItems sets filter
                    // to Invalid first, so this call is not skipped as unchanged.
                    this.updateFilters(eItemSlot.Hood);
                    break;
                }
        }
    }

    private void setPaintJobItems(int carClass)
    {
        List<VehicleItemData> unlockedPaints = User.Instance.getVehiclePaintJobs(this.vehID);
        List<PaintJob> paintJobs = Storage.Instance.getVehiclePaintJobs(this.vehID);

        RectTransform trans = GUI2D.Instance.p_CustomItemCard.GetComponent<RectTransform>();
        // Card spacing is the prefab width plus an 18 unit gap. A 150 wide card gives 168.
        float distance = trans.rect.width + 18f;

        // The row is always three spacings wide, whatever the number of paint jobs.
        this.itemListBgr.sizeDelta = new Vector2(distance * 3f, 200f);

        if (paintJobs == null || paintJobs.Count == 0)
        {
            return;
        }

        // A paint pick still on from earlier in this visit wins. When there is none (-1), the
        // saved attach state of each owned paint decides instead.
        int actSelectedItem = -1;
        for (int i = 0; i < this.selectedItems.Count; ++i)
        {
            if (this.selectedItems[i].type == (int)eVehicleItemType.PaintJobs)
            {
                if (this.selectedItems[i].isOn)
                {
                    actSelectedItem = this.selectedItems[i].itemID;
                    break;
                }
            }
        }

        // The card for enum value idx sits at -distance + idx × distance. With a spacing of 168,
        // idx 2 lands at 168.
        float startX = -distance;
        this.clearItemCardList(eCardListType.PaintJob);

        // One card per enum value from Paint_A up to Max, even when storage holds no sprite for
        // it; sp then stays null.
        for (ePaintJobs ePJ = ePaintJobs.Paint_A; ePJ < ePaintJobs.Max; ++ePJ)
        {
            int idx = (int)ePJ;
            CustomItemCard card = GameObject.Instantiate(GUI2D.Instance.p_CustomItemCard);

            card.transform.SetParent(this.itemListBgr.transform, false);
            card.transform.localPosition = Vector3.zero + new Vector3(startX + idx * distance, 0f, 0f);

            card.transform.localScale = Vector3.one;

            
            bool actPJIsSelected = (actSelectedItem == idx);
            bool isUnlocked = false;

            for (int i = 0; i < unlockedPaints.Count; ++i)
            {
                if (unlockedPaints[i].item == idx)
                {
                    if (actSelectedItem == -1)
                    {
                        actPJIsSelected = (unlockedPaints[i].isAttached == (int)Constants.eVehicleItemAttach.ATTACH);
                    }
                    isUnlocked = true;
                    break;
                }
            }

            // Every paint job of a car class has the same price. An owned paint shows a price of
            // 0.
            ItemPrice pricesInfo = GameBalance.getPaintJobPrice(carClass);
            int actItemPrice = (!isUnlocked) ? pricesInfo.price : 0;
            
            // The badge and its label are shared by all cards. The last card built sets the badge,
            // and the label changes only while building a card that is not owned.
            this.bonusBadge.gameObject.SetActive((pricesInfo.bonus > 0));
            if (actItemPrice > 0)
            {
                this.bonusPriceLbl.text = pricesInfo.bonus.ToString() + '%';
            }

            Sprite sp = null;
            for (int i = 0; i < paintJobs.Count; ++i)
            {
                if ((int)paintJobs[i].pJob == idx)
                {
                    sp = paintJobs[i].itemCard;
                    break;
                }
            }

            card.setInfo(sp, idx, actPJIsSelected, isUnlocked, actItemPrice, this.OnSelectedItem);
            this.addItemCardToList(eCardListType.PaintJob, card);

            // Records the preselected paint in selectedItems, so costs, checkItems and saving see
            // it even if the player never taps a card.
            if (actPJIsSelected)
            {
                this.addToSelectedItems((int)eVehicleItemType.PaintJobs, idx, -1, isUnlocked, actItemPrice);
            }

            // The first selected card becomes the highlighted one that OnSelectedItem compares
            // taps against.
            if (this.lastSelectedCard == null)
            {
                if (actPJIsSelected)
                {
                    this.lastSelectedCard = card;
                }
            }
        }

        // Scrolls the row back to its left end after each rebuild.
        scrollList.horizontalNormalizedPosition = 0f;
    }

    private void setRimItems(int carClass)
    {
        List<VehicleItemData> unlockedRims = User.Instance.getVehicleRims(this.vehID);
        List<Rim> rims = Storage.Instance.getVehicleRims(this.vehID);

        RectTransform trans = GUI2D.Instance.p_CustomItemCard.GetComponent<RectTransform>();
        float distance = trans.rect.width + 18f;
        // The row is one spacing wider than the cards need.
        float width = (rims.Count + 1) * distance;
        this.itemListBgr.sizeDelta = new Vector2(width, 200f);

        if (rims == null || rims.Count == 0)
        {
            return;
        }

        int actSelectedItem = -1;
        for (int i = 0; i < this.selectedItems.Count; ++i)
        {
            if (this.selectedItems[i].type == (int)eVehicleItemType.Rims)
            {
                if (this.selectedItems[i].isOn)
                {
                    actSelectedItem = this.selectedItems[i].itemID;
                    break;
                }
            }
        }

        this.clearItemCardList(eCardListType.Rim);
        // Centres the row on 0. With 4 rims and a spacing of 168, startX is -252 and the cards sit
        // at -252, -84, 84 and 252.
        float startX = (rims.Count - 1) * 0.5f * -distance;
        // Moves the vehicle's default rim to the front of the list returned by Storage, by
        // swapping it with the first entry, so its card comes first.
        int defRim = VehicleParams.getVehicleDefaultRims(this.vehID);
        for (int i = 0; i < rims.Count; ++i)
        {
            if ((int)rims[i].rim == defRim)
            {
                Rim temp = rims[0];
                rims[0] = rims[i];
                rims[i] = temp;
                break;
            }
        }

        for (int i = 0; i < rims.Count; ++i)
        {
            int idx = (int)rims[i].rim;
            CustomItemCard card = GameObject.Instantiate(GUI2D.Instance.p_CustomItemCard);

            card.transform.SetParent(this.itemListBgr.transform, false);
            card.transform.localPosition = Vector3.zero + new Vector3(startX + i * distance, 0f, 0f);

            card.transform.localScale = Vector3.one;
            
            // Same selection rule as paint jobs: a rim pick from this visit wins, otherwise the
            // saved attach state of each owned rim decides.
            bool actRimIsSelected = (actSelectedItem == idx);
            bool isUnlocked = false;

            for (int j = 0; j < unlockedRims.Count; ++j)
            {
                if (unlockedRims[j].item == idx)
                {
                    if (actSelectedItem == -1)
                    {
                        actRimIsSelected = (unlockedRims[j].isAttached == (int)Constants.eVehicleItemAttach.ATTACH);
                    }
                    isUnlocked = true;
                    break;
                }
            }

            // As with paint jobs, the price depends only on the car class, and owned rims cost 0.
            ItemPrice pricesInfo = GameBalance.getRimPrice(carClass);
            int actItemPrice = (!isUnlocked) ? pricesInfo.price : 0;

            this.bonusBadge.gameObject.SetActive((pricesInfo.bonus > 0));
            if (actItemPrice > 0)
            {
                this.bonusPriceLbl.text = pricesInfo.bonus.ToString() + '%';
            }

            card.setInfo(rims[i].itemCard, idx, actRimIsSelected, isUnlocked, actItemPrice, this.OnSelectedItem);
            this.addItemCardToList(eCardListType.Rim, card);

            if (actRimIsSelected)
            {
                this.addToSelectedItems((int)eVehicleItemType.Rims, idx, -1, isUnlocked, actItemPrice);
            }

            if (this.lastSelectedCard == null)
            {
                if (actRimIsSelected)
                {
                    this.lastSelectedCard = card;
                }
            }
        }

        scrollList.horizontalNormalizedPosition = 0f;
    }

    private void updateFilters(eItemSlot flt)
    {
        // Runs before the same-filter check, so any filter tap re-checks drag mode.
        this.setDragStartPos();
        if (flt == this.filter)
        {
            return;
        }

        // Clears the row here because updateFilters can be called on its own from the filter
        // buttons, not only through setItems.
        int itemCount = this.itemListBgr.childCount - 1;
        for (int i = itemCount; i >= 0; --i)
        {
            DestroyImmediate(this.itemListBgr.GetChild(i).gameObject);
        }
        this.lastSelectedCard = null;


        // Choosing Back turns the car to Y = -50. Leaving Back for another filter restores the
        // rotation from open; switching between the other filters leaves the car as it is.
        if (flt == eItemSlot.Back)
        {
            this.vehRotY = -50f;
            Game.Instance.rotateMenuCar(this.vehID, new Vector3(0f, this.vehRotY, 0f));
        }
        else if (this.filter == eItemSlot.Back)
        {
            this.vehRotY = this.lastRot.y;
            Game.Instance.rotateMenuCar(this.vehID, this.lastRot);
        }

        // setFilterActive reads the old filter, so it must run before filter is replaced.
        this.setFilterActive(flt);
        this.filter = flt;

        int carClass = (int)VehicleParams.vehicleParamss[this.vehID].vehicleClass;
        this.setCustomItems(carClass);
    }

    private int getSupportedItemCount(int slot)
    {
        return this.customItemSupported[slot - 1].Count;
    }

    private eCardListType castFromSlot(int slot)
    {
        // Maps slot 1, 2 or 3 to Hood, Top or Back.
        return (eCardListType)(((int)eCardListType.Hood) + (slot - 1));
    }

    private int castFromItemType(eVehicleItemType t, int slot = -1)
    {
        switch (t)
        {
            case eVehicleItemType.PaintJobs:
                return (int)eCardListType.PaintJob;
            case eVehicleItemType.Rims:
                return (int)eCardListType.Rim;
            case eVehicleItemType.Custom:
                return (int)this.castFromSlot(slot);
            // Any other type falls back to the PaintJob list at index 0.
            default: return 0;
        }
    }

    private void setCustomItems(int carClass)
    {
        List<VehicleItemData> unlockedItems = User.Instance.getVehicleCustomItems(this.vehID, false);
        int actFilter = (int)this.filter;
        // The storage list is used only to look up card sprites. The cards themselves come from
        // customItemSupported.
        List<UniqueItem> items = Storage.Instance.getActCustomItems(actFilter, this.vehID);

        RectTransform trans = GUI2D.Instance.p_CustomItemCard.GetComponent<RectTransform>();
        float distance = trans.rect.width + 18f;

        // Row width and centring use the supported count, one spacing wider than the cards, the
        // same way as rims.
        int itemCount = this.getSupportedItemCount(actFilter);
        this.itemListBgr.sizeDelta = new Vector2(((itemCount + 1) * distance), 200f);

        if (items == null || items.Count == 0)
        {
            return;
        }
        
        // A custom pick counts only when it is on and was made in the slot now shown.
        int actSelectedItem = -1;
        for (int i = 0; i < this.selectedItems.Count; ++i)
        {
            if (this.selectedItems[i].type == (int)eVehicleItemType.Custom)
            {
                if (this.selectedItems[i].isOn && this.selectedItems[i].slot == actFilter)
                {
                    actSelectedItem = this.selectedItems[i].itemID;
                    break;
                }
            }
        }

        float startX = (itemCount - 1) * 0.5f * -distance;
        // Cards follow the price order set in Start, cheapest on the left.
        for (int i = 0; i < this.customItemSupported[actFilter - 1].Count; ++i)
        {

            int idx = this.customItemSupported[actFilter - 1][i].itemID;

            CustomItemCard card = GameObject.Instantiate(GUI2D.Instance.p_CustomItemCard);

            card.transform.SetParent(this.itemListBgr.transform, false);

            card.transform.localPosition = Vector3.zero + new Vector3(startX + i * distance, 0f, 0f);
            card.transform.localScale = Vector3.one;

			bool isSelected = (actSelectedItem == idx);

			bool isUnlocked = false;
			for (int j = 0; j < unlockedItems.Count; ++j) 
			{
				if (unlockedItems [j].item == idx) 
				{
					if (actSelectedItem == -1) 
					{
						// For custom items, the stored status is the slot number the item is
						// attached to, which is what updateSelectedItems writes. An owned item
						// therefore counts as attached only when that status equals this slot.
						isSelected = (unlockedItems [j].isAttached == actFilter);
					}
					isUnlocked = true;
					break;
				}
			}


            // Uses the price cached in Start instead of asking GameBalance again.
            ItemPrice pricesInfo = this.customItemSupported[actFilter - 1][i].priceInfo;
			int actItemPrice = (!isUnlocked) ? pricesInfo.price : 0;

            this.bonusBadge.gameObject.SetActive((pricesInfo.bonus > 0));
            if (actItemPrice > 0)
            {
                this.bonusPriceLbl.text = pricesInfo.bonus.ToString() + '%';
            }

			Sprite img = null;
			for (int j = 0; j < items.Count; ++j) 
			{
				if ((int)items [j].item == idx) 
				{
					img = items [j].itemCard;
					break;
				}
			}

            card.setInfo(img, idx, isSelected, isUnlocked, actItemPrice, this.OnSelectedItem);
			this.addItemCardToList (this.castFromSlot(actFilter), card);

			if (isSelected) 
			{
				this.addToSelectedItems ((int)eVehicleItemType.Custom, idx, actFilter, isUnlocked, actItemPrice);
			}

			if (this.lastSelectedCard == null) 
			{
				if (isSelected) 
				{
					this.lastSelectedCard = card;
				}
			}

        }

        scrollList.horizontalNormalizedPosition = 0f;
    }

    private void updateCosts(int newCost)
    {
        // A value of 0 forces the total to zero, which is used right after a purchase. Any other
        // value recomputes it. For example, on entries priced 200 and 350 that are not owned, plus
        // an owned one, give 550.
        if (newCost == 0)
        {
            this.costs = 0;
        }
        else
        {
            this.costs = 0;
            for (int i = 0; i < this.selectedItems.Count; ++i)
            {
                this.costs += (!this.selectedItems[i].isUnlocked && this.selectedItems[i].isOn) ? this.selectedItems[i].price : 0;
            }
        }
        this.unlockBtn.gameObject.SetActive(this.costs > 0);
        if (this.costs > 0)
        {
            this.unlockLbl.text = this.costs + "o";
        }
    }

    private void addToSelectedItems(int type, int item, int slot, bool unlocked, int price)
    {
        // Matches by type and item id only. An existing entry keeps the slot and price it was
        // first added with, and only its owned flag and on state change.
        bool exists = false;
        for (int i = 0; i < this.selectedItems.Count; ++i)
        {
            if (this.selectedItems[i].type == type && this.selectedItems[i].itemID == item)
            {
                exists = true;
                this.selectedItems[i].isUnlocked = unlocked;
                this.selectedItems[i].isOn = true;
                break;
            }
        }

        if (!exists)
        {
            this.selectedItems.Add(new ShopItemInfo(type, item, unlocked, slot, price, true));
        }
    }

    /// <summary>
    /// Only clears isOn. The entry stays in the list so that updateSelectedItems can later write
    /// status 0 for it.
    /// </summary>
    private void remFromSelectedItems(int type, int item)
    {
        for (int i = 0; i < this.selectedItems.Count; ++i)
        {
            if (this.selectedItems[i].type == type && this.selectedItems[i].itemID == item)
            {
                this.selectedItems[i].isOn = false;
                break;
            }
        }
    }

    /// <summary>
    /// Returns the card to fall back to when the selected card is tapped again. This is the item of
    /// this type (and slot, for custom items) that was attached when the screen opened, other than
    /// the card now selected when that card is in this type's (and slot's) list. If no such item was
    /// attached, defaultVal is used instead. Returns null when the current card list holds no card
    /// with that id, which always happens for custom items with the -1 default.
    /// </summary>
    private CustomItemCard getLastSelectedItem(eVehicleItemType type, int defaultVal = -1, int slot = -1)
    {
        // Starts from the default and is replaced by the first matching snapshot entry.
        int actID = defaultVal;
        // The screen shows one list, so a selected card of another type or slot is not the one to skip.
        bool skipSelected = this.lastSelectedCard != null && this.category == type && (slot == -1 || (int)this.filter == slot);
        for (int i = 0; i < this.lastAttachedItems.Count; ++i)
        {
            if (this.lastAttachedItems[i].type == (int)type && !(skipSelected && this.lastAttachedItems[i].itemID == this.lastSelectedCard.ItemID))
            {
                if (slot == -1 || this.lastAttachedItems[i].slot == slot)
                {
                    actID = this.lastAttachedItems[i].itemID;
                    break;
                }
            }
        }

        // For custom items, the slot picks the Hood, Top or Back list. A card is found only if the
        // fallback id is among the cards built for that list.
        List<CustomItemCard> cards = this.itemCards[this.castFromItemType(type, slot)];
        for (int i = 0; i < cards.Count; ++i)
        {
            if (cards[i].ItemID == actID)
            {
                return cards[i];
            }
        }

        return null;
    }

    public void OnSelectedItem(int item, CustomItemCard card)
    {
        this.setDragStartPos();
        // Tapping the highlighted card again undoes the pick. Ids are compared, not card objects.
        bool isSameItem = (this.lastSelectedCard != null && this.lastSelectedCard.ItemID == card.ItemID);
        if (isSameItem)
        {
            GUI2D.playTapSound();
        }

        switch (this.category)
        {
            case eVehicleItemType.PaintJobs:
                {
                    if (!isSameItem)
                    {
                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_PaintSpray_1, 1);
                        Game.Instance.changeMenuCarColor(item, this.vehID);
                    }
                    else
                    {
                        // getLastSelectedItem runs while lastSelectedCard still points at the
                        // tapped card, so it can skip that id. For example, with paint 3 attached
                        // at open, tapping paint 5 twice recolors the car back to 3 and selects
                        // card 3.
                        this.lastSelectedCard.updateSelection(false);
                        card = this.getLastSelectedItem(eVehicleItemType.PaintJobs, (int)Constants.eVehicleAttachItems.REGULAR_PJ);
                        this.remFromSelectedItems((int)this.category, this.lastSelectedCard.ItemID);
                        if (card != null)
                        {
                            Game.Instance.changeMenuCarColor(card.ItemID, this.vehID);
                        }
                        // Cleared so the common block below does not turn the old card off twice.
                        this.lastSelectedCard = null;
                        if (card == null)
                        {
                            // No fallback card in the row, so nothing stays selected for this
                            // type.
                            break;
                        }
                    }

                    if (this.lastSelectedCard != null)
                    {
                        this.lastSelectedCard.updateSelection(false);
                        this.remFromSelectedItems((int)this.category, this.lastSelectedCard.ItemID);
                    }

                    this.lastSelectedCard = card;
                    this.lastSelectedCard.updateSelection(true);
                    // The entry takes its owned flag and price from the card, which were set when
                    // the row was built.
                    this.addToSelectedItems((int)this.category, this.lastSelectedCard.ItemID, -1, this.lastSelectedCard.IsUnlocked, this.lastSelectedCard.Price);
                    break;
                }
            case eVehicleItemType.Rims:
                {
                    if (!isSameItem)
                    {
                        Game.Instance.changeMenuCarRim(item, this.vehID);
                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_PartFound, 1);
                    }
                    else
                    {
                        this.lastSelectedCard.updateSelection(false);
                        card = this.getLastSelectedItem(eVehicleItemType.Rims, VehicleParams.getVehicleDefaultRims(this.vehID));
                        this.remFromSelectedItems((int)this.category, this.lastSelectedCard.ItemID);

                        if (card != null)
                        {
                            Game.Instance.changeMenuCarRim(card.ItemID, this.vehID);
                        }

                        this.lastSelectedCard = null;
                        if (card == null)
                        {
                            break;
                        }
                    }

                    if (this.lastSelectedCard != null)
                    {
                        this.lastSelectedCard.updateSelection(false);
                        this.remFromSelectedItems((int)this.category, this.lastSelectedCard.ItemID);
                    }
                    this.lastSelectedCard = card;
                    this.lastSelectedCard.updateSelection(true);
                    this.addToSelectedItems((int)this.category, this.lastSelectedCard.ItemID, -1, this.lastSelectedCard.IsUnlocked, this.lastSelectedCard.Price);

                    break;
                }
            case eVehicleItemType.Custom:
                {
                    int slot = (int)this.filter;
                    // Item data for the tapped item in the slot now shown.
                    ItemCarData iData = CustomizationManager.CUMManager.getItemData(slot, item, this.vehID);

                    if (!isSameItem)
                    {
                        Game.Instance.changeMenuCarCustomItem(this.vehID, slot, iData, true);
                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_PartFound, 1);
                    }
                    else
                    {
                        this.lastSelectedCard.updateSelection(false);
                        card = this.getLastSelectedItem(eVehicleItemType.Custom, -1, slot);
                        this.remFromSelectedItems((int)this.category, this.lastSelectedCard.ItemID);
                        // Takes the tapped item off the car before putting the fallback on. With
                        // the -1 default, a fallback exists only when another item was attached in
                        // this slot at open.
                        Game.Instance.changeMenuCarCustomItem(this.vehID, slot, iData, false);
                        if (card != null)
                        {
                            iData = CustomizationManager.CUMManager.getItemData(slot, card.ItemID, this.vehID);
                            Game.Instance.changeMenuCarCustomItem(this.vehID, slot, iData, true);
                        }

                        this.lastSelectedCard = null;
                        if (card == null)
                        {
                            break;
                        }
                    }

                    if (this.lastSelectedCard != null)
                    {
                        this.lastSelectedCard.updateSelection(false);
                        this.remFromSelectedItems((int)this.category, this.lastSelectedCard.ItemID);
                    }
                    this.lastSelectedCard = card;
                    this.lastSelectedCard.updateSelection(true);
                    this.addToSelectedItems((int)this.category, this.lastSelectedCard.ItemID, slot, this.lastSelectedCard.IsUnlocked, this.lastSelectedCard.Price);

                    break;
                }
        }

        // Any nonzero argument makes updateCosts recompute the total from selectedItems.
        this.updateCosts(-1);
    }

    private bool checkItems()
    {
        // True when at least one pick that is on is not owned yet, which means leaving must warn
        // about them.
        for (int i = this.selectedItems.Count, j = 0; j < i; ++j)
        {
            if (!this.selectedItems[j].isUnlocked)
            {
                if (!this.selectedItems[j].isOn)
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes item status for this vehicle to the user's data in two passes and returns whether an
    /// owned choice differs from the snapshot at open. Callers save only when it returns true.
    /// </summary>
    private bool updateSelectedItems()
    {
        int cItemCount = this.selectedItems.Count;
        bool changed = false;

        List<CustomizationGUI.sMiniItemInfo> writtenFallbacks = new List<CustomizationGUI.sMiniItemInfo>();
        for (int i = 0; i < cItemCount; ++i)
        {
            // First pass: each pick that is on but not owned is reverted. The car and the saved
            // status go back to the fallback from getLastSelectedItem, or, for a custom slot
            // without a fallback, the item is detached.
            if (this.selectedItems[i].isUnlocked || !this.selectedItems[i].isOn)
            {
                continue;
            }

            switch ((eVehicleItemType)this.selectedItems[i].type)
            {
                case eVehicleItemType.PaintJobs:
                    {
                        CustomItemCard card = this.getLastSelectedItem(eVehicleItemType.PaintJobs, (int)Constants.eVehicleAttachItems.REGULAR_PJ);
                        Game.Instance.changeMenuCarColor(card.ItemID, this.vehID);
                        User.Instance.updateVehicleItemStatus(this.vehID, this.selectedItems[i].type, card.ItemID, (int)Constants.eVehicleItemAttach.ATTACH);
                        // Recorded so the second pass does not overwrite the attach status just
                        // written for this fallback.
                        writtenFallbacks.Add(new CustomizationGUI.sMiniItemInfo(card.ItemID, this.selectedItems[i].type));
                        break;
                    }
                case eVehicleItemType.Rims:
                    {
                        CustomItemCard card = this.getLastSelectedItem(eVehicleItemType.Rims, VehicleParams.getVehicleDefaultRims(this.vehID));
                        Game.Instance.changeMenuCarRim(card.ItemID, this.vehID);
                        User.Instance.updateVehicleItemStatus(this.vehID, this.selectedItems[i].type, card.ItemID, (int)Constants.eVehicleItemAttach.ATTACH);
                        writtenFallbacks.Add(new CustomizationGUI.sMiniItemInfo(card.ItemID, this.selectedItems[i].type));
                        break;
                    }
                case eVehicleItemType.Custom:
                    {
                        int itemID = -1, slot = -1;
                        CustomItemCard card = this.getLastSelectedItem(eVehicleItemType.Custom, -1, this.selectedItems[i].slot);
                        if (card != null)
                        {
                            itemID = card.ItemID;
                            slot = this.selectedItems[i].slot;
                            writtenFallbacks.Add(new CustomizationGUI.sMiniItemInfo(itemID, this.selectedItems[i].type));
                        }

                        if (itemID != -1)
                        {
                            ItemCarData iData = CustomizationManager.CUMManager.getItemData(slot, itemID, this.vehID);
                            Game.Instance.changeMenuCarCustomItem(this.vehID, slot, iData, true);
                            User.Instance.updateVehicleItemStatus(this.vehID, this.selectedItems[i].type, itemID, slot);
                        }
                        else
                        {
                            ItemCarData iData = CustomizationManager.CUMManager.getItemData(this.selectedItems[i].slot, this.selectedItems[i].itemID, this.vehID);
                            Game.Instance.changeMenuCarCustomItem(this.vehID, this.selectedItems[i].slot, iData, false);
                            User.Instance.updateVehicleItemStatus(this.vehID, this.selectedItems[i].type, this.selectedItems[i].itemID, (int)Constants.eVehicleItemAttach.DETACH);
                        }

                        break;
                    }
            }
        }

        // Second pass covers owned entries only. Entries that are on are attached, with custom
        // items stored under their slot number, and entries that are off are detached.
        for (int i = 0; i < cItemCount; ++i)
        {
            if (!this.selectedItems[i].isUnlocked)
            {
                continue;
            }
            
            bool next = false;
            for (int j = 0; j < writtenFallbacks.Count; ++j)
            {
                // For example, a pick of paint 5 that is not owned falls back to paint 3, whose
                // entry is off. Without this skip, the second pass would detach paint 3 again.
                if (writtenFallbacks[j].item == this.selectedItems[i].itemID && writtenFallbacks[j].type == this.selectedItems[i].type)
                {
                    next = true;
                    break;
                }
            }

            if (next)
            {
                continue;
            }

            if (this.selectedItems[i].isOn)
            {
                if (this.selectedItems[i].type == (int)eVehicleItemType.Custom)
                {
                    User.Instance.updateVehicleItemStatus(this.vehID, this.selectedItems[i].type, this.selectedItems[i].itemID, this.selectedItems[i].slot);
                }
                else
                {
                    User.Instance.updateVehicleItemStatus(this.vehID, this.selectedItems[i].type, this.selectedItems[i].itemID, (int)Constants.eVehicleItemAttach.ATTACH);
                }
            }
            else
            {
                User.Instance.updateVehicleItemStatus(this.vehID, this.selectedItems[i].type, this.selectedItems[i].itemID, (int)Constants.eVehicleItemAttach.DETACH);
            }

            // Once a change is found, the remaining entries are still written but no longer
            // compared.
            if (changed)
            {
                continue;
            }
            
            // An owned entry is unchanged only when it is on and the same type and id was attached
            // at open. Any entry that is off counts as a change.
            bool unchanged = false;
            for (int j = 0; j < this.lastAttachedItems.Count; ++j)
            {
                if (this.lastAttachedItems[j].type == this.selectedItems[i].type &&
                    this.lastAttachedItems[j].itemID == this.selectedItems[i].itemID &&
                    this.selectedItems[i].isOn)
                {
                    unchanged = true;
                    break;
                }
            }

            if (!unchanged)
            {
                changed = true;
            }
        }

        return changed;
    }

    //////////// CATEGORY GUI CALLBACKS /////////////

    public void OnPaintJob()
    {
        GUI2D.playTapSound();

        if (this.category != eVehicleItemType.PaintJobs)
        {
            this.updateCategory(eVehicleItemType.PaintJobs);
        }
    }

    public void OnRims()
    {
        GUI2D.playTapSound();

        if (this.category != eVehicleItemType.Rims)
        {
            this.updateCategory(eVehicleItemType.Rims);
        }
    }

    public void OnCustomItems()
    {
        GUI2D.playTapSound();
        // Resetting the filter first lets setItems rebuild the Hood row. When Custom is already
        // open, only the filter resets and the row stays until a filter is tapped.
        this.filter = eItemSlot.Invalid;

        if (this.category != eVehicleItemType.Custom)
        {
            this.updateCategory(eVehicleItemType.Custom);
        }
    }

    //////////// FILTER GUI CALLBACKS /////////////

    public void OnFilterHoodItems()
    {
        GUI2D.playTapSound();

        if (this.filter != eItemSlot.Hood)
        {
            this.updateFilters(eItemSlot.Hood);
        }
    }

    public void OnFilterTopItems()
    {
        GUI2D.playTapSound();

        if (this.filter != eItemSlot.Top)
        {
            this.updateFilters(eItemSlot.Top);
        }
    }

    public void OnFilterBackItems()
    {
        GUI2D.playTapSound();

        if (this.filter != eItemSlot.Back)
        {
            this.updateFilters(eItemSlot.Back);
        }
    }


    /// <summary>
    /// Offers three ways out when picks are not owned. Accept buys them, decline leaves without
    /// them (to the garage or to game mode selection), and cancel stays on the screen.
    /// </summary>
    private void showUnlockWarningMsg(bool toMenu = true)
    {
        GUI2D.Instance.CreateCancelConfirmPopup();
        GUI2D.Instance.ConfirmPopUp.setTitle("UNLOCK");
        GUI2D.Instance.ConfirmPopUp.setDesc("SOME ITEM(S) NEED TO BE " + Constants.COLORCODES[2] + "UNLOCKED</color>! WOULD YOU LIKE TO"
                                                                        + Constants.COLORCODES[1] + "UNLOCK</color> THESE ITEM(S) FOR " + this.costs + " o?");

        if (toMenu)
        {
            // Only one of the two decline handlers is added, chosen by toMenu.
            GUI2D.Instance.ConfirmPopUp.declineDelegate += this.onGoToMenu;
        }
        else
        {
            GUI2D.Instance.ConfirmPopUp.declineDelegate += this.onGoToPlay;
        }
        GUI2D.Instance.ConfirmPopUp.acceptDelegate += this.onUnlockConfirmed;
        GUI2D.Instance.ConfirmPopUp.cancelDelegate += this.onCancelUnlock;
    }

    public void onCancelUnlock()
    {
        // Only removes the popup handlers, leaving every pick as it was.
        this.onWarningRefused();
    }

    public void onGoToMenu()
    {
        // Unsubscribes first, since this also runs as the popup's decline handler.
        this.onWarningRefused();

        // Must run before the state change, as it reverts picks that are not owned and writes
        // statuses while vehID and the card rows still exist.
        bool changed = this.updateSelectedItems();

        GUI2D.playTapSound();

        Camera.main.gameObject.transform.position = this.lastCamPos;
        Camera.main.gameObject.transform.localEulerAngles = this.lastCamRot;

        if (changed)
        {
            User.Instance.saveData();
        }

        Game.Instance.rotateMenuCar(this.vehID, this.lastRot);

        Game.Instance.changeState(eGameState.Customization, eGameState.Garage, this.vehID);
    }

    public void onGoToPlay()
    {
        this.onWarningRefused();

        bool changed = this.updateSelectedItems();

        GUI2D.playTapSound();
        Game.Instance.rotateMenuCar(this.vehID, this.lastRot);
        
        // Makes the customized car the user's vehicle. Data is saved when that vehicle changed or
        // an owned choice changed.
        int lastID = User.Instance.getVehicle();
        User.Instance.setVehicle(this.vehID);
        Game.Instance.updateMenuCarMaterials(true);
        Game.Instance.updateMenuCarVis(false);

        if (lastID != this.vehID || changed)
        {
            User.Instance.saveData();
        }
        Game.Instance.changeState(eGameState.Customization, eGameState.GameModeSelection);
    }

    public void OnBack()
    {
        // Leaves at once when nothing picked needs buying. Otherwise the warning popup decides.
        bool warning = this.checkItems();
        if (warning)
        {
            this.showUnlockWarningMsg();
        }
        else
        {
            this.onGoToMenu();
        }
    }

    public void OnPlay()
    {
        bool warning = this.checkItems();
        if (warning)
        {
            this.showUnlockWarningMsg(false);
        }
        else
        {
            this.onGoToPlay();
        }
    }

    //////////// NOT ENOUGH MONEY WARNING CALLBACKS /////////////

    public void onNotEnoughMoneyClose()
    {
        GUI2D.Instance.NotEnoughMoneyPopup.backDelegate -= this.onNotEnoughMoneyClose;
        GUI2D.Instance.NotEnoughMoneyPopup.videoAdDelegate -= this.onVideoAd;
        GUI2D.Instance.NotEnoughMoneyPopup.iapDelegate -= this.onIAP;
        // Also drops the popup reference after unsubscribing.
        GUI2D.Instance.NotEnoughMoneyPopup = null;
    }

    private void createNotEnoughMoney()
    {
        GUI2D.Instance.CreateNotEnoughMoneyPopup();
        GUI2D.Instance.NotEnoughMoneyPopup.backDelegate += this.onNotEnoughMoneyClose;
        GUI2D.Instance.NotEnoughMoneyPopup.videoAdDelegate += this.onVideoAd;
        GUI2D.Instance.NotEnoughMoneyPopup.iapDelegate += this.onIAP;
    }

    public void Unlock()
    {
        this.setDragStartPos();
        GUI2D.playTapSound();

        // Cash is checked here and again in onUnlockConfirmed, since the warning popup reaches the
        // purchase without passing through this method.
        if (User.Instance.Cash < this.costs)
        {
            this.createNotEnoughMoney();
        }
        else
        {
            GUI2D.Instance.CreateConfirmPopup();
            GUI2D.Instance.ConfirmPopUp.setTitle("UNLOCK");
            GUI2D.Instance.ConfirmPopUp.setDesc("ARE YOU SURE YOU WANT TO UNLOCK THESE ITEM(S) FOR " + Constants.COLORCODES[0] + this.costs + "</color> o?");
            GUI2D.Instance.ConfirmPopUp.declineDelegate += this.onUnlockRefused;
            GUI2D.Instance.ConfirmPopUp.acceptDelegate += this.onUnlockConfirmed;
        }
    }

    private void closeNotEnoughMoneyPopup()
    {
        this.setDragStartPos();
        // Unsubscribes before closing, so the closed popup keeps no handlers from this screen.
        GUI2D.Instance.NotEnoughMoneyPopup.backDelegate -= this.onNotEnoughMoneyClose;
        GUI2D.Instance.NotEnoughMoneyPopup.videoAdDelegate -= this.onVideoAd;
        GUI2D.Instance.NotEnoughMoneyPopup.iapDelegate -= this.onIAP;

        GUI2D.Instance.CloseNotEnoughMoneyPopup();
    }

    public void onVideoAd()
    {
        // A video ad request takes the same path as a purchase: close this popup and open the
        // purchase screen.
        this.onIAP();
    }

    public void onIAP()
    {
        this.closeNotEnoughMoneyPopup();
        GUI2D.Instance.CreateIAPGUI();
    }

    //////////// UNLOCK WARNING CALLBACKS /////////////

    public void onWarningRefused()
    {
        // Removes both leave handlers, because which one was added is not stored. Removing a
        // handler that was never added is a no-op for C# delegates.
        if (GUI2D.Instance.ConfirmPopUp != null)
        {
            GUI2D.Instance.ConfirmPopUp.declineDelegate -= this.onGoToMenu;
            GUI2D.Instance.ConfirmPopUp.declineDelegate -= this.onGoToPlay;
            GUI2D.Instance.ConfirmPopUp.acceptDelegate -= this.onUnlockConfirmed;
            GUI2D.Instance.ConfirmPopUp.cancelDelegate -= this.onCancelUnlock;
        }
    }

    //////////// UNLOCK CALLBACKS /////////////

    public void onUnlockRefused()
    {
        if (GUI2D.Instance.ConfirmPopUp != null)
        {
            GUI2D.Instance.ConfirmPopUp.declineDelegate -= this.onUnlockRefused;
            GUI2D.Instance.ConfirmPopUp.acceptDelegate -= this.onUnlockConfirmed;
        }
    }

    public void onUnlockConfirmed()
    {
        // Unsubscribes first, since this runs as the accept handler of either confirm popup.
        this.onUnlockRefused();

        if (User.Instance.Cash < this.costs)
        {
            this.createNotEnoughMoney();
            return;
        }

        int unlockedCount = 0;
        int ct = this.selectedItems.Count;
        // Buys every pick that is on but not owned, passing its slot, which is -1 for paint jobs
        // and rims, and marks it owned so later cost and save passes treat it as bought.
        for (int i = 0; i < ct; ++i)
        {
            if (this.selectedItems[i].isUnlocked || !this.selectedItems[i].isOn)
            {
                continue;
            }

            User.Instance.addVehicleItem(this.vehID, this.selectedItems[i].type, this.selectedItems[i].itemID, this.selectedItems[i].slot);
            this.selectedItems[i].isUnlocked = true;
            ++unlockedCount;
        }

        // Refreshes the shown row so bought cards show as owned and selected.
        this.updateItems();

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_CoinPickRegister, 1);
        // Charges the total computed before the purchase loop, then saves at once.
        User.Instance.addCash(-this.costs);
        User.Instance.saveData();

        if (unlockedCount > 0)
        {
            GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_FIRST_PURCHASE_ID");
            // Both counter achievements advance by the number of items bought, whatever their
            // type.
            GameServicesManager.Instance.increaseAchievement("ACHIEVEMENT_PAINTER_ID", unlockedCount);
            GameServicesManager.Instance.increaseAchievement("ACHIEVEMENT_TUNER_ID", unlockedCount);

            if (User.Instance.isAllEasterItemCollected(this.vehID))
            {
                GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_EASTER_HUNTER_ID");
            }
        }

        // Zeroes the total and hides the unlock button, since all picks are now owned.
        this.updateCosts(0);
    }

    public void OnRight()
    {
        GUI2D.playTapSound();
        this.setDragStartPos();
        // Moves the row by a fifth of its scrollable range.
        this.scrollList.horizontalNormalizedPosition += 0.2f;
    }

    public void OnLeft()
    {
        GUI2D.playTapSound();
        this.setDragStartPos();
        this.scrollList.horizontalNormalizedPosition -= 0.2f;
    }

    //////////// TOUCH DRAG EFFECT /////////////

    private void setDragStartPos()
    {
        // Reads touch 0; with no touch active there is no drag. The drag mode turns on only
        // when a ray of up to 1000 units hits this vehicle's PlayerVehicle.
        if (Input.touchCount == 0)
        {
            this.isInDragMode = false;
            return;
        }
        this.startPos = Input.touches[0].position;
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(this.startPos);
        if (Physics.Raycast(ray, out hit, 1000))
        {
            Transform obj = hit.transform;
            if (obj != null)
            {
                PlayerVehicle pv = obj.GetComponent<PlayerVehicle>();
                if (pv != null && this.vehID == (int)pv.ID)
                {
                    this.isInDragMode = true;
                    // Picks up the car's real angle, so a new drag continues from where the car
                    // is.
                    this.vehRotY = Game.Instance.getMenuCarRotationY(this.vehID);
                    return;
                }
            }
        }

        this.isInDragMode = false;
    }

    private void rotateMenuCar(float drag)
    {
        // Drags accumulate into vehRotY. Only the Y axis is rotated.
        this.vehRotY += drag;
        Game.Instance.rotateMenuCar(this.vehID, new Vector3(0f, this.vehRotY, 0f));
    }

    private void dragWithTouch()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    {
                        // A touch that starts off the car clears the drag speed, so no slow-down
                        // spin follows it.
                        this.setDragStartPos();
                        if (!this.isInDragMode)
                        {
                            this.lastDragForce = 0f;
                            return;
                        }
                        break;
                    }

                case TouchPhase.Stationary:
                    {
                        if (!this.isInDragMode)
                        {
                            this.lastDragForce = 0f;
                            return;
                        }

                        // On the first still frame, the slow-down timer restarts and the move is
                        // measured from the old anchor. On later still frames the anchor moves to
                        // the finger, so the measured difference is zero and the speed drops to 0.
                        if (!this.isInStationary)
                        {
                            this.resetDragParams();
                        }
                        else
                        {
                            this.setDragStartPos();
                        }

                        this.handleDragMove(touch.position);
                        // Forces drag mode back on even if the re-cast in setDragStartPos no
                        // longer hit the car.
                        this.isInDragMode = true;
                        this.isInStationary = true;

                        break;
                    }

                case TouchPhase.Moved:
                    {
                        // Moves are always measured from the anchor set at touch start or on a
                        // still frame, so the speed grows with the distance from it.
                        this.isInStationary = false;
                        if (!this.isInDragMode)
                        {
                            this.lastDragForce = 0f;
                            return;
                        }

                        this.handleDragMove(touch.position);

                        break;
                    }

                case TouchPhase.Canceled:
                case TouchPhase.Ended:
                    {
                        this.isInStationary = false;
                        if (this.isInDragMode)
                        {
                            // Restarts the timer so Update eases out from the last drag speed.
                            this.resetDragParams();
                        }
                        this.isInDragMode = false;
                        break;
                    }
            }
        }
    }

    private void handleDragMove(Vector2 inputPos)
    {
        Vector3 pos = new Vector3(inputPos.x, inputPos.y, 0f);
        Vector2 diff = new Vector2(pos.x - this.startPos.x, pos.y - this.startPos.y);

        Vector2 dir = diff;
        dir.Normalize();

        // The speed is |diff.x| × 0.01 clamped to 0 to 30, signed against the normalized x
        // direction. A difference of (200, 0) gives -2, and (300, 400) gives -0.6 × 3 = -1.8.
        float diffF = Mathf.Clamp(Mathf.Abs(diff.x * 0.01f), 0f, 30f);
        this.lastDragForce = -dir.x * diffF;

        // Rotates only when the horizontal direction is not zero. Dragging right gives a negative
        // Y step, and dragging left a positive one.
        if (dir.x < 0f)
        {
            
            this.rotateMenuCar(this.lastDragForce);
        }

        if (dir.x > 0f)
        {
            this.rotateMenuCar(this.lastDragForce);
        }
    }
}
