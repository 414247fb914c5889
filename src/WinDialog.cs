/*
 * Runs the level-complete screen. Show fills the level title and the clue slots, then chooses
 * between a chapter-ending question button and a rewarded-video button. It also animates the
 * buttons in, subscribes to the double-video ad events, and schedules the float and in-house ads.
 * Clicking a collected clue opens its puzzle dialog, which can mark the clue as analysed and
 * refresh its slot. The ad handlers share isClickVideoBtn and isRewarded, so a reward is paid on
 * close only if a rewarded event came first. Next prefers an in-house ad, then the hidden-level
 * reminder at a chapter end in retention test mode, and otherwise the next level.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WinDialog : Dialog<WinDialogContext>
{
    /// <summary>
    /// Every clue image created here is sized 120 by 120 UI units.
    /// </summary>
    private const float CLUE_IMG_SIZE = 120f;

    public CanvasGroup btn1;
    public CanvasGroup btn2;
    public Image iconGroup;
    public Image icon;

    /// <summary>
    /// Set by the rewarded event and used up in OnVideoClosed, which pays out only when this is
    /// set.
    /// </summary>
    private bool isRewarded = false;

    /// <summary>
    /// Set on the first accepted video click and never cleared here, so the video can start only
    /// once per dialog. It also stops OnVideoLoaded from turning the button back on.
    /// </summary>
    private bool isClickVideoBtn = false;

    /// <summary>
    /// Slot views. ShowClue fills them from index 0 in chapter order and hides the slots left over.
    /// </summary>
    public WinDialogNewClue[] clues;
    public GameObject imagePrefab;
    private readonly List<Clue> clueList = new List<Clue>();
    private List<Image> clueImgList;

    public GameObject coinContainer;
    public GameObject spinContainer;

    [SerializeField]
    private GameObject flashShadow;

    public Button coinGroupButton;
    public Button energyGroupButton;

    [SerializeField]
    protected CanvasGroup endingEntryBtn;
    [SerializeField]
    private Text endingEntryText;
    [SerializeField]
    private Text levelTitle;
    /// <summary>
    /// Starting local x of the flash shadow. The pulse loop moves the shadow to minus this value.
    /// </summary>
    private float startFlashShadowX;
    private Sequence videoButtonSequence;

    private ChapterInfo chapterInfo;
    /// <summary>
    /// Used only by OnAnswerBtnClicked, to open the puzzle dialog of the previous chapter.
    /// </summary>
    private ChapterInfo lastChapterInfo;

    [Header("Float Video ad")]
    [SerializeField]
    public GameObject[] floatVideoAdPositions;

    public RewardedAdButton adButton;
    public CanvasGroup rewardGroup;
    public Text adRewardCoinText;
    protected bool isShowRewardBtn;

    private bool isShowQuestionBtn;
    private GiftType mGiftType;

    /// <summary>
    /// Set once the in-house ad dialog opens. It blocks a second showing and makes Next go straight
    /// to the level list.
    /// </summary>
    protected bool isInHouseAdShown = false;

    public override void Show()
    {
        base.Show();
        // The buttons start fully transparent; PlatButtonAnim fades them in.
        btn1.alpha = 0;
        btn2.alpha = 0;
        endingEntryBtn.alpha = 0;

        // Made anew before ShowClue, which adds one image for each collected clue.
        clueImgList = new List<Image>();
        levelTitle.text = string.Format("LEVEL {0}", dialogContext.Level);
        startFlashShadowX = flashShadow.transform.localPosition.x;

        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
        lastChapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter - 1);
        ShowClue();


        // The display level minus one is what this class passes to its gift, strategy and
        // analytics calls.
        isShowRewardBtn = GiftManager.Instance.IsShowRewardButton(LevelManager.Instance.GetDisplayLevel() - 1);
        // At a chapter end whose chapter has a puzzle dialog, the question button takes the place
        // of the reward button.
        if (dialogContext.IsChapterEnd && !string.IsNullOrEmpty(chapterInfo.PuzzleDialog))
        {
            isShowRewardBtn = false;
            isShowQuestionBtn = true;
        }
        adRewardCoinText.text = string.Format("+{0}", RewardManager.GetLevelFinishVideoRewardCoins());


        // Looks up the next level. iconList is indexed by mission type minus one, so type 1 uses
        // entry 0. If there is no next level, the icon group is left as it is.
        LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(chapterInfo, dialogContext.Level + 1);
        if (levelInfo != null)
        {
            MissionType missionType = levelInfo.MissionType;
            if (missionType == MissionType.Null)
            {
                iconGroup.gameObject.SetActive(false);
            }
            else
            {
                iconGroup.gameObject.SetActive(true);
                icon.sprite = StoryAssetsManager.Instance.iconList[(int) missionType - 1];
            }
        }

        PlatButtonAnim();

        // These listeners are removed in OnDestroy, and also in OnReward before the spin dialog
        // opens.
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);

        if (UserStrategy.ShouldShowRateusDialog())
        {
            DialogUtil.ShowDialog("RateUsDialog");
            CPlayerPrefs.SetBool("is_rate_us", true);
        }

        InitEnergyAndCoin();

        // On a first pass, only the first collected clue is checked. If it is not yet analysed and
        // has a puzzle dialog, its slot (found by level id and order) gets the scan light and the
        // new marker.
        if (dialogContext.IsFirstPass && dialogContext.CollectClues != null && dialogContext.CollectClues.Count > 0)
        {
            Clue clue = dialogContext.CollectClues.First();
            if (!ClueRecodeManager.IsClueAnalysed(clue) && !string.IsNullOrEmpty(clue.PuzzleDialog))
            {
                int index = clueList.FindIndex(x => x.LevelId == clue.LevelId && x.Order == clue.Order);
                if (index != -1)
                {
                    clues[index].AlterScanLight(1);
                    clues[index].New();
                }
            }
        }

        FirebaseAnalyticsUtil.recordUserBehavior("Finish_show", LevelManager.Instance.GetDisplayLevel() - 1);
        // The float video ad appears at once and the in-house ad after 3 seconds.
        ShowAdsIfNeeded();
    }

    private void InitEnergyAndCoin()
    {
        // Gives the header energy and coin widgets the log tags of this screen; a missing
        // component is skipped.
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

    private void ShowRewardButton()
    {
        // Pulses only if the ad is already loaded when the reward group has finished appearing;
        // otherwise OnVideoLoaded starts the pulse later.
        if (AppRewardAd.Double.IsLoadedWhenShow())
        {
            PlayVideoButtonAnim(adButton.gameObject);
        }

        PlatformUtils.ReportRealTimeEvent("winpage_reward", "show", GetLogTag());
    }

    private void PlatButtonAnim()
    {
        float rewardDelay = 0.6f;
        float btnDelay = 0.6f;
        // The main buttons appear after 0.6 s, or after 2.2 s when the reward button shows and the
        // strategy does not skip the delay. The reward group then comes first, at 0.6 s.
        if (!isShowQuestionBtn && isShowRewardBtn && !UserStrategy.IsDoubleBtnNotDelayShow(LevelManager.Instance.GetDisplayLevel() - 1))
        {
            btnDelay = 2.2f;
        }

        btn1.gameObject.SetActive(true);
        btn2.gameObject.SetActive(true);
        PlayFadeAndScaleAnim(btn1, btnDelay);
        PlayFadeAndScaleAnim(btn2, btnDelay);

        adButton.gameObject.SetActive(false);
        if (isShowQuestionBtn)
        {
            // The question falls back to a fixed phrase, is shown in capitals, and the button
            // appears at full alpha with no animation.
            string question = string.IsNullOrEmpty(chapterInfo.Question) ? "Find the truth" : chapterInfo.Question;
            endingEntryText.text = question.ToUpper();
            endingEntryBtn.gameObject.SetActive(true);
            endingEntryBtn.alpha = 1;
        }
        else
        {
            endingEntryBtn.gameObject.SetActive(false);
            if (isShowRewardBtn)
            {
                rewardGroup.gameObject.SetActive(true);
                rewardGroup.alpha = 0;

                // The gift type chooses which container is shown, and later whether the reward is
                // coins or a spin.
                mGiftType = GiftManager.Instance.GetWinpageGiftType(LevelManager.Instance.GetDisplayLevel() - 1);
                coinContainer.SetActive(mGiftType == GiftType.Coin);
                spinContainer.SetActive(mGiftType == GiftType.SpinReward);

                // If the ad is not loaded yet, the button stays off and shows loading until
                // OnVideoLoaded turns it on.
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

                PlayFadeAndScaleAnim(rewardGroup, rewardDelay, ShowRewardButton);
            }
        }
    }

    /// <summary>
    /// Scales the group from zero to one and fades it to alpha 1 over 0.5 s after the delay, on
    /// unscaled time. With a 0.6 s delay, the group is fully shown at 1.1 s, and action runs when
    /// the sequence completes.
    /// </summary>
    private void PlayFadeAndScaleAnim(CanvasGroup canvasGroup, float delay, System.Action action = null)
    {
        canvasGroup.transform.localScale = Vector3.zero;
        Sequence s = DOTween.Sequence();
        s.Join(canvasGroup.DOFade(1, 0.5f).SetDelay(delay));
        s.Join(canvasGroup.transform.DOScale(1, 0.5f).SetDelay(delay));
        s.SetUpdate(true);
        if (action != null)
        {
            s.OnComplete(action.Invoke);
        }
    }

    /// <summary>
    /// Goes through the chapter's levels in order and gives each non-answer clue of a clue level
    /// the next slot. If this chapter is already passed, every clue counts as collected. Otherwise
    /// a clue is collected only when its level's order is at most PassedLevel. For example, with
    /// PassedLevel 3, clues from orders 1 to 3 show as collected and later ones show dimmed.
    /// </summary>
    private void ShowClue()
    {
        int i = 0;
        for (int idx = 0; idx < chapterInfo.LevelList.Length; idx++)
        {
            LevelInfo levelInfo = chapterInfo.LevelList[idx];
            if (levelInfo.IsClue)
            {
                if (dialogContext.Chapter <= LevelManager.Instance.PassedChapter)
                {
                    for (int j = 0; j < levelInfo.Clues.Length; j++)
                    {
                        Clue clue = levelInfo.Clues[j];
                        if (!clue.IsAnswer)
                        {
                            clueList.Add(clue);
                            MarkClueCollected(clue, i, true);
                            i++;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < levelInfo.Clues.Length; j++)
                    {
                        Clue clue = levelInfo.Clues[j];
                        if (!clue.IsAnswer)
                        {
                            clueList.Add(clue);
                            if (levelInfo.Order <= LevelManager.Instance.PassedLevel)
                            {
                                MarkClueCollected(clue, i, true);
                            }
                            else
                            {
                                MarkClueCollected(clue, i, false);
                            }
                            i++;
                        }
                    }
                }
            }
        }

        // Slots after the last clue are switched off.
        for (int j = i; j < clues.Length; j++)
        {
            clues[j].gameObject.SetActive(false);
        }
    }

    private void MarkClueCollected(Clue clue, int index, bool isCollected)
    {
        if (isCollected)
        {
            // A collected clue gets an image, a refreshed view, an enabled slot, and a click
            // handler that opens its puzzle dialog.
            GameObject obj = Instantiate(imagePrefab, clues[index].clueParent);
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(CLUE_IMG_SIZE, CLUE_IMG_SIZE);
            Image image = obj.GetComponent<Image>();
            image.preserveAspect = true;
            clueImgList.Add(image);
            UpdateClueView(clue, index);
            clues[index].enabled = true;

            clues[index].SetClickEvent(() =>
            {
                FirebaseAnalyticsUtil.recordUserBehavior("winNew_clue_check");
                System.Action finishCallback = null;
                // The callback is set only for a clue not yet analysed, so finishing the puzzle
                // marks, saves and refreshes that clue. An analysed clue opens with isMatched true
                // and no callback.
                if (!ClueRecodeManager.IsClueAnalysed(clue))
                {
                    finishCallback = () =>
                    {
                        clue.SetAnalyse(true);
                        ClueRecodeManager.Instance.SaveClueRecode(clue);
                        UpdateClueView(clue, index);
                    };
                }
                MiniGameDialogContext context = new MiniGameDialogContext()
                {
                    isMatched = ClueRecodeManager.IsClueAnalysed(clue),
                    Clue = clue,
                    finishCallback = finishCallback
                };
                DialogUtil.ShowDialogWithContext(clue.PuzzleDialog, context);
            });
        }
        else
        {
            GameObject obj = Instantiate(imagePrefab, clues[index].clueParent);
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(CLUE_IMG_SIZE, CLUE_IMG_SIZE);
            Image image = obj.GetComponent<Image>();
            image.preserveAspect = true;
            image.sprite = clue.GetSprite(false);
            // Black at 0.6 alpha shows the sprite as a dark shape, and the slot is hidden.
            image.color = new Color(0, 0, 0, 0.6f);
            clues[index].Hide();
        }
    }

    private void UpdateClueView(Clue clue, int index)
    {
        bool isClueAnalysed = ClueRecodeManager.IsClueAnalysed(clue);
        // Clears the scan light and the new marker first.
        clues[index].AlterScanLight(0);
        clues[index].HideNew();
        // Clues with the important-clue dialog, or any clue when mini-game mode is off, always
        // show as analysed with the no-argument sprite. Otherwise the view follows the saved
        // analysed state and uses GetSprite(false).
        if ("ImportantClueDialog".Equals(clue.PuzzleDialog) || !TestHelper.ShouldMiniGameMode())
        {
            clues[index].UpdateClueView(true);
            clueImgList[index].sprite = clue.GetSprite();
        }
        else 
        {
            clues[index].UpdateClueView(isClueAnalysed);
            clueImgList[index].sprite = clue.GetSprite(false);
        }
    }

    protected virtual void OnDestroy()
    {
        // Removes the ad listeners and stops the pulse loop if one was started.
        UnRegisterAdCallBack();
        videoButtonSequence?.Kill();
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

    public virtual void OnBackBtnClicked()
    {
        OnLevelListClicked();
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_head_back", LevelManager.Instance.GetDisplayLevel() - 1);
    }

    public void OnAnswerBtnClicked()
    {
        // Opens the previous chapter's puzzle dialog with chapter minus one and no callbacks.
        ChapterPuzzleDialogContext context = new ChapterPuzzleDialogContext(dialogContext.Chapter - 1, null, null);
        DialogUtil.ShowDialogWithContext(lastChapterInfo.PuzzleDialog, context);
    }

    public void OnLevelListBtnClicked()
    {
        OnLevelListClicked();
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_list_click", LevelManager.Instance.GetDisplayLevel() - 1);
    }

    public virtual void OnLevelListClicked()
    {
        SceneNavigator.GotoLevelList();
        SoundManager.ClickSound();
    }

    public void OnNextClick()
    {
        SoundManager.ClickSound();
        NextClick();
    }

    protected virtual void NextClick()
    {
        if (!ShowInHouseAd()) //优先级最高
        {
            // Reached when the ad was shown earlier, for instance by the 3-second timer; Next then
            // goes to the level list.
            if (isInHouseAdShown)
            {
                SceneNavigator.GotoLevelList();
            }
            else if (dialogContext.IsChapterEnd && UserStrategy.IsRetentionTestMode())
            {
                if (!ShowHiddenLevel())
                {
                    // No hidden level to show, so go to the chapter list, passing whether this was
                    // a first pass.
                    SceneNavigator.GotoChapterList(dialogContext.IsFirstPass);
                }
            }
            else
            {
                GotoLevel();
            }
        }

        // The click is logged on every path, even when the in-house ad took it.
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_next_click", LevelManager.Instance.GetDisplayLevel() - 1);
    }

    protected virtual void GotoLevel()
    {
        SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
    }

    public void OnFindTheTruthClicked()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("winNew_find_truth");
        ChapterPuzzleDialogContext context =
            new ChapterPuzzleDialogContext(dialogContext.Chapter, OnEndingClose, UpdateClueView);
        DialogUtil.ShowDialogWithContext(chapterInfo.PuzzleDialog, context);
    }

    private void OnEndingClose()
    {
        // Hides the question button, shows both main buttons at full alpha, then goes on as Next
        // does.
        endingEntryBtn.gameObject.SetActive(false);
        btn1.gameObject.SetActive(true);
        btn1.alpha = 1;
        btn2.gameObject.SetActive(true);
        btn2.alpha = 1;
        NextClick();
    }

    public void OnRewardVideoClicked()
    {
        if (isClickVideoBtn)
        {
            return;
        }
        // An unloaded ad is ignored without setting the flag, so a later click can still start it.
        if (!AppRewardAd.Double.IsLoadedWhenShow())
        {
            return;
        }
        isClickVideoBtn = true;

        AppRewardAd.Double.ShowAd();

        // The click event name depends on the gift type; other types log no click.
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
        // When the ad loads, turns the button on and starts the pulse, unless the user already
        // clicked or a reward is waiting.
        if (!isClickVideoBtn && !isRewarded)
        {
            adButton.GetComponent<Button>().interactable = true;
            adButton.ShowLoading(false);
            PlayVideoButtonAnim(adButton.gameObject);
        }
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // A rewarded close hides the button and pays out. Any other close turns the button off,
        // and after a click OnVideoLoaded will not turn it back on, because isClickVideoBtn stays
        // set.
        if (isRewarded)
        {
            isRewarded = false;
            adButton.gameObject.SetActive(false);
            OnReward();
            return;
        }

        adButton.GetComponent<Button>().interactable = false;
    }

    private void OnReward()
    {
        // A spin gift stops listening to ad events and opens the spin dialog. A coin gift animates
        // coins from the button. Both report a click tagged by gift type.
        if (mGiftType == GiftType.SpinReward)
        {
            UnRegisterAdCallBack();
            SpinRewardDialogContext context = new SpinRewardDialogContext()
            {
                IsGuideSpin = false,
                DisableSpinAgain = false
            };
            DialogUtil.ShowDialogWithContext("SpinRewardDialog", context);
        }
        else if (mGiftType == GiftType.Coin)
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

    private void PlayVideoButtonAnim(GameObject buttonObject)
    {
        // One pulse loop at a time: a later load event finds it already running.
        if (videoButtonSequence != null)
        {
            return;
        }
        // One cycle is a 2 s wait, a 0.6 s shadow sweep, and two 0.4 s scale pulses, each followed
        // by 0.1 s. That is 3.6 s in all, repeated without end because loops is -1.
        float duration = 2.0f;
        buttonObject.transform.localScale = Vector3.one;

        Sequence s = DOTween.Sequence();
        s.AppendInterval(duration);
        s.Append(flashShadow.transform.DOLocalMoveX(-startFlashShadowX, 0.6f));
        s.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        s.Append(buttonObject.transform.DOScale(1.0f, 0.2f));
        s.AppendInterval(0.1f);
        s.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        s.Append(buttonObject.transform.DOScale(1.0f, 0.2f));
        s.AppendInterval(0.1f);
        s.SetLoops(-1);
        videoButtonSequence = s;
    }

    private void ShowAdsIfNeeded()
    {
        ShowFloatVideoAd();
        Timer.Schedule(3f, () =>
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

    protected bool ShowInHouseAd()
    {
        // Returns true only when it opens the ad now. It returns false if the ad was already shown
        // or the large-image ad is missing or not loaded.
        if (isInHouseAdShown)
        {
            return false;
        }

        if (dialogContext.InHouseAdLargeImg != null && dialogContext.InHouseAdLargeImg.IsLoaded())
        {
            InHouseAdDialog.ShowAd(dialogContext.InHouseAdLargeImg);
            isInHouseAdShown = true;
            return true;
        }
        return false;
    }

    public bool ShowHiddenLevel()
    {
        // With a null context it passes false, false and chapter 1. If the strategy allows, it
        // opens the new-mode reminder for the current new-mode level and returns true.
        if (UserStrategy.ShouldShowHiddenLevel(dialogContext != null && dialogContext.IsChapterEnd, dialogContext != null && dialogContext.IsFirstPass, dialogContext != null ? dialogContext.Chapter : 1))
        {
            DialogUtil.ShowDialogWithContext("NewModeReminderDialog",
                new NewModeReminderDialogContext(LevelManager.Instance.GetNewModeLevelInfo(LevelManager.Instance.NewModeCurrentLevel)));

            return true;
        }

        return false;
    }
}
