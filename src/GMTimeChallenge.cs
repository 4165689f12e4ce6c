/*
 * Runs a timed challenge in which the player must cover a level's distance to a spawned finish
 * line before a countdown ends. Each frame updateBasicGameModeParams takes the distance driven off
 * remainingDistance and updateIngameTimers takes the frame time off remainingTimer. Whichever
 * reaches zero first calls gameOver, with true for reaching the line. gameOver records the outcome
 * in wasCompleted, which finish reads to show either the failed or the success screen. revive
 * moves to the next level: it raises challengeLevel, resets timer, distance and finish line, and
 * rebuilds the car at the position saved by a successful gameOver.
 */
using UnityEngine;
using System.Collections;


public class GMTimeChallenge : GameMode
{
	const float				eMinTimer		= 5f;
	/// <summary>
	/// A remaining distance at or below this makes updateHUDDistance pass true as the second
	/// argument of setRemainingDistance.
	/// </summary>
	const float				eMinDist		= 151;
	
	/// <summary>
	/// Counts down from the level's distance limit while the player drives; it is clamped to 0 on
	/// success, and once it is 0 the timer stops.
	/// </summary>
	protected float remainingDistance;
    /// <summary>
    /// Full distance of the current level, kept so the HUD progress and the failed screen can turn
    /// remainingDistance into distance covered.
    /// </summary>
    private float actDistLimit;
	protected float remainingTimer = GameBalance.TimeChallengeTimeLimit;
    /// <summary>
    /// Written by gameOver and read by finish to pick the success or failed branch.
    /// </summary>
    protected bool wasCompleted;
	/// <summary>
	/// Set to 1 in start and raised by one on each revive; it picks the distance limit, the reward
	/// and the time-bonus multiplier.
	/// </summary>
	protected int challengeLevel = 1;
	/// <summary>
	/// Whole second of the countdown that last played a tick; -1 lets the first value below 5.5 s
	/// tick.
	/// </summary>
	int lastTimeCounter = -1;
	/// <summary>
	/// Distance driven while the finish is not yet reached; it is reset only in start and gates
	/// official car spawning.
	/// </summary>
	float nextOfficialCarDist = 0;
	
	public GMTimeChallenge() : base()
    { 
	}
	
	public override void start()
	{
        	base.start();
        	// The level is reset before resetParams so the first finish line uses level 1's
        	// distance.
        	challengeLevel = 1;
		nextOfficialCarDist = 0;
        resetParams();
        wasCompleted = false;
        gamelogic.StartCoroutine(headStart());
	}
	
	public override void init()
	{
		base.init();
		trafficDir = TrafficGenerator.eTrafficDir.OneWay;
	}
	
	/// <summary>
	/// Waits one frame, rebuilds the player car at revivePos when asked, waits another frame, then
	/// calls pause() and resume() back to back.
	/// </summary>
	IEnumerator headStart(bool reCreateCar = false)
    {
        yield return 1;
		if(reCreateCar)
		{
			createPlayerVehicle(revivePos);
		}
		yield return 1;
		pause();
        resume();
	}
    
    /// <summary>
    /// Restores the full time limit and the current level's distance, then places a new finish line
    /// under the world transform at lastPlayerZ plus that distance; lastPlayerZ 1200 with a 1500
    /// limit puts it at z 2700.
    /// </summary>
    void resetParams()
    {
        lastTimeCounter = -1;
        remainingTimer = GameBalance.TimeChallengeTimeLimit;
        remainingDistance = GameBalance.getTimeChallengeDistLimit(challengeLevel);
        actDistLimit = GameBalance.getTimeChallengeDistLimit(challengeLevel);
        
		GameObject flObj = GameObject.Instantiate(Storage.Instance.finishLinePrefab);
		flObj.transform.parent = Gamelogic.Instance.getWorldTransform();
		flObj.transform.position = new Vector3(0, 0, lastPlayerZ + remainingDistance);
    }
	
	/// <summary>
	/// This and getMinDistForCrossTraffic read index 1 of their GameBalance offset tables.
	/// </summary>
	public override int getMinDistForRoadPattern()
	{		
		return GameBalance.offSetZForRoadPatterns[1];
	}
	
	public override int getMinDistForCrossTraffic()
	{		
		return GameBalance.offSetZForCrossTraffic[1];
	}
    
