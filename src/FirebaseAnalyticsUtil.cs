/*
 * Sends analytics events through the platform layer. When behaviour logging is enabled,
 * recordUserBehavior attaches an "info" string in the form level@coins@hearts, with hearts set to
 * -1 when hearts are infinite. Example: level 12, 350 coins and 5 hearts gives "12@350@5".
 */
using SimpleJSON;
using UnityEngine;

public static class FirebaseAnalyticsUtil
{
    public static void SendEvent(string eventName, string json)
    {
        PlatformUtils.ReportEventByFireBase(eventName, json);
    }

    public static void recordUserBehavior(string eventName)
    {
        // Uses the level number shown to the player.
        recordUserBehavior(eventName, LevelManager.Instance.GetDisplayLevel());
    }

    public static void recordUserBehavior(string eventName, int level)
    {
        if (!PlatformUtils.IsUserBehaviorLogEnable())
        {
            return;
        }

        var json = new JSONObject();

        string info = string.Format("{0}@{1}@{2}", level, WalletManager.Instance.Coins, WalletManager.Instance.IsHeartsInfinite() ? -1 : WalletManager.Instance.Hearts);
        json.Add("info", info);
        PlatformUtils.ReportEventByFireBase(eventName, json.ToString());
    }
}
