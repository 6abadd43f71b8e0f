/*
 * Covers the skins screen from a returning player's menu: selecting cards, the first-visit scroll
 * and the classic skin's colour variants. It also covers condition, platform and watch-ad unlocks,
 * the try wheel, and the congrats screen that announces unlocks. Unlock state is seeded through
 * PlayerPrefs keys and DataManager counters before the scene loads. Cards are addressed by skin
 * name followed by a child path. CloseCongrats gathers each announced skin while dismissing the
 * screen, which then returns to the screen that was open before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdPlugin = cn.jalmevel.unityplugin.ToutiaoAd;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The skins screen, its cards, the watch-ad and try popups and the congrats share.</summary>
public class SkinTests : PlayTest
{
    /// <summary>
    /// In the asserts below, index 0 is Classic, 1 Fish, 4 Frog, 6 SpaceFish and 10 Rocket.
    /// </summary>
    private static int Selected => SkinStoreManager.Instance.SelectedSkinIndex;

    private static SkinSettings Skin(int index) => SkinStoreManager.Instance.SkinStore.skins[index];

    /// <summary>A returning player's start, then the skins screen.</summary>
    private static void OpenSkins()
    {
        LoadMenu();
        Tap("m_SkinsButton");
    }

    /// <summary>The skin names the congrats screen shows, closing it each time, and the screen it leaves to.</summary>
    private static List<string> CloseCongrats()
    {
        var names = new List<string>();
        // The congrats screen shows one unlocked skin per close, so the loop runs until another
        // screen is current.
        while (CurrentScreen == UIScreenType.Congrats)
        {
            names.Add(TextOf("CongratsScreen/SkinName"));
            Tap("CongratsScreen/CloseButton");
        }
        return names;
    }

    [Fact]
    public void SelectingASkinDeselectsTheOldOneKeepsItAndTheNextRoundUsesIt()
    {
        // Marking SpaceFish and Fish as owned lets both be selected without unlocking them.
        PlayerPrefs.SetInt("Skin_SpaceFish", 1);
        PlayerPrefs.SetInt("Skin_Fish", 1);
        OpenSkins();
        Assert.True(SkinStoreManager.SkinMenuCheck);

        // Selecting SpaceFish at index 6 shows its selected panel and gives the previous pick,
        // Classic, its select button back.
        Tap("SpaceFish/selectButton");
        Assert.Equal(6, Selected);
        Assert.True(IsShown("SpaceFish/selectedPanel"));
        Assert.True(IsShown("Classic/selectButton"));

        Tap("Fish/selectButton");
        Assert.True(IsShown("SpaceFish/selectButton"));
        Assert.False(IsShown("SpaceFish/selectedPanel"));
        Tap("SkinScreen/CloseButton");
        Assert.Equal(UIScreenType.Menu, CurrentScreen);
        Tap("m_SmallPlayButton");

        // The choice is saved under SelectedSkinIndex as Fish's index 1 and is used by the round
        // that starts.
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedSkinIndex", 0));
        Assert.Equal("Fish", Game.Player.SkinData.SkinName);
    }

    [Fact]
    public void TheFlaggedCardScrollsTheListOnlyBeforeTheSkinScreenIsVisited()
    {
        LoadMenu();
        Transform container = SkinCollection.Instance.skinContainer;
        // Exactly one card has showFirstScreen set. Before the first visit to the skins screen,
        // the list is shifted by -(s + (w + s)(k - 3)) for spacing s, card width w and index k.
        // For k = 3 that is just -s.
        SkinItem flagged = container.GetComponentsInChildren<SkinItem>(true).Single(card => card.showFirstScreen);
        float spacing = container.GetComponent<GridLayoutGroup>().spacing.x;
        float width = flagged.GetComponent<RectTransform>().sizeDelta.x;
        Assert.Equal(-(spacing + (width + spacing) * (flagged.skinIndex - 3)), container.localPosition.x);

        Tap("m_SkinsButton");
        // Once the skins screen has been visited, a reload leaves the list at 0.
        Load();
        Assert.Equal(0, SkinCollection.Instance.skinContainer.localPosition.x);
    }

    [Fact]
    public void ClassicVariantsWrapWithFiveSwatchesAndTheSelectedOneIsTheShips()
    {
        OpenSkins();
        SkinData[] variants = Skin(0).MultipleSkinData;
        var swatches = Find<SkinItem>("Classic").MultipleSkinColors;

        // The five swatches show the variants around the current one and wrap. After one step back
        // the row reads 1, 2, 3, 0, 1, so the middle swatch is variant 3 of four, and stepping
        // past 3 goes to 0.
        Tap("Classic/MultipleSkinButtons/prevButton");
        Assert.Equal(new[] { 1, 2, 3, 0, 1 }, Array.ConvertAll(swatches, s => Array.FindIndex(variants, v => v.ShipMissileColor.Equals(s.color))));
        Tap("Classic/MultipleSkinButtons/nextButton");
        Tap("Classic/MultipleSkinButtons/nextButton");
        Assert.Equal(variants[1].ShipMissileColor, swatches[2].color);
        Tap("SkinScreen/CloseButton");
        Tap("m_SmallPlayButton");

        // Browsing variants sets the ship's variant index to 1 without changing the selected skin.
        Assert.Equal(0, Selected);
        Assert.Equal(1, Game.Player.SkinData.Index);
    }

    [Fact]
    public void ConditionSkinsShowProgressAndUnlockIntoCongratsAtTheNextMenu()
    {
        // Two plays counted before the load show 2/3 for the three-play condition. The
        // start-stronger round adds the third play and a start-stronger count, so Gem and
        // Butterfly reach congrats at the next menu.
        DataManager.TotalPlayCount = 2;
        OpenSkins();
        Assert.Equal("累计游玩 3 场游戏！", TextOf("Gem/conditionArea/conditionText"));
        Assert.Equal("2/3", TextOf("Gem/conditionArea/conditionRemaining"));
        Assert.Equal("0/1", TextOf("Butterfly/conditionArea/conditionRemaining"));
        Assert.True(IsShown("Gem/lockImage"));
        Tap("SkinScreen/CloseButton");

        Tap("m_PlayStrongerButton");
        // Waits up to 100 s for congrats, closing the death screen whenever it appears on the way.
        for (int i = 0; i < 100 && CurrentScreen != UIScreenType.Congrats; i++)
        {
            Wait(1);
            if (CurrentScreen == UIScreenType.Death)
                Tap("DeathScreen/CloseButton");
        }
        List<string> shown = CloseCongrats();

        Assert.Contains("宝石", shown);
        Assert.Contains("蝶式", shown);
        Assert.Equal(UIScreenType.Menu, CurrentScreen);
        Assert.True(Skin(12).Opened && Skin(14).Opened);
    }

    [Fact]
    public void FollowingAPlatformPageUnlocksItsSkin()
    {
        OpenSkins();
        Assert.Equal("Follow us on Twitter!", TextOf("Ghost/PlatformInfoArea/PlatformInfoText"));
        Assert.Equal("关注", TextOf("Ghost/platformButton/platformButtonText"));

        // Tapping a platform button opens its page, unlocks and selects the skin, and removes the
        // card's button and lock.
        Tap("Ghost/platformButton");
        Tap("Frog/platformButton");

        Assert.Equal(new[] { "https://twitter.com/", "https://www.youtube.com/" }, Application.OpenedUrls);
        Assert.True(Skin(2).Opened && Skin(4).Opened);
        Assert.Equal(4, Selected);
        Assert.False(IsShown("Ghost/platformButton") || IsShown("Ghost/lockImage"));
        Tap("SkinScreen/CloseButton");
        // Leaving the skins screen shows both unlocks in tap order, and the last close returns to
        // the skins screen.
        Assert.Equal(new List<string> { "幽魂", "蛙式" }, CloseCongrats());
        Assert.Equal(UIScreenType.Skin, CurrentScreen);
    }

    [Fact]
    public void WatchAdSkinCountsACompletedVideoThenCoolsDownAnHour()
    {
        OpenSkins();
        Tap("Rocket/WatchAdButton");
        // The popup counts completed videos against a limit of 2. One video raises the count to 1
        // and starts a one-hour cooldown, shown just under 01:00:00.
        Assert.EndsWith("(0/2)", TextOf("ConditionRemainingText"));

        Tap("RewardedSkinPopup/WatchAdButton");
        Assert.EndsWith("(1/2)", TextOf("ConditionRemainingText"));
        Assert.Matches("^00:59:5[0-9]$", TextOf("CountDownMessageText"));
        Tap("RewardedSkinPopup/CloseButton");
        Tap("Rocket/WatchAdButton");

        // Reopening the popup during the cooldown keeps the countdown, hides the watch button and
        // leaves the ad count at 1.
        Assert.Matches("^00:59:5[0-9]$", TextOf("CountDownMessageText"));
        Assert.False(IsShown("RewardedSkinPopup/WatchAdButton"));
        Assert.Equal(1, DataManager.RewardedAdCount);
    }

    [Fact]
    public void WatchAdSkinUnlocksAtItsLimitOnceTheCooldownIsOver()
    {
        // A count of 1 and a cooldown that started two hours ago leave the popup ready. One more
        // video then reaches the limit, unlocks Rocket, selects it and removes its watch button.
        PlayerPrefs.SetInt("RewardedSkinCounter10", 1);
        PlayerPrefs.SetString("RewardedSkinCountdown10", DateTime.UtcNow.AddHours(-2).ToString());
        OpenSkins();
        Tap("Rocket/WatchAdButton");
        Assert.False(IsShown("RewardedSkinPopup/NoVideoMessage"));

        Tap("RewardedSkinPopup/WatchAdButton");

        Assert.Equal(new List<string> { "火箭" }, CloseCongrats());
        Assert.Equal(UIScreenType.Skin, CurrentScreen);
        Assert.Equal(10, Selected);
        Assert.False(IsShown("Rocket/WatchAdButton"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AVideoThatDoesNotCompleteClosesThePopupWithoutReward(bool loadFails)
    {
        OpenSkins();
        // With TryButtonClicked at 1 the try popup needs a video. Both popups get the same ad
        // outcome, and a failed load or an unfinished close must shut each popup with no count and
        // no reward.
        PlayerPrefs.SetInt("TryButtonClicked", 1);
        AdPlugin.FailNextLoad = loadFails;
        AdPlugin.CloseNextUnfinished = !loadFails;
        Tap("Rocket/WatchAdButton");
        Tap("RewardedSkinPopup/WatchAdButton");
        Assert.False(IsShown("RewardedSkinPopup"));

        AdPlugin.FailNextLoad = loadFails;
        AdPlugin.CloseNextUnfinished = !loadFails;
        Tap("Planor/TryButton");
        Wait(5);

        Assert.False(IsShown("TrySkinPopup"));
        Assert.Equal(UIScreenType.Skin, CurrentScreen);
        Assert.Equal(0, PlayerPrefs.GetInt("RewardedSkinCounter10", 0));
        Assert.Equal(0, DataManager.RewardedAdCount);
    }

    [Theory]
    [InlineData(false, "Planor", false)]
    [InlineData(true, "Warplane", true)]
    public void TrySkinSpinsFreeTheFirstTimeThenAfterATryVideo(bool tried, string card, bool video)
    {
        // A first try spins for free; once TryButtonClicked is set, the try video is loaded first.
        // Either way the round starts in the tried skin, the selected skin stays 0, and the flag
        // ends at 1.
        PlayerPrefs.SetInt("TryButtonClicked", tried ? 1 : 0);
        OpenSkins();
        Tap(card + "/TryButton");
        Assert.True(IsShown("TrySkinPopup/WheelTransform"));
        Wait(5);

        Assert.Equal(video, Logged("loadRewardVideo(YOUR_TAPTAP_TRY_SLOT_ID)"));
        Assert.Equal(UIScreenType.Game, CurrentScreen);
        Assert.Equal(card, Game.Player.SkinData.SkinName);
        Assert.Equal(0, Selected);
        Assert.Equal(1, PlayerPrefs.GetInt("TryButtonClicked", 0));
    }

    [Fact]
    public void CongratsShareTakesASkinShotNamedAfterEachSkin()
    {
        // These counters meet both conditions at load, so two skins wait in congrats. Each share
        // captures a skin shot named after the skin shown and moves to the next skin; after the
        // last one the menu is current.
        ScoreManager.TotalPlayTime = 10;
        DataManager.TotalPlayCount = 3;
        DataManager.TotalStartStrongerCount = 1;
        Load();

        Tap("CongratsScreen/InstagramButton");
        Assert.Equal("Gem", CaptureScreenshot.instance.SkinshotTexture.name);
        Assert.Equal("蝶式", TextOf("CongratsScreen/SkinName"));
        Tap("CongratsScreen/InstagramButton");

        Assert.Equal("Butterfly", CaptureScreenshot.instance.SkinshotTexture.name);
        Assert.Equal(UIScreenType.Menu, CurrentScreen);
    }
}
