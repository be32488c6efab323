using System;

/// <summary>
/// One level's defence time in seconds, spawn delay range and chance of the stronger enemies.
/// </summary>
[Serializable]
public class LevelDifficulty
{
    public float DefenceTime;
    public RangedFloat Delay;
    public int DifficultyPercent;
}
