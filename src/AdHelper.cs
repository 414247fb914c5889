/*
 * Decides whether to show a full-screen ad under the Win placement, and when the caller's
 * follow-up action then runs. Both methods read and reset counters kept on UserStrategy, and after
 * showing an ad they ask for the next one to load.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class AdHelper
{
    /// <summary>
    /// Runs action once on either path. If an ad shows, the action is scheduled on behaviour for
    /// one second later. If the strategy or the loaded check says no, it runs immediately. A null
    /// action is allowed.
    /// </summary>
    public static void ShowInterstialAd(Action action, MonoBehaviour behaviour, string eventName)
    {
        int displayLevel = LevelManager.Instance.GetDisplayLevel();

        // check is can show ad
        if (UserStrategy.ShouldShowInterstialAd(displayLevel) && AppInterstialAd.IsAdLoadedWhenShow(AdViewIDConstants.Win))
        {
            LoadingDialog.StartLoading();
            
            // Show ad
            AppInterstialAd.ShowAd(AdViewIDConstants.Win);
            // log ad show time

            CPlayerPrefs.RecordInterstialShowTime();
            UserStrategy.retryCountForAd = 0; // reset count
            // Asks for the next Win ad right after showing one, so a later call can find it
            // loaded.
            AppInterstialAd.LoadAd(AdViewIDConstants.Win);
            Timer.Schedule(1f, delegate
			{
				if (action != null)
				{
					action();
				}
			}, behaviour);

            FirebaseAnalyticsUtil.recordUserBehavior(eventName);
        }
        else
        {
            if (action != null)
            {
                action();
            }
        }

        // This runs whether or not an ad showed. At display levels 0, 10, 20, 30 and so on,
        // retryCountForAd is reset.
        if (displayLevel % 10 == 0)
        {
            UserStrategy.retryCountForAd = 0; // reset count
        }
    }

    public static bool ShowOnLineInterstitialAd(bool isAddLoding = false, Action action = null, MonoBehaviour behaviour=null, string eventName = null)
    {
        // Every call adds one to the counter. Right after a reset the counter is 1, so an ad needs
        // at least two calls. The method returns true only when it shows an ad. On false the
        // action is not run.
        UserStrategy.retryCountForOnlineInterstialAd++;
        if (UserStrategy.retryCountForOnlineInterstialAd >= 2 && AppInterstialAd.IsAdLoadedWhenShow(AdViewIDConstants.Win))
        {
            AppInterstialAd.ShowAd(AdViewIDConstants.Win);
            AppInterstialAd.LoadAd(AdViewIDConstants.Win);
            
            // If behaviour is null, the ad still shows but the action is never run.
            if (action != null && behaviour != null)
            {
                Timer.Schedule(1f, delegate
                {
                    if (action != null)
                    {
                        action();
					}
                }, behaviour);
            }
            
            FirebaseAnalyticsUtil.recordUserBehavior(eventName);
            UserStrategy.retryCountForOnlineInterstialAd = 0;
            return true;
        }

        return false;
    }
}
