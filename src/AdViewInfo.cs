using UnityEngine;
using UnityEngine.UI;

public struct AdMultipleInfo
{
    public int level;  //the level of the view you see
    public int times;   //the multiple times
}

/// <summary>
/// Values are not contiguous; pick an unused number for a new placement and keep existing ones
/// fixed.
/// </summary>
public static class AdViewIDConstants
{
    public const int Win = 2;
    public const int Hint = 3;
    public const int FreeCoin = 4;
    public const int Double = 7;
    public const int Relive = 9;
    public const int MoreTime = 10;
    public const int OnlineHint = 11;

    public const int ScratchCard = 31;
}
