/*
 * Plays rounds from a returning player's menu, which the constructor loads, and checks the round
 * and the screens after it. With the fixed seed, a small-play round ends with the player dying in
 * the zone after 17 seconds. That timing underlies the saved stats, the revive window and the
 * texts read back. The revive screen opens 1.5 seconds after a death, and closing the revive,
 * death and screenshot screens in turn leads back to the menu. The plugin's flags decide whether a
 * reward video completes.
 */
using AdPlugin = cn.jalmevel.unityplugin.ToutiaoAd;
using UnityEngine.UI;
using Xunit;

/// <summary>A round's buttons and zone warning, its end in the zone, the revive, death and screenshot screens.</summary>
public class RoundTests : PlayTest
{
    public RoundTests()
    {
        // Every test starts from the menu with TotalPlayTime at 10, which later shows in the total
        // play time.
        LoadMenu();
    }

    /// <summary>Runs the round until the player dies, then the 1.5 s before the next screen.</summary>
    private static void DieAndWait()
    {
        while (Game.Player.IsAlive)
            Wait(0.1f);
        // 1.6 rather than 1.5 leaves one extra tick, so the screen switch has happened before the
        // caller checks it.
        Wait(1.6f);
    }

    [Fact]
    public void AbilityStealthsThenCoolsDownAndSaysWhenNotReady()
    {
        Tap("m_SmallPlayButton");
        Image fill = Find<Image>("AbilityButton/m_FillImage");

        // The first tap starts stealth and empties the fill. A second tap while the fill is empty
        // shows the not-ready feedback for under a second.
        Tap("AbilityButton");
        Assert.True(Game.Player.IsStealth);
        Assert.Equal(0, fill.fillAmount);
        Tap("AbilityButton");
        Assert.True(IsShown("GameScreen/AbilityFeedback"));

        Wait(1);
        Assert.False(IsShown("GameScreen/AbilityFeedback"));
        // Stealth has ended by 4 s after the tap and refilling has begun; by 14 s the fill is full
        // again.
        Wait(3);
        Assert.False(Game.Player.IsStealth);
        Assert.InRange(fill.fillAmount, 0.05f, 0.2f);
        Wait(10);
        Assert.Equal(1, fill.fillAmount);
    }

    [Fact]
    public void ZoneWarningAndScreenshotButtonInARound()
    {
        Tap("m_SmallPlayButton");
        // The button hides while the capture runs and is back by 1.2 s. The capture is then marked
        // as taken and shown in the game screen's image.
        Tap("TakeScreenshotButton");

        Assert.False(IsShown("GameScreen/TakeScreenshotButton"));
        Wait(1.2f);
        Assert.True(IsShown("GameScreen/TakeScreenshotButton"));
        Assert.True(Game.ScreenshotTaken);
        Assert.Same(CaptureScreenshot.instance.ScreenshotTexture, Find<RawImage>("GameScreen/ScreenshotImage").texture);
        Assert.False(IsShown("GameScreen/DeadZone"));
        // By about 13 s the seeded player is inside the danger zone and the DeadZone warning is
        // shown.
        Wait(12);
        Assert.True(Game.IsInsideOfDangerZone(Game.Player.Position));
        Assert.True(IsShown("GameScreen/DeadZone"));
    }

    [Fact]
    public void AScreenshotCutOffByTheRoundsEndLeavesTheButtonForTheNextRound()
    {
        Tap("m_SmallPlayButton");
        // Taps the screenshot button whenever it is visible until the round ends, so a capture can
        // still be running when the player dies.
        while (CurrentScreen == UIScreenType.Game)
        {
            if (IsShown("GameScreen/TakeScreenshotButton"))
                Tap("TakeScreenshotButton");
            Wait(0.1f);
        }
        // Closing these three screens in this order returns to the menu.
        Tap("ReviveScreen/CloseButton");
        Tap("DeathScreen/CloseButton");
        Tap("ShareScreenshotScreen/CloseButton");

        Tap("m_SmallPlayButton");

        Assert.True(IsShown("GameScreen/TakeScreenshotButton"));
    }

    [Fact]
    public void DyingInTheZoneSavesStatsAndOffersReviveAfterOneAndAHalfSeconds()
    {
        // This round's 17 s does not beat the best of 30, so the best stays 30, while the total
        // grows from 10 to 27. Rank 11 is saved as both the last and the best rank.
        ScoreManager.BestSurviveTime = 30;
        Tap("m_SmallPlayButton");

        while (Game.Player.IsAlive)
            Wait(0.1f);

        Assert.Equal(17, ScoreManager.LastSurviveTime);
        Assert.Equal(30, ScoreManager.BestSurviveTime);
        Assert.Equal(27, ScoreManager.TotalPlayTime);
        Assert.Equal(11, ScoreManager.LastRank);
        Assert.Equal(11, ScoreManager.BestRank);
        // The revive screen opens between 1.4 and 1.6 s after the death.
        Wait(1.4f);
        Assert.Equal(UIScreenType.Game, CurrentScreen);
        Wait(0.2f);
        Assert.Equal(UIScreenType.Revive, CurrentScreen);
    }

    [Fact]
    public void NoReviveUnderFiveSecondsSurvived()
    {
        // A 1-second shrink and 100 damage per second kill the player within 4 s. A round that
        // short skips the revive screen.
        Game.Values.DangerZoneShrinkTime = 1;
        Game.Values.DangerZoneDamagePerSecond = 100;
        Tap("m_SmallPlayButton");

        DieAndWait();

        Assert.InRange(ScoreManager.LastSurviveTime, 0, 4);
        Assert.Equal(UIScreenType.Death, CurrentScreen);
    }

