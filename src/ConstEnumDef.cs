/*
 * Declares game-mode and gift-type enums; GiftType.DoubleVideo shares Coin's value, 0.
 */
using UnityEngine;
using UnityEngine.UI;

// 游戏模式
public enum GameMode
{
    None = 0,
    Common = 1,
    Battle = 2,
};

// 奖励礼物类型
public enum GiftType
{
    Coin, SpinReward, DoubleVideo = Coin
}
