/*
 * Level-complete popup extending WinDialog. Next and replay spend energy before loading a level.
 * When the level advanced chapter progress, Next first runs a chain: the panel fades, the progress
 * bar slides in, the stars fly, and the bar fills. A first-time or unlock guide may then play, and
 * the bar slides back. Only then does OnNext choose between an in-house ad, the level list,
 * chapter-end handling and the next level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FlexibleWinDialog : WinDialog
{
    [SerializeField]
    private RectTransform findTip;

    [SerializeField]
    private EnergyGroup energyGroup;

    [SerializeField]
    private GameObject starGroup;

    [SerializeField]
    private DoneGameGuide doneGameGuide;

    [SerializeField]
    private ChapterProgressBar chapterProgressBar;

    [SerializeField]
    private WinDialogAnimation winDialogAnimation;

    /// <summary>
    /// isClickNext and isClickToLevel block repeated Next and level-start clicks once they have
    /// taken effect.
    /// </summary>
    private bool isClickNext = false;
    private Sequence chapterProTween;
    /// <summary>
    /// The button the energy animation starts from: btn2 for Next, btn1 for replay.
    /// </summary>
    private Transform clickBtn;
    private bool isClickToLevel;

    public static void ShowDialog(bool isFirstPass, bool isChapterEnd, FloatVideoAd floatVideoAd, InHouseAdLargeImg inHouseAdLargeImg, LevelRecorder levelRecorder, System.Collections.Generic.List<Clue> collectClues)
    {
        WinDialogContext context = new WinDialogContext(levelRecorder.chapterInfo.Id, levelRecorder.levelInfo.Order, floatVideoAd, isFirstPass, isChapterEnd, inHouseAdLargeImg, collectClues);
        context.LevelRecorder = levelRecorder;
        DialogUtil.ShowDialogWithContext("FlexibleWinDialog", context);
    }

    public override void Show()
    {
        base.Show();
        winDialogAnimation.SetStars(dialogContext.LevelRecorder.collectStar);

        // The hint shows only for an unfinished level with no reward button. It then bobs 10 units
        // up and back forever (-1 loops) until OnDestroy kills it.
        bool isShowFindTip = !dialogContext.LevelRecorder.isFinish && !this.isShowRewardBtn;
        findTip.gameObject.SetActive(isShowFindTip);
        if (isShowFindTip)
        {
            findTip.DOAnchorPosY(findTip.anchoredPosition.y + 10, 1f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        chapterProTween?.Kill();
        findTip.DOKill();
    }

    private bool UnlockGuideLogic(Action onCloseEvent)
    {
        // No unlock guide at a chapter end or once every chapter is passed. A true result means
        // UnlockChapterDialog was shown with onCloseEvent as one of its callbacks, so the caller
        // stops there.
        if(dialogContext.IsChapterEnd || LevelManager.Instance.PassedChapter == LevelManager.Instance.ChapterCount)
        {
            return false;
        }

        if (dialogContext.LevelRecorder.isUnlockChapter)
        {
            UnlockChapterDialog.ShowDialog(
                () => SceneNavigator.GotoChapterList(true),
                onCloseEvent
            );
            return true;
        }
        return false;
    }

    protected override void NextClick()
    {
        clickBtn = btn2.transform;
        // Returning before isClickNext is set lets Next be tried again after buying lives.
        if (!WalletManager.Instance.IsCanGoLevel)
        {
            BuyLiveDialog.ShowDialog();
            return;
        }
        if (isClickNext)
        {
            return;
        }
        isClickNext = true;
        bool isAdvances = dialogContext.LevelRecorder.isAdvances;
        HideOtherItems(isAdvances);
        if (dialogContext.LevelRecorder.isAdvances)
        {
            ShowChapterProgressBar(OnNext);
        }
        else
        {
            OnNext();
        }
    }

    void OnNext()
    {
        if (!ShowInHouseAd())
        {
            // Reached when ShowInHouseAd returns false; if an in-house ad was already shown, the
            // player goes to the level list.
            if (isInHouseAdShown)
            {
                SceneNavigator.GotoLevelList();
            }
            else if (dialogContext.IsChapterEnd)
            {
                // At a chapter end, a chapter below standard gets a warning dialog. In retention
                // test mode a hidden level is tried first, falling back to the chapter list.
                if (!Singleton<ChapterProgressManager>.Instance.IsReachStandard(dialogContext.Chapter))
                {
                    //未达标警示
                    NoReachStandardDialog.ShowDialog();
                }
                else if (UserStrategy.IsRetentionTestMode())
                {
                    if (!ShowHiddenLevel())
                    {
                        SceneNavigator.GotoChapterList(dialogContext.IsFirstPass);
                    }
                }
            }
            else
            {
                GotoLevel();
            }
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_next_click", LevelManager.Instance.GetDisplayLevel() - 1);
    }

    protected override void GotoLevel()
    {
        if (isClickToLevel)
            return;

        // Stays false when ConsumeEnergy returns false, so a later click may retry; base.GotoLevel
        // runs as its callback.
        isClickToLevel = energyGroup.ConsumeEnergy(clickBtn.transform.position, base.GotoLevel);
    }

    private void HideOtherItems(bool isAdvances)
    {
        if (isAdvances) {
            // Moving the stars out of the panel keeps them visible while the panel's CanvasGroup
            // fades to 0 over 2 s, since a CanvasGroup affects only its own children.
            starGroup.transform.SetParent(transform);
        }
        CanvasGroup canvasGroup = panel.GetComponent<CanvasGroup>();
        if (canvasGroup)
        {
            canvasGroup.DOFade(0, 2);
        }
    }

    void ShowChapterProgressBar(Action nextCallback)
    {
        int lastCount = dialogContext.LevelRecorder.lastTotalAnswerCount;
        int totalNeedCount = Singleton<ChapterProgressManager>.Instance.GetChapterTotalAnswerCount(dialogContext.Chapter);
        chapterProgressBar.Init(lastCount, totalNeedCount);
        ShowProgressAnim(null);

        //星星动画
        winDialogAnimation.CollectStarAnimation(() => {
            int count = Singleton<ChapterProgressManager>.Instance.GetChapterAnswerCount(dialogContext.Chapter);
            //进度条
            chapterProgressBar.SetValue(count, totalNeedCount, true, () =>
                AddStarProComplete(nextCallback)
            );
        });
    }

    void AddStarProComplete(Action nextCallback)
    {
        // The first-time guide takes priority over the unlock guide. Whichever is shown gets
        // HideAnim(nextCallback) to run when it is done; with neither, the bar hides straight
        // away.
        if (doneGameGuide.TryShowFirstGuide(() => HideAnim(nextCallback)))
        {
            return;
        }
        else if (UnlockGuideLogic(() => HideAnim(nextCallback)))
        {
            return;
        }
        else
        {
            HideAnim(nextCallback);
        }
    }

    void ShowProgressAnim(Action onComplete)
    {
        var rt = chapterProgressBar.GetComponent<RectTransform>();
        chapterProTween = DOTween.Sequence();
        // Slides the bar to minus its own height, holds 0.5 s, then calls onComplete. Reassigning
        // chapterProTween lets OnDestroy kill the latest sequence.
        chapterProTween.Append(rt.DOAnchorPosY(-rt.rect.height, 0.5f));
        chapterProTween.AppendInterval(0.5f);
        chapterProTween.AppendCallback(() =>
        {
            onComplete?.Invoke();
        });
    }

    void HideAnim(Action onComplete)
    {
        var rt = chapterProgressBar.GetComponent<RectTransform>();
        chapterProTween = DOTween.Sequence();
        chapterProTween.Append(rt.DOAnchorPosY(0, 0.5f));
        chapterProTween.OnComplete(() =>
        {
            onComplete?.Invoke();
        });
    }

    public override void OnLevelListClicked()
    {
        clickBtn = btn1.transform;
        SoundManager.ClickSound();
        // Resets the current level to this dialog's chapter and level, so GotoLevel replays the
        // same level.
        LevelManager.Instance.SetCurrentLevel(dialogContext.Chapter, dialogContext.Level);
        GotoLevel();
    }

    public override void OnBackBtnClicked()
    {
        SoundManager.ClickSound();
        SceneNavigator.GotoLevelList();
    }

    /// <summary>
    /// Returning true stops TryCloseDialog from closing this popup; the back key leaves for the
    /// level list instead.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        OnBackBtnClicked();
        return true;
    }
}
