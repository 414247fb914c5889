/*
 * Fail dialog for a photo battle with back and retry buttons. Back, which the device back event
 * also triggers, goes to the battle main scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoBattleFailDialog : Dialog
{
    [SerializeField]
    private Button backBtn;
    [SerializeField]
    private Button retryBtn;
    /// <summary>
    /// Set on the first retry click and never reset here, so any later click does nothing.
    /// </summary>
    private bool isClickRetry;

    public static void ShowDialog()
    {
        DialogUtil.ShowDialog("PhotoBattleFailDialog");
    }


    void Start()
    {
        backBtn.onClick.AddListener(OnBackClick);
        retryBtn.onClick.AddListener(OnRetryClick);
    }

    public void OnBackClick()
    {
        SoundManager.ClickSound();
        SceneNavigator.GotoBattleMain();
    }

    public void OnRetryClick()
    {
        if (!isClickRetry)
        {
            isClickRetry = true;
            SoundManager.ClickSound();

            // Level resources are reverted before either retry path runs.
            Singleton<OnlineGameManager>.Instance.LevelResRevert();

            // If the interstitial is shown, the retry waits for its callback. If the call returns
            // false, the dialog stops loading and retries the scene at once.
            if (!AdHelper.ShowOnLineInterstitialAd(true, () =>
                {
                    LoadingDialog.EndLoading();
                    SceneNavigator.RetryScene();
                }, this, "Retry_interstitial_ad_show"))
            {
                LoadingDialog.EndLoading();
                SceneNavigator.RetryScene();
            }
        }
    }

    protected override bool HandleBackEvent()
    {
        OnBackClick();
        return true;
    }
}