    [Theory]
    [InlineData("ReviveScreen/WatchButton")]
    [InlineData("ReviveScreen/HeartButton")]
    public void ReviveVideoResumesTheRoundOnceWithItsStats(string button)
    {
        // Either button loads the revive reward video and resumes the round at 17 s with the level
        // saved in LastLevel. The next death goes straight to the death screen, so a round offers
        // only one revive.
        PlayUntil(UIScreenType.Revive);

        Tap(button);

        Assert.True(Logged("loadRewardVideo(YOUR_TAPTAP_REVIVE_SLOT_ID)"));
        Assert.Equal(UIScreenType.Game, CurrentScreen);
        Assert.Equal("17", TextOf("CurrentSurviveTime"));
        Assert.Equal(ScoreManager.LastLevel, Game.Player.Level);
        Assert.Equal(1, DataManager.TotalReviveCount);
        DieAndWait();
        Assert.Equal(UIScreenType.Death, CurrentScreen);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("ReviveScreen/CloseButton")]
    public void ReviveCountdownOrNoThanksOpensTheDeathScreen(string button)
    {
        PlayUntil(UIScreenType.Revive);
        // The countdown starts at 5; either its running out or the close button opens the death
        // screen.
        Assert.Equal("5", TextOf("WaitText"));

        if (button != null)
            Tap(button);
        else
            Wait(5);

        Assert.Equal(UIScreenType.Death, CurrentScreen);
    }

    [Fact]
    public void UnfinishedReviveVideoRestartsTheCountdown()
    {
        PlayUntil(UIScreenType.Revive);
        // After 2 s of countdown, an unfinished video resets the countdown to 5 and grants no
        // revive. The full 5 s then still end at the death screen.
        Wait(2);
        AdPlugin.CloseNextUnfinished = true;

        Tap("ReviveScreen/WatchButton");

        Assert.Equal(UIScreenType.Revive, CurrentScreen);
        Assert.Equal("5", TextOf("WaitText"));
        Assert.Equal(0, DataManager.TotalReviveCount);
        Wait(5);
        Assert.Equal(UIScreenType.Death, CurrentScreen);
    }

    [Fact]
    public void DeathScreenShowsTheRoundAndForcesAVideoEverySecondTime()
    {
        PlayUntil(UIScreenType.Revive);
        Tap("ReviveScreen/CloseButton");

        // The death screen shows this round's skin, score 0, kills 0 and 17 seconds.
        Assert.Same(Game.Player.SkinData.SkinSprite, Find<Image>("DeathScreen/m_SkinImage").sprite);
        Assert.Equal("0", TextOf("DeathScreen/m_ScoreText"));
        Assert.Equal("0", TextOf("DeathScreen/m_KillText"));
        Assert.Equal("17", TextOf("DeathScreen/m_SurviveTimeText"));
        // The first death screen loads no forced video and returns to the menu within 2.6 s. On
        // the second round's death screen the forced video is loaded and the death screen stays
        // open.
        Assert.False(Logged("FORCE"));
        Wait(2.6f);
        Assert.Equal(UIScreenType.Menu, CurrentScreen);

        PlayUntil(UIScreenType.Revive);
        Tap("ReviveScreen/CloseButton");
        Wait(3);
        Assert.True(Logged("loadRewardVideo(YOUR_TAPTAP_FORCE_SLOT_ID)"));
        Assert.Equal(UIScreenType.Death, CurrentScreen);
    }

    [Fact]
    public void WithoutTheRemoteConfigTheDeathScreenStillOpensWithoutAForcedVideo()
    {
        string config = System.IO.Path.Combine(GameScene.DataFolder, "config.json");
        // The config file is moved aside only while the menu loads and is put back in finally, so
        // later tests still find it.
        System.IO.File.Move(config, config + ".off");
        try
        {
            LoadMenu();
        }
        finally
        {
            System.IO.File.Move(config + ".off", config);
        }

        PlayUntil(UIScreenType.Revive);
        Tap("ReviveScreen/CloseButton");
        Wait(3);

        // Without the config, the death screen must still open with no exception and no forced
        // video.
        Assert.Equal(UIScreenType.Death, CurrentScreen);
        Assert.False(Logged("Exception"));
        Assert.False(Logged("FORCE"));
    }

    [Fact]
    public void ScreenshotScreenShowsTheCaptureAtItsAspectThenClosesToTheMenu()
    {
        Tap("m_SmallPlayButton");
        Tap("TakeScreenshotButton");
        WaitFor(UIScreenType.Revive);
        Tap("ReviveScreen/CloseButton");

        Tap("DeathScreen/CloseButton");

        Assert.Equal(UIScreenType.Screenshot, CurrentScreen);
        RawImage image = Find<RawImage>("SSImage");
        Assert.Same(CaptureScreenshot.instance.ScreenshotTexture, image.texture);
        // The capture is shown at 450×800, keeping the capture's aspect.
        Assert.Equal(new UnityEngine.Vector2(450, 800), image.rectTransform.sizeDelta);
        Tap("ShareScreenshotScreen/CloseButton");
        // Closing ends at the menu and clears ScreenshotTaken, so the next round can take a new
        // capture.
        Assert.Equal(UIScreenType.Menu, CurrentScreen);
        Assert.False(Game.ScreenshotTaken);
    }
}
