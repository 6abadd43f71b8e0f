/*
 * Drives the menu by tapping named objects. The tests cover the first-run tutorial, the menu's
 * tutorial, the paged web tutorial, the small play and start-stronger buttons, the name field's
 * word filter, and the vibration, rate and banner settings. Most tests begin with LoadMenu, which
 * marks the player as returning; the first uses plain Load, so the first screen's play button goes
 * through the tutorial. Ad outcomes are steered by the plugin's FailNextLoad and
 * CloseNextUnfinished flags and checked against the log.
 */
using System.Linq;
using AdPlugin = cn.jalmevel.unityplugin.ToutiaoAd;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The tutorials, the menu's play buttons, name field and settings.</summary>
public class MenuTests : PlayTest
{
    /// <summary>
    /// Read through the screen controller on each use, because each test loads a new scene.
    /// </summary>
    private static TutorialPopup Tutorial => UIScreenController.Instance.TutorialPopup;

    /// <summary>
    /// The video's size tells which layout is shown: 648×360 from the first screen, 810×450 from
    /// the menu.
    /// </summary>
    private static Vector2 VideoSize => Tutorial.TutorialVideo.GetComponent<RectTransform>().sizeDelta;

    [Fact]
    public void FirstScreenPlayShowsTheTutorialWithPlayThatStartsARound()
    {
        // Plain Load leaves TotalPlayTime at its cleared value, so this is a first start.
        Load();

        Tap("playButton");

        // While the first-run tutorial is up, no screen is current, and the tutorial offers play
        // but not close.
        Assert.Equal(UIScreenType.None, CurrentScreen);
        Assert.True(IsShown("TutorialPopup/PlayButton"));
        Assert.False(IsShown("TutorialPopup/CloseButton"));
        Assert.Equal(new Vector2(648, 360), VideoSize);

        Tap("TutorialPopup/PlayButton");

        Assert.Equal(UIScreenType.Game, CurrentScreen);
        Assert.False(IsShown("TutorialPopup"));
        Assert.True(Game.GameFlag);
    }

    [Fact]
    public void MenuTutorialOffersCloseWhileTheSliderFollowsTheVideo()
    {
        // Marking the tutorial as seen makes the menu's tutorial button open the layout with close
        // only.
        PlayerPrefs.SetInt("TutorialShowed", 1);
        LoadMenu();

        Tap("m_TutorialButton");
        Wait(2);

        Assert.True(IsShown("TutorialPopup/CloseButton"));
        Assert.False(IsShown("TutorialPopup/PlayButton"));
        Assert.Equal(new Vector2(810, 450), VideoSize);
        // After 2 seconds the slider, which tracks playback as a fraction, must read between 0.2
        // and 0.25.
        Assert.InRange(Tutorial.TutorialDuration.value, 0.2f, 0.25f);

        Tap("TutorialPopup/CloseButton");

        Assert.Equal(UIScreenType.Menu, CurrentScreen);
        Assert.False(IsShown("TutorialPopup"));
        // Closing rewinds the video to frame 0.
        Assert.Equal(0, Tutorial.TutorialVideo.frame);
    }

    [Fact]
    public void WebTutorialPagesAndOffersPlayTheFirstTimeThenClose()
    {
        LoadMenu();
        TutorialWebPopup popup = UIScreenController.Instance.TutorialWebPopup;
        // Only active buttons are returned, sorted by name, so each page's set compares regardless
        // of hierarchy order.
        string[] Buttons() => popup.GetComponentsInChildren<Button>().Select(b => b.name).OrderBy(n => n).ToArray();

        popup.ShowPopup();
        Host.Settle();
        // The first page offers only Next and middle pages add Prev. The last page offers Play on
        // the first viewing and Close on later ones.
        Assert.Equal(new[] { "NextButton" }, Buttons());
        Tap("TutorialWebPopup/NextButton");
        Assert.Equal(new[] { "NextButton", "PrevButton" }, Buttons());
        Assert.Same(popup.TutorialImages[1], popup.TutorialImageHolder.sprite);
        Tap("TutorialWebPopup/PrevButton");
        Assert.Same(popup.TutorialImages[0], popup.TutorialImageHolder.sprite);
        Tap("TutorialWebPopup/NextButton");
        Tap("TutorialWebPopup/NextButton");
        Assert.Equal(new[] { "PlayButton" }, Buttons());
        Tap("TutorialWebPopup/PlayButton");
        Assert.Equal(UIScreenType.Game, CurrentScreen);

        // Showing the popup again counts as a later viewing, so the last page now offers Close,
        // which returns to the menu.
        popup.ShowPopup();
        Tap("TutorialWebPopup/NextButton");
        Tap("TutorialWebPopup/NextButton");
        Assert.Equal(new[] { "CloseButton" }, Buttons());
        Tap("TutorialWebPopup/CloseButton");
        Assert.Equal(UIScreenType.Menu, CurrentScreen);
        Assert.False(IsShown("TutorialWebPopup"));
    }

