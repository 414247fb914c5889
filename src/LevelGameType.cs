using UnityEngine;

/// <summary>
/// 关卡游戏种类
/// </summary>
public enum LevelGameType
{
    /// <summary>
    /// Starts at 1, so a zero value names no game type.
    /// </summary>
    TwoPicsMemory = 1,
    OnePicSelection = 2,
    FindSomething = 3
}
