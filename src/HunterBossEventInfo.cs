using System.Collections.Generic;

/// <summary>
/// State of the hunter-boss event (GameModel.Api.hunterBossEventInfo). Each key of the server's
/// payload is the name of the field it fills. Times are in seconds, the target delays in
/// milliseconds.
/// </summary>
public class HunterBossEventInfo
{
    public string BossName;
    public long LifeBossLeft;
    public long LifeBossTotal;
    public float TimeBossLeft;
    public long CostForShoot;
    public int CostForBreakShield;
    public int DamUser;
    public int RankUser;
    public int MinDelayTarget;
    public int MaxDelayTarget;
    public int TimeShield;

    /// <summary>
    /// BOSS_EVENT push: the boss and how long it lasts.
    /// </summary>
    public void ParseData(Dictionary<string, object> data)
    {
        BossName = Utils.Get<string>(data, "BossName");
        LifeBossLeft = Utils.Get<long>(data, "LifeBossLeft");
        LifeBossTotal = Utils.Get<long>(data, "LifeBossTotal");
        TimeBossLeft = Utils.Get<float>(data, "TimeBossLeft");
    }

    /// <summary>
    /// JoinBossEvent reply: the boss, plus the costs, my damage and rank and the target delays.
    /// </summary>
    public void ParseDataJoinBoss(Dictionary<string, object> data)
    {
        ParseData(data);
        CostForShoot = Utils.Get<long>(data, "CostForShoot");
        CostForBreakShield = Utils.Get<int>(data, "CostForBreakShield");
        DamUser = Utils.Get<int>(data, "DamUser");
        RankUser = Utils.Get<int>(data, "RankUser");
        MinDelayTarget = Utils.Get<int>(data, "MinDelayTarget");
        MaxDelayTarget = Utils.Get<int>(data, "MaxDelayTarget");
    }

    /// <summary>
    /// BOSS_SHIELD push: the shield's total time.
    /// </summary>
    public void ParseDataShield(Dictionary<string, object> data)
    {
        TimeShield = Utils.Get<int>(data, "TimeShield");
    }
}
