/*
 * Drives the loaded scene from text commands and renders its visible state as text. Execute splits
 * a line into tap, type or wait. Tap and Type locate their target with Find, act on it, then call
 * Settle, which runs three frames of EngineLoop so the result shows. Describe lists what is on
 * screen through Show. Find, Describe and Path all work on active objects under GameScene.Root, so
 * GameScene.Load must have run first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Takes a player's lines as the engine's input and event system would: tap NAME clicks the active
/// button (or flips the active toggle) whose object is NAME or whose path ends with NAME, type
/// NAME TEXT sets an active input field's text, wait SECONDS runs the loop.
/// </summary>
public static class Host
{
    /// <summary>
    /// One frame at 30 frames per second; wait and Settle step the loop by this amount.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    public static void Execute(string line)
    {
        // At most three words, so in "type name hello world" words[2] keeps its spaces as "hello
        // world".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "tap":
                Tap(words[1]);
                break;
            case "type":
                // "type NAME" with no text clears the field.
                Type(words[1], words.Length > 2 ? words[2] : string.Empty);
                break;
            case "wait":
                // Invariant culture, so "0.5" is read as half a second whatever the locale.
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            default:
                throw new ArgumentException("unknown line: " + line + " (tap NAME, type NAME TEXT, wait SECONDS)");
        }
    }

    public static void Tap(string name)
    {
        // Matches an enabled Button or any Toggle; a Button with its component disabled is passed
        // over.
        Component target = Find<Component>(name, c => c is Button button && button.enabled || c is Toggle);
        if (target is Toggle toggle)
            toggle.isOn = !toggle.isOn;
        else
            ((Button)target).onClick.Invoke();
        Settle();
    }

    public static void Type(string name, string text)
    {
        Find<InputField>(name).text = text;
        Settle();
    }

    public static void Wait(float seconds)
    {
        EngineLoop.Run(seconds, FrameTime);
    }

    /// <summary>The frames that follow a tap, so its results show.</summary>
    public static void Settle()
    {
        // Three frames, 0.1 seconds in all.
        EngineLoop.Run(3 * FrameTime, FrameTime);
    }

    /// <summary>The topmost (last drawn) active component whose object is name or whose path ends with name.</summary>
    public static T Find<T>(string name, Func<T, bool> kind = null) where T : Component
    {
        T found = ActiveObjects().SelectMany(g => g.GetComponents<T>())
            .LastOrDefault(c => (kind == null || kind(c)) && ("/" + Path(c.gameObject)).EndsWith("/" + name));
        return found ?? throw new ArgumentException("nothing active named " + name);
    }

    public static string Describe()
    {
        var text = new StringBuilder();
        text.AppendLine("[screen: " + UIScreenController.Instance.CurrentScreenType + "]");
        foreach (GameObject gameObject in ActiveObjects())
        {
            // Plain objects that the UI code switches on and off, such as lockImage or DeadZone.
            if (gameObject.GetComponents<Component>().Length == 1 && Path(gameObject).StartsWith("UI/"))
                text.AppendLine("  (" + gameObject.name + ")");
            foreach (Component component in gameObject.GetComponents<Component>())
            {
                string shown = Show(component);
                if (shown != null)
                    text.AppendLine("  " + shown);
            }
        }
        return text.ToString().TrimEnd();
    }

    private static string Show(Component component)
    {
        switch (component)
        {
            // Components that Show returns null for are left out of Describe. An Image is listed
            // only while its fill is below full, e.g. "fill 0.25".
            case Button button when button.enabled:
                return "[" + button.name + "]";
            case Toggle toggle:
                return "[" + toggle.name + ": " + (toggle.isOn ? "on" : "off") + "]";
            case Image image when image.fillAmount < 1f:
                return image.name + ": fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
            // Lists the texture's name and pixel size next to the size it is drawn at.
            case RawImage raw when raw.texture != null && Path(raw.gameObject).StartsWith("UI/"):
                return raw.name + ": " + raw.texture.name + " " + raw.texture.width + "x" + raw.texture.height + " at " + raw.rectTransform.sizeDelta.x.ToString("0", CultureInfo.InvariantCulture) + "x" + raw.rectTransform.sizeDelta.y.ToString("0", CultureInfo.InvariantCulture);
            case GridLayoutGroup grid:
                return grid.name + " at x " + grid.transform.localPosition.x.ToString("0", CultureInfo.InvariantCulture);
            case Slider slider:
                return slider.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
            case InputField field:
                return field.name + " = \"" + field.text + "\"";
            case TextMeshProUGUI label when label.text.Length > 0:
                return label.name + ": " + label.text.Replace("\n", " ");
            case Text label when label.text.Length > 0:
                return label.name + ": " + label.text.Replace("\n", " ");
            default:
                return null;
        }
    }

    private static IEnumerable<GameObject> ActiveObjects()
    {
        // Without includeInactive, only objects active in the hierarchy are returned, Root
        // included.
        return GameScene.Root.GetComponentsInChildren<Transform>().Select(t => t.gameObject);
    }

    public static string Path(GameObject gameObject)
    {
        string path = gameObject.name;
        // The walk stops below Root, so paths start at Root's children, e.g.
        // "UI/SkinScreen/skinContainer".
        for (Transform t = gameObject.transform.parent; t != null && t != GameScene.Root.transform; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }
}
