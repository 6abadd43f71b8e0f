/*
 * Keeps the player's last, best and total results in PlayerPrefs, each with its property name as
 * the key. The setters only store values, so comparing a new result with a best is left to the
 * callers.
 */
using UnityEngine;

/// <summary>
/// Player stats kept in PlayerPrefs under the property names.
/// </summary>
public static class ScoreManager
{
    public static float TotalPlayTime
    {
        // Float stats read 0 before the first write.
        get { return PlayerPrefs.GetFloat(nameof(TotalPlayTime), 0f); }
        set { PlayerPrefs.SetFloat(nameof(TotalPlayTime), value); }
    }

    public static int LastRank
    {
        // Reads 0 until a first game stores a rank.
        get { return PlayerPrefs.GetInt(nameof(LastRank), 0); }
        set { PlayerPrefs.SetInt(nameof(LastRank), value); }
    }

    /// <summary>
    /// Lower is better; before the first game it is int.MaxValue, so any rank beats it.
    /// </summary>
    public static int BestRank
    {
        get { return PlayerPrefs.GetInt(nameof(BestRank), int.MaxValue); }
        set { PlayerPrefs.SetInt(nameof(BestRank), value); }
    }

    public static int LastKill
    {
        get { return PlayerPrefs.GetInt(nameof(LastKill), 0); }
        set { PlayerPrefs.SetInt(nameof(LastKill), value); }
    }

    public static int BestKill
    {
        // BestKill, BestScore and BestSurviveTime read 0 before the first game, so any first
        // result that is not negative ties or beats them.
        get { return PlayerPrefs.GetInt(nameof(BestKill), 0); }
        set { PlayerPrefs.SetInt(nameof(BestKill), value); }
    }

    public static int TotalKillCount
    {
        get { return PlayerPrefs.GetInt(nameof(TotalKillCount), 0); }
        // A running total kept apart from BestKill, which holds a single game's count.
        set { PlayerPrefs.SetInt(nameof(TotalKillCount), value); }
    }

    public static int LastScore
    {
        get { return PlayerPrefs.GetInt(nameof(LastScore), 0); }
        set { PlayerPrefs.SetInt(nameof(LastScore), value); }
    }

    public static int BestScore
    {
        get { return PlayerPrefs.GetInt(nameof(BestScore), 0); }
        set { PlayerPrefs.SetInt(nameof(BestScore), value); }
    }

    public static float LastSurviveTime
    {
        // Survive times are stored as float seconds.
        get { return PlayerPrefs.GetFloat(nameof(LastSurviveTime), 0f); }
        set { PlayerPrefs.SetFloat(nameof(LastSurviveTime), value); }
    }

    public static float BestSurviveTime
    {
        get { return PlayerPrefs.GetFloat(nameof(BestSurviveTime), 0f); }
        set { PlayerPrefs.SetFloat(nameof(BestSurviveTime), value); }
    }

    public static int LastLevel
    {
        // Reads 0 until the first game stores a level.
        get { return PlayerPrefs.GetInt(nameof(LastLevel), 0); }
        set { PlayerPrefs.SetInt(nameof(LastLevel), value); }
    }
}
