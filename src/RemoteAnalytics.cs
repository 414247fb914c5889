/*
 * Sends one-time milestone events to Facebook and Firebase when a player reaches remotely
 * configured thresholds for finished levels, watched videos, login days or a rating. Each method
 * reads a threshold by remote key and builds a record key of prefix_threshold. It fires only while
 * that key's flag in CPlayerPrefs is unset, then sets it; Facebook events also need a remote
 * on-switch, while Firebase events don't. Because the threshold is part of the key, a changed
 * remote threshold is a new milestone that can fire once more. Video and login-day counters are
 * kept in CPlayerPrefs and stop advancing once they pass their caps.
 */
using UnityEngine;
using Utils;

public static class RemoteAnalytics
{
    /// <summary>
    /// The Facebook and Firebase checks are separate, each with its own threshold. With threshold
    /// 50, finishing level 52 fires once and level 49 fires nothing; any level at or past the
    /// threshold counts, not only the exact one.
    /// </summary>
    public static void OnLevelFinish(int level)
    {
        int fbLowLevelValue = GetFBLevelFinishValue();
        string key_fb = GetRecordLog("fb_lf", fbLowLevelValue.ToString());
        if (!IsRecordLog(key_fb) && IsLevelFinishLogEnable())
        {
            if (level >= fbLowLevelValue)
            {
                PlatformUtils.LogFBEvent("fb_mobile_level_achieved");
                SetRecordLog(key_fb);
                PlatformUtils.PrintLog("OnLevelFinish level:" + level);
            }
        }

        int adwordsLowLevelValue = GetAdWordsLevelFinishValue();
        string key_adw = GetRecordLog("adw_lf", adwordsLowLevelValue.ToString());
        if (!IsRecordLog(key_adw) && level >= adwordsLowLevelValue)
        {
            // The event name carries the threshold, e.g. level_finish_50.
            FirebaseAnalyticsUtil.SendEvent("level_finish_" + adwordsLowLevelValue, GetFirebaseInfo());
            SetRecordLog(key_adw);
        }
		PlatformUtils.PrintLog("OnLevelFinish level:" + level + " IsLevelFinishLogEnable:" + IsLevelFinishLogEnable() + " fbLowLevelValue:" + fbLowLevelValue + " adwordsLowLevelValue:" + adwordsLowLevelValue);
    }

    /// <summary>
    /// Counts finished videos in lf_video_cnt; once the stored count exceeds 5000 the method
    /// returns without counting or logging.
    /// </summary>
    public static void LogLFVideoAdShow()
    {
        int count = CPlayerPrefs.GetInt("lf_video_cnt", 0);
        if (count > 5000)
        {
            return;
        }
        // The count is incremented before the comparisons, so with a threshold of 1 the first
        // video already fires both events; the new count is saved only after them.
        count++;
        int fbVideoAdValue = GetFBVideoAdValue();
        string key_fb = GetRecordLog("fb_vas", fbVideoAdValue.ToString());
        if (!IsRecordLog(key_fb) && IsVideoAdLogEnable())
        {
            if (count >= fbVideoAdValue)
            {
                PlatformUtils.LogFBEvent("fb_mobile_content_view");
                SetRecordLog(key_fb);
            }
        }

        int adwordsVideoAdValue = GetAdWordsVideoAdValue();
        string key_adw = GetRecordLog("adw_vas", adwordsVideoAdValue.ToString());
        if (!IsRecordLog(key_adw) && count >= adwordsVideoAdValue)
        {
            FirebaseAnalyticsUtil.SendEvent("finish_video_" + adwordsVideoAdValue, GetFirebaseInfo());
            SetRecordLog(key_adw);
        }

        CPlayerPrefs.SetInt("lf_video_cnt", count);
        CPlayerPrefs.Save();

		PlatformUtils.PrintLog("LogLFVideoAdShow count:" + count + " IsVideoAdLogEnable:" + IsVideoAdLogEnable() + " fbVideoAdValue:" + fbVideoAdValue + " adwordsVideoAdValue:" + adwordsVideoAdValue);
    }

