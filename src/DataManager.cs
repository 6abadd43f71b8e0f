/*
 * Lifetime counters, each stored in PlayerPrefs with its property name as the key. Every getter
 * reads 0 until the counter is first set.
 */
using UnityEngine;

/// <summary>
/// Lifetime counters kept in PlayerPrefs under the property names.
/// </summary>
public static class DataManager
{
    public static int TotalPlayCount
    {
        get { return PlayerPrefs.GetInt(nameof(TotalPlayCount), 0); }
        // Each set writes straight to PlayerPrefs with no cache, so an increment is a read
        // followed by a write.
        set { PlayerPrefs.SetInt(nameof(TotalPlayCount), value); }
    }

    public static int RewardedAdCount
    {
        get { return PlayerPrefs.GetInt(nameof(RewardedAdCount), 0); }
        set { PlayerPrefs.SetInt(nameof(RewardedAdCount), value); }
    }

    public static int UnlockedSkinCount
    {
        get { return PlayerPrefs.GetInt(nameof(UnlockedSkinCount), 0); }
        set { PlayerPrefs.SetInt(nameof(UnlockedSkinCount), value); }
    }

    public static int TotalReviveCount
    {
        get { return PlayerPrefs.GetInt(nameof(TotalReviveCount), 0); }
        set { PlayerPrefs.SetInt(nameof(TotalReviveCount), value); }
    }

    public static int TotalStartStrongerCount
    {
        get { return PlayerPrefs.GetInt(nameof(TotalStartStrongerCount), 0); }
        set { PlayerPrefs.SetInt(nameof(TotalStartStrongerCount), value); }
    }
}
