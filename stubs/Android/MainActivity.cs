// Stand-in for the game's Android activity (the Java side PlatformUtils, AppStartBridge and
// GiftCodeMonitor call through AndroidJavaClass). Plain answers from the settings README.md lists;
// analytics, toast, share, notifications, rate, store and records are written to the log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Android
{
    public static class MainActivity
    {
        /// <summary>Gift codes a test says are valid, with the diamonds each gives; empty otherwise.</summary>
        public static Dictionary<string, int> ValidGiftCodes = new Dictionary<string, int>();

        static void Log(string msg) => Debug.Log("[Android] " + msg);
        static void Send(string objectName, string method, string arg) => AndroidJavaObject.SendMessage(objectName, method, arg);

        // ---- launch ----
        public static string getLaunchURLString() => Environment.GetEnvironmentVariable("LAUNCH_URL");
        public static string getReferKeyword() => "";
        static bool LaunchedFrom(string notify) => Environment.GetEnvironmentVariable("LAUNCH_NOTIFY") == notify;
        public static bool isFromHintNotify() => LaunchedFrom("hint");
        public static bool isFromNewChapterNotify() => LaunchedFrom("chapter");
        public static bool isFromUnlimitedEnergyNotify() => LaunchedFrom("energy");
        public static bool isFromClueNotify() => LaunchedFrom("clue");
        public static void hidePlatformSplash() => Log("hide splash");

        // ---- gift codes: the answer comes back in the shape of the gift-code server ----
        public static void verifyGiftCode(string code) =>
            Send("GiftCodeMonitor", "OnGiftCodeVerificationCallback", ValidGiftCodes.TryGetValue(code, out int diamond)
                ? $"{{\"code\":0,\"data\":{{\"params\":{{\"diamond\":{diamond}}}}}}}"
                : "{\"code\":2,\"msg\":\"Invalid gift code\"}");

        // ---- remote config ----
        public static string getConfigString(int type) => RemoteConfig.getConfigString(type);
        public static int getValueByRemoteKey(string key, int defaultValue) => RemoteConfig.getValue(key, defaultValue);
        public static bool isFucEnableByRemoteKey(string key) => RemoteConfig.isEnabled(key);
        public static int getRetentionTestMode() => 0;
        public static bool isUserBehaviorLogEnable() => false;

        // ---- billing ----
        public static void purchaseCoins(string sku) => Billing.purchase(sku);
        public static void purchaseItem(string sku) => Billing.purchase(sku);
        public static bool isAdFreeUser() => Billing.isPurchased("no_ads") || Billing.isPurchased("no_ads_unlimited_lives");
        public static bool isSuperiorBundleUnlocked() => Billing.isPurchased("no_ads_unlimited_lives");

        // ---- analytics ----
        public static void reportEvent(string category, string action, string label) => Log($"event {category} {action} {label}");
        public static void reportRealTimeEvent(string category, string action, string label) => Log($"realtime event {category} {action} {label}");
        public static void reportEventByFireBase(string eventName, string json) => Log($"firebase {eventName} {json}");
        public static void logFBEvent(string eventName) => Log("fb event " + eventName);
        public static void trackTrVideoAdClickLog(string appId, string pkg, string category, string id) => Log($"ad click {appId} {pkg} {category} {id}");
        public static void printLog(string msg) => Log(msg);

        // ---- toast, share, store ----
        public static void showToast(string msg) => Log("toast: " + msg);
        public static void shareLevel(string levelId) => Log("share level " + levelId);
        public static void shareContent(string content) => Log("share: " + content);
        public static void shareApp() => Log("share app");
        public static void contactUs() => Log("contact us");
        public static void rateUs() => Log("rate us");
        public static void openInMarket(string link) => Log("open in market " + link);
        public static bool isAppInstalled(string pkg) => false;

        // ---- notifications and what they show ----
        public static void requestNotification() => Log("request notification");
        public static void requestNotificationOnLevelStart(int level) => Log("request notification on level start " + level);
        public static void recordMaxPassedLevel(int level) => Log("record max passed level " + level);
        public static void recordMaxLevelCount(int count) => Log("record max level count " + count);
        public static void recordNextChapterTitle(string title) => Log("record next chapter title " + title);
        public static void recordLeftClueCount(int count) => Log("record left clue count " + count);
        public static void recordHearts(int hearts) => Log("record hearts " + hearts);
        public static void recordCurPlayLevel(int level) => Log("record current level " + level);

        // ---- time: the server clock runs on game time, from the wall clock at the start ----
        static long startSeconds;
        static GameObject serverClock;

        /// <summary>Answers the server time, then answers it again every game minute, as game time runs faster than the wall clock.</summary>
        public static void syncTime()
        {
            if (startSeconds == 0) startSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (long)Time.unscaledTime;
            SendServerTime();
            if (serverClock != null) return;
            serverClock = new GameObject("[ServerClock]", typeof(ServerClock));
            UnityEngine.Object.DontDestroyOnLoad(serverClock);
        }

        static void SendServerTime() => Send("AndroidAdBridge", "OnTimestampSynced", (startSeconds + (long)Time.unscaledTime).ToString());

        class ServerClock : MonoBehaviour
        {
            float next = 60;

            void Update()
            {
                if (Time.unscaledTime < next) return;
                next += 60;
                SendServerTime();
            }
        }

        /// <summary>Writes a JPEG copy beside the picture and hands its path to the photo editor.</summary>
        public static void compressImage(string path)
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            var compressed = Path.Combine(Path.GetDirectoryName(path), "compressed_" + Path.GetFileNameWithoutExtension(path) + ".jpg");
            File.WriteAllBytes(compressed, texture.EncodeToJPG(80));
            Send("PhotoEditorController", "OnCompressed", compressed);
        }
    }
}
