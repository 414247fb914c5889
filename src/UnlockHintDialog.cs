/*
 * Unlocks a hint for 100 coins or a rewarded video. Show sets the video button's loading state,
 * requests an ad when none is ready, and listens for hintVideoLoaded to clear the loading state.
 * Both payment paths invoke OnHintUnlocked from the context and then close.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockHintDialog : Dialog<UnlockHintDialogContext>
{
    public RewardedVideoButton videoButton;
    private bool isRewarded;
    bool isClickVideoBtn;

    public override void Show()
    {

        base.Show();
        if (AppRewardAd.Hint.IsLoadedWhenShow())
        {
            videoButton.ShowLoading(false);
        }
        else
        {
            videoButton.ShowLoading(true);

            AppRewardAd.Hint.LoadAd();
        }
        Reg.EventDispatcher.AddEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
    }

    protected override float GetBackgroundAlpha()
    {
        return 0.6f;
    }

    public void OnCoinClicked()
    {
        // The price is a fixed 100 coins. With fewer coins the shop opens and this dialog stays
        // open.
        if (WalletManager.Instance.Coins >= 100)
        {
            WalletManager.Instance.ConsumeCoins(100);

            PlatformUtils.ReportEvent("spent_coin", "unlock_hint", 100.ToString());
            if (dialogContext.OnHintUnlocked != null)
            {
                dialogContext.OnHintUnlocked();
            }
            Close();
        }
        else
        {
            DialogUtil.ShowDialog("ShopDialog", null);
        }
    }

    public void OnVideoAdClicked()
    {
        // Ignores repeat taps until OnVideoClosed clears the flag.
        if(isClickVideoBtn) 
            return;

        // If the ad is not ready, the tap does nothing. Otherwise PlayHintVideoOnEndEvent is
        // raised, and the hint is unlocked and the dialog closed at once, without waiting for a
        // reward.
        if (AppRewardAd.Hint.IsLoadedWhenShow())
        {

            isClickVideoBtn = true;

            GameEvents.PlayHintVideoOnEndEvent.Invoke();
             
            if (dialogContext.OnHintUnlocked != null)
            {
                dialogContext.OnHintUnlocked();
            }
             

            Close();
        }
    }

    void OnVideoLoaded(AppEvent evt)
    {
        videoButton.ShowLoading(false);
    }

    void OnVideoRewarded(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    void OnVideoClosed(AppEvent evt)
    {
        isClickVideoBtn = false;
        // Unlocks only when a reward arrived before the close. The flag is then cleared and the
        // loading state refreshed from the ad's readiness.
        if (isRewarded)
        {
            if (dialogContext.OnHintUnlocked != null)
            {
                dialogContext.OnHintUnlocked();
            }
            Close();
        }
        isRewarded = false;
        videoButton.ShowLoading(!AppRewardAd.Hint.IsLoadedWhenShow());
    }
}
