/*
 * Holds the six rewarded-video slots and routes their callbacks into the event dispatcher. Setup
 * gives each slot handlers that dispatch its loaded, rewarded, closed and clicked events and
 * registers them with the Android bridge. TryLookVideo shows a slot only when loaded; rewards also
 * add to CPlayerPrefs reward times.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VideoController  {
	
	public static VideoController Instance
	{
		get;
		private set;
	}
	public static List<AppRewardAd> ads;
	/// <summary>
	/// Fills the shared list in a fixed order that Setup and OnDestroy walk.
	/// </summary>
	static VideoController()
	{
		ads = new List<AppRewardAd>();
		Instance = new VideoController();
		ads.Add(AppRewardAd.Double);
		ads.Add(AppRewardAd.Hint);
		ads.Add(AppRewardAd.FreeCoin);
		ads.Add(AppRewardAd.ScratchCard);
        ads.Add(AppRewardAd.Relive);
		ads.Add(AppRewardAd.MoreTime);
	}

    /// <summary>
    /// Handlers are assigned, not added, so a repeated Setup replaces them instead of stacking.
    /// </summary>
    public void Setup(AndroidAdBridge adBridge)
    {
        foreach (AppRewardAd item in ads)
        {
            Init(item);
            item.RegisterCallbacks(adBridge);
        }
    }

	public bool TryLookVideo(AppRewardAd instance)
	{
		bool success = false;
		if (IsLoaded(instance))
		{
			success = true;
            instance.ShowAd();
        }
        // Recorded whether or not an ad was shown.
        UserBehaviour.Instance.RecordWacthVideoCnt(LevelManager.Instance.GetDisplayLevel(), GameMode.Common);
		return success;
	}

	public bool IsLoaded(AppRewardAd instance)
    {
        bool result = false;
		if (instance != null)
        {
			// A null slot counts as not loaded.
			result = instance.IsLoadedWhenShow();
		}
        return result;
	}

	public void LoadAd(AppRewardAd instance)
	{
		if (instance != null)
		{
			instance.LoadAd();
		}
	}
    void OnDestroy()
    {
        // Clears each slot's handlers, then empties the shared list, leaving nothing for a later
        // Setup.
        foreach (AppRewardAd item in ads)
        {
            Destroy(item);
        }
        ads.Clear();
    }

    private void Init(AppRewardAd ad)
    {
        ad.OnVideoLoaded = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(ad.EventLoaded);
        };
        ad.OnVideoRewarded = delegate ()
        {
            // Dispatches with an empty string payload and counts the reward.
            Reg.EventDispatcher.DispatchEventWith<string>(ad.EventRewarded, "");
            CPlayerPrefs.AddRewardTimes();
        };
        ad.OnVideoClosed = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(ad.EventClosed);
        };
        ad.OnVideoClicked = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(ad.EventClicked);
        };
    }

    private void Destroy(AppRewardAd ad)
    {
        ad.OnVideoLoaded = null;
        ad.OnVideoRewarded = null;
        ad.OnVideoClosed = null;
        ad.OnVideoClicked = null;        
    }
}
