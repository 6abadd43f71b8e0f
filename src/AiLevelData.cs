using System;

[Serializable]
public class AiLevelData
{
    /// <summary>
    /// The lowest 1..100 roll that picks this level (see GameManager.GetAiLevel).
    /// </summary>
    public float chancePercentage;
}
