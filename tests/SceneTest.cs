using System.Linq;
using AdPlugin = cn.jalmevel.unityplugin.ToutiaoAd;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests that play through the host's own scene: every test starts with empty
/// PlayerPrefs, a fixed random seed and the stand-ins' records cleared; Load builds the scene and
/// runs its first frames.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        UnityEngine.Debug.Logs.Clear();
        Application.OpenedUrls.Clear();
        AdPlugin.FailNextLoad = false;
        AdPlugin.CloseNextUnfinished = false;
    }

    protected static void Load()
    {
        GameScene.Load();
        Host.Settle();
    }

    protected static UIScreenType CurrentScreen => UIScreenController.Instance.CurrentScreenType;

    protected static GameManager Game => GameManager.Instance;

    protected static void Tap(string name) => Host.Tap(name);

    protected static void Wait(float seconds) => Host.Wait(seconds);

    /// <summary>The text shown by the active label whose object is name or whose path ends with name.</summary>
    protected static string TextOf(string name) => Host.Find<TMPro.TextMeshProUGUI>(name).text;

    protected static bool IsShown(string name) => GameScene.Root.GetComponentsInChildren<Transform>().Any(t => ("/" + Host.Path(t.gameObject)).EndsWith("/" + name));

    protected static bool Logged(string text) => UnityEngine.Debug.Logs.Any(line => line != null && line.Contains(text));
}