    /// <summary>
    /// Counts reward videos in free_coins_video_cnt_new and checks the first pair of thresholds. It
    /// then passes the same incremented count to LogVideoAdShow3 for the second pair, so with
    /// thresholds 25 and 40 the 25th call fires the rv1 events and the 40th the rv2 events.
    /// </summary>
    public static void LogVideoAdShow2()
    {
        int count = CPlayerPrefs.GetInt("free_coins_video_cnt_new", 0);
        if (count > 5000)
        {
            return;
        }
        count++;
        int fbVideoAdValue = GetFBVideoAdValue2();
        string key_fb = GetRecordLog("fb_rv1", fbVideoAdValue.ToString());
        if (!IsRecordLog(key_fb) && IsVideoAdLogEnable2())
        {
            if (count >= fbVideoAdValue)
            {
                PlatformUtils.LogFBEvent("fb_mobile_add_to_wishlist");
                SetRecordLog(key_fb);
            }
        }

        int adwordsVideoAdValue = GetAdWordsVideoAdValue2();
        string key_adw = GetRecordLog("adw_rv1", adwordsVideoAdValue.ToString());
        if (!IsRecordLog(key_adw) && count >= adwordsVideoAdValue)
        {
            FirebaseAnalyticsUtil.SendEvent("reward_video_" + adwordsVideoAdValue, GetFirebaseInfo());
            SetRecordLog(key_adw);
        }

        LogVideoAdShow3(count);

        CPlayerPrefs.SetInt("free_coins_video_cnt_new", count);
        CPlayerPrefs.Save();
		PlatformUtils.PrintLog("LogVideoAdShow2 count:" + count + " IsVideoAdLogEnable2:" + IsVideoAdLogEnable2() + " fbVideoAdValue:" + fbVideoAdValue + " adwordsVideoAdValue:" + adwordsVideoAdValue);
    }

    /// <summary>
    /// Keeps no counter of its own: whatever count it is given is compared against the rv2
    /// thresholds. Its Firebase event name differs from the rv1 one only by the threshold number.
    /// </summary>
    public static void LogVideoAdShow3(int count)
    {
        int fbVideoAdValue = GetFBVideoAdValue3();
        string key_fb = GetRecordLog("fb_rv2", fbVideoAdValue.ToString());
        if (!IsRecordLog(key_fb) && IsVideoAdLogEnable3())
        {
            if (count >= fbVideoAdValue)
            {
                PlatformUtils.LogFBEvent("fb_mobile_add_payment_info");
                SetRecordLog(key_fb);
            }
        }

        int adwordsVideoAdValue = GetAdWordsVideoAdValue3();
        string key_adw = GetRecordLog("adw_rv2", adwordsVideoAdValue.ToString());
        if (!IsRecordLog(key_adw) && count >= adwordsVideoAdValue)
        {
            FirebaseAnalyticsUtil.SendEvent("reward_video_" + adwordsVideoAdValue, GetFirebaseInfo());
            SetRecordLog(key_adw);
        }
		PlatformUtils.PrintLog("LogVideoAdShow3 count:" + count + " IsVideoAdLogEnable3:" + IsVideoAdLogEnable3() + " fbVideoAdValue:" + fbVideoAdValue + " adwordsVideoAdValue:" + adwordsVideoAdValue);
    }

    /// <summary>
    /// Counts distinct login days. It fires once the day count reaches the threshold and
    /// LogVideoAdShow2's counter shows at least two reward videos.
    /// </summary>
    public static void LogLogin()
    {
        int count = CPlayerPrefs.GetInt("login_daynum", 0);
        int videloCount = CPlayerPrefs.GetInt("free_coins_video_cnt_new", 0);
        var lastDate = CPlayerPrefs.GetDateTime("last_record_login_datetime", System.DateTime.MinValue);
        var now = SyncTime.Instance.ServerTime;

        // A day is added only when CalculateDays reports at least 1 between now and the last
        // recorded time, which is then moved to now.
        if (Utils.TimeUtil.CalculateDays(now, lastDate) >= 1)
        {
            count++;
            CPlayerPrefs.SetDateTime("last_record_login_datetime", now);
        }

        // From 100 days on, the method returns before any event and before the count is saved.
        if (count >= 100)
        {
            return;
        }

        int loginFBLogValue = GetLoginFBValue();
        string key_fb = GetRecordLog("fb_lgn", loginFBLogValue.ToString());
        if (!IsRecordLog(key_fb) && IsLoginFBLogEnable())
        {
            // Both conditions are needed: on day 3 with one video nothing fires, and the event
            // waits for a later call after the second video.
            if (count >= loginFBLogValue && videloCount >= 2)
            {
                PlatformUtils.LogFBEvent("fb_mobile_add_to_cart");
                SetRecordLog(key_fb);
            }
        }

        int adwordsLogValue = GetLoginAdWordsValue();
        string key_adw = GetRecordLog("adw_lgn", adwordsLogValue.ToString());
        if (!IsRecordLog(key_adw))
        {
            if (count >= adwordsLogValue && videloCount >= 2)
            {
                FirebaseAnalyticsUtil.SendEvent("home_start_" + adwordsLogValue, GetFirebaseInfo());
                SetRecordLog(key_adw);
            }
        }

        CPlayerPrefs.SetInt("login_daynum", count);
        CPlayerPrefs.Save();
		PlatformUtils.PrintLog("LogLogin count:" + count + " IsLoginFBLogEnable:" + IsLoginFBLogEnable() + " loginFBLogValue:" + loginFBLogValue + " adwordsLogValue:" + adwordsLogValue); 
        
    }