    protected override void updateBasicGameModeParams(float playerZ)
    {
		if(remainingDistance>0)
		{
			// Measured against lastPlayerZ before the base call runs; lastPlayerZ 400 and playerZ
			// 403.5 take 3.5 off remainingDistance and add 3.5 to nextOfficialCarDist.
			float distSegment = playerZ - lastPlayerZ;
			nextOfficialCarDist += distSegment;
			remainingDistance -= distSegment;
		}
        
        base.updateBasicGameModeParams(playerZ);
        
        // Success needs time left; a segment that overshoots the line leaves remainingDistance
        // negative, so it is clamped to 0 for the HUD and progress.
        if(remainingDistance<=0 && remainingTimer>0)
        {
            remainingDistance = 0;
            gameOver(true);
        }
    }
    
    protected override void updateIngameTimers()
    {
        base.updateIngameTimers();
        
		// Once the line is reached the timer is frozen and the HUD time stops updating, so
		// remainingTimer keeps the time left that calculateScores rewards.
		if( remainingDistance<= 0)
		{
			return;
		}
		
		if(remainingTimer>0)
		{
        	remainingTimer -= Time.deltaTime;
		}
		
		// Below 5.5 s a tap plays each time the truncated second changes: 5.4 gives 5 and ticks,
		// 4.9 gives 4 and ticks again, down to 0.
		if(remainingTimer<5.5f)
		{
			int wholeSeconds = (int)remainingTimer;			
			if(lastTimeCounter != wholeSeconds)
			{				
				lastTimeCounter =wholeSeconds;
				GUI2D.playTapSound();
			}
		}
        
        // A timeout calls gameOver with its default false, which finish treats as a failed run.
        if(remainingTimer<=0)
        {
            remainingTimer = 0;
            gameOver();
        }
        GUI2D.Instance.Hud().setRemainingTime(remainingTimer);
    }
	
	protected override void updateOfficialCars()
	{
		// Once nextOfficialCarDist passes the gate it is never lowered, so from then on only this
		// timer's period limits the spawn rolls.
		officialCarTimer += Time.deltaTime;
    	
		// A pending start delay counts down and spawns the car on the frame it reaches 0.
		if(officialCarStartTimer > 0)
		{
			officialCarStartTimer -= Time.deltaTime;
			if(officialCarStartTimer <= 0)
			{
				spawnOfficialCar();
			}			
		}
		
		if(officialHudTimer > 0)
		{
			officialHudTimer -= Time.deltaTime;
			if(officialHudTimer<= 0)
			{				
		   		GUI2D.Instance.Hud().HideOfficalCarUI();				
			}
		}
		
		if(nextOfficialCarDist >= GameBalance.OfficialCarGenDistance[1] && officialCarTimer> GameBalance.eOfficialCarTimePeriodInSec)
		{
			officialCarTimer = 0;
		   	// Random.Range with ints returns 0 to 99, so a car is started only when the roll
		   	// exceeds officialCarChance, which is reset to the GameBalance value after every roll.
		   	if(Random.Range(0,100) > officialCarChance)
		   	{
		   		startSpawnOfficialCar();
		   	}
		   	officialCarChance = GameBalance.eOfficialCarSpawnChance;
		}
	}
    
    
    /// <summary>
    /// Ignores d and shows the remaining distance and the covered fraction: a 2000 limit with 500
    /// left gives progress 0.75.
    /// </summary>
    protected override void updateHUDDistance(float d)
    {        
        GUI2D.Instance.Hud().setRemainingDistance(this.remainingDistance, (remainingDistance <= eMinDist));
        float progress = (actDistLimit-remainingDistance)/actDistLimit;
        GUI2D.Instance.Hud().updateTimeTrialProgress(progress);
	}
	
	/// <summary>
	/// Stops the player car, the train crossing sound, the radio and cross traffic, then leaves the
	/// rest of the ending to the endGame coroutine.
	/// </summary>
	public override void gameOver (bool wasSuccess=  false)
	{
		playerVehicle.haltVehicle();
		playerVehicle.CanMove = false;
		wasCompleted = wasSuccess;
		// A success saves the car's x and z with the start height, so headStart(true) after revive
		// rebuilds the car where it stopped.
		if(wasSuccess)
		{
			revivePos = playerVehicle.transform.position;
			revivePos.y = gamelogic.playerStartPos.y;
		}
		SoundManager.Instance.Stop2D(SoundManager.eSoundClip2D.fx_TrainCross);
		trafficManager.resetRadioPlay();
		haltCrossTraffic();
		gamelogic.StartCoroutine(endGame());
	}
	
