using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// PlayerPrefs with bools, dates and the ad bookkeeping on top. Values share PlayerPrefs' store and
/// keys.
/// </summary>
public static class CPlayerPrefs
{
    private const string KEY_LAST_INTERSTITIAL_SHOW_TIME = "last_interstitial_show_time";
    private const string KEY_REWARD_TIMES = "reward_times";
    private const string KEY_LAST_REWARD_TIME = "last_reward_time";

    /// <summary>
    /// After a rewarded video no interstitial shows for this many seconds: the 60 s that
    /// UserStrategy's interstitial rules name for the last rewarded video.
    /// </summary>
    private const int NO_ADS_SECONDS_AFTER_REWARD = 60;

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>Stored as the date's ticks, with its kind; the default when the key is absent.</summary>
    public static DateTime GetDateTime(string key, DateTime defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        return DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture));
    }

    public static void SetDateTime(string key, DateTime value)
    {
        PlayerPrefs.SetString(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
    }

    public static void RecordInterstialShowTime()
    {
        PlayerPrefs.SetInt(KEY_LAST_INTERSTITIAL_SHOW_TIME, Utils.TimeUtil.GetCurrentServerUnixTimeStamp());
    }

    /// <summary>
    /// True once the configured interstitial interval (seconds) has passed since the last
    /// interstitial was shown, or when none has been shown.
    /// </summary>
    public static bool IsOverInterstialInterval()
    {
        int last = PlayerPrefs.GetInt(KEY_LAST_INTERSTITIAL_SHOW_TIME, 0);
        return Utils.TimeUtil.GetCurrentServerUnixTimeStamp() - last >= ConfigController.GetInterstialInterval();
    }

    /// <summary>Counts a finished rewarded video and records when it finished.</summary>
    public static void AddRewardTimes()
    {
        PlayerPrefs.SetInt(KEY_REWARD_TIMES, PlayerPrefs.GetInt(KEY_REWARD_TIMES, 0) + 1);
        PlayerPrefs.SetInt(KEY_LAST_REWARD_TIME, Utils.TimeUtil.GetCurrentServerUnixTimeStamp());
    }

    /// <summary>True within NO_ADS_SECONDS_AFTER_REWARD seconds of the last finished rewarded video.</summary>
    public static bool IsInNoAdsTime()
    {
        if (!PlayerPrefs.HasKey(KEY_LAST_REWARD_TIME))
        {
            return false;
        }
        int last = PlayerPrefs.GetInt(KEY_LAST_REWARD_TIME, 0);
        return Utils.TimeUtil.GetCurrentServerUnixTimeStamp() - last < NO_ADS_SECONDS_AFTER_REWARD;
    }
}
