/*
 * Connects Unity code to an Android-side ad class, reached through a Java class whose name is
 * built from the app identifier, and routes that side's callbacks back to C# actions registered
 * per ad view id. Callers register actions by view id, then call LoadAd or ShowAd, and the Android
 * side reports results by calling OnAdLoaded, OnAdRewarded, OnAdClicked, OnAdClosed or OnAdFailure
 * with the view id as a string. On any platform other than Android the Java class is never
 * created, so the calls do nothing, queries return false and GetTransferFlowAds returns null. It
 * also stores a launcher keyword in CPlayerPrefs and freezes Time.timeScale while a video plays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook.Unity;
using UnityEngine.UI;
public class AndroidAdBridge : MonoBehaviour
{
    public static AndroidAdBridge Instance { get; private set; }
    public const string LAUNCHER_KEYWORD = "launcher_keyword";
    private AndroidJavaClass adBridgeClass;

    /// <summary>
    /// Each dictionary holds at most one action per view id and event type.
    /// </summary>
    private Dictionary<int, Action> adLoadedActions;
    private Dictionary<int, Action> adRewardedActions;
    private Dictionary<int, Action> adClickedActions;
    private Dictionary<int, Action> adClosedActions;
    private Dictionary<int, Action> adFailureActions;
    private void Awake()
    {
        Instance = this;
        // The dictionaries are created before Setup receives this bridge, so any Register call
        // made from there has a dictionary to write into.
        this.adLoadedActions = new Dictionary<int, Action>();
        this.adRewardedActions = new Dictionary<int, Action>();
        this.adClickedActions = new Dictionary<int, Action>();
        this.adClosedActions = new Dictionary<int, Action>();
        this.adFailureActions = new Dictionary<int, Action>();

        if (Application.platform == RuntimePlatform.Android)
        {
            // The Java class is looked up under the app's own package, for example
            // "<identifier>.adbridge.UnityAdBridge".
            this.adBridgeClass = new AndroidJavaClass($"{Application.identifier}.adbridge.UnityAdBridge");
        }
        VideoController.Instance.Setup(this);

    }

    private void Start()
    {
        // The keyword is fetched only while none is stored, and it is saved only when non-empty,
        // so an empty result means the lookup runs again on the next Start.
        if (!CPlayerPrefs.HasKey(LAUNCHER_KEYWORD))
        {
            string keyword = PlatformUtils.GetReferKeyword();
            if (!string.IsNullOrEmpty(keyword))
            {
                CPlayerPrefs.SetString(LAUNCHER_KEYWORD, keyword);
                CPlayerPrefs.Save();
            }
        }
    }

    #region method
    public void LoadAd(int viewId)
    {
        if (this.adBridgeClass != null)
        {
            this.adBridgeClass.CallStatic("loadAd", viewId);
        }
    }

    public void ShowAd(int viewId)
    {
        if (this.adBridgeClass != null)
        {
            this.adBridgeClass.CallStatic("showAd", viewId);
        }
        // The show is logged even when there is no Java class, so it is also counted off Android.
        RemoteAnalytics.LogVideoAdShow2();
    }

    public bool IsAdLoaded(int viewId)
    {
        // The && short-circuits, so no Java call is made when the class is missing.
        return this.adBridgeClass != null && this.adBridgeClass.CallStatic<bool>("isAdLoaded", viewId);
    }

    public bool IsAdLoadedWhenShow(int viewId)
    {
        return this.adBridgeClass != null && this.adBridgeClass.CallStatic<bool>("isAdLoadedWhenShow", viewId);
    }

    public void logMsg(string msg)
    {
        if (this.adBridgeClass != null)
        {
            this.adBridgeClass.CallStatic("logMsg", msg);
        }
    }

    public bool IsLoadAdOnVideoClose(int viewId)
    {
        return this.adBridgeClass != null && this.adBridgeClass.CallStatic<bool>("isLoadAdOnVideoClose", viewId);
    }

    public string GetTransferFlowAds()
    {
        if (this.adBridgeClass != null)
        {
            return this.adBridgeClass.CallStatic<string>("getTransferFlowAds");
        }
        return null;
    }
    #endregion

    #region 安卓回调
    public void OnAdLoaded(string viewIdString)
    {
        // int.Parse throws if the Android side sends a string that is not a number; an id with no
        // registered action is ignored. The other four callbacks follow the same pattern.
        int viewId = int.Parse(viewIdString);
        Action action = this.adLoadedActions.ContainsKey(viewId) ? this.adLoadedActions[viewId] : null;
        action?.Invoke();
    }

    public void OnAdRewarded(string viewIdString)
    {
        int viewId = int.Parse(viewIdString);
        Action action = this.adRewardedActions.ContainsKey(viewId) ? this.adRewardedActions[viewId] : null;
        action?.Invoke();
    }

    public void OnAdClicked(string viewIdString)
    {
        int viewId = int.Parse(viewIdString);
        Action action = this.adClickedActions.ContainsKey(viewId) ? this.adClickedActions[viewId] : null;
        action?.Invoke();
    }

    public void OnAdClosed(string viewIdString)
    {
        int viewId = int.Parse(viewIdString);
        Action action = this.adClosedActions.ContainsKey(viewId) ? this.adClosedActions[viewId] : null;
        action?.Invoke();
    }

    public void OnAdFailure(string viewIdString)
    {
        int viewId = int.Parse(viewIdString);
        Action action = this.adFailureActions.ContainsKey(viewId) ? this.adFailureActions[viewId] : null;
        action?.Invoke();
    }

    public void OnVideoShown()
    {
        // A time scale of zero stops time-based game logic while the video is on screen.
        Time.timeScale = 0;
    }

    public void OnVideoClosed()
    {
        // Time resumes only if no dialog is holding the game paused, so closing a video does not
        // unpause a dialog.
        if (!Dialog.GamePausedByDialog())
        {
            Time.timeScale = 1;
        }
    }
    #endregion

    #region 注册方法
    public void RegisterAdLoaded(int viewId, Action callback)
    {
        // The indexer assignment replaces any earlier action for this view id instead of adding
        // another one.
        this.adLoadedActions[viewId] = callback;
    }

    public void RegisterAdRewarded(int viewId, Action callback)
    {
        this.adRewardedActions[viewId] = callback;
    }

    public void RegisterAdClicked(int viewId, Action callback)
    {
        this.adClickedActions[viewId] = callback;
    }

    public void RegisterAdClosed(int viewId, Action callback)
    {
        this.adClosedActions[viewId] = callback;
    }

    public void RegisterAdFailure(int viewId, Action callback)
    {
        this.adFailureActions[viewId] = callback;
    }
    #endregion

    public void OnReUpdate()
    {
        PlatformUtils.getConfigString(1);
    }

    public string GetKeyWord()
    {
        // Returns the stored keyword when one exists. Otherwise it tries the platform once, saves
        // and returns a non-empty result, and returns an empty string when there is none.
        if (!CPlayerPrefs.HasKey(LAUNCHER_KEYWORD))
        {
            string keyword = PlatformUtils.GetReferKeyword();
            if (!string.IsNullOrEmpty(keyword))
            {
                CPlayerPrefs.SetString(LAUNCHER_KEYWORD, keyword);
                CPlayerPrefs.Save();
                return keyword;
            }
        }
        else
        {
            return CPlayerPrefs.GetString(LAUNCHER_KEYWORD, string.Empty);
        }
        return string.Empty;
    }
    
    public void OnReferKeyword(string keyword)
    {
        PlatformUtils.PrintLog("dedppp unity OnReferKeyword keyword ====== " + keyword);
        // The keyword pushed by the Android side always overwrites any stored one, even after
        // Start or GetKeyWord has cached a value.
        CPlayerPrefs.SetString(LAUNCHER_KEYWORD, keyword);
        CPlayerPrefs.Save();
        // GetKeyWord now finds the key, so it reports the value just stored.
        PlatformUtils.ReportRealTimeEvent("mini_mode", GetKeyWord(), "receive");
    }

    public void OnVideoUploaded()
    {
        Reg.EventDispatcher.DispatchEvent(new AppEvent("video_uploaded"));
    }

    public void OnTimestampSynced(string time)
    {
        MonoSingleton<SyncTime>.Instance.OnTimestampSynced(time);
    }
}
