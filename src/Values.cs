using UnityEngine;

/// <summary>
/// The game's settings; the field initializers are the defaults.
/// </summary>
[CreateAssetMenu(fileName = "Values", menuName = "Game/Values")]
public class Values : ScriptableObject
{
    public int MapSize = 200;
    public int AICount = 10;

    /// <summary>
    /// One row per player level; levels past the table use the last row.
    /// </summary>
    public LevelHardnessData[] LevelHardnessDataList =
    {
        new LevelHardnessData { hunterCount = 1 },
        new LevelHardnessData { hunterCount = 2 },
        new LevelHardnessData { hunterCount = 3 },
        new LevelHardnessData { hunterCount = 4 }
    };

    public AiLevelData[] AiLevelDatas =
    {
        new AiLevelData { chancePercentage = 0 },
        new AiLevelData { chancePercentage = 50 },
        new AiLevelData { chancePercentage = 80 },
        new AiLevelData { chancePercentage = 95 }
    };

    /// <summary>
    /// Percent chance that an AI starts stronger.
    /// </summary>
    public int AiStartStrongerChance = 20;
    public int ShipExtraMissileCount = 2;

    public float PlayerHealth = 100f;
    public float DangerZoneDamagePerSecond = 20f;
    /// <summary>
    /// Seconds for the safe zone to shrink from the whole map to nothing.
    /// </summary>
    public float DangerZoneShrinkTime = 60f;
    public float StealthTime = 3f;
    public float StealthCooldown = 10f;
}
