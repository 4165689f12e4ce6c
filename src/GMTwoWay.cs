/*
 * Two-way game mode that tracks per-round mission progress and records high scores. Each update
 * adds the frame's forward distance to oppositeLaneDist while the player's lane index is below 3,
 * and clears it otherwise. setHiScore stores and submits a per-map score, then separately checks
 * the overall two-way record.
 */
using UnityEngine;

public class GMTwoWay : GameMode
{
    protected override void updateBasicGameModeParams(float playerZ)
    {
        base.updateBasicGameModeParams(playerZ);

        float distDiff = playerZ - lastPlayerZ;

        // Lanes indexed below 3 accumulate distance; any other lane resets the run to zero.
        if (TrafficGenerator.getLaneIdx(playerVehicle.transform.position.x) < 3)
        {
            mHelper.oppositeLaneDist += distDiff;
            // The mission event receives elapsed frame time, not the distance added above.
            MissionManager.Instance.sendEvent(eMissionParamType.OppositeLaneDistance, Time.deltaTime, true);
        }
        else
        {
            mHelper.oppositeLaneDist = 0;
        }
    }
    #region implemented abstract members of GameMode
    public override bool setHiScore(int score)
    {
        int map = User.Instance.getMap();
        // The mode slot is the enum value minus one, used for both per-map storage and the
        // leaderboard ID.
        if (User.Instance.getHiScorePerMap((int)eGameModes.TwoWay - 1, map) < score)
        {
            User.Instance.setHiScorePerMap((int)eGameModes.TwoWay - 1, map, score);
            GameServicesManager.Instance.submitScore(Constants.getLeaderboardID((int)eGameModes.TwoWay - 1, map), score);
        }

        // The return value reflects only the overall record, independent of the per-map update.
        if (score > User.Instance.HiScoreTwoWay)
        {
            User.Instance.HiScoreTwoWay = score;
            return true;
        }
        return false;
    }
    #endregion
}
