// Stand-in for the game's Java ad bridge ({identifier}.adbridge.UnityAdBridge): an ad loads at once
// and showing it plays through (shown, rewarded, closed), answered to AndroidAdBridge with
// UnitySendMessage. Cross-promotion offers are the JSON file that AD_OFFERS names (none when unset).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Android
{
    public static class UnityAdBridge
    {
        static HashSet<int> loaded = new HashSet<int>();

        static void Send(string method, string arg = null) => AndroidJavaObject.SendMessage("AndroidAdBridge", method, arg);

        public static void loadAd(int viewId)
        {
            loaded.Add(viewId);
            Send("OnAdLoaded", viewId.ToString());
        }

        /// <summary>A shown ad is used up; one that was never loaded fails.</summary>
        public static void showAd(int viewId)
        {
            Debug.Log("[Android] show ad " + viewId);
            if (!loaded.Remove(viewId))
            {
                Send("OnAdFailure", viewId.ToString());
                return;
            }
            Send("OnVideoShown");
            Send("OnAdRewarded", viewId.ToString());
            Send("OnVideoClosed");
            Send("OnAdClosed", viewId.ToString());
        }

        public static bool isAdLoaded(int viewId) => loaded.Contains(viewId);
        public static bool isAdLoadedWhenShow(int viewId) => loaded.Contains(viewId);
        public static bool isLoadAdOnVideoClose(int viewId) => true;
        public static void logMsg(string msg) => Debug.Log("[Android] " + msg);

        public static string getTransferFlowAds()
        {
            var path = Environment.GetEnvironmentVariable("AD_OFFERS");
            return string.IsNullOrEmpty(path) ? null : File.ReadAllText(path);
        }
    }
}
