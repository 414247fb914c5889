/*
 * Holds fixed game constants and reads remote settings: GetTrigger parses the platform config
 * string as JSON on every call and returns the node for one key, and each getter falls back to its
 * own default when that node is null or out of range. Score mode is the only remote setting saved
 * locally after its first read.
 */
using UnityEngine;
using SimpleJSON;

public class ConfigController : MonoBehaviour {
    public const int CoinsOnPassLevel = 24;
    public const int CoinsOnWinVideoReward = 240;
    public const int CoinsOnShopVideoReward = 200;
    public const int AdFreeUserRewardEveryDay = 300;
    public const int NewbieLevelLimit1 = 4;
    public const int NewbieLevelLimit2 = 6;

    public const float AutoHintDelay = 10f;

    public static bool ShouldOptimizeForNewbie()
    {
        return true;
    }

    public static bool ShouldShowGetCoinsDialog()
    {
        // A missing key reads 0, so the dialog shows until SetGetCoinsDontShowAgain stores 1.
        return PlayerPrefs.GetInt("game_show_coin_dlg") !=1;
    }

    public static void SetGetCoinsDontShowAgain()
    {
        PlayerPrefs.SetInt("game_show_coin_dlg", 1);
        PlayerPrefs.Save();
    }

    public static int GetDelayHintAdConfig()
    {
        JSONNode node = GetTrigger("delay_hint_ad");
        if (node != null)
        {
            return node.AsInt;
        }
        else
        {
            return 0;
        }
    }

    public static int GetLevelTime()
    {
        JSONNode node = GetTrigger("level_time");
        if (node != null)
        {
            int time = node.AsInt;
            // Values of 30 or less fall back: 45 gives 45 seconds, 25 gives 120.
            if (time > 30)
                return time;
        }
        return 120;
    }

    public static int GetPunishTime()
    {
        JSONNode node = GetTrigger("punish_time");
        if (node != null)
        {
            int time = node.AsInt;
            // A penalty must be positive; 0 or less gives 30 seconds.
            if (time > 0)
                return time;
        }
        return 30;
    }
    public static int GetVerifyIAPEnabled()
    {
        return 0;
    }

    public static JSONNode GetTrigger(string key)
    {
        string configJson = PlatformUtils.getConfigString();
        JSONNode node = null;
        // Any parse exception is swallowed and gives null, as does an empty config string.
        try{
            if (!string.IsNullOrEmpty(configJson))
            {
                node = JSON.Parse(configJson);
                node = node[key];
            }
        }catch{}
        return node;
    }

    public static int GetInterstialTestMode()
    {
        // The interstial group holds test_mode, interval and level_times; without it the defaults
        // are 0, 60 and 1.
        JSONNode node = GetTrigger("interstial");
        if (node != null)
        {
            return node["test_mode"].AsInt;
        }
        return 0;
    }

    public static int GetInterstialInterval()
    {
        JSONNode node = GetTrigger("interstial");
        if (node != null)
        {
            return node["interval"].AsInt;
        }
        return 60;
    }

    public static int GetInterstialLevelTimes()
    {
        JSONNode node = GetTrigger("interstial");
        if (node != null)
        {
            return node["level_times"].AsInt;
        }
        return 1;
    }

    public static int GetChallengeTypeConfig()
    {
        JSONNode node = GetTrigger("challenge_type");
        if (node != null)
        {
            return node.AsInt;
        }
        return 0;
    }

    public static int GetScoreModeConfig()
    {
        // Both counters at 0 mark a player with no progress; only then is the remote value read,
        // and it is stored so later calls keep it even if the remote value changes.
        if (PlayerPrefs.GetInt("passed_lvl") == 0 && PlayerPrefs.GetInt("passed_chapter") == 0)
        {
            if (CPlayerPrefs.HasKey("score_mode"))
            {
                return CPlayerPrefs.GetInt("score_mode", 0);
            }
            else
            {
                JSONNode node = GetTrigger("score_mode");
                int mode = 0;
                if (node != null)
                {
                    mode = node.AsInt;
                    
                }
                CPlayerPrefs.SetInt("score_mode", mode);
                return mode;
            }
        }
        else
        {
            // Players with progress never read the remote value; they keep a stored mode or get 0.
            if (CPlayerPrefs.HasKey("score_mode"))
            {
                return CPlayerPrefs.GetInt("score_mode", 0);
            }
            return 0;
        }
    }

}
