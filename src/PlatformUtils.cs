using UnityEngine;

/// <summary>
/// The game's bridge to the Android activity: every call goes to one of its static Java methods.
/// Off Android ActivityClass is null and each call does nothing or answers a plain default.
/// Answers that come later arrive through UnitySendMessage on the objects named in each call.
/// </summary>
public static class PlatformUtils
{
    public static AndroidJavaClass ActivityClass = Application.platform == RuntimePlatform.Android
        ? new AndroidJavaClass($"{Application.identifier}.MainActivity")
        : null;

    private static void Call(string method, params object[] args)
    {
        if (ActivityClass != null)
        {
            ActivityClass.CallStatic(method, args);
        }
    }

    private static T Answer<T>(string method, T defaultValue, params object[] args)
    {
        return ActivityClass != null ? ActivityClass.CallStatic<T>(method, args) : defaultValue;
    }

    #region 统计
    public static void ReportEvent(string category, string action, string label)
    {
        Call("reportEvent", category, action, label);
    }

    public static void ReportRealTimeEvent(string category, string action, string label)
    {
        Call("reportRealTimeEvent", category, action, label);
    }

    public static void ReportEventByFireBase(string eventName, string json)
    {
        Call("reportEventByFireBase", eventName, json);
    }

    public static void LogFBEvent(string eventName)
    {
        Call("logFBEvent", eventName);
    }

    public static void TrackTrVideoAdClickLog(string appId, string pkg, string category, string id)
    {
        Call("trackTrVideoAdClickLog", appId, pkg, category, id);
    }

    public static bool IsUserBehaviorLogEnable()
    {
        return Answer("isUserBehaviorLogEnable", false);
    }

    public static void PrintLog(string msg)
    {
        Call("printLog", msg);
    }
    #endregion

    #region 远程配置
    /// <summary>
    /// The remote value of key as an int, or defaultValue when the key is not set.
    /// </summary>
    public static int GetValueByRemoteKey(string key, int defaultValue)
    {
        return Answer("getValueByRemoteKey", defaultValue, key, defaultValue);
    }

    public static bool IsFucEnableByRemoteKey(string key)
    {
        return Answer("isFucEnableByRemoteKey", false, key);
    }

    /// <summary>
    /// The whole remote config as JSON text. Type 1 asks the activity to fetch it anew first.
    /// </summary>
    public static string getConfigString(int type = 0)
    {
        return Answer<string>("getConfigString", null, type);
    }

    public static int GetRetentionTestMode()
    {
        return Answer("getRetentionTestMode", 0);
    }

    public static string GetReferKeyword()
    {
        return Answer("getReferKeyword", "");
    }
    #endregion

    #region 支付
    public static bool IsAdFreeUser()
    {
        return Answer("isAdFreeUser", false);
    }

    public static bool IsSuperiorBundleUnlocked()
    {
        return Answer("isSuperiorBundleUnlocked", false);
    }

    /// <summary>
    /// The result comes back to PaymentController as PaymentSuccess, PaymentFailure or
    /// PaymentCheating.
    /// </summary>
    public static void PurchaseCoins(string sku)
    {
        Call("purchaseCoins", sku);
    }

    public static void PurchaseItem(string sku)
    {
        Call("purchaseItem", sku);
    }
    #endregion

    #region 分享、商店
    public static void ShowToast(string msg)
    {
        Call("showToast", msg);
    }

    public static void ShareLevel(string levelId)
    {
        Call("shareLevel", levelId);
    }

    public static void ShareContent(string content)
    {
        Call("shareContent", content);
    }

    public static void ShareApp()
    {
        Call("shareApp");
    }

    public static void ContactUs()
    {
        Call("contactUs");
    }

    public static void RateUs()
    {
        Call("rateUs");
    }

    public static void OpenInMarket(string link)
    {
        Call("openInMarket", link);
    }

    public static bool IsAppInstalled(string pkg)
    {
        return Answer("isAppInstalled", false, pkg);
    }
    #endregion

    #region 系统
    /// <summary>
    /// The compressed file's path comes back to PhotoEditorController.OnCompressed.
    /// </summary>
    public static void CompressImage(string path)
    {
        Call("compressImage", path);
    }

    /// <summary>
    /// The server time comes back to AndroidAdBridge.OnTimestampSynced.
    /// </summary>
    public static void SyncTime()
    {
        Call("syncTime");
    }

    public static void HidePlatformSplash()
    {
        Call("hidePlatformSplash");
    }
    #endregion

    #region 通知
    public static void RequestNotification()
    {
        Call("requestNotification");
    }

    public static void RequestNotificationOnLevelStart(int level)
    {
        Call("requestNotificationOnLevelStart", level);
    }

    public static bool IsFromHintNotify()
    {
        return Answer("isFromHintNotify", false);
    }

    public static bool IsFromNewChapterNotify()
    {
        return Answer("isFromNewChapterNotify", false);
    }

    public static bool IsFromUnlimitedEnergyNotify()
    {
        return Answer("isFromUnlimitedEnergyNotify", false);
    }

    public static bool IsFromClueNotify()
    {
        return Answer("isFromClueNotify", false);
    }
    #endregion

    #region 记录（供通知使用）
    public static void RecordMaxPassedLevel(int level)
    {
        Call("recordMaxPassedLevel", level);
    }

    public static void RecordMaxLevelCount(int count)
    {
        Call("recordMaxLevelCount", count);
    }

    public static void RecordNextChapterTitle(string title)
    {
        Call("recordNextChapterTitle", title);
    }

    public static void RecordLeftClueCount(int count)
    {
        Call("recordLeftClueCount", count);
    }

    public static void RecordHearts(int hearts)
    {
        Call("recordHearts", hearts);
    }

    public static void RecordCurPlayLevel(int level)
    {
        Call("recordCurPlayLevel", level);
    }
    #endregion
}