    public static void LogRateUs()
    {
        // The threshold slot is fixed at 5, so each rating event is recorded once under a constant
        // key.
        string key_fb = GetRecordLog("fb_rate_us", 5.ToString());
        if (!IsRecordLog(key_fb) && IsFBRateusLogEnable())
        {
            PlatformUtils.LogFBEvent("fb_mobile_rate");
            SetRecordLog(key_fb);
        }

        string key_adw = GetRecordLog("adw_rate_us", 5.ToString());
        if (!IsRecordLog(key_adw))
        {
            FirebaseAnalyticsUtil.SendEvent("rate_us_5", GetFirebaseInfo());
            SetRecordLog(key_adw);
        }
        PlatformUtils.PrintLog("LogRateUs IsFBRateusLogEnable:" + IsFBRateusLogEnable());
    }

    /// <summary>
    /// The Firebase payload is a JSON object with one info string of level@coins@hearts, hearts
    /// written as -1 when infinite, e.g. {"info":"12@350@-1"}.
    /// </summary>
    private static string GetFirebaseInfo()
    {
        SimpleJSON.JSONObject jsonObj = new SimpleJSON.JSONObject();
        string value = string.Format("{0}@{1}@{2}",
            LevelManager.Instance.CurrentLevel, WalletManager.Instance.Coins,
            WalletManager.Instance.IsHeartsInfinite() ? -1 : WalletManager.Instance.Hearts);

        jsonObj.Add("info", value);
        return jsonObj.ToString();
    }

    private static bool IsLevelFinishLogEnable()
    {
        return PlatformUtils.IsFucEnableByRemoteKey("evt_fb_lfz_on");
    }

    /// <summary>
    /// The number passed with each threshold key is its default, here 50.
    /// </summary>
    private static int GetFBLevelFinishValue()
    {
        return PlatformUtils.GetValueByRemoteKey("evt_fb_lfz", 50);
    }

    private static int GetAdWordsLevelFinishValue()
    {
		return PlatformUtils.GetValueByRemoteKey("evt_aw_lfz", 50);
    }

    private static bool IsVideoAdLogEnable()
    {
        return PlatformUtils.IsFucEnableByRemoteKey("evt_fb_fvi_on");
    }

    private static bool IsVideoAdLogEnable2()
    {
        return PlatformUtils.IsFucEnableByRemoteKey("evt_fb_rv1_on");
    }

    private static bool IsVideoAdLogEnable3()
    {
        return PlatformUtils.IsFucEnableByRemoteKey("evt_fb_rv2_on");
    }

    private static int GetFBVideoAdValue()
    {
        return PlatformUtils.GetValueByRemoteKey("evt_fb_fvi", 1);
    }

    private static int GetFBVideoAdValue2()
    {
        return PlatformUtils.GetValueByRemoteKey("evt_fb_rv1", 25);
    }

    private static int GetFBVideoAdValue3()
    {
        return PlatformUtils.GetValueByRemoteKey("evt_fb_rv2", 40);
    }

    private static int GetAdWordsVideoAdValue()
    {
		return PlatformUtils.GetValueByRemoteKey("evt_aw_fvi", 1);
    }

    private static int GetAdWordsVideoAdValue2()
    {
        return PlatformUtils.GetValueByRemoteKey("evt_aw_rv1", 25);
    }

    private static int GetAdWordsVideoAdValue3()
    {
        return PlatformUtils.GetValueByRemoteKey("evt_aw_rv2", 40);
    }

    private static bool IsLoginFBLogEnable()
    {
        return PlatformUtils.IsFucEnableByRemoteKey("evt_fb_hsi_on");
    }

    private static int GetLoginFBValue()
    {
        return PlatformUtils.GetValueByRemoteKey("evt_fb_hsi", 3);
    }

    private static int GetLoginAdWordsValue()
    {
        return PlatformUtils.GetValueByRemoteKey("evt_aw_hsi", 3);
    }

	private static int GetLoginCountFBValue()
	{
		return PlatformUtils.GetValueByRemoteKey("evt_fb_hsv", 5);
	}
    
    private static bool IsLoginCountFBLogEnable()
	{
		return PlatformUtils.IsFucEnableByRemoteKey("evt_fb_hsv_on"); 
	}

	private static int GetLoginCountAdWordsValue()
	{ 
		return PlatformUtils.GetValueByRemoteKey("evt_aw_hsv", 5);
	}

	private static bool IsFBRateusLogEnable()
	{ 
		return PlatformUtils.IsFucEnableByRemoteKey("evt_fb_ruf_on"); 
	}
     
    /// <summary>
    /// Saves straight away so a fired milestone stays recorded even if the caller returns before
    /// its own Save.
    /// </summary>
    private static void SetRecordLog(string key)
	{
		CPlayerPrefs.SetBool(key, true);
		CPlayerPrefs.Save();
	}

	private static bool IsRecordLog(string key)
	{
		return CPlayerPrefs.GetBool(key, false);
	}

    /// <summary>
    /// Builds record keys such as fb_lf_50 from a prefix and a threshold.
    /// </summary>
    private static string GetRecordLog(string prefix, string threshold)
	{
		return prefix + "_" + threshold;
	}
}
