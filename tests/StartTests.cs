/*
 * Tests that seed saved player values on ScoreManager, SkinStoreManager and DataManager, then call
 * Load. They check the screen chosen at start, the menu stats, the logged SDK setup calls, remote
 * config, the daily play streak and a pending unlock. Each test sets its values before Load so
 * that Load can read them.
 */
using System;
using Xunit;

/// <summary>The start, first run and returning player.</summary>
public class StartTests : SceneTest
{
    [Fact]
    public void FirstRunShowsFirstScreenWithAdsAnalyticsAndRemoteConfig()
    {
        Load();

        Assert.Equal(UIScreenType.First, CurrentScreen);
        Assert.True(IsShown("FirstScreen/playButton"));
        Assert.True(Logged("ToutiaoAd.config(YOUR_TAPTAP_APP_ID"));
        Assert.True(Logged("StartWithAppKeyAndChannelId(YOUR_UMENG_APP_KEY, taptap)"));
        Assert.True(ConfigCenter.instance.GetConfig().forceVideo);
    }

    [Fact]
    public void ReturningPlayerSeesMenuWithBestAndLastStats()
    {
        // A nonzero TotalPlayTime makes this a returning player, while the first-run test sets
        // none of these values.
        ScoreManager.TotalPlayTime = 42;
        ScoreManager.BestScore = 120;
        ScoreManager.LastScore = 30;
        ScoreManager.BestSurviveTime = 40;
        ScoreManager.LastKill = 2;

        Load();

        Assert.Equal(UIScreenType.Menu, CurrentScreen);
        Assert.Equal("120", TextOf("BestScoreText"));
        Assert.Equal("30", TextOf("LastScoreText"));
        Assert.Equal("40", TextOf("BestSurviveTimeText"));
        Assert.Equal("2", TextOf("LastKillText"));
    }

    [Theory]
    [InlineData(-1, 1)]
    [InlineData(0, 0)]
    public void DailyPlayGrowsOnlyOnALaterUtcDay(int daysAgo, int added)
    {
        ScoreManager.TotalPlayTime = 10;
        SkinStoreManager.ConsecutiveDailyPlay = 1;
        // With daysAgo -1 the stored date is yesterday in UTC, so Load raises the streak from 1 to
        // 2. With 0 it is today and the streak stays at 1.
        SkinStoreManager.LastDailyPlayDate = DateTime.UtcNow.AddDays(daysAgo).ToString();

        Load();

        Assert.Equal(1 + added, SkinStoreManager.ConsecutiveDailyPlay);
    }

    [Fact]
    public void PendingUnlockOpensCongratsInsteadOfMenu()
    {
        ScoreManager.TotalPlayTime = 10;
        // A play count of 3 on a returning player makes Load open Congrats in place of Menu.
        DataManager.TotalPlayCount = 3;

        Load();

        Assert.Equal(UIScreenType.Congrats, CurrentScreen);
        Assert.Equal("宝石", TextOf("CongratsScreen/SkinName"));
    }
}
