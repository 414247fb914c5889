/*
 * Describes one rewarded-video placement as a view id plus four event-name strings, with one
 * shared static instance for each placement. RegisterCallbacks must be called with the bridge
 * before any events can arrive; it wires all five bridge events for this view id to the instance's
 * settable actions. Game code then assigns OnVideoLoaded and the other actions and calls LoadAd,
 * IsLoaded and ShowAd, which go through AndroidAdBridge.Instance. Unlike the interstitial wrapper,
 * these calls do not check whether the user is ad-free.
 */
using System;

public class AppRewardAd
{
    /// <summary>
    /// Each placement has its own view id, so their callbacks never overwrite one another in the
    /// bridge dictionaries.
    /// </summary>
    public static AppRewardAd Double = new AppRewardAd(AdViewIDConstants.Double, "doubleVideoLoaded", "doubleVideoRewarded", "doubleVideoClosed", "doubleVideoClicked");

    public static AppRewardAd Hint = new AppRewardAd(AdViewIDConstants.Hint, "hintVideoLoaded", "hintVideoRewarded", "hintVideoClosed", "hintVideoClicked");
    
    public static AppRewardAd OnlineHint = new AppRewardAd(AdViewIDConstants.OnlineHint, "olHintVideoLoaded", "olHintVideoRewarded", "olHintVideoClosed", "olHintVideoClicked");

    public static AppRewardAd FreeCoin = new AppRewardAd(AdViewIDConstants.FreeCoin, "freeCoinVideoLoaded", "freeCoinVideoRewarded", "freeCoinVideoClosed", "freeCoinVideoClicked");

    public static AppRewardAd ScratchCard = new AppRewardAd(AdViewIDConstants.ScratchCard, "SCVideoLoaded", "SCVideoRewarded", "SCVideoClosed", "SCVideoClicked");
    
    public static AppRewardAd Relive = new AppRewardAd(AdViewIDConstants.Relive, "reliveVideoLoaded", "reliveVideoRewarded", "reliveVideoClosed", "reliveVideoClicked");
    
    public static AppRewardAd MoreTime = new AppRewardAd(AdViewIDConstants.MoreTime, "moreTimeVideoLoaded", "moreTimeVideoRewarded", "moreTimeVideoClosed", "moreTimeVideoClicked");
    

    public System.Action OnVideoLoaded { get; set;}

    public System.Action OnVideoRewarded { get; set;}

    public System.Action OnVideoClosed { get; set;}

    public System.Action OnVideoClicked { get; set;}

    public System.Action OnVideoFailure { get; set;}

    public int ViewId { get; private set;}

    public string EventLoaded { get; private set;}

    public string EventRewarded { get; private set;}

    public string EventClosed { get; private set;}

    public string EventClicked { get; private set;}
    
    public AppRewardAd(int viewId, string eventLoaded, string eventRewarded, string eventClosed, string eventClicked)
    {
        this.ViewId = viewId;
        this.EventLoaded = eventLoaded;
        this.EventRewarded = eventRewarded;
        this.EventClosed = eventClosed;
        this.EventClicked = eventClicked;
    }

    /// <summary>
    /// The registered lambdas read the action properties when an event fires, so assigning a new
    /// OnVideoRewarded later takes effect without registering again.
    /// </summary>
    public void RegisterCallbacks(AndroidAdBridge adBridge)
    {
        adBridge.RegisterAdLoaded(ViewId, () => {
            this.OnVideoLoaded?.Invoke();
        });
        adBridge.RegisterAdRewarded(ViewId, () => {
            this.OnVideoRewarded?.Invoke();
        });
        adBridge.RegisterAdClicked(ViewId, () => {
            this.OnVideoClicked?.Invoke();
        });
        adBridge.RegisterAdFailure(ViewId, () => {
            this.OnVideoFailure?.Invoke();
        });
        // The close handler runs the game's action first, then asks the Android side whether to
        // preload the next video for this view id and loads it if so.
        adBridge.RegisterAdClosed(ViewId, () => {
            
            this.OnVideoClosed?.Invoke();
            if (AndroidAdBridge.Instance.IsLoadAdOnVideoClose(ViewId))
            {
                adBridge.LoadAd(ViewId);
            }
        });
    }

    /// <summary>
    /// These methods go through AndroidAdBridge.Instance rather than the bridge passed to
    /// RegisterCallbacks, so Instance must already be set by the bridge's Awake.
    /// </summary>
    public void LoadAd()
    {
        AndroidAdBridge.Instance.LoadAd(ViewId);
    }

    public bool IsLoaded()
    {
        return AndroidAdBridge.Instance.IsAdLoaded(ViewId);
    }

    public bool IsLoadedWhenShow()
    {
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(ViewId);
    }

    public void ShowAd()
    {
        AndroidAdBridge.Instance.ShowAd(ViewId);
    }
}