    [Fact]
    public void MenuPlayCountsAndStartsARoundWithTheSelectedSkin()
    {
        LoadMenu();

        Tap("m_SmallPlayButton");
        // After 3 seconds the survive counter reads 3 while score and kills stay 0, and the tap
        // has counted one play.
        Wait(3);

        Assert.Equal(UIScreenType.Game, CurrentScreen);
        Assert.Equal(1, DataManager.TotalPlayCount);
        Assert.Equal(SkinStoreManager.Instance.GetSelectedSkin().SkinName, Game.Player.SkinData.SkinName);
        Assert.Equal("0", TextOf("GameScreen/m_ScoreText"));
        Assert.Equal("0", TextOf("GameScreen/m_KillCountText"));
        Assert.Equal("3", TextOf("GameScreen/CurrentSurviveTime"));
    }

    [Theory]
    [InlineData(false, false, 1)]
    [InlineData(true, false, 0)]
    [InlineData(false, true, 0)]
    public void StartStrongerPlaysOnlyAfterACompletedVideo(bool closesUnfinished, bool loadFails, int granted)
    {
        LoadMenu();
        // A completed video grants the start, while an unfinished close or a failed load grants
        // nothing. granted is 1 or 0, so the same asserts check the screen, the extra missiles and
        // both counters.
        AdPlugin.CloseNextUnfinished = closesUnfinished;
        AdPlugin.FailNextLoad = loadFails;

        Tap("m_PlayStrongerButton");

        Assert.True(Logged("loadRewardVideo(YOUR_TAPTAP_STRONGER_SLOT_ID)"));
        Assert.Equal(granted == 1 ? UIScreenType.Game : UIScreenType.Menu, CurrentScreen);
        Assert.Equal(granted * Game.Values.ShipExtraMissileCount, Game.Player.MissileCount);
        Assert.Equal(granted, DataManager.TotalPlayCount);
        Assert.Equal(granted, DataManager.TotalStartStrongerCount);
    }

    [Fact]
    public void NameFieldStarsSensitiveWordsAndKeepsTheNameForTheNextStart()
    {
        LoadMenu();

        // Filtering happens as the text is typed. Each sensitive word becomes one star per letter
        // whatever its case, so "Stupid" gives 6 stars and "LOSER" 5. The filtered name survives a
        // reload and becomes the ship's name.
        Host.Type("m_NameInput", "StupidAce LOSER");

        Assert.Equal("******Ace *****", Find<InputField>("m_NameInput").text);
        Load();
        Assert.Equal("******Ace *****", Find<InputField>("m_NameInput").text);
        Tap("m_SmallPlayButton");
        Assert.Equal("******Ace *****", Game.Player.ShipName);
    }

    [Fact]
    public void VibrationRateAndBannerSettingsLast()
    {
        LoadMenu();
        // The banner loads with the menu and is hidden only when the player leaves for the skins
        // screen.
        Assert.True(Logged("loadBanner(YOUR_TAPTAP_BANNER_SLOT_ID)"));

        // One tap on the toggle turns vibration off, and one tap on the rate button opens one page
        // and then hides the button.
        Tap("m_VibrationToggle");
        Tap("m_RateButton");

        Assert.False(Game.Vibration);
        Assert.Equal(new[] { "https://www.taptap.com/" }, Application.OpenedUrls);
        Assert.False(IsShown("m_RateButton"));
        Assert.False(Logged("hideBanner()"));
        Tap("m_SkinsButton");
        Assert.True(Logged("hideBanner()"));

        // After a reload the toggle must read on and the rate button must stay hidden.
        Load();
        Assert.True(Find<Toggle>("m_VibrationToggle").isOn);
        Assert.False(IsShown("m_RateButton"));
    }
}
