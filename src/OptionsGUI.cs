/*
 * Options window that loads the user's graphics quality, control method, speed unit, sound and
 * music settings into local fields, lets its buttons change those fields while showing which
 * option is chosen, and writes them back to User only when the window is closed. Each of the three
 * choice groups keeps one marker object per option, indexed by the option's integer value, and a
 * private handler moves the active marker from the old index to the new one. onBack applies a
 * changed graphics quality, copies each differing setting to User and saves once if anything
 * changed. The window also subscribes to the purchase-restore result in Start and unsubscribes in
 * onBack.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsGUI : WindowGUI {
	public Button[] quality;
	public Button[] controlMethod;
	public Button[] speedMeasure;

	public Button soundBtn;
	public Button musicBtn;
	public Image[] soundImages;
	public Image[] musicImages;

	public Text versionLbl;

	/// <summary>
	/// Working copies of the settings; User is only updated from these in onBack.
	/// </summary>
	private Constants.eGraphicsQuality gQuality;
	private Constants.eControl control;
	private int speedMeasurement;
	private Constants.eGraphicsQuality[] qualities = {
		Constants.eGraphicsQuality.Low,
		Constants.eGraphicsQuality.Med,
		Constants.eGraphicsQuality.High
	};

	private bool soundEnabled = true;
	private bool musicEnabled = true;
	/// <summary>
	/// Music setting as it was when the window opened; onBack compares against it because
	/// onMusicOnOff may already have written true to User.
	/// </summary>
	private bool storedMusicEnabled = true;

	void Start() {
		// Shows the app version followed by the build code in brackets, e.g. "V1.2 (15)".
		versionLbl.text = "V" + Application.version + " (" + Constants.VERSION_CODE + ")";
		initSettings();
		// Paired with the unsubscribe in onBack so the IAP singleton stops calling this window
		// once it is closed.
		IAPManager.Instance.onRestorePurchaseOK += onRestorePurchaseOK;
	}
	private void initSettings () {
		gQuality = (Constants.eGraphicsQuality) User.Instance.GraphicsQuality;
		control = (Constants.eControl) User.Instance.ControlMethod;
		speedMeasurement = User.Instance.SpeedMeasurement;
		soundEnabled = User.Instance.SoundEnabled;
		musicEnabled = storedMusicEnabled = User.Instance.MusicEnabled;
		// The fields already hold the stored values, so these calls just turn on the marker or
		// image for each current choice.
		onGQualityChanged(gQuality);
		OnControlChanged(control);
		OnSpeedMesChanged(speedMeasurement);
		onSoundChanged(soundEnabled);
		onMusicChanged(musicEnabled);
	}

	public void onBack() {
		IAPManager.Instance.onRestorePurchaseOK -= onRestorePurchaseOK;

		// Unity destroys the object at the end of the frame, so the rest of this method still
		// runs.
		Destroy(gameObject);
		GUI2D.Instance.OptionsGUI = null;
		GUI2D.playTapSound();
		// Must run before User.GraphicsQuality is overwritten below, since it compares the stored
		// quality with the chosen one to decide whether to apply it.
		gQualityChanged(User.Instance.GraphicsQuality);

		bool changed = false;

		if (User.Instance.GraphicsQuality != (int) gQuality) {
			changed = true;
			User.Instance.GraphicsQuality = (int) gQuality;
		}
		if (User.Instance.ControlMethod != (int) control) {
			changed = true;
			User.Instance.ControlMethod = (int) control;
		}
		if (User.Instance.SpeedMeasurement != speedMeasurement) {
			changed = true;
			User.Instance.SpeedMeasurement = speedMeasurement;
		}
		if (User.Instance.SoundEnabled != soundEnabled) {
			changed = true;
			User.Instance.SoundEnabled = soundEnabled;
		}
		// onMusicOnOff already stores music switched on, so it is also compared with the value at opening.
		if (User.Instance.MusicEnabled != musicEnabled || storedMusicEnabled != musicEnabled) {
			// Example: opened with music off and then toggled on, User.MusicEnabled is already
			// true, so only the second test sees the change and the save still happens.
			changed = true;
			User.Instance.MusicEnabled = musicEnabled;
		}
		// Saves once for all changed settings; nothing is written when every value matches.
		if (changed) {
			User.Instance.saveData();
		}
	}

	/// <summary>
	/// Calls Util.setGraphicsQuality only when the chosen quality differs from prevQuality.
	/// </summary>
	private void gQualityChanged (int prevQuality) {
		if (prevQuality != (int) gQuality) {
			Util.setGraphicsQuality(gQuality);
		}
	}

	public void onQualityLow () {
		GUI2D.playTapSound();
		onGQualityChanged(Constants.eGraphicsQuality.Low);
	}
	public void onQualityMed () {
		GUI2D.playTapSound();
		onGQualityChanged(Constants.eGraphicsQuality.Med);
	}
	public void onQualityHigh () {
		GUI2D.playTapSound();
		onGQualityChanged(Constants.eGraphicsQuality.High);
	}
	/// <summary>
	/// Hides the marker of the previous quality and shows the one for eg; the enum's integer value
	/// must be a valid index into quality.
	/// </summary>
	private void onGQualityChanged (Constants.eGraphicsQuality eg) {
		quality[(int) gQuality].transform.gameObject.SetActive(false);
		gQuality = eg;
		quality[(int) gQuality].transform.gameObject.SetActive(true);
	}



	public void onTiltControl () {
		GUI2D.playTapSound();
		OnControlChanged(Constants.eControl.Tilt);
	}

	public void onTouchControl () {
		GUI2D.playTapSound();
		OnControlChanged(Constants.eControl.Touch);
	}

	private void OnControlChanged (Constants.eControl c) {
		controlMethod[(int) control].transform.gameObject.SetActive(false);
		control = c;
		controlMethod[(int) control].transform.gameObject.SetActive(true);
	}

	public void onKMH () {
		GUI2D.playTapSound();
		OnSpeedMesChanged((int)Constants.eMeasureType.eMT_KM);
	}

	public void onMPH () {
		GUI2D.playTapSound();
		OnSpeedMesChanged((int)Constants.eSpeedMeasurement.MPH);
	}

	/// <summary>
	/// Same swap as for quality, with spc used directly as the index into speedMeasure.
	/// </summary>
	private void OnSpeedMesChanged (int spc) {
		speedMeasure[speedMeasurement].transform.gameObject.SetActive(false);
		speedMeasurement = spc;
		speedMeasure[speedMeasurement].transform.gameObject.SetActive(true);
	}

	public void onRestorePurchase () {
		IAPManager.Instance.restorePurchases();
	}

	/// <summary>
	/// purchase is a comma-separated list of item IDs; empty entries are dropped, so "a,,b" yields
	/// two IDs, and null or an empty string yields none. Each non-consumable ID is passed to Game
	/// as a succeeded purchase with true, and the popup text depends on whether at least one was.
	/// </summary>
	public void onRestorePurchaseOK (string purchase) {
		char sep = ',';
		string[] pArr = purchase != null ? purchase.Split(new char[] { sep }, System.StringSplitOptions.RemoveEmptyEntries) : null;
		bool purchasedItem = false;
		if (pArr != null && pArr.Length > 0) {
			for (int i = 0; i < pArr.Length; i++) {
				if (!Constants.isConsumableItem(pArr[i])) {
                    Game.Instance.purchaseSucceeded(pArr[i], true);
					purchasedItem = true;
				}
			}
		}
		if (purchasedItem) {
			GUI2D.Instance.CreateInfoPopup("RESTORE", "YOUR ITEMS HAVE BEEN RESTORED!");
		} else {
			GUI2D.Instance.CreateInfoPopup("RESTORE", "NO ITEMS ARE AVAILABLE!");
		}
	}

	public void onSoundOnOff (){
		GUI2D.playTapSound();
		// Only the local flag changes here; User is updated in onBack.
		soundEnabled = !soundEnabled;
		onSoundChanged(soundEnabled);
	}

	/// <summary>
	/// Image 0 is shown when enabled and image 1 when disabled; onMusicChanged follows the same
	/// rule.
	/// </summary>
	public void onSoundChanged (bool e){
		if(e){
			soundImages[0].transform.gameObject.SetActive(true);
			soundImages[1].transform.gameObject.SetActive(false);
		}else{
			soundImages[1].transform.gameObject.SetActive(true);
			soundImages[0].transform.gameObject.SetActive(false);
		}
	}

	public void onMusicChanged (bool e){
		if(e){
			musicImages[0].transform.gameObject.SetActive(true);
			musicImages[1].transform.gameObject.SetActive(false);
		}else{
			musicImages[1].transform.gameObject.SetActive(true);
			musicImages[0].transform.gameObject.SetActive(false);
		}
	}

	public void onMusicOnOff (){
		GUI2D.playTapSound();
		musicEnabled = !musicEnabled;
		// Turning music off stops all clips at once; turning it on writes the setting to User
		// straight away and starts the menu track at the music volume.
		if(!musicEnabled){ 
			SoundManager.Instance.stopAllClips();
		}else{ 
			User.Instance.MusicEnabled = musicEnabled;
			SoundManager.Instance.PlayMusic(SoundManager.eSoundClip2D.fx_Menu, SoundManager.MusicVolume, -1, 1.0f);
		}
		onMusicChanged(musicEnabled);
	}
	public void onMusicBuy (){

		// The external page is opened only when a network connection is reported.
		if (Util.isActivateNetworkConnection()){
			Application.OpenURL("https://music-artist.example/album/soundtrack");
		}
	}


}
