/*
 * Shows the end-of-level result: this level's answers, the chapter progress bar and the next,
 * retry and back buttons, plus an optional rewarded-video bonus. ShowDialog packs the level
 * outcome into a context, and Show then sets up the display, the rate prompt, ads and button
 * animations. The reward path runs on events: listeners added in AdLogic set flags on the reward,
 * load and close events. The close event then grants either coins or a spin dialog, depending on
 * mGiftType.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Carries one level's outcome and optional ad objects from ShowDialog into the dialog; the
/// parameterless constructor lets ShowDialog fill it with an object initializer.
/// </summary>
public class DoneGameDialogContext : DialogContext
{
    public bool isFirstPass;
    public bool isChapterEnd;
    public FloatVideoAd floatVideoAd;
    public InHouseAdLargeImg inHouseAdLargeImg;
    public LevelRecorder levelRecorder;

    public DoneGameDialogContext() : base(null)
    {
    }
}

public class DoneGameDialog : Dialog<DoneGameDialogContext>
{
    [SerializeField]
    ChapterProgressBar chapterProgressBar;

    [SerializeField]
    private Text levelTxt;
    [SerializeField]
    private Text thisAnswerTxt;
    [SerializeField]
    private Text evaluateTxt;
    [SerializeField]
    private Text guideCountTxt;

    [SerializeField]
    private Image evaluateImg;

    [SerializeField]
    private DoneGameGuide doneGameGuide;

    [SerializeField]
    List<Sprite> classSprite;

    [SerializeField]
    List<CanvasGroup> scaleBtn;

    /// <summary>
    /// Index 1 is used when the recorder's isFinish is set and index 0 otherwise; classSprite is
    /// indexed the same way.
    /// </summary>
    private string[] evaluateStrs = new string[] { "Didn't find all the differences", "Found all the differences" };

    /// <summary>
    /// Read in the untimed Init before any tween moves the shadow; the pulse loop slides the shadow
    /// to the mirrored x, −startFlashShadowX.
    /// </summary>
    private float startFlashShadowX;
    private Sequence doneFloatScaleSequence;

    [Header("Float Video ad")]
    [SerializeField] GameObject[] floatVideoAdPositions;

    [SerializeField]
    GameObject flashShadow;

    [SerializeField]
    Text adRewardCoinText;

    [SerializeField]
    RewardedAdButton adButton;

    [SerializeField]
    GameObject spinContainer;

    [SerializeField]
    CanvasGroup rewardGroup;

    int chapter
    {
        get
        {
            return dialogContext.levelRecorder.chapterInfo.Id;
        }
    }

    int level
    {
        get
        {
            return dialogContext.levelRecorder.levelInfo.Order;
        }
    }

    int thisCount
    {
        get
        {
            return dialogContext.levelRecorder.correctCount;
        }
    }

    /// <summary>
    /// Stored chapter count read in UnTimeModeInit; the bar animates toward it from the recorder's
    /// lastTotalAnswerCount.
    /// </summary>
    private int currentCount;

    bool isAdvances
    {
        get
        {
            return dialogContext.levelRecorder.isAdvances;
        }
    }

    /// <summary>
    /// Set in AdLogic and read by PlatButtonAnim.
    /// </summary>
    private bool isShowRewardBtn;
    private bool isInHouseAdShown; 
    /// <summary>
    /// Set by the reward event and cleared on the close event, which is where the reward is
    /// granted.
    /// </summary>
    private bool isRewarded;

    /// <summary>
    /// Once set, it blocks further ad shows and stops load events from re-enabling the button for
    /// the rest of the dialog's life.
    /// </summary>
    private bool isClickVideoBtn;
    private GiftType mGiftType;

    public static void ShowDialog(
        bool isFirstPass,
        bool isChapterEnd,
        FloatVideoAd floatVideoAd,
        InHouseAdLargeImg inHouseAdLargeImg,
        LevelRecorder levelRecorder)
    {
        DialogUtil.ShowDialogWithContext<DoneGameDialogContext>(
            "DoneGameDialog",
            new DoneGameDialogContext
            {
                isFirstPass = isFirstPass,
                isChapterEnd = isChapterEnd,
                floatVideoAd = floatVideoAd,
                inHouseAdLargeImg = inHouseAdLargeImg,
                levelRecorder = levelRecorder,
            },
            null
        );
    }

    public override void Show()
    {
        // Order matters: Init records startFlashShadowX before any pulse can use it, and AdLogic
        // sets isShowRewardBtn before PlatButtonAnim reads it.
        base.Show();
        Init();
        RateUs();
        AdLogic();
        PlatButtonAnim();
    }

    void GuideLogic()
    {
        // Runs only when the recorder reports no chapter unlock; the guide is given the same
        // handler as the next button.
        if (!dialogContext.levelRecorder.isUnlockChapter)
        {
            doneGameGuide.TryShowFirstGuide(OnNextClick);
        }
    }

    private void RateUs()
    {
        if (UserStrategy.ShouldShowRateusDialog())
        {
            DialogUtil.ShowDialog("RateUsDialog", null);
            CPlayerPrefs.SetBool("is_rate_us", true);
        }
    }

    void Init()
    {
        UnTimeModeInit();
    }

    void ChallengeModeInit()
    {
        var totalCount = dialogContext.levelRecorder.totalAnswerCount;

        // Starts the bar empty against the level's own answer total, then fills it to thisCount
        // after the scheduled delay.
        chapterProgressBar.Init(0, totalCount);

        levelTxt.text = "WILL DONE";

        thisAnswerTxt.text = string.Format("x {0}", thisCount);
        guideCountTxt.text = totalCount.ToString();

        evaluateTxt.gameObject.SetActive(false);
        evaluateImg.gameObject.SetActive(false);

        scaleBtn.ForEach(x => x.transform.localScale = Vector3.zero);

        startFlashShadowX = flashShadow.transform.localPosition.x;

        Timer.Schedule(1, () =>
        {
            chapterProgressBar.SetValue(thisCount, totalCount, true, ProgressComplete);
        }, this);
    }

    void UnTimeModeInit()
    {
        // Init lays out the markers and may fill the bar to the stored count; the SetValue below
        // then puts the bar back to lastCount without animation, so the later fill starts from
        // there.
        chapterProgressBar.Init(chapter);
        levelTxt.text = string.Format("LEVEL {0}", level);

        var lastCount = dialogContext.levelRecorder.lastTotalAnswerCount;

        currentCount = ChapterProgressManager.Instance.GetChapterAnswerCount(chapter);

        var totalNeedCount = ChapterProgressManager.Instance.GetChapterTotalAnswerCount(chapter);

        thisAnswerTxt.text = string.Format("x {0}", thisCount);

        guideCountTxt.text = totalNeedCount.ToString();


        var isFinish = dialogContext.levelRecorder.isFinish;

        // A finished level shows the second message and sprite, an unfinished one the first.
        evaluateTxt.text = isFinish ? evaluateStrs[1] : evaluateStrs[0];
        evaluateImg.sprite = isFinish ? classSprite[1] : classSprite[0];

        scaleBtn.ForEach(x=>x.alpha = 0);

        chapterProgressBar.SetValue(lastCount, totalNeedCount);

        startFlashShadowX = flashShadow.transform.localPosition.x;

        // After Timer.Schedule's delay of 1, the bar animates from lastCount to currentCount only
        // if the level advanced progress. ProgressComplete runs either way, through the bar's
        // callback or directly.
        Timer.Schedule(1, () =>
        {
            if (isAdvances)
            {
                chapterProgressBar.SetValue(currentCount, totalNeedCount, true, ProgressComplete);
            }
            else
            {
                ProgressComplete();
            }
        }, this);
    }

    void ProgressComplete()
    {
        GuideLogic();

        // Scales each button to 1 over 0.1 while PlatButtonAnim handles their fade.
        scaleBtn.ForEach(x =>
        {
            x.transform.DOScale(1, 0.1f);
        });
    }

    public void OnRetryClick()
    {
        SoundManager.ClickSound();

        // Makes this level current so that GotoLevel reloads it.
        LevelManager.Instance.SetCurrentLevel(chapter, dialogContext.levelRecorder.levelInfo.Order);
        GotoLevel();
    }

    public void OnNextClick()
    {
        SoundManager.ClickSound();

        // At a chapter's end, moving on needs the pass threshold; if it is not met, a notice
        // dialog opens and no navigation happens.
        if (dialogContext.isChapterEnd && !ChapterProgressManager.Instance.IsReachStandard(chapter))
        {
            NoReachStandardDialog.ShowDialog();
            return;
        }

        GotoLevel();
    }

    public void OnBackClickEvent()
    {
        SoundManager.ClickSound();

        SceneNavigator.GotoLevelList();
    }

    void GotoLevel()
    {
        // Goes to whatever LevelManager holds as current: OnRetryClick sets it first, and
        // OnNextClick uses the value it already holds.
        SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
    }

    void AdLogic()
    {
        // The display level minus one is the value given to the gift, strategy and analytics calls
        // throughout this dialog.
        isShowRewardBtn = GiftManager.Instance.IsShowRewardButton(LevelManager.Instance.GetDisplayLevel() - 1);
        adRewardCoinText.text = string.Format("+{0}", RewardManager.GetLevelFinishVideoRewardCoins());

        // These listeners are removed in OnDestroy, or earlier on the spin reward path.
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);

        FirebaseAnalyticsUtil.recordUserBehavior("Finish_show", LevelManager.Instance.GetDisplayLevel() - 1);
        ShowAdsIfNeeded();
    }

    void OnDestroy()
    {
        UnRegisterAdCallBack();
        // The ?. is needed because the sequence exists only once a video button pulse has started.
        doneFloatScaleSequence?.Kill();
    }

    private void UnRegisterAdCallBack()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);
    }

    void ShowAdsIfNeeded()
    {
        // The float video ad shows at once and the in-house ad after Timer.Schedule's delay of 3.
        ShowFloatVideoAd();
        Timer.Schedule(3, ()=>{
            ShowInHouseAd();
        }, this);
    }

    void ShowFloatVideoAd()
    {
        if (dialogContext.floatVideoAd != null)
        {
            dialogContext.floatVideoAd.ShowAtRandomPosition(floatVideoAdPositions);
        }
    }

    bool ShowInHouseAd()
    {
        if (isInHouseAdShown)
        {
            return false;
        }
        if (dialogContext.inHouseAdLargeImg != null && dialogContext.inHouseAdLargeImg.IsLoaded())
        {
            InHouseAdDialog.ShowAd(dialogContext.inHouseAdLargeImg);
            isInHouseAdShown = true;
            return true;
        }
        return false;
    }

    public void OnRewardVideoClicked()
    {
        if (isClickVideoBtn)
        {
            return;
        }

        // Returns without doing anything until the double ad reports it is loaded, so the click
        // flag is set only when a show really starts.
        if (!AppRewardAd.Double.IsLoadedWhenShow())
        {
            return;
        }
        isClickVideoBtn = true;
        AppRewardAd.Double.ShowAd();
        if (mGiftType == GiftType.DoubleVideo)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Finsh_double_click", LevelManager.Instance.GetDisplayLevel() - 1);
        }
        else if (mGiftType == GiftType.SpinReward)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Finsh_luckyspin_click", LevelManager.Instance.GetDisplayLevel() - 1);
        }
        RemoteAnalytics.LogLFVideoAdShow();
    }

    void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    void OnVideoLoaded(AppEvent evt) 
    {
        // A load event after a click or a reward leaves the button as it is.
        if (!isClickVideoBtn && !isRewarded)
        {
            adButton.GetComponent<Button>().interactable = true;
            adButton.ShowLoading(false);
            PlayVideoButtonAnim(adButton.gameObject);
        }
    }

    void OnVideoClosed(AppEvent evt)
    {
        // The reward is granted on close and not on the reward event. A reward followed by close
        // hides the button and runs OnReward, while a close without reward disables the button
        // until a later load event enables it again.
        if (isRewarded)
        {
            isRewarded = false;
            adButton.gameObject.SetActive(false);
            OnReward();
        }
        else
        {
            adButton.GetComponent<Button>().interactable = false;
        }
    }

    void OnReward()
    {
        if (mGiftType == GiftType.SpinReward)
        {
            // The listeners are removed before the spin dialog opens, so this dialog stops
            // reacting to later double-video events.
            UnRegisterAdCallBack();
            var context = new SpinRewardDialogContext() { IsGuideSpin = false, DisableSpinAgain = false };
            DialogUtil.ShowDialogWithContext<SpinRewardDialogContext>("SpinRewardDialog", context, null);
        }
        else if (mGiftType == GiftType.DoubleVideo)
        {
            AddCoinsAnimation.AddCoins(RewardManager.GetLevelFinishVideoRewardCoins(), adButton.transform.position, true);
        }
        PlatformUtils.ReportRealTimeEvent("winpage_reward", "click", GetLogTag());
    }

    private string GetLogTag()
    {
        if (mGiftType == GiftType.SpinReward)
        {
            return "spin";
        }
        return "coin";
    }

    void PlayVideoButtonAnim(GameObject buttonObject)
    {
        float delay = 2f;
        // One pulse loop at a time: a later load event finds it already running.
        if (doneFloatScaleSequence != null)
        {
            return;
        }

        // One loop waits 2, sweeps the shadow to −startFlashShadowX, then pulses the button to 1.1
        // twice with 0.1 gaps; SetLoops(-1) repeats it until OnDestroy kills it.
        buttonObject.transform.localScale = Vector3.one;
        doneFloatScaleSequence = DOTween.Sequence();
        doneFloatScaleSequence.AppendInterval(delay);
        doneFloatScaleSequence.Append(flashShadow.transform.DOLocalMoveX(-startFlashShadowX, 0.6f));
        doneFloatScaleSequence.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        doneFloatScaleSequence.Append(buttonObject.transform.DOScale(1f, 0.2f));
        doneFloatScaleSequence.AppendInterval(0.1f);
        doneFloatScaleSequence.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        doneFloatScaleSequence.Append(buttonObject.transform.DOScale(1f, 0.2f));
        doneFloatScaleSequence.AppendInterval(0.1f);
        doneFloatScaleSequence.SetLoops(-1);
    }

    void PlatButtonAnim()
    {
        float playAnimDuration = 0.6f;
        // Buttons fade in after 0.6, or after 2.2 when the reward button shows and UserStrategy
        // does not allow the early display.
        float btnDelay = playAnimDuration;

        if (isShowRewardBtn)
        {
            if (!UserStrategy.IsDoubleBtnNotDelayShow(LevelManager.Instance.GetDisplayLevel() - 1))
            {
                btnDelay = 2200 / 1000f;
            }
        }
        scaleBtn.ForEach(x => PlayFadeAndScaleAnim(x, btnDelay));
        adButton.gameObject.SetActive(false);

        //action_button_show
        if (isShowRewardBtn)
        {
            rewardGroup.gameObject.SetActive(true);
            rewardGroup.alpha = 0;
            mGiftType = GiftManager.Instance.GetWinpageGiftType(LevelManager.Instance.GetDisplayLevel() - 1);
            spinContainer.SetActive(mGiftType == GiftType.SpinReward);
            // The button follows ad readiness: a ready ad enables it, otherwise it shows loading
            // until the loaded event arrives.
            if (AppRewardAd.Double.IsLoadedWhenShow())
            {
                adButton.GetComponent<Button>().interactable = true;
                adButton.ShowLoading(false);
            }
            else
            {
                adButton.GetComponent<Button>().interactable = false;
                adButton.ShowLoading(true);
            }
            // The reward group fades in after 0.6, then ShowRewardButton starts the pulse if the
            // ad is ready and logs the show.
            PlayFadeAndScaleAnim(rewardGroup, playAnimDuration, ShowRewardButton);
        }
    }

    void ShowRewardButton()
    {
        if (AppRewardAd.Double.IsLoadedWhenShow())
        {
            PlayVideoButtonAnim(adButton.gameObject);
        }
        PlatformUtils.ReportRealTimeEvent("winpage_reward", "show", GetLogTag());
    }

    void PlayFadeAndScaleAnim(CanvasGroup canvasGroup, float delay, System.Action action = null)
    {
        canvasGroup.gameObject.SetActive(true);
        canvasGroup.transform.localScale = Vector3.zero;
        Sequence mySequence = DOTween.Sequence();
        // Join plus the same SetDelay runs the fade and scale together; SetUpdate(true) makes the
        // sequence ignore the time scale.
        mySequence.Join(canvasGroup.DOFade(1f, 0.5f).SetDelay(delay));
        mySequence.Join(canvasGroup.transform.DOScale(1f, 0.5f).SetDelay(delay));
        mySequence.SetUpdate(true);
        if (action != null)
        {
            mySequence.OnComplete(action.Invoke);
        }
    }
}
