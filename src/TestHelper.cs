/*
 * Static switches for score mode, mini-game mode and when to offer an in-app purchase guide, plus
 * the two offers the guide can show.
 */
using UnityEngine;
using System;

public class TestHelper
{
    public const int MINI_GAME_OFF_CHAPTER = 10;

    /// <summary>
    /// 积分模式
    /// </summary>
    public static bool ShouldScoreMode()
    {
        return ConfigController.GetScoreModeConfig() == 1;
    }

    /// <summary>
    /// 是否显示小游戏模式
    /// </summary>
    public static bool ShouldMiniGameMode(int currentChapter = -1)
    {
        // The very first level never gets the mini-game.
        if(LevelManager.Instance.CurrentChapter == 1 && LevelManager.Instance.CurrentLevel == 1)
        {
            return false;
        }
        
        // -1 means the current chapter. Chapter 9 gives true, while chapter 10 and higher give
        // false.
        var chapter = currentChapter != -1 ? currentChapter : LevelManager.Instance.CurrentChapter;
        if(chapter == MINI_GAME_OFF_CHAPTER && chapter > 1)
        {
            return false;
        }
        if(chapter > MINI_GAME_OFF_CHAPTER)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks run in order and the first match decides. Guide show time gives false, and display
    /// level 20 not from home gives true. Below 50 gives false, as does 50 to 99 from home or under
    /// 5 hours since the last guide ended. 300 or more coins with fewer than 2 level videos gives
    /// false, as does 50 to 99 after 2 shows. Anything else gives true.
    /// </summary>
    public static bool ShouldShowIAPGuide(bool isFromHome = false)
    {
        var displayLevel = LevelManager.Instance.GetDisplayLevel();
        if (IapStrategy.IsInIAPGuideShowTime())
        {
            return false;
        }
        if (displayLevel == 20 && !isFromHome)
        {
            return true;
        }
        if (displayLevel < 50)
        {
            return false;
        }
        if (displayLevel < 100 && isFromHome)
        {
            return false;
        }

        // With the DateTime.MinValue fallback, the gap is huge and this check passes.
        var iapGuideOfflineTime = CPlayerPrefs.GetDateTime("last_iap_guide_end_time", DateTime.MinValue);
        if ((MonoSingleton<SyncTime>.Instance.ServerTime - iapGuideOfflineTime).TotalHours < 5)
        {
            return false;
        }

        var levelVideoCnt = UserBehaviour.Instance.GetLevelVideoCnt(GameMode.Common);
        if (WalletManager.Instance.Coins >= 300 && levelVideoCnt < 2)
        {
            return false;
        }

        if (displayLevel >= 50 && displayLevel < 100 && IapStrategy.GetIAPGuideShowTimes() >=2)
        {
            return false;
        }

        return true;
    }

    public static PayableUnit GetIAPGuidePayableUnit()
    {
        // The guide always uses the beginner offer.
        return GetIAPBeginnerGuideSkuInfo();
    }

    public static PayableUnit GetIAPGuideSkuInfo()
    {
        return PayableUnit.Create("mega_offer2", 1.99f, 4.99f, 2000, 8, 2, 40);
    }

    public static PayableUnit GetIAPBeginnerGuideSkuInfo()
    {
        return PayableUnit.Create("mega_offer", 2.99f, 5.99f, 4000, 20, 3, 50);
    }
}
