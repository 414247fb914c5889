using UnityEngine;

// 礼物类型
public enum SpinRewardItemType
{
    /// <summary>
    /// Coin is 0, so a default SpinRewardItemValue is a Coin with zero value and zero chance.
    /// </summary>
    Coin,
    Heart,
    Random,
    Empty
}

// 转盘配置信息
public struct SpinRewardItemValue
{
    public SpinRewardItemType itemType; //奖励内容类型
    public int itemValue; //值
    public float chance;    // 占比机率
}
