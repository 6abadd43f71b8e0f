using UnityEngine;
using Xunit;

/// <summary>Tests that reach the menu or play rounds: a returning player's start and waits for a screen.</summary>
public abstract class PlayTest : SceneTest
{
    protected static void LoadMenu()
    {
        ScoreManager.TotalPlayTime = 10;
        Load();
    }

    protected static T Find<T>(string name) where T : Component => Host.Find<T>(name);

    /// <summary>Runs the game in tenths of a second until the screen opens (at most 100 s).</summary>
    protected static void WaitFor(UIScreenType screen)
    {
        for (int i = 0; i < 1000 && CurrentScreen != screen; i++)
            Wait(0.1f);
        Assert.Equal(screen, CurrentScreen);
    }

    /// <summary>From the menu: a round in which the player dies in the zone (17 s survived with the seed).</summary>
    protected static void PlayUntil(UIScreenType screen)
    {
        Tap("m_SmallPlayButton");
        WaitFor(screen);
    }
}
