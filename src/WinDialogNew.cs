/*
 * Runs the level-complete screen. Show resets the buttons, fills in the level title, character,
 * clue slots and the mission icon of the next level, then decides between a "find the truth" entry
 * button and a rewarded-video offer. It subscribes to the three double-video events, shows a
 * floating ad, and schedules an in-house ad for 3 seconds later. Clue slots are filled in chapter
 * order: collected clues open their puzzle dialog and refresh themselves once solved, while
 * uncollected ones show as dark silhouettes. The Next action goes to an unshown in-house ad first,
 * then to the level list, a hidden level or chapter list, or the next level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WinDialogNewContext : DialogContext
{
    public int Chapter { get; private set; }
    public int Level { get; private set; }
    public FloatVideoAd FloatVideoAd { get; set; }
    public bool IsFirstPass { get; set; }
    public bool IsChapterEnd { get; set; }
    public InHouseAdLargeImg InHouseAdLargeImg { get; set; }
    public List<Clue> CollectClues { get; set; }

    /// <summary>
    /// Chapter and Level are fixed here, while the remaining properties can be changed after
    /// construction.
    /// </summary>
    public WinDialogNewContext(int chapter, int level, FloatVideoAd floatVideoAd, bool isFirstPass, bool isChapterEnd, InHouseAdLargeImg inHouseAdLargeImg, List<Clue> collectClues) : base(null)
    {
        Chapter = chapter;
        Level = level;
        FloatVideoAd = floatVideoAd;
        IsFirstPass = isFirstPass;
        IsChapterEnd = isChapterEnd;
        InHouseAdLargeImg = inHouseAdLargeImg;
        CollectClues = collectClues;
    }
}

public class WinDialogNew : Dialog<WinDialogNewContext>
{
    /// <summary>
    /// Side length of the square image created in each clue slot.
    /// </summary>
    private const float CLUE_IMG_SIZE = 120f;
    public CanvasGroup btn1;
    public CanvasGroup btn2;
    public Image iconGroup;

    public Image icon;
    private bool isRewarded;
    private bool isClickVideoBtn;
    public RawImage character;
    public WinDialogNewClue[] clues;
    public GameObject imagePrefab;
    /// <summary>
    /// Gets an entry only for collected clues, yet UpdateClueView indexes it by slot number, so the
    /// two only line up while collected clues come before uncollected ones in slot order.
    /// </summary>
    private List<Image> clueImgList;
    /// <summary>
    /// Holds every non-answer clue in slot order, so a clue's position here is also the index of
    /// its slot in clues.
    /// </summary>
    private readonly List<Clue> clueList = new List<Clue>();
    public GameObject coinContainer;
    public GameObject spinContainer;
    [SerializeField] private GameObject flashShadow;

    public Button coinGroupButton;
    public Button energyGroupButton;
    [SerializeField]private CanvasGroup endingEntryBtn;
    [SerializeField] private Text endingEntryText;
    [SerializeField] private Text levelTitle;
    private float startFlashShadowX;

    private ChapterInfo chapterInfo;
    private ChapterInfo lastChapterInfo;

    [Header("Float Video ad")]
    [SerializeField] public GameObject[] floatVideoAdPositions;

    public RewardedAdButton adButton;
    public CanvasGroup rewardGroup;
    
    public Text adRewardCoinText;

    private bool isShowRewardBtn;
    private bool isShowQuestionBtn;
    private GiftType mGiftType;

    private bool isInHouseAdShown;
    
    public override void Show()
    {
        base.Show();
        // The buttons start invisible so that PlatButtonAnim can fade them in.
        btn1.alpha = 0f;
        btn2.alpha = 0f;
        endingEntryBtn.alpha = 0f;
        clueImgList = new List<Image>();

        levelTitle.text = string.Format("LEVEL {0}", dialogContext.Level);
        // The shadow's starting x is recorded before any animation moves it, because
        // PlayVideoButtonAnim sends the shadow to the mirrored position -x.
        startFlashShadowX = flashShadow.transform.localPosition.x;
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
        // The previous chapter is only used by OnAnswerBtnClicked. For chapter 1, this asks for
        // chapter 0.
        lastChapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter - 1);
        ShowEndingCharacter();
        // ShowClue must run before the first-pass highlight below, because that highlight searches
        // clueList to find the clue's slot.
        ShowClue();


        isShowRewardBtn = GiftManager.Instance.IsShowRewardButton(LevelManager.Instance.GetDisplayLevel() - 1);
        // At a chapter end whose chapter has a puzzle dialog, the question entry replaces the
        // reward offer.
        if (dialogContext.IsChapterEnd && !String.IsNullOrEmpty(chapterInfo.PuzzleDialog))
        {
            isShowRewardBtn = false;
            isShowQuestionBtn = true;
        }
        
        adRewardCoinText.text = string.Format("+{0}",RewardManager.GetLevelFinishVideoRewardCoins());

        // The icon shows the mission of the following level. When that level does not exist,
        // iconGroup keeps its current state.
        LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(chapterInfo, dialogContext.Level + 1);
        if (levelInfo != null)
        {
            MissionType missionType = levelInfo.MissionType;
            if (missionType == MissionType.None)
            {
                iconGroup.gameObject.SetActive(false);
            }
            else
            {
                iconGroup.gameObject.SetActive(true);
                // The icon list is offset by one, so the mission type with numeric value 2 uses
                // iconList[1].
                icon.sprite = StoryAssetsManager.Instance.iconList[(int) missionType - 1];
            }
        }

        PlatButtonAnim();
        // These listeners are added each time Show runs. They are removed in OnDestroy, or earlier
        // in OnReward after a spin reward.
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);

        if (UserStrategy.ShouldShowRateusDialog())
        {
            DialogUtil.ShowDialog("RateUsDialog");
            CPlayerPrefs.SetBool("is_rate_us", true);
        }
        InitEnergyAndCoin();
        
        // Only on a first pass, only the first collected clue is highlighted, and only when it is
        // still unanalysed and has a puzzle to open. A match needs both the same LevelId and the
        // same Order.
        if (dialogContext.IsFirstPass && dialogContext.CollectClues != null && dialogContext.CollectClues.Count > 0)
        {
            Clue clue = dialogContext.CollectClues.First();
            if(!ClueRecodeManager.IsClueAnalysed(clue) && !string.IsNullOrEmpty(clue.PuzzleDialog))
            {
                int index = clueList.FindIndex((x) => x.LevelId == clue.LevelId && x.Order == clue.Order);
                if(index != -1)
                {
                    clues[index].AlterScanLight(1);
                    clues[index].New();
                }
            }
        }

        FirebaseAnalyticsUtil.recordUserBehavior("Finish_show",LevelManager.Instance.GetDisplayLevel() - 1);
        // Shows the floating video ad now and tries the in-house ad 3 seconds later.
        ShowAdsIfNeeded();
    }

    private void InitEnergyAndCoin()
    {
        EnergyGroup energyGroup = energyGroupButton.GetComponent<EnergyGroup>();
        if (energyGroup != null)
        {
            energyGroup.SetLogTag("Finish_head_live");
        }
        CoinGroup coinGroup = coinGroupButton.GetComponent<CoinGroup>();
        if (coinGroup != null)
        {
            coinGroup.SetLogTag("Finish_head_coin");
        }
    }

    private void ShowEndingCharacter()
    {
        // The win character differs when the finished level is the chapter's last, for example
        // level 12 of a 12-level chapter.
        var isLastLevel = dialogContext.Level == chapterInfo.LevelList.Length;
        character.texture = StoryAssetsManager.Instance.GetStoryWinCharacter(chapterInfo.StoryId, isLastLevel);
        character.SetNativeSize();
    }

    private void ShowRewardButton()
    {
        // If the video is not loaded yet, OnVideoLoaded starts the button animation later.
        if (AppRewardAd.Double.IsLoadedWhenShow())
        {
            PlayVideoButtonAnim(adButton.gameObject);
        }
        
        PlatformUtils.ReportRealTimeEvent("winpage_reward","show",GetLogTag());
    }

    private void PlatButtonAnim()
    {
        // btn1 and btn2 wait 2.2 s instead of 0.6 s while the reward offer shows, unless strategy
        // allows an immediate show.
        float rewardDelay = 0.6f;
        float btnDelay = rewardDelay;
        if (!isShowQuestionBtn && isShowRewardBtn && !UserStrategy.IsDoubleBtnNotDelayShow(LevelManager.Instance.GetDisplayLevel() - 1))
        {
            btnDelay = 2.2f;
        }

        btn1.gameObject.SetActive(true);
        btn2.gameObject.SetActive(true);
        PlayFadeAndScaleAnim(btn1, btnDelay);
        PlayFadeAndScaleAnim(btn2, btnDelay);
        adButton.gameObject.SetActive(false);

        // The question entry appears at once at full alpha, with the chapter's question or "Find
        // the truth" upper-cased. The reward group instead fades in after 0.6 seconds.
        if (isShowQuestionBtn)
        {
            string content = String.IsNullOrEmpty(chapterInfo.Question)
                ? "Find the truth"
                : chapterInfo.Question;
            endingEntryText.text = content.ToUpper();
            endingEntryBtn.gameObject.SetActive(true);
            endingEntryBtn.alpha = 1f;
        }
        else
        {
            endingEntryBtn.gameObject.SetActive(false);
            if (isShowRewardBtn)
            {
                rewardGroup.gameObject.SetActive(true);
                rewardGroup.alpha = 0f;
                // The gift type decides which reward container is visible and which log tag is
                // used.
                mGiftType = GiftManager.Instance.GetWinpageGiftType(LevelManager.Instance.GetDisplayLevel() - 1);
                coinContainer.SetActive(mGiftType == GiftType.Coin);
                spinContainer.SetActive(mGiftType == GiftType.SpinReward);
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
                // ShowRewardButton runs only when the fade-in sequence completes.
                PlayFadeAndScaleAnim(rewardGroup, rewardDelay, ShowRewardButton);
            }
        }
    }

    private void PlayFadeAndScaleAnim(CanvasGroup canvasGroup, float delay, Action action = null)
    {
        // The scale is set to zero first, so the group grows from nothing. Both tweens share the
        // delay and last 0.5 seconds, so with a 0.6 delay the group is fully shown at 1.1 seconds
        // on unscaled time, and the callback fires then.
        canvasGroup.transform.localScale = Vector3.zero;
        Sequence s = DOTween.Sequence();
        s.Join(canvasGroup.DOFade(1f, 0.5f).SetDelay(delay));
        s.Join(canvasGroup.transform.DOScale(1f, 0.5f).SetDelay(delay));
        s.SetUpdate(true);
        if(action!=null)s.OnComplete(action.Invoke);
    }

    /// <summary>
    /// Levels without clues are skipped, and answer clues get no slot. For example, two clue levels
    /// with 3 clues each, one of them an answer, use slots 0 to 3, and with 6 slots, slots 4 and 5
    /// are switched off.
    /// </summary>
    private void ShowClue()
    {
        int index = 0;
        for (int i = 0; i < chapterInfo.LevelList.Length; i++)
        {
            LevelInfo item = chapterInfo.LevelList[i];
            if (item.IsClue)
            {
                // 已通关章节，全部获取
                if (dialogContext.Chapter <= LevelManager.Instance.PassedChapter)
                {
                    for (int j = 0; j < item.Clues.Length; ++j)
                    {
                        var clue = item.Clues[j];
                        if (!clue.IsAnswer)
                        {
                            clueList.Add(clue);
                            MarkClueCollected(clue, index, true);
                            ++index;
                        }
                    }
                }
                // 未通关章节，只展示已经通关的关卡中的线索
                else
                {
                    for (int j = 0; j < item.Clues.Length; ++j)
                    {
                        var clue = item.Clues[j];
                        if (!clue.IsAnswer)
                        {
                            clueList.Add(clue); 
                            //关卡已经通过，展示最新线索
                            if (item.Order <= LevelManager.Instance.PassedLevel)
                            {
                                MarkClueCollected(clue, index, true);
                            }
                            else
                            {
                                MarkClueCollected(clue, index, false);
                            }
                            ++index;
                        }
                    }
                }
            }
        }

        for (int i = index; i < clues.Length; i++)
        {
            clues[i].gameObject.SetActive(false);
        }
    }

    private void MarkClueCollected(Clue clue, int index, bool isCollected)
    {
        if (isCollected)
        {
            // A collected clue gets a 120 by 120 image that keeps its aspect ratio. It is added to
            // clueImgList before UpdateClueView reads it by index.
            GameObject go = Instantiate(imagePrefab, clues[index].clueParent);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(CLUE_IMG_SIZE, CLUE_IMG_SIZE);
            Image img = go.GetComponent<Image>();
            img.preserveAspect = true;
            clueImgList.Add(img);
            UpdateClueView(clue, index);
            clues[index].enabled = true;
            clues[index].SetClickEvent(() =>
            {
                FirebaseAnalyticsUtil.recordUserBehavior("winNew_clue_check");
                Action finishCallback = null;
                // Whether the clue is analysed is checked on each click. Only a clue not yet
                // analysed passes a callback, which marks it analysed, saves the record and
                // refreshes its slot after the puzzle finishes.
                if (!ClueRecodeManager.IsClueAnalysed(clue))
                {
                    finishCallback = () =>
                    {
                        clue.SetAnalyse(true);
                        ClueRecodeManager.Instance.SaveClueRecode(clue);
                        UpdateClueView(clue, index);
                    };
                }
                DialogUtil.ShowDialogWithContext(clue.PuzzleDialog, new MiniGameDialogContext()
                {
                    isMatched = ClueRecodeManager.IsClueAnalysed(clue),
                    Clue = clue,
                    finishCallback = finishCallback
                });
            });
        }
        else
        {
            GameObject go = Instantiate(imagePrefab, clues[index].clueParent);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(CLUE_IMG_SIZE, CLUE_IMG_SIZE);
            Image img  = go.GetComponent<Image>();
            img.preserveAspect = true;
            img.sprite = clue.GetSprite();
            // An uncollected clue shows its sprite tinted black at 0.6 alpha as a silhouette, gets
            // no click handler, and is not added to clueImgList.
            img.color = new Color(0f,0f,0f,0.6f);
            clues[index].Hide();
        }
    }

    private void UpdateClueView(Clue clue, int index)
    {
        // Clears the scan light and the "new" badge, then picks the view. A clue using
        // "ImportantClueDialog" always shows as analysed with its alternate sprite, and any other
        // clue follows its saved analysed state. This method is also passed to
        // ChapterPuzzleDialogContext.
        bool isAnalysed = ClueRecodeManager.IsClueAnalysed(clue);
        clues[index].AlterScanLight(0);
        clues[index].HideNew();
        if ("ImportantClueDialog".Equals(clue.PuzzleDialog))
        {
            clues[index].UpdateClueView(true);
            clueImgList[index].sprite = clue.GetSprite(true);
        }
        else
        {
            clues[index].UpdateClueView(isAnalysed);
            clueImgList[index].sprite = clue.GetSprite();
        }
    }

    private void OnDestroy()
    {
        UnRegisterAdCallBack();
    }

    private void UnRegisterAdCallBack()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);
    }

    protected override bool HandleBackEvent()
    {
        OnLevelListClicked();
        return true;
    }

    public void OnBackBtnClicked()
    {
        OnLevelListClicked();
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_head_back", LevelManager.Instance.GetDisplayLevel() - 1);
    }
    
    public void OnAnswerBtnClicked()
    {
        // Opens the previous chapter's puzzle dialog, using the lastChapterInfo loaded in Show.
        DialogUtil.ShowDialogWithContext(lastChapterInfo.PuzzleDialog, new ChapterPuzzleDialogContext(dialogContext.Chapter-1, null, null));
    }

    public void OnLevelListBtnClicked()
    {
        OnLevelListClicked();
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_list_click", LevelManager.Instance.GetDisplayLevel() - 1);
    }

    public void OnLevelListClicked()
    {
        SceneNavigator.GotoLevelList();
        SoundManager.ClickSound();
    }

    public void OnNextClick()
    {
        SoundManager.ClickSound();
        NextClick();
    }

    private void NextClick()
    {
        // An in-house ad that is loaded and not yet shown takes priority, and showing it ends the
        // step. After the ad has been shown once, by this click or by the 3-second timer, Next
        // goes to the level list. Otherwise, a chapter end in retention test mode tries the hidden
        // level and then falls back to the chapter list. Any other case loads the current chapter
        // and level. The log entry is recorded in every case.
        if (!ShowInHouseAd())
        {
            if (isInHouseAdShown)
            {
                SceneNavigator.GotoLevelList();
            } else if (dialogContext.IsChapterEnd && UserStrategy.IsRetentionTestMode())
            {
                if (!ShowHiddenLevel())
                {
                    SceneNavigator.GotoChapterList(dialogContext.IsFirstPass);
                }
            }
            else
            {
                SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
            }
        }

        FirebaseAnalyticsUtil.recordUserBehavior("Finish_next_click", LevelManager.Instance.GetDisplayLevel() - 1);
    }
    

    public void OnFindTheTruthClicked()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("winNew_find_truth");
        DialogUtil.ShowDialogWithContext(chapterInfo.PuzzleDialog, new ChapterPuzzleDialogContext(dialogContext.Chapter, OnEndingClose, UpdateClueView));
    }

    void OnEndingClose()
    {
        // After the chapter puzzle closes, the entry button gives way to the two buttons at full
        // alpha, and the flow continues as if Next were pressed.
        endingEntryBtn.gameObject.SetActive(false);
        btn1.gameObject.SetActive(true);
        btn1.alpha = 1f;
        btn2.gameObject.SetActive(true);
        btn2.alpha = 1f;
        NextClick();
    }

    public void OnRewardVideoClicked()
    {
        // isClickVideoBtn is never cleared, so the video can be started only once per dialog, and
        // only when it is loaded.
        if (isClickVideoBtn)
        {
            return;
        }

        if (!AppRewardAd.Double.IsLoadedWhenShow())
        {
            return;
        }
        
        isClickVideoBtn = true;
        AppRewardAd.Double.ShowAd();

        if (mGiftType == GiftType.Coin)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Finsh_double_click", LevelManager.Instance.GetDisplayLevel() - 1);
        }
        else if (mGiftType == GiftType.SpinReward)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Finsh_luckyspin_click", LevelManager.Instance.GetDisplayLevel() - 1);
        }

        RemoteAnalytics.LogLFVideoAdShow();
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        // A late load enables the button only while the video has been neither started nor
        // rewarded.
        if (!isClickVideoBtn && !isRewarded)
        {
            adButton.GetComponent<Button>().interactable = true;
            adButton.ShowLoading(false);
            PlayVideoButtonAnim(adButton.gameObject);
        }
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // The reward is granted only if the reward event arrived before the close event. A close
        // without a reward disables the button.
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
            // The listeners are removed before the spin dialog opens, so later double-video events
            // no longer reach this dialog.
            UnRegisterAdCallBack();
            SpinRewardDialogContext spinRewardDialogContext = new SpinRewardDialogContext()
            {
                IsGuideSpin = false,
                DisableSpinAgain = false
            };
            DialogUtil.ShowDialogWithContext("SpinRewardDialog", spinRewardDialogContext);    
        }
        else if (mGiftType == GiftType.Coin)
        {
            AddCoinsAnimation.AddCoins(RewardManager.GetLevelFinishVideoRewardCoins(), adButton.transform.position, true);    
        }
        
        PlatformUtils.ReportRealTimeEvent("winpage_reward","click",GetLogTag());
    }

    string GetLogTag()
    {
        // Any gift type other than spin, including none, is logged as "coin".
        if (mGiftType == GiftType.SpinReward)
        {
            return "spin";
        }

        return "coin";
    }

    private void PlayVideoButtonAnim(GameObject buttonObject)
    {
        // One cycle waits 2 seconds, moves the shadow for 0.6 seconds, then pulses the button to
        // 1.1 twice, at 0.2 seconds each way with 0.1-second pauses. That makes 3.6 seconds per
        // cycle, and the cycle repeats without end on scaled time.
        float delay = 2f;
        
        buttonObject.transform.localScale = Vector3.one;
        Sequence s = DOTween.Sequence();
        s.AppendInterval(delay);
        s.Append(flashShadow.transform.DOLocalMoveX(-startFlashShadowX, 0.6f));
        s.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        s.Append(buttonObject.transform.DOScale(1f, 0.2f));
        s.AppendInterval(0.1f);
        s.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        s.Append(buttonObject.transform.DOScale(1f, 0.2f));
        s.AppendInterval(0.1f);

        s.SetLoops(-1);
    }

 
    private void ShowAdsIfNeeded()
    {
        ShowFloatVideoAd();
        Timer.Schedule(3, () =>
        {
            ShowInHouseAd();
        }, this);
    }

    private void ShowFloatVideoAd()
    {
        if (dialogContext.FloatVideoAd != null)
        {
            dialogContext.FloatVideoAd.ShowAtRandomPosition(floatVideoAdPositions);
        }
    }

    bool ShowInHouseAd()
    {
        
        // The in-house ad is shown at most once per dialog. The method returns true only on the
        // call that actually shows it.
        if (isInHouseAdShown)
        {
            return false;
        }
        
        if(dialogContext.InHouseAdLargeImg!=null && dialogContext.InHouseAdLargeImg.IsLoaded())
        {
            InHouseAdDialog.ShowAd(dialogContext.InHouseAdLargeImg);
            isInHouseAdShown = true;
            return true;
        }
        return false;
    }

    public bool ShowHiddenLevel()
    {
        // With no context, the defaults are not a chapter end, not a first pass, and chapter 1.
        // The method returns true only when it opened the reminder dialog for the current new-mode
        // level.
        bool isChapterEnd = dialogContext != null && dialogContext.IsChapterEnd;
        bool isFirstPass = dialogContext != null && dialogContext.IsFirstPass;
        int chapter = dialogContext?.Chapter??1;
        if (UserStrategy.ShouldShowHiddenLevel(isChapterEnd, isFirstPass, chapter))
        {
            DialogUtil.ShowDialogWithContext("NewModeReminderDialog", new NewModeReminderDialogContext(LevelManager.Instance.GetNewModeLevelInfo(LevelManager.Instance.NewModeCurrentLevel)));
            return true;
        }
        return false;
    }
}
