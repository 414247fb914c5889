/*
 * Static player-strategy checks backed by PlayerPrefs and CPlayerPrefs: launch counting, daily VIP
 * coins, interstitial gating by time and level tier, clue and free-hint counts, infinite-life end
 * time, and retention-mode rules. Counts and timestamps persist under the key constants at the
 * bottom; times are server Unix seconds from TimeUtil.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class UserStrategy
{
	/// <summary>
	/// Runs once before any member is first used, so each app run counts exactly one launch.
	/// </summary>
	static UserStrategy()
	{
		Launch();
	}

    // 第一次启动
    public static bool IsFirstLaunch()
    {
        return launchCount <= 1;
    }

    // 启动
    public static void Launch()
    {
        // GetInt gives 0 when unset, so the first run yields 1 and stores the first-launch time as
        // DateTime ticks.
        launchCount = PlayerPrefs.GetInt(PREF_KEY_LAUNCH_COUNT) + 1;
        if (launchCount == 1)
        {
            PlayerPrefs.SetString(PREF_KEY_FIRST_LAUNCH_TIME, DateTime.Now.Ticks.ToString());
        }
        PlayerPrefs.SetInt(PREF_KEY_LAUNCH_COUNT, launchCount);
        PlayerPrefs.Save();
    }

    // 获取第一次启动时间
    public static DateTime GetFirstLaunchTime()
    {
        // Falls back to the current time when no launch time was stored.
        string createTicksStr = PlayerPrefs.GetString(PREF_KEY_FIRST_LAUNCH_TIME);
        if (string.IsNullOrEmpty(createTicksStr))
        {
            return DateTime.Now;
        }
        else
        {
            return new DateTime(Convert.ToInt64(createTicksStr));
        }
    }

    #region 每日福利
    public static bool ShouldGiveDailyReward()
    {
        // Stored time is 0 until the first record; the reward also needs an ad-free user.
        int lastRewardTime = GetLastVIPRewardCoinsGotTime();
        return PlatformUtils.IsAdFreeUser()
            && Utils.TimeUtil.IsLater(Utils.TimeUtil.GetCurrentServerUnixTimeStamp(), lastRewardTime);
    }

    public static void RecordVIPRewardCoinssGotTime()
    {
        CPlayerPrefs.SetInt("LAST_GET_VIP_REWARD_COIN_TIME", Utils.TimeUtil.GetCurrentServerUnixTimeStamp());
        CPlayerPrefs.Save();
    }

    public static int GetLastVIPRewardCoinsGotTime()
    {
        return CPlayerPrefs.GetInt("LAST_GET_VIP_REWARD_COIN_TIME", 0);
    }
    #endregion

    public static bool ShowHintVideoAfterWin()
    {
        // Only a config value of 1 enables it.
        return ConfigController.GetDelayHintAdConfig() == 1;
    }

    /// <summary>
    /// 当前关是否会显示小游戏奖励按钮。
    /// </summary>
    public static bool IsShowRewardButton(int level)
    {
        // Same last-digit rule as GiftManager without the retention check; 27 ends in 7 and shows,
        // negative levels never do.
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

    public static bool ShouldShowInterstialAd(int level)
    {
        // Checks run in order: no-ads period, recent video, interval in test mode 2, then the
        // level tier.
        if (CPlayerPrefs.IsInNoAdsTime())
        {
            return false;
        }

        // Within 60 seconds (NO_INTERSTITIAL_SECONDS_AFTER_VIDEO) of the last recorded rewarded video no
        // interstitial shows.
        if (Utils.TimeUtil.GetCurrentServerUnixTimeStamp() - CPlayerPrefs.GetInt(LAST_WATCH_VIDEO_AD_TIME, 0) < NO_INTERSTITIAL_SECONDS_AFTER_VIDEO)
        {
            return false;
        }

        if (ConfigController.GetInterstialTestMode() == 2 && !CPlayerPrefs.IsOverInterstialInterval())
        {
            return false;
        }

        return ShouldShowInterstialAdByLevel(level, GetInterstialTimesMultiple());
    }


    private static List<AdMultipleInfo> GetInterstialTimesMultiple()
    {
        // Reads the "multiple" array of {level, times}, skipping null nodes; with no trigger
        // config the built-in tiers apply.
        JSONNode json = ConfigController.GetTrigger("interstial");
        if (json != null)
        {
            List<AdMultipleInfo> list = new List<AdMultipleInfo>();
            JSONArray tierNodes = json["multiple"].AsArray;

            for (int i = 0; i < tierNodes.Count; i++)
            {
                JSONNode node = tierNodes[i];
                if (node != null)
                {
                    AdMultipleInfo info = new AdMultipleInfo();
                    info.level = node["level"].AsInt;
                    info.times = node["times"].AsInt;
                    list.Add(info);
                }
            }
            return list;
        }
        else
        {
            List<AdMultipleInfo> list = new List<AdMultipleInfo>();
            // Built-in tiers: up to level 10 need 50 times the multiplier, up to 20 need 2, up to
            // 30 and up to 1000 need 1.
            list.Add(new AdMultipleInfo() { level = 10, times = 50 });
            list.Add(new AdMultipleInfo() { level = 20, times = 2 });
            list.Add(new AdMultipleInfo() { level = 30, times = 1 });
            list.Add(new AdMultipleInfo() { level = 1000, times = 1 });
            return list;
        }
    }

    private static bool ShouldShowInterstialAdByLevel(int level, List<AdMultipleInfo> tiers)
    {
        if (tiers == null || tiers.Count == 0)
        {
            return false;
        }

        // Sorts the list in place by ascending level so the first tier at or above the level wins:
        // level 15 falls in tier 20 and needs retryCountForAd ≥ 2 × GetInterstialLevelTimes();
        // levels above every tier return false.
        tiers.Sort(delegate(AdMultipleInfo x, AdMultipleInfo y)
        {
            return x.level.CompareTo(y.level);
        });

        foreach (AdMultipleInfo item in tiers)
        {
            if (level <= item.level)
            {
                int times = item.times * ConfigController.GetInterstialLevelTimes();
                return retryCountForAd >= times;
            }
        }

        return false;
    }

    public static void RecordVideoAdLastTime()
    {
        // This is the timestamp ShouldShowInterstialAd measures the 60-second gap from.
        CPlayerPrefs.SetInt(LAST_WATCH_VIDEO_AD_TIME, Utils.TimeUtil.GetCurrentServerUnixTimeStamp());
        CPlayerPrefs.Save();
    }

    public static void OnClueFound()
    {
        // Decrements but never below 0, writing the new count to both PlayerPrefs and
        // PlatformUtils.
        int count = GetLeftClueCount();
        if (count > 0)
        {
            count--;
            RecordLeftClueCount(count);
            PlatformUtils.RecordLeftClueCount(count);
        }
    }

    public static void RecordLeftClueCount(int count)
    {
        PlayerPrefs.SetInt(PREF_KEY_LEFT_CLUE_COUNT, count);
        PlayerPrefs.Save();
    }

    public static int GetLeftClueCount()
    {
        // Until a count is stored, the default is the current chapter's total clue count.
        return PlayerPrefs.GetInt(PREF_KEY_LEFT_CLUE_COUNT, GetCurChapterClueCount());
    }

    public static int GetCurChapterClueCount()
    {
        ChapterInfo info = LevelManager.Instance.GetCurrentChapter();
        if (info != null)
        {
            int count = 0;
            // Sums the clues of every level in the chapter; 0 when there is no current chapter.
            for (int i = 0; i < info.LevelList.Length; i++)
            {
                LevelInfo levelInfo = info.LevelList[i];
                for (int j = 0; j < levelInfo.Clues.Length; j++)
                {
                    count++;
                }
            }
            return count;
        }
        return 0;
    }

    #region 记录当前关卡
    public static void RecordCurPlayLevel()
    {
        int level = LevelManager.Instance.GetDisplayLevel();
        PlatformUtils.RecordCurPlayLevel(level);
    }
    #endregion

    #region 提示
    // 增加免费提示次数
    public static void AddFreeHint(int count)
    {
        // Unset counts start at 1, so a first AddFreeHint(2) stores 3.
        int curHint = GetFreeHint();
        curHint += count;

        PlayerPrefs.SetInt(PREF_KEY_FREE_HINT_COUNT, curHint);
        PlayerPrefs.Save();
    }

    // 消耗免费提示
    public static void CosumeFreeHint()
    {
        // At 0 nothing is written, so the count never goes negative.
        int curHint = GetFreeHint();
        if (curHint > 0)
        {
            curHint--;

            PlayerPrefs.SetInt(PREF_KEY_FREE_HINT_COUNT, curHint);
            PlayerPrefs.Save();
        }
    }

    public static int GetFreeHint()
    {
        return PlayerPrefs.GetInt(PREF_KEY_FREE_HINT_COUNT, 1);
    }
    #endregion

    #region 打开通知栏消息
    public static void ShowNotificationGuide()
    {
        int level = LevelManager.Instance.GetDisplayLevel();
    }
    #endregion Notification

    #region 无限生命

    // 增加无限生命时间
    public static void AddInfiniteLifeEndTime()
    {
        // Extends from now if expired, else from the old end: end 1000 at now 1200 gives 1800, end
        // 1500 gives 2100.
        int endTime = GetInfiniteLifeEndTime();
        int now = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
        if (now > endTime)
        {
            endTime = now;
        }

        PlayerPrefs.SetInt(PREF_KEY_INFINITE_LIFE_END_TIME, endTime + INFINITE_LIFE_TIME);
        PlayerPrefs.Save();

        // Listeners get the current heart count after the change.
        GameEvents.EnergyChangeEvent.Invoke(WalletManager.Instance.Hearts);
    }

    // 获取无限生命结束时间
    public static int GetInfiniteLifeEndTime()
    {
        return PlayerPrefs.GetInt(PREF_KEY_INFINITE_LIFE_END_TIME, 0);
    }

    // 是否正在无限生命中
    public static bool IsInfiniteLifeTime()
    {
        int endSecs = GetInfiniteLifeEndTime();
        int now = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
        // Active while the end lies in the future; grants in a row add up beyond INFINITE_LIFE_TIME.
        return endSecs > now;
    }
    #endregion

    #region 浮动广告
    public static bool IsShowFloatAd()
    {
        int chapter = LevelManager.Instance.CurrentChapter;
        int level = LevelManager.Instance.CurrentLevel;

        // Only levels 3 and 8, from chapter 4 in retention mode or chapter 3 otherwise.
        return (IsRetentionTestMode()? chapter >= 4 : chapter >= 3) && (level == 3 || level == 8);
    }
    #endregion

    #region 最终关内置广告
    public static bool IsShowInHouseAdInFinal()
    {
        int chapter = LevelManager.Instance.CurrentChapter;
        int level = LevelManager.Instance.CurrentLevel;
        // True only for the last chapter's last level, where CurrentLevel equals that chapter's
        // level count.
        if (chapter == LevelManager.Instance.ChapterCount &&
            level == LevelManager.Instance.GetChapter(chapter).LevelList.Length)
        {
            return true;
        }

        return false;
    }
    #endregion

    #region Retention Flow
    public static bool IsDoubleBtnNotDelayShow(int level)
    {
        // True for levels 11 to 20 in retention mode.
        return IsRetentionTestMode() && level <= 20 && level > 10;
    }

    public static int GetPunishTime()
    {
        // Display levels 1 to 5 get 10 in retention mode; others use the config value.
        if(IsRetentionTestMode() && LevelManager.Instance.GetDisplayLevel() <= 5)
        {
            return 10;
        }

        return ConfigController.GetPunishTime();
    }

    public static bool IsRetentionTestMode()
    {
        // Returns true unconditionally, so every retention branch here and in GiftManager is
        // taken.
        return true;
    }

    #region new rate us
    public static bool ShouldShowRateusDialog()
    {
        // Once rated never again; otherwise only at display level 7, since one is subtracted
        // before comparing with 6.
        bool isRated = CPlayerPrefs.GetBool("is_rate_us", false);
        if (isRated)
        {
            return false;
        }

        int level = LevelManager.Instance.GetDisplayLevel()-1;
        return level == 6;
    }
    #endregion

    #region hidden level feature
    public static bool ShouldShowHiddenLevel(bool isChapterEnd, bool isFirstPass, int chapter)
    {
        return false;
    }
    #endregion
    #endregion


    #region 付费控制
    public static bool ShouldHintCostCoin()
    {
        // Stored flag, false by default, set through SetHintCostCoinEnable.
        return CPlayerPrefs.GetBool("hcnab", false);
    }

    public static void SetHintCostCoinEnable(bool isEnable)
    {
        CPlayerPrefs.SetBool("hcnab", isEnable);
        CPlayerPrefs.Save();
    }
    #endregion

    private const int NO_INTERSTITIAL_SECONDS_AFTER_VIDEO = 60;
    /// <summary>
    /// Set by Launch to this run's launch number.
    /// </summary>
    private static int launchCount = 0;

    // 启动次数
    private const string PREF_KEY_LAUNCH_COUNT = "us_launch_count";
    // 第一次启动时间
    private const string PREF_KEY_FIRST_LAUNCH_TIME = "us_first_launch_time";
    // 加载页截图key
    private const string PREF_KEY_FIRST_LOAD_SCREENSHOT_IMAGE = "first_load_screenshot_image";




    // 访问社区次数
    private const string PREF_KEY_VISIT_COMMUNITY_COUNT = "us_visit_community_count";
    // 访问社区时间
    private const string PREF_KEY_VISIT_COMMUNITY_TIME = "us_visit_community_time";

    // 第一次展示广告时间
    private const string PREF_KEY_SHOW_HINT_GUIDE_TIME = "us_show_hint_guide_time";

    // 是否点击了打分
    public const string PREF_KEY_RATE_BTN_CLICKED = "rate_btn_clicked"; 

    // 最后观看视频时间
    public const string LAST_WATCH_VIDEO_AD_TIME = "last_watch_video_ad_time";

    #region 广告相关
    // 视频广告重发次数
    public static int retryCountForAd = 0;

    // 插屏广告重发次数
    public static int retryCountForOnlineInterstialAd = 0;
    #endregion

    #region 提示
    // 免费提示次数(强引导)
    public const string PREF_KEY_FREE_HINT_COUNT = "free_hint_count";
    #endregion

    #region Clue
    // 剩余线索
    public const string PREF_KEY_LEFT_CLUE_COUNT = "left_clue_count";
    #endregion

    #region infinite life
    // 无限生命失效时间
    public const int INFINITE_LIFE_TIME = 600;
    /// <summary>
    /// Holds the end as server Unix seconds; each grant adds INFINITE_LIFE_TIME to it.
    /// </summary>
    public const string PREF_KEY_INFINITE_LIFE_END_TIME = "infinite_life_end_time";
    #endregion

}
