
/// <summary>
/// Sets up one-way traffic after base init; setHiScore keeps and submits a per-map record under
/// mode index 0 and returns true only when the score beats the overall HiScore.
/// </summary>
public class GMOneWay : GameMode
{
    public GMOneWay() : base()
    { }

    public override void init()
    {
        base.init();
        trafficDir = TrafficGenerator.eTrafficDir.OneWay;
    }

    public override bool setHiScore(int score)
    {
        int mapId = User.Instance.getMap();
        if (User.Instance.getHiScorePerMap(0, mapId) < score)
        {
            User.Instance.setHiScorePerMap(0, mapId, score);
            GameServicesManager.Instance.submitScore(Constants.getLeaderboardID(0, mapId), score);
        }
        if (score > User.Instance.HiScore)
        {
            User.Instance.HiScore = score;
            return true;
        }
        return false;
    }
}
