/*
 * Runs a ten-second relive countdown that offers two ways to continue: watching a rewarded video
 * or spending 200 coins. Update drains the progress bar and closes the dialog when time runs out.
 * Video progress arrives through three dispatcher events registered in Start and removed in
 * OnDestroy. Flags set along the way decide the value sent to ReliveTimerDialogResume on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReliveTimerDialogContext : DialogContext
{
    public ReliveTimerDialogContext() : base(null)
    {
    }
}

public class ReliveTimerDialog : Dialog<ReliveTimerDialogContext>
{
    public const float TIME_OUT=10f;
    [SerializeField] public Image progress;
    [SerializeField] public RewardedVideoButton continueButton;
    [SerializeField] public Button consumeButton;
    [SerializeField] public Text energyCostText;
    [SerializeField] public Text timerText;
    /// <summary>
    /// Seconds elapsed since updates began; isOver stops the count once TIME_OUT is reached.
    /// </summary>
    float time = 0;
    bool isOver = false;
    bool isClickVideoBtn;
    bool isRewarded;
    bool isConsume;

    void Start()
    {
        RegEvents();
        // Balance is checked only here, so the button's state reflects coins at Start.
        if (WalletManager.Instance.Coins < 200)
        {
            consumeButton.interactable = false;
        }
        energyCostText.text = 200.ToString();
        var levelTime = ConfigController.GetLevelTime();
        // A level time of 120 shows "+2MIN", while 90 shows "+90s".
        if (levelTime % 60 == 0)
        {
            timerText.text = $"+{levelTime / 60}MIN";
        }
        else
        {
            timerText.text = $"+{levelTime}s";
        }
    }
    void Update()
    {
        if (isOver) return;
        time += Time.deltaTime;
        if (time < TIME_OUT)
        {
            // At 2.5 seconds the fill is 1 - 2.5 / 10 = 0.75.
            progress.fillAmount = 1 - time / TIME_OUT;
        }
        else
        {
            progress.fillAmount = 0;
            // Set before OnTimerEnd so the timeout close runs only once.
            isOver = true;
            OnTimerEnd();
        }
    }
    void OnDestroy()
    {
        UnregEvents();
    }
    protected override bool HandleBackEvent()
    {
        return true;
    }
    public override void Show()
    {
        base.Show();
        OnSetContent();
    }
    void OnSetContent()
    {
        var isLoaded = VideoController.Instance.IsLoaded(AppRewardAd.Relive);
        // The spinner stays until OnVideoLoaded clears it after the requested load finishes.
        continueButton.ShowLoading(!isLoaded);
        if (!isLoaded)
        {
            VideoController.Instance.LoadAd(AppRewardAd.Relive);
        }
    }
    void RegEvents()
    {
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
    }

    void UnregEvents()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
    }
    public void OnContinueClick()
    {
        isClickVideoBtn = true;
        VideoController.Instance.TryLookVideo(AppRewardAd.Relive);
    }
    public void OnConsumeClick()
    {
        // Balance is checked again at click time.
        if (WalletManager.Instance.Coins >= 200)
        {
            isConsume = true;
            WalletManager.Instance.ConsumeCoins(200);
            PlatformUtils.ReportEvent("spent_coin", "relive_timeout", 200.ToString());
            
            Close(() => Relive());
        }
        else
        {
            PlatformUtils.ShowToast("Not enough money!");
        }
    }
    void Relive()
    {
        OnClose();
    }
    public void OnTimerEnd()
    {
        Close(() =>
        {
            OnClose();
        });
    }
    public void OnCloseClick()
    {
        Close(() =>
        {
            OnClose();
        });
    }

    void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }
    void OnVideoLoaded(AppEvent evt)
    {
        // Load events after a click or reward are ignored so the button is not reset mid-flow.
        if (!isClickVideoBtn && !isRewarded)
        {
            continueButton.Button.interactable = true;
            continueButton.ShowLoading(false);
        }
    }
    void OnVideoClosed(AppEvent evt)
    {
        // Relies on the rewarded event arriving before the closed event; otherwise the video
        // button is disabled.
        if (isRewarded)
        {
            continueButton.gameObject.SetActive(false);
            Close(() => Relive());
        }
        else
        {
            continueButton.Button.interactable = false;
        }
    }
    protected void OnClose()
    {
        // Passes true only when the player neither spent coins nor earned the video reward.
        GameEvents.ReliveTimerDialogResume.Invoke(!isConsume&&!isRewarded);
    }
}