	public override void revive ()
	{	
		// The level rises before resetParams so the new timer, distance and finish line belong to
		// the next level.
		challengeLevel++;
		resetParams();
		GUI2D.Instance.CreateHUD();
		updateHUDDistance(0f);
		GUI2D.Instance.Hud().updateSpeed(0f);
		GUI2D.Instance.Hud().updateScore(0);
		SoundManager.Instance.Stop2D(SoundManager.eSoundClip2D.fx_TrainCross);
		reviveDistance = distTaken + 50;
        trafficManager.clearTraffic();
		RoadGenerator.Instance.clearRoadObjects();
		officialCarStartTimer = 0;
		// Lowering officialCarTimer by 5 delays the next official car roll by 5 s.
		officialCarTimer-=5;
		// The old car is destroyed here, and headStart(true) creates the new one at revivePos a
		// frame later.
		playerVehicle.destroyCar();
		gamelogic.StartCoroutine(headStart(true));
	}
    
    /// <summary>
    /// Keeps per-map records under mode index 2 and submits them to that leaderboard, raises
    /// HiStage to the reached level, and returns true only when the score beats HiScoreTimeTrial.
    /// </summary>
    public override bool setHiScore(int score)
    {	
        int mapId = User.Instance.getMap();

        if(User.Instance.getHiScorePerMap(2,mapId) < score)
        {
            User.Instance.setHiScorePerMap(2, mapId, score);
            GameServicesManager.Instance.submitScore(Constants.getLeaderboardID(2, mapId), score);
        }

		if(challengeLevel > User.Instance.HiStage)
		{
			User.Instance.HiStage = challengeLevel;
		}
		
        if(score > User.Instance.HiScoreTimeTrial)
        {
            User.Instance.HiScoreTimeTrial = score;
            return true;
        }
        return false;
    }
	
