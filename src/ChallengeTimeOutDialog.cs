/*
 * Runs the challenge time-out screen: it shows the current and best score and offers several ways
 * on. Spending coins or watching a rewarded "more time" video adds 60 seconds through
 * GameAddTimeEvent, and sharing the score triggers a revive. The reward button passes its position
 * to the caller's callback, and giving up opens FailureDialog. Show subscribes the three ad
 * handlers on the global dispatcher and OnDestroy unsubscribes them. A video runs across three
 * steps: OnWatchAdClicked starts it, OnVideoRewarded only records the reward, and OnVideoClosed
 * decides whether to grant time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeTimeOutDialogContext : DialogContext
{
    public int Chapter { get; private set; }
    public bool IsStart { get; private set; }

    /// <summary>
    /// Read only in Show, where it sets whether the revive button is visible.
    /// </summary>
    public bool CanRevive { get; set; }
    /// <summary>
    /// When true, GoToFailDialog plays the hint video first, but only if one is loaded.
    /// </summary>
    public bool PlayHintOnFail { get; set; }

    /// <summary>
    /// Invoked without a null check, so it must be set whenever the reward button can appear.
    /// </summary>
    public System.Action<Vector3> RewardCallBack { get; set; }

    /// <summary>
    /// Show dereferences this, so it must be non-null before the dialog is shown.
    /// </summary>
    public ChallengeScore ChallengeScore { get; set; }
    public ChallengeTimeOutDialogContext(int chapter) : base(null)
    {
        Chapter = chapter;
    }
}
public class ChallengeTimeOutDialog : Dialog<ChallengeTimeOutDialogContext>
{
    public GameObject consumeCoinButton;
    public RewardedVideoButton videoButton;
    public Text scoreText;
    public Text bestScore; //Text of Best Score score
    public Button rewardBtn;
    public Button reviveBtn;
    public Transform heartImage;
    private ChapterInfo chapterInfo;
    /// <summary>
    /// Set by the reward event and read and cleared by the close event, so time is granted only
    /// when a reward arrived before the ad closed.
    /// </summary>
    private bool isRewarded;
    /// <summary>
    /// Blocks a second ad launch while one is already playing.
    /// </summary>
    private bool isClickVideoBtn = false;
    /// <summary>
    /// Makes revive one-shot, since the close is delayed and the button could be pressed again.
    /// </summary>
    private bool hasShared = false;
    public override void Show()
    {
        base.Show();

        // The reward is offered only when hearts are below the maximum and the score has earned
        // it.
        if (WalletManager.Instance.Hearts < WalletManager.Instance.MaxHeartCount &&
            dialogContext.ChallengeScore.IsAchievedReward())
        {
            rewardBtn.gameObject.SetActive(true);
            rewardBtn.onClick.AddListener(OnRewardClick);
        }
        else
        {
            rewardBtn.gameObject.SetActive(false);
        }

        reviveBtn.gameObject.SetActive(dialogContext.CanRevive);

        scoreText.text = dialogContext.ChallengeScore.Score.ToString();
        // Appends to the label's current text, so the prefab's text acts as a prefix, e.g. "Best:
        // " becomes "Best: 120".
        bestScore.text = bestScore.text + dialogContext.ChallengeScore.BestScore;

        // Cached for GoToFailDialog, which needs the chapter's StoryId.
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);

        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoRewarded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);

        PlatformUtils.ReportEvent("challenge", ((int)ChallengeController.challengeType).ToString(), $"{scoreText.text}_{bestScore.text}");
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoRewarded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
    }

    protected override float GetBackgroundAlpha()
    {
        return 0.6f;
    }

    public void OnCloseClick()
    {
        Close(() =>
        {
            SceneNavigator.GotoChallenge();
        });
    }


    public void OnAddTime()
    {
        // With too few coins the shop opens and this dialog stays up.
        if (WalletManager.Instance.Coins >= WalletManager.MoreTimeCoins)
        {
            WalletManager.Instance.ConsumeCoins(WalletManager.MoreTimeCoins);
            PlatformUtils.ReportEvent("spent_coin", "timeout_add_time", WalletManager.MoreTimeCoins.ToString());

            Close(() => GameEvents.GameAddTimeEvent.Invoke(60f));
        }
        else
        {
            DialogUtil.ShowDialog("ShopDialog");
        }
    }

    public void OnWatchAdClicked()
    {
        if (isClickVideoBtn)
        {
            return;
        }
        // If no ad is ready the click is ignored and the flag stays false, so a later click can
        // try again.
        if (AppRewardAd.MoreTime.IsLoadedWhenShow())
        {
            AppRewardAd.MoreTime.ShowAd();
            isClickVideoBtn = true;
        }
    }

    protected override bool HandleBackEvent()
    {
        return true;
    }

    public void GoToFailDialog()
    {
        SoundManager.ClickSound();
        if (dialogContext.PlayHintOnFail && AppRewardAd.Hint.IsLoadedWhenShow())
        {
            AppRewardAd.Hint.ShowAd();
        }
        // Closed first, so that only the failure dialog answers its own more-time video.
        Close();
        // Passing a non-null ChallengeScore makes FailureDialog's Try Again return to the
        // challenge.
        DialogUtil.ShowDialogWithContext("FailureDialog", new FailureDialogContext
        {
            StoryId = chapterInfo.StoryId,
            ChallengeScore = dialogContext.ChallengeScore
        });
    }
    private void OnVideoLoaded(AppEvent evt)
    {
        videoButton.ShowLoading(false);
    }

    private void OnVideoRewarded(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // Cleared on every close, rewarded or not, so the button works again.
        isClickVideoBtn = false;
        if (isRewarded)
        {
            Close(() => GameEvents.GameAddTimeEvent.Invoke(60f));
        }
        // Reset here so a later ad that closes without a reward does not grant time.
        isRewarded = false;
        // Keeps the spinner on while no next ad is ready; OnVideoLoaded turns it off.
        videoButton.ShowLoading(!AppRewardAd.MoreTime.IsLoadedWhenShow());
    }

    private void OnRewardClick()
    {
        // Disabled and hidden before the callback runs, so the reward cannot be claimed twice.
        rewardBtn.interactable = false;
        rewardBtn.gameObject.SetActive(false);

        dialogContext.RewardCallBack(rewardBtn.transform.position);
    }

    public void OnReviveButtonClick()
    {
        if (hasShared)
        {
            return;
        }
        hasShared = true;
        PlatformUtils.ShareContent($"I got {dialogContext.ChallengeScore.Score} score on the 'Find The Differences - Her Secret' challenge, come and beat me. ");
        // Closes and raises the revive event one second after sharing; the timer is tied to this
        // component.
        Timer.Schedule(1f, () => Close(() => GameEvents.ChallengeReviveEvent.Invoke()), this);
    }

    public void OnHomeClick()
    {
        Close(() => SceneNavigator.GoHome());
    }

    public void OnRetryClick()
    {
        Close(() => SceneNavigator.GotoChallenge());
    }
}
