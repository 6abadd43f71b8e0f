/// <summary>
/// Ten skin conditions, numbered 0 to 9 in declaration order.
/// </summary>
public enum SkinCondition
{
    Kill,
    Survive,
    TotalKill,
    ComeBackTomorrow,
    DailyPlay,
    WatchAd,
    ReviveXTimes,
    PlayXTimes,
    Score,
    StartStronger
}
