/*
 * Lazily created single instance deciding win-page gifts.
 */
using UnityEngine;

public class GiftManager{
    private static GiftManager instance;
    public static GiftManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GiftManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 当前关是否会显示奖励按钮。
    /// </summary>
    public bool IsShowRewardButton(int level)
    {
        // Levels ending in 2, 4, 7 or 9 show the button, except levels up to 10 in retention mode;
        // 12 and 19 show it, 15 does not.
        if (UserStrategy.IsRetentionTestMode() && level <= 10)
        {
            return false;
        }

        int lastDigit = level % 10;
        switch (lastDigit)
        {
            case 2:
            case 4:
            case 7:
            case 9:
                return true;
            default:
                break;
        }
        return false;
    }

    public GiftType GetWinpageGiftType(int displayLevel)
    {
        if (displayLevel >= 12)
        {
            // Range(0, 100) gives 0–99, so from level 12 on values 0–29 give a 30% spin reward and
            // the rest coins.
            int random = Random.Range(0, 100);
            if (random < 30)
            {
                return GiftType.SpinReward;
            }
            else {
                return GiftType.Coin;
            }
            
        }
        return GiftType.Coin;
    }
}
