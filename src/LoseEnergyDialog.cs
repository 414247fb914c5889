/*
 * Offers a retry of the current level. On show it displays the heart count and, unless hearts are
 * infinite or score mode is on, consumes a heart after a short delay and starts the heart
 * animation. Each EnergyChangeEvent animates the old count away and fades the new one in. Retry
 * opens the energy dialog when no hearts remain, otherwise runs an interstitial ad and then
 * reloads the level; in score mode the heart is consumed first and the reload waits for the count
 * tween through consumeCallback. Close and back both go home.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class LoseEnergyDialogContext : DialogContext { }
public class LoseEnergyDialog : Dialog<LoseEnergyDialogContext> {
    public Image energyImg;   // don't enable this at first to make energy animation look well
    public Text energyCount;
    public Text energyCountAnim;
    public GameObject infiniteImg;
    public AnimatedButton retryBtn;

    Animator energyAnim;
    /// <summary>
    /// Set only by a score-mode retry and invoked when a count tween completes, so energy changes
    /// before that invoke nothing.
    /// </summary>
    System.Action consumeCallback;

    public override void Show() {
        base.Show();

        energyCount.text = string.Format("{0}", WalletManager.Instance.Hearts);
        infiniteImg.gameObject.SetActive(WalletManager.Instance.IsHeartsInfinite());

        energyAnim = energyImg.GetComponent<Animator>();
        // Without an Animator no heart is consumed on show at all, since ConsumeHeartAnimation is
        // only reached in this branch.
        if (energyAnim) {
            if (WalletManager.Instance.IsHeartsInfinite()) {
                energyAnim.enabled = false;
            }
            else if (TestHelper.ShouldScoreMode()) {
                energyAnim.enabled = false;
            }
            else {
                ConsumeHeartAnimation();
            }
        }

        if (WalletManager.Instance.IsHeartsInfinite()) {
            infiniteImg.gameObject.SetActive(true);
        }

        GameEvents.EnergyChangeEvent.AddListener(OnEnergyChange);
        FirebaseAnalyticsUtil.recordUserBehavior("Lose_energy_show");
    }

    /// <summary>
    /// After delay seconds one heart is consumed, and only then is the animator enabled, so its
    /// animation starts together with the consumption.
    /// </summary>
    void ConsumeHeartAnimation(float delay = 0.5f) {
        Timer.Schedule(delay, () => {
            WalletManager.Instance.ConsumeHeart();

            // 在快没有heart的时候预加载结算的Ad
            if (WalletManager.Instance.Hearts <= 1) {
                Timer.Schedule(60.0f, () => { // 在游戏界面停留1分钟以上
                    if (!AppRewardAd.Relive.IsLoaded()) {
                        AppRewardAd.Relive.LoadAd();
                    }
                }, this);
            }

            // enable以播放动画
            energyAnim.enabled = true;
        }, this);
    }

    void OnDestroy() {
        GameEvents.EnergyChangeEvent.RemoveListener(OnEnergyChange);
    }

    /// <summary>
    /// After 0.6 seconds the old number moves to energyCountAnim, which slides to y -160 and fades
    /// out over 1 second, while the new number fades in from 0.3 to 0.9 seconds. SetUpdate(true)
    /// runs the tween on unscaled time, so it still plays when timeScale is 0.
    /// </summary>
    public void OnEnergyChange(int energy) {
        Timer.Schedule(0.6f, () => {
            energyCountAnim.text = energyCount.text;
            energyCountAnim.gameObject.SetActive(true);

            energyCount.text = string.Format("{0}", energy);
            UnityUtil.SetAlpha(energyCount, 0);

            Sequence energyChangeAnim = DOTween.Sequence()
                .Append(energyCountAnim.GetComponent<RectTransform>().DOAnchorPosY(-160, 1).SetEase(Ease.OutCirc))
                .Join(energyCountAnim.DOFade(0, 1).SetEase(Ease.OutCirc))
                .Insert(0.3f, energyCount.DOFade(1, 0.6f))
                .SetUpdate(true).OnComplete(() => {
                    // In score mode this is GotoLevel, so the level reloads only after the count
                    // drop has been shown.
                    consumeCallback?.Invoke();
                });



        }, this);

        if (WalletManager.Instance.IsHeartsInfinite()) {
            infiniteImg.gameObject.SetActive(true);
        }
    }

    public void OnRetryClick() {
        SoundManager.ClickSound();
        // Infinite hearts skip the zero check, so Hearts 0 with infinite hearts still retries.
        if (WalletManager.Instance.Hearts <= 0 && !WalletManager.Instance.IsHeartsInfinite()) {
            EnergyDialog.ShowDialog();
            return;
        }

        // OnRetry is handed to the ad helper as the action to run next.
        AdHelper.ShowInterstialAd(OnRetry, this, "Retry_interstitial_ad_show");
        FirebaseAnalyticsUtil.recordUserBehavior("Lose_energy_retry");
    }

    void OnRetry() {
        if (TestHelper.ShouldScoreMode()) {
            retryBtn.enabled = false;   // disable it, prohibit to retry when animation is playing
            ConsumeHeartAnimation(0.5f);
            // Set right after scheduling the delayed consumption, so it is in place before the
            // resulting energy change tween completes.
            consumeCallback = GotoLevel;
        }
        else {
            GotoLevel();
        }
    }

    void GotoLevel() {
        // EndLoading does nothing when no shared loading panel is held.
        LoadingDialog.EndLoading();
        SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
    }
    public void OnCloseClicked() {
        FirebaseAnalyticsUtil.recordUserBehavior("Lose_energy_close");
        GoHome();
        Close();
    }

    /// <summary>
    /// The back key goes home without calling Close.
    /// </summary>
    protected override bool HandleBackEvent() {
        GoHome();
        return true;
    }

    void GoHome() {
        SceneNavigator.GoHome();
    }
}
