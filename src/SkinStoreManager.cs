using UnityEngine;

/// <summary>
/// Holds the SkinStore asset and the skin choices kept in PlayerPrefs under the property names.
/// </summary>
public class SkinStoreManager : MonoBehaviour
{
    public static SkinStoreManager Instance { get; private set; }

    public SkinStore SkinStore;

    public int SelectedSkinIndex
    {
        get { return PlayerPrefs.GetInt(nameof(SelectedSkinIndex), 0); }
        set { PlayerPrefs.SetInt(nameof(SelectedSkinIndex), value); }
    }

    public static int ConsecutiveDailyPlay
    {
        get { return PlayerPrefs.GetInt(nameof(ConsecutiveDailyPlay), 0); }
        set { PlayerPrefs.SetInt(nameof(ConsecutiveDailyPlay), value); }
    }

    /// <summary>
    /// A DateTime.UtcNow.ToString() string, or "None" before the first run.
    /// </summary>
    public static string LastDailyPlayDate
    {
        get { return PlayerPrefs.GetString(nameof(LastDailyPlayDate), "None"); }
        set { PlayerPrefs.SetString(nameof(LastDailyPlayDate), value); }
    }

    /// <summary>
    /// Set once the skin screen has been visited; hides the "new" banners.
    /// </summary>
    public static bool SkinMenuCheck
    {
        get { return PlayerPrefs.GetInt(nameof(SkinMenuCheck), 0) == 1; }
        set { PlayerPrefs.SetInt(nameof(SkinMenuCheck), value ? 1 : 0); }
    }

    private void Awake()
    {
        Instance = this;
    }

    public SkinData GetSelectedSkin()
    {
        return SkinStore.skins[SelectedSkinIndex].GetSkinData();
    }

    public SkinData GetRandomSkin()
    {
        SkinSettings skin = SkinStore.skins[Random.Range(0, SkinStore.skins.Count)];

        if (skin.SkinType == SkinType.MultipleSkin)
            return skin.RandomMultipleSkinData();

        return skin.GetSkinData();
    }
}
