/*
 * Time-out dialog that offers more time for 200 coins or a rewarded video, or else fails the
 * level. Show reads the chapter, sets the video button to ready or loading (starting a load if
 * needed) and subscribes to the more-time video events, which OnDestroy removes. Both the coin
 * path and the rewarded-video path close the dialog and then invoke the add-time event with
 * BottomBar.ADD_TIME_ON_FAIL. The close button and the back key lead instead to LoseEnergyDialog,
 * possibly after a hint ad.
 */
using UnityEngine;
using UnityEngine.UI;


public class TimeOutDialogContext : DialogContext
{
    public int Chapter { get; private set; }
    public bool IsStart { get; private set; }
    public float PlayDelay { get; private set; }
    /// <summary>
    /// The only publicly settable flag; GoToFailDialog reads it to decide whether a hint ad may be
    /// shown.
    /// </summary>
    public bool PlayHintOnFail { get; set; }

    public TimeOutDialogContext(int chapter, bool isStart = false) : base(null)
    {
        Chapter = chapter;
        IsStart = isStart;
    }

    public TimeOutDialogContext(int chapter, bool isStart, float playDelay) : base(null)
    {
        Chapter = chapter;
        IsStart = isStart;
        PlayDelay = playDelay;
    }

}

public class TimeOutDialog : Dialog<TimeOutDialogContext>
{
	public GameObject consumeCoinButton;
	public RewardedVideoButton videoButton;
    private ChapterInfo chapterInfo;
    private bool isRewarded;
    private bool isClickVideoBtn;

	public override void Show()
	{
		base.Show();
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
		if (AppRewardAd.MoreTime.IsLoadedWhenShow())
		{
			videoButton.ShowLoading(false);
		}
		else
		{
            videoButton.ShowLoading(true);
            AppRewardAd.MoreTime.LoadAd();
		}
		Reg.EventDispatcher.AddEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoRewarded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
		Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
        FirebaseAnalyticsUtil.recordUserBehavior("Timeout_show");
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
		FirebaseAnalyticsUtil.recordUserBehavior("Timeout_close");
        Close(GoToFailDialog);
	}

	public void OnAddTime()
	{
        FirebaseAnalyticsUtil.recordUserBehavior("Timeout_coins");
        // With fewer than 200 coins, for example 150, the shop dialog opens instead and this
        // dialog stays open.
        if (WalletManager.Instance.Coins >= 200)
        {
			WalletManager.Instance.ConsumeCoins(200);
            PlatformUtils.ReportEvent("spent_coin", "timeout_add_time", 200.ToString());

			Close(() =>
			{
				GameEvents.GameAddTimeEvent.Invoke(BottomBar.ADD_TIME_ON_FAIL);
			});
        }
        else
        {
            DialogUtil.ShowDialog("ShopDialog", null);
        }
	}

	public void OnWatchAdClicked()
	{
        if (isClickVideoBtn)
        {
            return;
        }

		// If no ad is ready, a new load starts and a toast appears. isClickVideoBtn stays false,
		// so the player can tap again.
		if (AppRewardAd.MoreTime.IsLoadedWhenShow())
		{
            AppRewardAd.MoreTime.ShowAd();
			isClickVideoBtn = true;
            FirebaseAnalyticsUtil.recordUserBehavior("Timeout_ad_fill");
        }
		else
		{
            AppRewardAd.MoreTime.LoadAd();
            PlatformUtils.ShowToast("Ads is not available, try again later.");
            FirebaseAnalyticsUtil.recordUserBehavior("Timeout_ad_unfill");
        }
	}

	/// <summary>
	/// Back goes straight to the fail path without calling Close, unlike OnCloseClick.
	/// </summary>
	protected override bool HandleBackEvent()
	{
		GoToFailDialog();
		return true;
	}

	/// <summary>
	/// Fails the level.
	/// </summary>
	public void GoToFailDialog()
	{
		SoundManager.ClickSound();

        // A hint ad plays only when hints don't cost coins, the context asked for it and a hint ad
        // is ready. LoseEnergyDialog opens either way.
        if (!UserStrategy.ShouldHintCostCoin() && dialogContext.PlayHintOnFail && AppRewardAd.Hint.IsLoadedWhenShow())
        {
            AppRewardAd.Hint.ShowAd();
        }

		DialogUtil.ShowDialog("LoseEnergyDialog", null);
	}

	private void OnVideoLoaded(AppEvent evt)
	{
		videoButton.ShowLoading(false);
	}

	private void OnVideoRewarded(AppEvent<string> evt)
	{
		isRewarded = true;
	}

	/// <summary>
	/// Responds to the video player being closed, handling compensation
	/// depending on whether or not the player qualified for a reward.
	/// </summary>
	/// <param name="evt">Closed AppEvent</param>
	private void OnVideoClosed(AppEvent evt)
	{
        // Cleared first, so the button works again whether or not the video paid out. Without a
        // reward the dialog stays open and the button shows loading until another ad is ready.
        isClickVideoBtn = false;

        if (isRewarded)
		{
			Close(() =>
			{
				GameEvents.GameAddTimeEvent.Invoke(BottomBar.ADD_TIME_ON_FAIL);
			});
		}
		isRewarded = false;
		videoButton.ShowLoading(!AppRewardAd.MoreTime.IsLoadedWhenShow());
	}
}
