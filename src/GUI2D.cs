/*
 * Builds and tears down every screen, popup and HUD of the game's UI by cloning prefab references
 * and parenting the clones to the root canvas or to a given transform. The component is a
 * singleton reached through Instance. For each UI element it keeps one live reference, which is
 * null while that element is closed. Show and Create methods set local position to zero and scale
 * to one, and several also call setScaleX and attach a top info panel. The top info panel lives in
 * a single shared field, so closing any screen that owns one destroys whichever panel is current.
 * Some creators and closers also show or hide the ad banner, or pause and resume the audio
 * listener.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GUI2D : MonoBehaviour
{
 
	/// <summary>
	/// Set in Awake. If a second GUI2D awakens, it destroys the earlier component and takes its
	/// place, so this always points to the most recently awakened one.
	/// </summary>
	public static GUI2D Instance;
    /// <summary>
    /// Canvas on the same GameObject, cached in Awake. Most screens are parented to its transform,
    /// and getGUICamera returns its worldCamera, so Awake must have run before any Show or Create
    /// call.
    /// </summary>
    private Canvas canvas;
    /// <summary>
    /// RectTransform of the root, cached in Awake. The Rect property and the root width and height
    /// getters read from it.
    /// </summary>
    private RectTransform _rect;
    public static float topInfoPanelYOffset = 40f;
    public static float canvasXScaler = 1.163f;

    public RectTransform Rect { get { return _rect; } }
	
	/// <summary>
	/// Each public p_ field is a prefab to clone, and the private field beside it holds the live
	/// instance. Has methods and getters report null when the element is closed or when its
	/// GameObject has been destroyed, because Unity's == operator treats destroyed objects as null.
	/// </summary>
	public MainMenu p_MainMenuGUI; 
    private MainMenu mainMenuGUI;

    public MapSelection p_MapSelectionGUI; 
    private MapSelection mapSelectionGUI;

    public GameModeSelection p_GameModeSelectionGUI; 
    private GameModeSelection gameModeSelectionGUI;
	
	public HUD p_HUD; 
    private HUD hud;
	
    public Loading p_LoadingGUI; 
    private Loading loadingGUI;
	
	public PauseMenu p_PauseMenu; 
    private PauseMenu pauseMenu;
	
	public Results p_Results; 
    private Results results;

    public MissionGUI p_MissionGUI; 
    private MissionGUI missionGUI;
	
    public MissionResults p_MissionResults; 
    private MissionResults missionResults;

    public MissionInfoGUI p_MissionInfoGUI; 
    private MissionInfoGUI missionInfoGUI;

    public DailyBonusGUI p_DailyBonus;
    private DailyBonusGUI dailyBonus;

    public GarageGUI p_GarageGUI; 
    private GarageGUI garageGUI;
	
	public ConfirmPopUp p_ConfirmPopUp; 
    private ConfirmPopUp confirmPopUp;

    public NotEnoughMoneyPopup p_NotEnoughMoneyPopup;
    private NotEnoughMoneyPopup notEnoughMoneyPopup;

    public IAPGUI p_IAPGUI; 
    private IAPGUI iAPGUI;

    public OptionsGUI p_OptionsGUI; 
    private OptionsGUI optionsGUI;

    public RevivePopup p_RevivePopup; 
    private RevivePopup revivePopup;

    public TopInfoPanel p_TopInfoPanel; 
    private TopInfoPanel topInfoPanel;

    public UnlockMapPopup p_UnlockMapPopup; 
    private UnlockMapPopup unlockMapPopup;

    /// <summary>
    /// Has no tracking field. Each clone is returned to the caller of CreatePopupBgrGUI, which owns
    /// it from then on.
    /// </summary>
    public PopupBgrGUI p_PopupBgrGUI;

    public TutorialPremiumCar p_TutorialPremiumCar; 
    private TutorialPremiumCar tutorialPremiumCar;

    public TutorialPart p_TutorialPart; 
    private TutorialPart tutorialPart;

    public GameServicesGUI p_GameServicesGUI;
    private GameServicesGUI gameServicesGUI;

    public RatingPopup p_RatingPopup;
    private RatingPopup ratingPopup;

    public RewardPopup p_RewardPopup;
    private RewardPopup rewardPopup;

    public StarterCarGUI p_StarterCarGUI;
    private StarterCarGUI starterCarGUI;

    public CustomizationGUI p_CustomizationGUI;
    private CustomizationGUI customizationGUI;

    public CustomItemCard p_CustomItemCard;

    public TimeChallengeFinishGUI p_TimeChallengeFinishGUI;
    private TimeChallengeFinishGUI timeChallengeFinishGUI;

    public SpecialOffersGUI p_SpecialOffersGUI;
    private SpecialOffersGUI specialOffersGUI;

    /// <summary>
    /// Its clone is stored in the confirmPopUp field, so the ConfirmPopUp property and
    /// destroyInfoPopup act on it like on an ordinary confirm popup.
    /// </summary>
    public ConfirmPopUp p_DebugInfoPopup;

	private int lastBgr = -1;
	public float screenHeight = 768f;
	
	void Awake()
	{
        // DestroyImmediate removes the earlier GUI2D component at once, not its GameObject. Only
        // after that is Instance replaced.
        if (Instance != null)
        {
            Object.DestroyImmediate(Instance);
        }
		Instance = this; 
        // If no Canvas or RectTransform sits on this GameObject, these fields stay null. Every
        // method that uses canvas.transform or _rect then fails.
        canvas = GetComponent<Canvas>();
        _rect = GetComponent<RectTransform>();
    }

    public void Awaken()
    { }

    /// <summary>
    /// Returns the current layout width of the root RectTransform in its local units, not the
    /// screen's pixel width.
    /// </summary>
    public float getRootCanvasWidth()
    {
        return _rect.rect.width;
    }

    public float getRootCanvasHeight()
    {
        return _rect.rect.height;
    }
	
	/// <summary>
	/// Static, so it works without an instance of this class, but it needs SoundManager.Instance to
	/// exist.
	/// </summary>
	public static void playTapSound()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_GuiTap, 0, 1);
	}

	public Camera getGUICamera()
	{
        return canvas.worldCamera;
	}
	
	public Canvas getRootCanvas()
	{
		return canvas;
	}

	#region MAIN MENU GUI

		/// <summary>
		/// Closes any existing main menu first, so a repeated call replaces the screen instead of
		/// stacking a second copy. The new top info panel uses the default sibling index 0 and so
		/// becomes the menu's first child, drawn behind the menu's other children.
		/// </summary>
		public void ShowMainMenuGUI()
		{
			CloseMainMenuGUI();
			mainMenuGUI = Instantiate(p_MainMenuGUI) as MainMenu;
			mainMenuGUI.transform.SetParent(canvas.transform, false);
			mainMenuGUI.transform.localPosition = Vector3.zero;
			mainMenuGUI.transform.localScale = Vector3.one;
			mainMenuGUI.setScaleX();
			CreateTopInfoPanel(mainMenuGUI.transform);
		}
		
		public bool HasMainMenuGUI()
		{
			return mainMenuGUI != null;
		}
		
		public MainMenu MainMenuGUI
		{
			get { return mainMenuGUI; }
		}
		
		public void CloseMainMenuGUI()
		{
			// Closing also destroys the shared top info panel, even if a different screen created
			// the current one.
			if (mainMenuGUI != null)
			{
				CloseTopInfoPanel();
				Destroy(mainMenuGUI.gameObject);
				mainMenuGUI = null;
			}
		}
	#endregion
	
	#region MAP SELECTION GUI
		/// <summary>
		/// Closes the main menu and its top panel, and an existing map selection, before building
		/// this screen.
		/// </summary>
		public void ShowMapSelectionGUI()
		{
			CloseMapSelectionGUI();
			CloseMainMenuGUI();
			mapSelectionGUI = Instantiate(p_MapSelectionGUI) as MapSelection;
			mapSelectionGUI.transform.SetParent(canvas.transform, false);
			mapSelectionGUI.transform.localPosition = Vector3.zero;
			mapSelectionGUI.transform.localScale = Vector3.one;
			mapSelectionGUI.setScaleX();
			CreateTopInfoPanel(mapSelectionGUI.transform);
        }
		
		public MapSelection MapSelectionGUI
		{
			get { return mapSelectionGUI; }
		}

		public bool HasMapSelectionGUI()
		{
			return mapSelectionGUI != null;
		}
		
		public void CloseMapSelectionGUI()
		{
			if (mapSelectionGUI != null)
			{
                CloseTopInfoPanel();
                // Stops coroutines right away, because Destroy only takes effect at the end of the
                // current frame and the coroutines could otherwise run until then.
                mapSelectionGUI.StopAllCoroutines();
                Destroy(mapSelectionGUI.gameObject);
				mapSelectionGUI = null;
			}
		}
	#endregion

    #region GAME MODE SELECTION GUI

    /// <summary>
    /// Unlike ShowMapSelectionGUI, this leaves the main menu open. Only an earlier game mode screen
    /// and the current top info panel are removed before the new screen is built.
    /// </summary>
    public void ShowGameModeSelectionGUI()
    {
        CloseGameModeSelectionGUI();
        gameModeSelectionGUI = Instantiate(p_GameModeSelectionGUI) as GameModeSelection;
        gameModeSelectionGUI.transform.SetParent(canvas.transform, false);
        gameModeSelectionGUI.transform.localPosition = Vector3.zero;
        gameModeSelectionGUI.transform.localScale = Vector3.one;
        gameModeSelectionGUI.setScaleX();
        CreateTopInfoPanel(gameModeSelectionGUI.transform);
    }

    public bool HasGameModeSelectionGUI()
    {
        return gameModeSelectionGUI != null;
    }

    public void CloseGameModeSelectionGUI()
    {
        if (gameModeSelectionGUI != null)
        {
            CloseTopInfoPanel();
            gameModeSelectionGUI.StopAllCoroutines();
            Destroy(gameModeSelectionGUI.gameObject);
            gameModeSelectionGUI = null;
        }
    }
    #endregion

    #region HUD
	/// <summary>
	/// Does not close an earlier HUD first, so the field only refers to the latest clone.
	/// </summary>
	public void CreateHUD()
	{
		hud = Instantiate(p_HUD) as HUD;
		hud.transform.SetParent(canvas.transform, false);
		hud.transform.localPosition = Vector3.zero;
		hud.transform.localScale = Vector3.one;
		hud.setScaleX();
	}
	
	/// <summary>
	/// Returns null when no HUD exists or after DestroyHUD.
	/// </summary>
	public HUD Hud ()
	{
		return hud;
	}
	
	public void DestroyHUD()
	{
		if (hud != null)
		{
			Destroy(hud.gameObject);
			hud = null;
		}
	}
	#endregion

	#region LOADING GUI
	/// <summary>
	/// The label visibility is set last, after the screen has been parented and scaled. mapTitleVis
	/// is passed straight through to setMapLblVis.
	/// </summary>
	public void CreateLoading(bool mapTitleVis)
	{
		loadingGUI = Instantiate(p_LoadingGUI) as Loading;
		loadingGUI.transform.SetParent(canvas.transform, false);
		loadingGUI.transform.localPosition = Vector3.zero;
		loadingGUI.transform.localScale = Vector3.one;
		loadingGUI.setScaleX();
		loadingGUI.setMapLblVis(mapTitleVis);
	}
	
	/// <summary>
	/// Same as CreateLoading(true), so the map label is shown.
	/// </summary>
	public void CreateLoading()
	{
		CreateLoading(true);
	}
	
	/// <summary>
	/// Destroys at once, with no fade.
	/// </summary>
	public void DestroyLoading()
	{
		DestroyLoading(false);
	}
	
	public void DestroyLoading(bool withFade)
	{
		if (loadingGUI != null)
		{
			// With a fade, loadingGUI stays set until the coroutine ends. Calling this again
			// during that time starts a second fade on the same screen.
			if (withFade)
			{
				StartCoroutine(_destroyLoading());
			}
			else
			{
				Destroy(loadingGUI.gameObject);
				loadingGUI = null;
			}
		}
	}
	
	/// <summary>
	/// loadingGUI stays referenced during the 0.6 s wait, so fadeOutBgr can finish before the
	/// object is destroyed. The screen that fades is the one destroyed, and the field is cleared
	/// only if no new loading screen has replaced it. The coroutine runs on this component and
	/// stops if it is disabled or destroyed.
	/// </summary>
	IEnumerator _destroyLoading()
	{
		Loading loading = loadingGUI;
		loading.fadeOutBgr();
		yield return new WaitForSeconds(0.6f);
		if (loading != null) Destroy(loading.gameObject);
		if (loadingGUI == loading) loadingGUI = null;
	}
	#endregion

    #region PAUSE MENU
	/// <summary>
	/// Builds the pause menu without setScaleX and without a top info panel.
	/// </summary>
	public void CreatePauseMenu()
	{
		pauseMenu = Instantiate(p_PauseMenu) as PauseMenu;
		pauseMenu.transform.SetParent(canvas.transform, false);
		pauseMenu.transform.localPosition = Vector3.zero;
		pauseMenu.transform.localScale = Vector3.one;
	}
	
	public void ClosePauseMenu()
	{
		// The steps below run only if a pause menu exists. hideBanner after the block runs on
		// every call, even when there is no pause menu.
		if (pauseMenu != null)
		{
            // destroyPopup runs while the menu is still intact. The audio listener is resumed, and
            // the mission GUI and top info panel are closed through the singleton, before the menu
            // itself is destroyed.
            pauseMenu.destroyPopup();
            SoundManager.resumeAudioListener();
            Instance.CloseMissionGUI();
            Instance.CloseTopInfoPanel();
            Destroy(pauseMenu.gameObject);
			pauseMenu = null;
		}

        AdManager.Instance.hideBanner();
    }
	#endregion
	
	#region RESULTS
	public void CreateResults()
	{
		results = Instantiate(p_Results) as Results;
		results.transform.SetParent(canvas.transform, false);
		results.transform.localPosition = Vector3.zero;
		results.transform.localScale = Vector3.one;
        // Non-premium users get a banner refresh first. showBanner is called for every user.
        if (!User.Instance.isPremiumUser())
        {
            AdmobAd.Instance.refreshBanner(true, false);
        }
        AdManager.Instance.showBanner();
    }
	
	public Results ResultsGUI()
	{
		return results;
	}
	
	/// <summary>
	/// Removal of the Results GameObject is left to its own close method. The field is cleared here
	/// right away, so ResultsGUI returns null immediately after this call.
	/// </summary>
	public void CloseResults()
	{
		if (results != null)
		{
            Instance.CloseTopInfoPanel();
            results.close();
			results = null;
		}

        AdManager.Instance.hideBanner();
    }
	#endregion

    #region MISSION GUI
	/// <summary>
	/// Unlike most screens, this is parented to the given transform at the given local position,
	/// not to the canvas. If that parent is destroyed, the mission GUI goes with it and the field
	/// then compares equal to null.
	/// </summary>
	public void CreateMissionGUI(Transform parent, Vector3 pos)
	{
		missionGUI = Instantiate(p_MissionGUI) as MissionGUI;
		missionGUI.transform.SetParent(parent, false);
        missionGUI.transform.localPosition = pos;
		missionGUI.transform.localScale = Vector3.one;
	}
	
	public MissionGUI getMissionGUI()
	{
		return missionGUI;
	}
	
	/// <summary>
	/// Called from ClosePauseMenu, CloseMissionResults and CloseMissionInfoGUI, so closing any of
	/// those also removes the mission GUI.
	/// </summary>
	public void CloseMissionGUI()
	{
		if (missionGUI != null)
		{
            missionGUI.StopAllCoroutines();
			Destroy (missionGUI.gameObject);
			missionGUI = null;
		}
	}
    #endregion

    #region MISSION RESULTS

    /// <summary>
    /// Shows the ad banner. CloseMissionResults hides it again.
    /// </summary>
    public void CreateMissionResults()
    {
        missionResults = Instantiate(p_MissionResults) as MissionResults;
        missionResults.transform.SetParent(canvas.transform, false);
        missionResults.transform.localPosition = Vector3.zero;
        missionResults.transform.localScale = Vector3.one;
        AdManager.Instance.showBanner();
    }

    public MissionResults getMissionResults()
    {
        return missionResults;
    }

    /// <summary>
    /// Closes the mission GUI and the top info panel before asking the results screen to close
    /// itself. The banner is hidden on every call, even when no results screen exists.
    /// </summary>
    public void CloseMissionResults()
    {
        if (missionResults != null)
        {
            CloseMissionGUI();
            Instance.CloseTopInfoPanel();
            missionResults.close();
            missionResults = null;
        }
        AdManager.Instance.hideBanner();
    }
	#endregion

	#region MISSION INFO GUI
	public void CreateMissionInfoGUI()
	{
        missionInfoGUI = Instantiate(p_MissionInfoGUI) as MissionInfoGUI;
        missionInfoGUI.transform.SetParent(canvas.transform, false);
        missionInfoGUI.transform.localPosition = Vector3.zero;
        missionInfoGUI.transform.localScale = Vector3.one;
    }
	
	public MissionInfoGUI getMissionInfoGUI()
	{
		return missionInfoGUI;
	}
	
	/// <summary>
	/// The mission GUI is removed first. The info screen then handles its own removal through
	/// close, and the field is cleared.
	/// </summary>
	public void CloseMissionInfoGUI()
	{
		if (missionInfoGUI != null)
		{
            CloseMissionGUI();
            missionInfoGUI.close();
            missionInfoGUI = null;
        }
    }
	#endregion
    #region DAILY BONUS
	/// <summary>
	/// Uses the generic Instantiate overload, which already returns DailyBonusGUI, so no cast is
	/// needed. Any earlier daily bonus is closed first.
	/// </summary>
	public void ShowDailyBonus()
	{
		CloseDailyBonus();
        dailyBonus = Instantiate(p_DailyBonus);
		dailyBonus.transform.SetParent(canvas.transform, false);
		dailyBonus.transform.localPosition = Vector3.zero;
		dailyBonus.transform.localScale = Vector3.one;
	}
	
	public bool HasDailyBonus()
	{
		return dailyBonus != null;
	}
	
	public DailyBonusGUI DailyBonusGUI
	{
		get { return dailyBonus; }
	}
	
	public void CloseDailyBonus()
	{
		if (dailyBonus != null)
		{
			dailyBonus.close();
			dailyBonus = null;
		}
	}
	#endregion

    #region GARAGE GUI
	public void ShowGarageGUI()
	{
		CloseGarageGUI();
		garageGUI = Instantiate(p_GarageGUI) as GarageGUI;
		garageGUI.transform.SetParent(canvas.transform, false);
		garageGUI.transform.localPosition = Vector3.zero;
		garageGUI.transform.localScale = Vector3.one;
		garageGUI.setScaleX();
		CreateTopInfoPanel(garageGUI.transform);
	}
	
	public GarageGUI GarageGUI
	{
		get { return garageGUI; }
	}
	
	/// <summary>
	/// onClosed runs while the garage is still intact, before its coroutines are stopped and its
	/// GameObject is queued for destruction.
	/// </summary>
	public void CloseGarageGUI()
	{
		if (garageGUI != null)
		{
            CloseTopInfoPanel();
            garageGUI.onClosed();
            garageGUI.StopAllCoroutines();
			Destroy(garageGUI.gameObject);
			garageGUI = null;
		}
	}
    #endregion
	
	#region CONFIRM POPUP
	/// <summary>
	/// The setter lets outside code replace or clear the tracked popup without closing it.
	/// </summary>
	public ConfirmPopUp ConfirmPopUp
	{
		get { return confirmPopUp; }
        set { confirmPopUp = value; }
    }
	
	/// <summary>
	/// Does not close an existing confirm popup. The field is overwritten with the new clone.
	/// </summary>
	public void CreateConfirmPopup()
	{
		confirmPopUp = Instantiate(p_ConfirmPopUp) as ConfirmPopUp;
		confirmPopUp.transform.SetParent(canvas.transform, false);
		confirmPopUp.transform.localPosition = Vector3.zero;
		confirmPopUp.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Builds a confirm popup and then configures it through the property, which now returns the
	/// clone just created. The mode, title and description are applied in that order.
	/// </summary>
	public void CreateInfoPopup(string title, string desc)
	{
		CreateConfirmPopup();
		ConfirmPopUp.setMode(1);
		ConfirmPopUp.setTitle(title);
		ConfirmPopUp.setDesc(desc);
	}

    /// <summary>
    /// Same as CreateConfirmPopup, then switches the popup to mode 2 and leaves title and
    /// description to the caller.
    /// </summary>
    public void CreateCancelConfirmPopup()
    {
        CreateConfirmPopup();
        ConfirmPopUp.setMode(2);
    }

    /// <summary>
    /// Both destroy names share one body, so they close whichever popup the confirmPopUp field
    /// holds, including a debug info popup.
    /// </summary>
    public void destroyConfirmPopup()
	{
		destroyInfoPopup();
	}
	
	public void destroyInfoPopup()
	{
		if (confirmPopUp != null)
		{
			confirmPopUp.close();
			confirmPopUp = null;
		}
	}
    #endregion

    #region NOT ENOUGH MONEY POPUP
    public NotEnoughMoneyPopup NotEnoughMoneyPopup
	{
        get { return notEnoughMoneyPopup; }
        set { notEnoughMoneyPopup = value; }
	}
	
	/// <summary>
	/// Overwrites any existing reference without closing it. CloseNotEnoughMoneyPopup only closes
	/// the latest one.
	/// </summary>
	public void CreateNotEnoughMoneyPopup()
	{
		notEnoughMoneyPopup = Instantiate(p_NotEnoughMoneyPopup) as NotEnoughMoneyPopup;
		notEnoughMoneyPopup.transform.SetParent(canvas.transform, false);
		notEnoughMoneyPopup.transform.localPosition = Vector3.zero;
		notEnoughMoneyPopup.transform.localScale = Vector3.one;
    }

    public void CloseNotEnoughMoneyPopup()
    {
        if (notEnoughMoneyPopup != null)
        {
            notEnoughMoneyPopup.close();
            notEnoughMoneyPopup = null;
        }
    }
    #endregion

    #region IAP GUI
    /// <summary>
    /// No close method exists in this class. The setter is the only way here to clear the field.
    /// </summary>
    public IAPGUI IAPGUI
	{
        get { return iAPGUI; }
        set { iAPGUI = value; }
	}
	
	public void CreateIAPGUI()
	{
		iAPGUI = Instantiate(p_IAPGUI) as IAPGUI;
		iAPGUI.transform.SetParent(canvas.transform, false);
		iAPGUI.transform.localPosition = Vector3.zero;
		iAPGUI.transform.localScale = Vector3.one;
        iAPGUI.setScaleX();
    }
    #endregion

    #region OPTIONS GUI
    /// <summary>
    /// Like IAPGUI, this has no close method here. The setter is the only way to clear the
    /// reference.
    /// </summary>
    public OptionsGUI OptionsGUI
	{
        get { return optionsGUI; }
        set { optionsGUI = value; }
	}
	
	public void CreateOptionsGUI()
	{
		optionsGUI = Instantiate(p_OptionsGUI) as OptionsGUI;
		optionsGUI.transform.SetParent(canvas.transform, false);
		optionsGUI.transform.localPosition = Vector3.zero;
		optionsGUI.transform.localScale = Vector3.one;
        optionsGUI.setScaleX();
    }
	#endregion

    #region REVIVE POPUP
    public RevivePopup RevivePopup
	{
        get { return revivePopup; }
        set { revivePopup = value; }
	}
	
	/// <summary>
	/// Shows the ad banner. CloseRevivePopup hides it again.
	/// </summary>
	public void CreateRevivePopup()
	{
		revivePopup = Instantiate(p_RevivePopup) as RevivePopup;
		revivePopup.transform.SetParent(canvas.transform, false);
		revivePopup.transform.localPosition = Vector3.zero;
		revivePopup.transform.localScale = Vector3.one;
        AdManager.Instance.showBanner();
    }
	
	/// <summary>
	/// The top info panel is closed only when a revive popup exists. hideBanner runs on every call.
	/// </summary>
	public void CloseRevivePopup()
	{
		if (revivePopup != null)
		{
            Instance.CloseTopInfoPanel();
            revivePopup.close();
			revivePopup = null;
		}

        AdManager.Instance.hideBanner();
    }
	#endregion

    #region TOP INFO PANEL

    public TopInfoPanel TopInfoPanel
    {
        get { return topInfoPanel; }
        set { topInfoPanel = value; }
    }

    /// <summary>
    /// Example: CreateTopInfoPanel(t) passes offset 0 and index 0, so the panel becomes t's first
    /// child. CreateTopInfoPanel(t, 1), as used by the special offers screen, puts the panel at
    /// index 1.
    /// </summary>
    public void CreateTopInfoPanel(Transform parent, int siblingIndex = 0)
    {
        CreateTopInfoPanelWithOffSet(parent, 0, siblingIndex);
    }

    /// <summary>
    /// A yOffset of 40 added to a prefab local y of 10 gives 50, because the offset is added to the
    /// prefab's position rather than replacing it. With the default index of -1, the panel stays
    /// last among its parent's children, where SetParent placed it. An existing panel is not
    /// closed, only overwritten in the field.
    /// </summary>
    public void CreateTopInfoPanelWithOffSet(Transform parent, float yOffset, int siblingIndex = -1)
    {
        topInfoPanel = Instantiate(p_TopInfoPanel) as TopInfoPanel;
        topInfoPanel.transform.SetParent(parent, false);
        topInfoPanel.transform.localPosition += new Vector3(0, yOffset, 0);
        topInfoPanel.transform.localScale = Vector3.one;
        if (siblingIndex == 0)
        {
            topInfoPanel.transform.SetAsFirstSibling();
        }
        else if (siblingIndex != -1)
        {
            topInfoPanel.transform.SetSiblingIndex(siblingIndex);
        }
    }

    /// <summary>
    /// Every screen close that owns a panel calls this, and so do the pause, results, mission
    /// results and revive closes.
    /// </summary>
    public void CloseTopInfoPanel()
    {
        if (topInfoPanel != null)
        {
            Destroy(topInfoPanel.gameObject);
            topInfoPanel = null;
        }
    }
    #endregion

    public UnlockMapPopup UnlockMapPopup
    {
        get { return unlockMapPopup; }
        set { unlockMapPopup = value; }
    }

    /// <summary>
    /// Overwrites any tracked unlock map popup without closing it.
    /// </summary>
    public void CreateUnlockMapPopup()
    {
        unlockMapPopup = Instantiate(p_UnlockMapPopup) as UnlockMapPopup;
        unlockMapPopup.transform.SetParent(canvas.transform, false);
        unlockMapPopup.transform.localPosition = Vector3.zero;
        unlockMapPopup.transform.localScale = Vector3.one;
    }

    public void CloseUnlockMapPopup()
    {
        if (unlockMapPopup != null)
        {
            unlockMapPopup.close();
            unlockMapPopup = null;
        }
    }

    /// <summary>
    /// Placed as the parent's first child, so it is drawn behind the parent's other children. Its
    /// lifetime is tied to the parent or to the caller, since it is not tracked here.
    /// </summary>
    public PopupBgrGUI CreatePopupBgrGUI(Transform parent)
    {
        PopupBgrGUI popupBgr = Instantiate(p_PopupBgrGUI) as PopupBgrGUI;
        popupBgr.transform.SetParent(parent, false);
        popupBgr.transform.localPosition = Vector3.zero;
        popupBgr.transform.localScale = Vector3.one;
        popupBgr.transform.SetAsFirstSibling();
        return popupBgr;
    }

    #region TUTORIAL - PREMIUM CAR

    public TutorialPremiumCar TutorialPremiumCar
    {
        get { return tutorialPremiumCar; }
        set { tutorialPremiumCar = value; }
    }

    /// <summary>
    /// The field is overwritten on each call. CloseTutorialPremiumCar destroys only the latest
    /// clone.
    /// </summary>
    public void CreateTutorialPremiumCar()
    {
        tutorialPremiumCar = Instantiate(p_TutorialPremiumCar) as TutorialPremiumCar;
        tutorialPremiumCar.transform.SetParent(canvas.transform, false);
        tutorialPremiumCar.transform.localPosition = Vector3.zero;
        tutorialPremiumCar.transform.localScale = Vector3.one;
    }

    public void CloseTutorialPremiumCar()
    {
        if (tutorialPremiumCar != null)
        {
            Destroy(tutorialPremiumCar.gameObject);
            tutorialPremiumCar = null;
        }
    }

    #endregion

    #region TUTORIAL_PART

    public TutorialPart TutorialPart
    {
        get { return tutorialPart; }
        set { tutorialPart = value; }
    }

    public void CreateTutorialPart()
    {
        // Pauses all audio before the tutorial appears. CloseTutorialPart resumes it, but only
        // while the field is still set, so clearing the field through the setter leaves audio
        // paused.
        AudioListener.pause = true;
        tutorialPart = Instantiate(p_TutorialPart) as TutorialPart;
        tutorialPart.transform.SetParent(canvas.transform, false);
        tutorialPart.transform.localPosition = Vector3.zero;
        tutorialPart.transform.localScale = Vector3.one;
    }

    public void CloseTutorialPart()
    {
        if (tutorialPart != null)
        {
            SoundManager.resumeAudioListener();
            Destroy(tutorialPart.gameObject);
            tutorialPart = null;
        }
    }
    #endregion

    #region GAME_SERVICES_GUI

    public GameServicesGUI GameServicesGUI
    {
        get { return gameServicesGUI; }
        set { gameServicesGUI = value; }
    }

    /// <summary>
    /// Overwrites any earlier reference. CloseGameServicesGUI leaves removal to the screen's own
    /// close method.
    /// </summary>
    public void CreateGameServicesGUI()
    {
        gameServicesGUI = Instantiate(p_GameServicesGUI) as GameServicesGUI;
        gameServicesGUI.transform.SetParent(canvas.transform, false);
        gameServicesGUI.transform.localPosition = Vector3.zero;
        gameServicesGUI.transform.localScale = Vector3.one;
    }

    public void CloseGameServicesGUI()
    {
        if (gameServicesGUI != null)
        {
            gameServicesGUI.close();
            gameServicesGUI = null;
        }
    }

    #endregion

    #region RATING_POPUP

    public RatingPopup RatingPopup
    {
        get { return ratingPopup; }
        set { ratingPopup = value; }
    }

    /// <summary>
    /// Overwrites any earlier reference. CloseRatingPopup leaves removal to the popup's close
    /// method.
    /// </summary>
    public void CreateRatingPopup()
    {
        ratingPopup = Instantiate(p_RatingPopup) as RatingPopup;
        ratingPopup.transform.SetParent(canvas.transform, false);
        ratingPopup.transform.localPosition = Vector3.zero;
        ratingPopup.transform.localScale = Vector3.one;
    }

    public void CloseRatingPopup()
    {
        if (ratingPopup != null)
        {
            ratingPopup.close();
            ratingPopup = null;
        }
    }

    #endregion

    #region REWARD_POPUP

    public RewardPopup RewardPopup
    {
        get { return rewardPopup; }
        set { rewardPopup = value; }
    }

    /// <summary>
    /// Pauses all audio and stores the clone through the property setter. CloseRewardPopup resumes
    /// audio when it destroys the popup.
    /// </summary>
    public void CreateRewardPopup()
    {
        AudioListener.pause = true;
        RewardPopup = Instantiate(p_RewardPopup) as RewardPopup;
        RewardPopup.transform.SetParent(canvas.transform, false);
        RewardPopup.transform.localPosition = Vector3.zero;
        RewardPopup.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// The text is built before the popup is created. An invalid vehId therefore throws before
    /// audio is paused or anything is instantiated. Example: vehId 2 uses the Name of
    /// VehicleParams.vehicleParamss[2].
    /// </summary>
    public void ShowVehicleRewardPopup(int vehId)
    {
        string desc = "CONGRATULATION!\n YOU JUST UNLOCKED A NEW VEHICLE: " + VehicleParams.vehicleParamss[vehId].Name + " !";

        CreateRewardPopup();
        RewardPopup.setDesc(desc);
    }

    /// <summary>
    /// The map name comes from Road.themeNames[mapId]. Because the lookup happens first, an
    /// out-of-range index throws before any popup or audio change.
    /// </summary>
    public void ShowMapRewardPopup(int mapId)
    {
        string desc = "CONGRATULATION!\n YOU JUST UNLOCKED A NEW MAP: " + Road.themeNames[mapId] + " !";

        CreateRewardPopup();
        RewardPopup.setDesc(desc);
    }

    public void CloseRewardPopup()
    {
        if (rewardPopup != null)
        {
            SoundManager.resumeAudioListener();
            Destroy(rewardPopup.gameObject);
            rewardPopup = null;
        }
    }

    #endregion

    #region STARTER CAR GUI
    /// <summary>
    /// Closes any earlier starter car screen and applies setScaleX, but adds no top info panel.
    /// </summary>
    public void ShowStarterCarGUI()
    {
        CloseStarterCarGUI();
        starterCarGUI = Instantiate(p_StarterCarGUI) as StarterCarGUI;
        starterCarGUI.transform.SetParent(canvas.transform, false);
        starterCarGUI.transform.localPosition = Vector3.zero;
        starterCarGUI.transform.localScale = Vector3.one;
        starterCarGUI.setScaleX();
    }

    public StarterCarGUI StarterCarGUI
    {
        get { return starterCarGUI; }
    }

    public void CloseStarterCarGUI()
    {
        if (starterCarGUI != null)
        {
            starterCarGUI.StopAllCoroutines();
            Destroy(starterCarGUI.gameObject);
            starterCarGUI = null;
        }
    }
    #endregion

    #region CUSTOMIZATION GUI
    /// <summary>
    /// Follows the same replace-then-build order as the main menu. The top info panel again becomes
    /// the screen's first child.
    /// </summary>
    public void ShowCustomizationGUI()
    {
        CloseCustomizationGUI();
        customizationGUI = Instantiate(p_CustomizationGUI) as CustomizationGUI;
        customizationGUI.transform.SetParent(canvas.transform, false);
        customizationGUI.transform.localPosition = Vector3.zero;
        customizationGUI.transform.localScale = Vector3.one;
        customizationGUI.setScaleX();
        CreateTopInfoPanel(customizationGUI.transform);
    }

    public CustomizationGUI CustomizationGUI
    {
        get { return customizationGUI; }
    }

    public void CloseCustomizationGUI()
    {
        if (customizationGUI != null)
        {
            CloseTopInfoPanel();
            Destroy(customizationGUI.gameObject);
            customizationGUI = null;
        }
    }
    #endregion

    #region TIME CHALLENGE FINISH GUI

    public TimeChallengeFinishGUI TChallengeFinishGUI
    {
        get { return timeChallengeFinishGUI; }
        set { timeChallengeFinishGUI = value; }
    }

    /// <summary>
    /// Shows the ad banner. CloseTimeChallengeFinishGUI hides it on every call.
    /// </summary>
    public void CreateTimeChallengeFinishGUI()
    {
        timeChallengeFinishGUI = Instantiate(p_TimeChallengeFinishGUI) as TimeChallengeFinishGUI;
        timeChallengeFinishGUI.transform.SetParent(canvas.transform, false);
        timeChallengeFinishGUI.transform.localPosition = Vector3.zero;
        timeChallengeFinishGUI.transform.localScale = Vector3.one;
        AdManager.Instance.showBanner();
    }

    public void CloseTimeChallengeFinishGUI()
    {
        if (timeChallengeFinishGUI != null)
        {
            timeChallengeFinishGUI.close();
            timeChallengeFinishGUI = null;
        }
        AdManager.Instance.hideBanner();
    }
    #endregion

    #region SPECIAL OFFERS GUI

    public SpecialOffersGUI SpecialOffersGUI
    {
        get { return specialOffersGUI; }
        set { specialOffersGUI = value; }
    }

    /// <summary>
    /// Passes sibling index 1, so the top info panel sits just after the screen's first child
    /// instead of at the front.
    /// </summary>
    public void CreateSpecialOffersGUI()
    {
        specialOffersGUI = Instantiate(p_SpecialOffersGUI) as SpecialOffersGUI;
        specialOffersGUI.transform.SetParent(canvas.transform, false);
        specialOffersGUI.transform.localPosition = Vector3.zero;
        specialOffersGUI.transform.localScale = Vector3.one;
        specialOffersGUI.setScaleX();
        CreateTopInfoPanel(specialOffersGUI.transform, 1);
    }

    public void CloseSpecialOffersGUI()
    {
        if (specialOffersGUI != null)
        {
            CloseTopInfoPanel();
            Destroy(specialOffersGUI.gameObject);
            specialOffersGUI = null;
        }
    }
    #endregion

    /// <summary>
    /// Mirrors CreateInfoPopup but clones p_DebugInfoPopup. It writes over the confirmPopUp field
    /// without closing the popup it held, and destroyInfoPopup later closes this one.
    /// </summary>
    public void CreateDebugInfoPopup(string title, string desc)
    {
        confirmPopUp = Instantiate(p_DebugInfoPopup) as ConfirmPopUp;
        confirmPopUp.transform.SetParent(canvas.transform, false);
        confirmPopUp.transform.localPosition = Vector3.zero;
        confirmPopUp.transform.localScale = Vector3.one;
        ConfirmPopUp.setMode(1);
        ConfirmPopUp.setTitle(title);
        ConfirmPopUp.setDesc(desc);
    }
}
