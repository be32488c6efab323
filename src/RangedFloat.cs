using System;

/// <summary>
/// A range set in the Inspector, read as Min and Max.
/// </summary>
[Serializable]
public struct RangedFloat
{
    public float Min;
    public float Max;
}
