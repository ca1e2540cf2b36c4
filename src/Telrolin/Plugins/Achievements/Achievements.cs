namespace Telrolin.Plugins.Achievements
{
    /// <summary>
    /// Achievement numbers main uses: the first point shooter and the streaks of 5, 10, 20, 30, 50
    /// and 100 in a row.
    /// </summary>
    public enum Achievements
    {
        score100 = 2,
        TheBoss = 10,
        BossExpert,
        BossMaster,
        PlayersBoss,
        SportBoss,
        Boss
    }
}
