/*
 * Serializable difficulty data holding a count of hunters.
 */
using System;

[Serializable]
public class LevelHardnessData
{
    public int hunterCount;
}