	IEnumerator playFailedSfx()
	{
		yield return new WaitForSeconds(0.5f);
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_TimeTrialFailed, 1);
	}
	
	IEnumerator playSuccesSfx()
    {
        yield return new WaitForSeconds(0.1f);
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Game_Mission_Complete, 1);
    }
	    
	public override void finish()
	{
		GUI2D.Instance.DestroyHUD();
		unParentOfficialCarWarning();
		if(!wasCompleted)
		{
			GUI2D.Instance.CreateTimeChallengeFinishGUI();
			gamelogic.StartCoroutine(playFailedSfx());
            initResultsData();
            calculateScores();
			// A failed run pays half the previous level's reward, and a failure on level 1 pays 0.
			// The bonuses apply only when this is positive; the collected coins are always paid.
			int cashEarned = challengeLevel > 1 ? (int)(GameBalance.getTimeChallengeReward(challengeLevel-1) * 0.5f) : 0;
            int finalCash = collectedCoins * GameBalance.eCoinValue;
            if(cashEarned > 0)
			{
	            bool bonusEnabled = true;
	            // On the City map the map cash bonus counts only when isCityBonusEnabled is true.
	            if(User.Instance.getMap() == (int)Road.eRoadTheme.City && !User.Instance.isCityBonusEnabled())
	            {
	                bonusEnabled = false;
	            }
	            int bonusPercCity = bonusEnabled?Road.getThemeBonusVal(User.Instance.getMap(), (int)Road.eThemeBonus.CashBonus) : 0; 
	            int bonusTotal = bonusPercCity;
	            // coinVals holds base cash, the map, vehicle and class bonus percents, and the
	            // final cash in slots 0 to 4.
	            rData.coinVals[1] = bonusPercCity;
	
	            int bonusPercVhc = VehicleParams.getVehilceBonusVal(User.Instance.getVehicle(), (int)ePerks.CashBonus_1);
	            bonusTotal+= bonusPercVhc;
	            rData.coinVals[2] = bonusPercVhc;
	
	            int vCat = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)User.Instance.getVehicle());
	            int bonusPercCat = VehicleParams.getVehilceClassBonusVal(User.Instance.getVehicle(), User.Instance.getUnlockedVehiclesInCategory(vCat), (int)ePerks.CashBonus_1);
	            bonusTotal+= bonusPercCat;
	            rData.coinVals[3] = bonusPercCat;
	
				rData.coinVals[0] = cashEarned;
				
				if(debugMode)
                {
                    Debug.Log("RESULTS - cashEarned: " + cashEarned + " coins");
                }
	
	            // Bonus percentages apply to cashEarned only, not to the collected coins in finalCash.
	            // Example: 10 coins and cashEarned 100 with 20% gives 30 + 120 = 150, or 300 with bonus
	            // item 2.
	            finalCash+= (int)System.Math.Round(cashEarned * (1 + bonusTotal * 0.01f));
	
	
            	if(User.Instance.hasBonusItem(2))
            	{
                	finalCash *= 2;
            	}
	
            	rData.coinVals[4] = finalCash;
	
            	if(debugMode)
            	{
	                Debug.Log("RESULTS - MapRewardBonus: " + rData.coinVals[1] + "%");
	                Debug.Log("RESULTS - CarRewardBonus: " + rData.coinVals[2] + "%");
	                Debug.Log("RESULTS - ClassRewardBonus: " + rData.coinVals[3] + "%");
	                Debug.Log("RESULTS - finalCashEarned: " + finalCash + " coins");
            	}
	
	            // The distance counters grow only when the run earned level cash.
	            User.Instance.DistanceToFreeVideo += distTaken;
	            User.Instance.IngameAdSession += distTaken;
			}
			// Cash is added and saved on every failed run, even when only coins were collected.
			User.Instance.addCash(finalCash);
			
			User.Instance.saveData();
			
            GUI2D.Instance.TChallengeFinishGUI.initAtFailed(actDistLimit - remainingDistance, actDistLimit, finalCash,challengeLevel);
		}
		else
		{
			gamelogic.StartCoroutine(playSuccesSfx());
			GUI2D.Instance.CreateTimeChallengeFinishGUI();
			// The success screen shows the reward for this level and the next; no cash is added in
			// this branch.
			int curRwd = GameBalance.getTimeChallengeReward(challengeLevel);
			int nextRwd = GameBalance.getTimeChallengeReward(challengeLevel+1);
			GUI2D.Instance.TChallengeFinishGUI.initAtSuccess(remainingTimer,new int[]{curRwd,nextRwd},this.challengeLevel);
			// Achievements unlock at levels 3, 6 and 10, so a level 10 success passes all three
			// checks.
			if(challengeLevel>=3)GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_TIME_CHALLENGE_1");
			if(challengeLevel>=6)GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_TIME_CHALLENGE_2");
			if(challengeLevel>=10)GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_TIME_CHALLENGE_3");
		}
	}
    private void calculateScores()
    {
        // Adds the time-left bonus to the score, leaving scoreTaken as it is, so a second call
        // gives the same result. Example: 12.4 s on level 2 gives round(12.4*2*250) = 6200.
        float scoreWithTime = scoreTaken + (int)System.Math.Round(remainingTimer * challengeLevel * GameBalance.ScoreTimeRemainedPerSec);



        // The bonus factor multiplies only the in-game-time term: 6200 plus 60 s at a multiplier
        // of 10 with a 20% bonus gives 6200 + 600 * 1.2 = 6920.
        float highScore = scoreWithTime + (ingameTimeElapsed * GameBalance.ScoreIngameTimeMultiplier)*(1 + GameBalance.GameModeScoreBonuses[User.Instance.getGameMode()]*0.01f);

        
        // scoreVals holds base score, the map, vehicle and class bonus percents, and the final
        // score in slots 0 to 4.
        rData.scoreVals[0] = (int)highScore;
        
        int mapId = User.Instance.getMap();
        bool bonusEnabled = true;
        if(mapId == (int)Road.eRoadTheme.City && !User.Instance.isCityBonusEnabled())
        {
            bonusEnabled = false;
        }
        int bonusPercCity = bonusEnabled?Road.getThemeBonusVal(mapId, (int)Road.eThemeBonus.ScoreBonus): 0; 
        int bonusTotal = bonusPercCity;
        rData.scoreVals[1] = bonusPercCity;
        
        int bonusPercVhc = VehicleParams.getVehilceBonusVal(User.Instance.getVehicle(), (int)ePerks.ScoreBonus_1);
        bonusTotal+= bonusPercVhc;
        rData.scoreVals[2] = bonusPercVhc;
        
        int vCat = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)User.Instance.getVehicle());
        int bonusPercCat = VehicleParams.getVehilceClassBonusVal(User.Instance.getVehicle(), User.Instance.getUnlockedVehiclesInCategory(vCat), (int)ePerks.ScoreBonus_1);
        bonusTotal+= bonusPercCat;
        rData.scoreVals[3] = bonusPercCat;
        
        // The summed percent applies once to the truncated base: 6920 with 15% gives round(7958) =
        // 7958.
        int finalScore = (int)System.Math.Round(rData.scoreVals[0] * (1 + bonusTotal * 0.01f));       
        rData.scoreVals[4] = finalScore;
        
        rData.wasHiScore = setHiScore(finalScore);
        
        if(debugMode)
        {
            Debug.Log("RESULTS - Distance: " + distTaken + " Ms");
            Debug.Log("RESULTS - Time: " + ingameTimeElapsed + " secs");
            Debug.Log("RESULTS - NearMisses: " + nearMissesTotal);
            Debug.Log("RESULTS - HiSpeed: " + hiSpeedTimeTakenTotal + " secs");
            Debug.Log("RESULTS - TimeRemaining: " + remainingTimer + " secs");
            Debug.Log("RESULTS - MapScoreBonus: " + rData.scoreVals[1] + "%");
            Debug.Log("RESULTS - CarScoreBonus: " + rData.scoreVals[2] + "%");
            Debug.Log("RESULTS - ClassScoreBonus: " + rData.scoreVals[3] + "%");
            Debug.Log("RESULTS - HighScore: " + highScore);            
        }
    }
	
	public override void createResults()
	{
		this.initResultsData();
        calculateScores();
        
        
        int mapId = User.Instance.getMap();
        bool bonusEnabled = true;
        if(mapId == (int)Road.eRoadTheme.City && !User.Instance.isCityBonusEnabled())
        {
            bonusEnabled = false;
        }
        int bonusPercCity = bonusEnabled?Road.getThemeBonusVal(mapId, (int)Road.eThemeBonus.CashBonus): 0; 
        int bonusTotal = bonusPercCity;
        
        rData.coinVals[1] = bonusPercCity;
        int bonusPercVhc = VehicleParams.getVehilceBonusVal(User.Instance.getVehicle(), (int)ePerks.CashBonus_1);
        bonusTotal+= bonusPercVhc;
        rData.coinVals[2] = bonusPercVhc;

        int vCat = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)User.Instance.getVehicle());
        int bonusPercCat = VehicleParams.getVehilceClassBonusVal(User.Instance.getVehicle(), User.Instance.getUnlockedVehiclesInCategory(vCat), (int)ePerks.CashBonus_1);
        bonusTotal+= bonusPercCat;
        rData.coinVals[3] = bonusPercCat;

		// Unlike the failed branch of finish, the level reward and the coin value are summed
		// first, so the bonus percents raise both.
		int cashEarned = GameBalance.getTimeChallengeReward(this.challengeLevel)  + (collectedCoins * GameBalance.eCoinValue);
        rData.coinVals[0] = cashEarned;
		if(debugMode)
        {
           Debug.Log("RESULTS - cashEarned: " + cashEarned + " coins");
        }
		
		// A reward of 500 plus 20 coins worth 5 each is 600; a 25% bonus makes it 750, or 1500
		// with bonus item 2.
		int finalCash = (int)System.Math.Round(cashEarned* (1 + bonusTotal * 0.01f));
           
        if(User.Instance.hasBonusItem(2))
        {
            finalCash *= 2;
        }
        
        rData.coinVals[4] = finalCash;
        
        if(debugMode)
        {
            Debug.Log("RESULTS - MapRewardBonus: " + rData.coinVals[1] + "%");
            Debug.Log("RESULTS - CarRewardBonus: " + rData.coinVals[2] + "%");
            Debug.Log("RESULTS - ClassRewardBonus: " + rData.coinVals[3] + "%");
            Debug.Log("RESULTS - finalCashEarned: " + finalCash + " coins");
        }
		
		// Results are rebuilt on each call, but cash, distance counters and the save happen only
		// while scoreEarnedState is 0, and it is then set to 1, so repeat calls pay nothing more.
		if(this.scoreEarnedState != 0)
			return;
            
		User.Instance.addCash(finalCash);
		User.Instance.DistanceToFreeVideo += distTaken;
		User.Instance.IngameAdSession += distTaken;			
		User.Instance.saveData();
        scoreEarnedState = 1;
        
        // Runs of at least 1500 distance enable the rating popup.
        if(distTaken >= 1500)
        {
            RatingManager.Instance.EnableRatingPopup = true;
        }
		updateSessionDatas();
	}
}
