/*
 * Stores purchase state and an IAP guide countdown in CPlayerPrefs, using server time from
 * SyncTime. RecordIAPGuideEndTime sets an end timestamp, and IsInIAPGuideShowTime and
 * GetIAPGuideTimeLeft compare it with the current server timestamp. ResetIAPGuideEndTime sets it
 * to zero. A separate counter records guide showings within a level range.
 */
using UnityEngine;

public class IapStrategy
{
    #region 内购

    public const string KEY_IS_PURCHASED            = "is_purchased";
    public const string KEY_IS_PROP_COSUMED         = "is_prop_cosm";
    public const string KEY_IAP_GUIDE_ENABLE_SHOW   = "iap_guide_enable_show";
    public const string KEY_IS_IAP_GUIDE_TRIGGER    = "is_iap_guide_trigger";
    public const string KEY_VIDEO_AD_WATCH_COUNT    = "video_ad_watch_cnt";
    public const string KEY_IAP_GUIDE_END_TIME      = "iap_guide_end_time";
    public const string KEY_LAST_IAP_GUIDE_END_TIME = "last_iap_guide_end_time";
    public const string KEY_IAP_GUIDE_SOURCE        = "iap_guide_source";
    /// <summary>
    /// Default guide duration in seconds: 172800 is 48 hours, matching the 48-hour fallback used
    /// for the stored DateTime.
    /// </summary>
    public const int    IAP_GUIDE_VALID_TIME        = 172800;
    public const string ZERO_TIME                   = "00:00:00";

    private const string KEY_IAP_GUIDE_SHOW_TIMES = "iapgscnt";

    // 内购内购开启入口
    public const int TARGET_LEVEL           = 50;
    public const int TARGET_AD_COUNT        = 10;
    public const int TARGET_ERROR_TIMES     = 20;
    public const int TARGET_COIN            = 200;

    public static bool IsPurchased { get; private set; }

    public static bool GetIsPurchased()
    {
        // The IsPurchased property stays false until this method or SetPurchased has run, so this
        // method re-reads the stored flag and updates the property.
        IsPurchased = CPlayerPrefs.GetBool(KEY_IS_PURCHASED, false);
        return IsPurchased;
    }

    public static void SetPurchased()
    {
        // Returns early when the flag is already stored, so no second write or Save happens.
        if (GetIsPurchased())
        {
            return;
        }
        CPlayerPrefs.SetBool(KEY_IS_PURCHASED, true);
        CPlayerPrefs.Save();
        IsPurchased = true;
    }

    public static void RecordIAPGuideEndTime(int limitTime = 0)
    {
        // limitTime is in hours: 24 gives now plus 86400 seconds, while 0 or a negative value
        // falls back to IAP_GUIDE_VALID_TIME. The same end point is also stored as a DateTime.
        CPlayerPrefs.SetInt(KEY_IAP_GUIDE_END_TIME, MonoSingleton<SyncTime>.Instance.GetServerTimestamp() +
                                                    (limitTime > 0 ? limitTime * 60 * 60 : IAP_GUIDE_VALID_TIME));
        CPlayerPrefs.SetDateTime(KEY_LAST_IAP_GUIDE_END_TIME, MonoSingleton<SyncTime>.Instance.ServerTime.AddHours(limitTime > 0 ? limitTime : 48));
        CPlayerPrefs.Save();
    }

    public static void ResetIAPGuideEndTime()
    {
        // An end time of 0 lies before any server timestamp, so the guide reads as inactive and
        // its time left as ZERO_TIME.
        CPlayerPrefs.SetInt(KEY_IAP_GUIDE_END_TIME, 0);
        CPlayerPrefs.SetDateTime(KEY_LAST_IAP_GUIDE_END_TIME, MonoSingleton<SyncTime>.Instance.ServerTime);
        CPlayerPrefs.Save();
    }

    public static int GetIAPGuideEndTime()
    {
        return CPlayerPrefs.GetInt(KEY_IAP_GUIDE_END_TIME, 0);
    }

    public static string GetIAPGuideTimeLeft()
    {
        int totalSeconds  = GetIAPGuideEndTime();
        var currTotalTime = MonoSingleton<SyncTime>.Instance.GetServerTimestamp();
        // Once the end has passed, this returns the zero string; equal times also format to
        // 00:00:00.
        if (currTotalTime > totalSeconds)
        {
            return ZERO_TIME;
        }

        var timeLeft = totalSeconds - currTotalTime;
        // Example: 3725 seconds left gives 1 hour, then (3725 - 3600) / 60 floored to 2 minutes,
        // then 5 seconds, formatted as 01:02:05. Hours above 99 print with more digits.
        var hours    = Mathf.FloorToInt(timeLeft / 3600.0f);
        var minutes  = Mathf.FloorToInt((timeLeft - hours * 60 * 60) / 60.0f);
        var seconds  = Mathf.FloorToInt(timeLeft - hours * 60 * 60 - minutes * 60);
        return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    public static bool IsInIAPGuideShowTime()
    {
        int totalSeconds = GetIAPGuideEndTime();
        var currTotalTime = MonoSingleton<SyncTime>.Instance.GetServerTimestamp();
        return totalSeconds > currTotalTime;
    }

    // Record IAP Guide show times.
    public static void RecordIAPGuideShowTimes()
    {
        int levelNum = LevelManager.Instance.GetDisplayLevel();
        // level50 <= current level < 100
        if (levelNum < 100 && levelNum >= IapStrategy.TARGET_LEVEL)
        {
            var times = CPlayerPrefs.GetInt(KEY_IAP_GUIDE_SHOW_TIMES, 0);
            times += 1;
            CPlayerPrefs.SetInt(KEY_IAP_GUIDE_SHOW_TIMES, times);
            CPlayerPrefs.Save();
        }
    }
    
    // Get IAP Guide Show Times.
    public static int GetIAPGuideShowTimes()
    {
        return CPlayerPrefs.GetInt(KEY_IAP_GUIDE_SHOW_TIMES, 0);
    }
    #endregion
}
