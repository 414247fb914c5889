/*
 * Pauses the game by setting Time.timeScale to 0 while shown. Watching launches the hint video and
 * closes, and a checked box stops the guide from showing again.
 */
using UnityEngine;

public class GetCoinsDialog : Dialog
{
    public GameObject checkedObject;

    /// <summary>
    /// Starts checked, so by default watching stops the guide from showing again.
    /// </summary>
    private bool isChecked = true;

    public override void Show()
    {
        base.Show();
        Time.timeScale = 0;
        FirebaseAnalyticsUtil.recordUserBehavior("Free_hint_guide_show");
    }

    public void OnWatchClicked()
    {
        AppRewardAd.Hint.ShowAd();
        Close();
        if (isChecked)
        {
            ConfigController.SetGetCoinsDontShowAgain();
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_guide_watch");
    }

    public void OnCheckClicked()
    {
        isChecked = !isChecked;
        checkedObject.SetActive(isChecked);

    }

    public void OnCloseClicked()
    {
        Close();

        FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_guide_close");
    }

    public override void Close()
    {
        // Restores normal time before closing; the resume event fires after the close.
        Time.timeScale = 1;
        base.Close(() => GameEvents.GameResumeEvent.Invoke());
    }
}
