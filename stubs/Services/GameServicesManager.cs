// Stand-in for the sign-in game service (achievements and leaderboards; its SDK is not part of
// this project). The player is never signed in, signing in fails and nothing is sent.
public class GameServicesManager {

	private static GameServicesManager _instance = null;
	public static GameServicesManager Instance {
		get {
			if(_instance == null) {
				_instance = new GameServicesManager();
			}

			return _instance;
		}
	}

	public void init(bool debug) {
	}

	public void deInit() {
	}

	public bool isLoggedIn() {
		return false;
	}

	public void tryToLogin() {
	}

	public void unlockAchievement(string achievementID) {
	}

	public void increaseAchievement(string achievementID, int steps) {
	}

	public void submitScore(string leaderboardID, int score) {
	}
}
