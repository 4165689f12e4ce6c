/// <summary>
/// Lazy singleton. RatingState is what RatingPopup stored: 0 not asked yet, 1 rated, 2 later,
/// 999 never.
/// </summary>
public class RatingManager {

	private const int LATER_WAIT_SECONDS = 24 * 60 * 60;

	private static RatingManager _instance = null;
	public static RatingManager Instance {
		get {
			if(_instance == null) {
				_instance = new RatingManager();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Set after a long run; the main menu then asks for a rating.
	/// </summary>
	public bool EnableRatingPopup { get; set; }

	/// <summary>
	/// Opens the rating popup unless the user already rated or said never. After "later" it waits
	/// until RatingTimer is a day old. Opening restarts the timer.
	/// </summary>
	public void showRatingGUI(int reason) {
		int state = User.Instance.RatingState;
		if(state == 1 || state == 999) {
			return;
		}
		if(state == 2 && !Util.isTimeElapsed(User.Instance.RatingTimer, LATER_WAIT_SECONDS)) {
			return;
		}

		EnableRatingPopup = false;
		User.Instance.RatingTimer = Util.GetNow().Ticks;
		GUI2D.Instance.CreateRatingPopup();
	}
}
