/*
 * Runs a game mode in which the player can end a level early with a done button once at least one
 * difference is found. A LevelRecorder counts correct and wrong finds and feeds the star bar and
 * the win dialog. Ending the level, whether by button or by the game's win event, goes through
 * Done, which records progress and then calls OnWin. The isDone and isWin flags make that path run
 * only once per level. A third wrong find locks the board and shows the fail dialog instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FlexibleGameController : GameController
{
    [SerializeField]
    private AnimatedButton doneBtn;
    [SerializeField]
    private CollectStarProBar collectStarProBar;
    [SerializeField]
    private Sprite lightBtnSprite;
    [SerializeField]
    private FlexibleBottomBar flexibleBottomBar;
    [SerializeField]
    private FlexibleGuideController guideController;

    private Sprite doneBtnSprite;

    /// <summary>
    /// 进度记录
    /// </summary>
    private LevelRecorder levelRecorder;

    private int page;

    private const int totalPage = 4;

    private bool isDone = false;
    #region 重写

    /// <summary>
    /// The button stays disabled until the first correct find enables it in OnMatchedEvent.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        doneBtn.interactable = false;
        levelRecorder = new LevelRecorder(gameSession, chapterInfo, levelInfo);
        levelRecorder.AppendAnswerCount(gameSession);
        collectStarProBar.Init(levelRecorder);

        // The base win handler is swapped for OnDone, so a natural win also records progress
        // through Done.
        GameEvents.GameWinEvent.RemoveListener(OnWin);
        GameEvents.GameWinEvent.AddListener(OnDone);

        // The default button sprite is read at the end of the frame and kept so
        // ChallengeModeDoneClick can restore it after the highlight sprite is set.
        Timer.ScheduleEndOfFrame(() =>
        {
            doneBtnSprite = doneBtn.btnImg.sprite;
        }, this);
    }

    public void OnDoneClickEvent()
    {
        SoundManager.ClickSound();
        guideController.CloseGuide();
        Done();
    }

    private void OnDone()
    {
        Done(delay: 2);
    }

    /// <summary>
    /// Both the button click (no delay) and the win event (2 seconds) reach this method; isDone
    /// makes whichever arrives second do nothing.
    /// </summary>
    private void Done(float delay = 0f)
    {
        if (isDone)
        {
            return;
        }
        isDone = true;
        DoneGame();
        OnWin(delay);
    }

    /// <summary>
    /// Moves to a new random picture, increments page for the bottom bar, and puts the button back
    /// to its unlit, disabled state until the next correct find.
    /// </summary>
    private void ChallengeModeDoneClick()
    {
        ChangeNextPicture();
        flexibleBottomBar.ChangeNext(++page);

        doneBtn.btnImg.sprite = doneBtnSprite;
        doneBtn.interactable = false;
    }

    private void ChangeNextPicture()
    {
        // Random.Range with int arguments excludes the upper bound, so both chapter and level are
        // picked from 1 to 5.
        chapterInfo = LevelManager.Instance.GetChapter(UnityEngine.Random.Range(1, 6));
        levelInfo = LevelManager.Instance.GetLevelInfo(chapterInfo, UnityEngine.Random.Range(1, 6));

        gameSession = LevelManager.Instance.CreateSession(chapterInfo, levelInfo);

        gameArea.ChangeNextPicture(gameSession);
        // The new picture's answers are added to the recorder's running total, and its session
        // becomes the one used for star and finish checks.
        levelRecorder.AppendAnswerCount(gameSession);
    }

    protected override void OnWin()
    {
        OnWin(0f);
    }

    /// <summary>
    /// isWin keeps the board lock and the Win call from running twice.
    /// </summary>
    private void OnWin(float delayTime)
    {
        if (isWin)
        {
            return;
        }
        isWin = true;

        OverLock();

        bottomBar.OnWin();

        Win(delayTime);
    }

    private void OnDoneGame()
    {
        ShowWinDialog(false, false);
    }

    
    /// <summary>
    /// Evaluate must run first because it sets isFinish, which is checked below. The next chapter
    /// is only tried when this chapter meets its standard.
    /// </summary>
    private void DoneGame()
    {
        levelRecorder.Evaluate();
        levelRecorder.isAdvances = ChapterProgressManager.Instance.RecordLevelAnswer(chapter, levelInfo.Order, levelRecorder);
        //这一关已经达标
        if (ChapterProgressManager.Instance.IsReachStandard(chapter))
        {
            levelRecorder.isUnlockChapter =
                LevelManager.Instance.TryUnlockNextChapter(chapter);
        }
        if (levelRecorder.isFinish)
        {
            //记录完成关卡
            ChapterProgressManager.Instance.RecodeFinishLevel(chapter, levelInfo.Order);
        }
    }

    protected override void ShowWinDialog(bool isFirstPass, bool isChapterEnd)
    {
        FlexibleWinDialog.ShowDialog(isFirstPass, isChapterEnd, floatVideoAd, inHouseAdLargeImg, levelRecorder, collectClues);
    }

    protected override void SetupBottomBar()
    {
        flexibleBottomBar.Init();
    }

    /// <summary>
    /// After the first correct find (correctCount of 1 or more), the done guide is offered, and the
    /// button is enabled and given the lit sprite on every match.
    /// </summary>
    protected override void OnMatchedEvent(int answerOrder)
    {
        base.OnMatchedEvent(answerOrder);
        flexibleBottomBar.Correct();
        levelRecorder.Correct(answerOrder);
        collectStarProBar.Correct();

        if (levelRecorder.correctCount >= 1)
        {
            guideController.TryShowDoneGuide();
            doneBtn.interactable = true;
            doneBtn.btnImg.sprite = lightBtnSprite;
        }
    }

    protected override void OnWrongEvent()
    {
        base.OnWrongEvent();
        levelRecorder.Wrong();
        flexibleBottomBar.Wrong();
        // Wrong finds are never reset within a level, so the third one, counted in any order, ends
        // the game.
        if (levelRecorder.wrongCount >= 3)
        {
            OverLock();
            GameFailDialog.ShowDialog();
        }
    }

    private void OverLock()
    {
        gameState = GameState.GameOver;
        gameArea.BlockClick(true);
        gameArea.HideHint();
    }

    /// <summary>
    /// Finds the clue whose Order matches the position. The loop stops at the first non-answer
    /// match, which is collected and shown; an answer clue is remembered but the search goes on.
    /// </summary>
    protected override void OnMatchedPositionEvent(AnswerPosition answerPosition)
    {
        if (answerPosition == null)
        {
            return;
        }
        //展示新线索
        Sprite clueSprite = null;
        Clue clue = null;
        foreach (Clue curClue in levelInfo.Clues)
        {
            if (curClue.Order == answerPosition.Order)
            {
                clue = curClue;
                if (!curClue.IsAnswer)
                {
                    clueSprite = curClue.GetSprite();
                    collectClueTime = Time.realtimeSinceStartup;
                    curClue.SetAnalyse(ClueRecodeManager.IsClueAnalysed(curClue));
                    FirebaseAnalyticsUtil.recordUserBehavior("find_clue_show");
                    collectClues.Add(curClue);
                    if (LevelManager.Instance.GetDisplayLevel() > LevelManager.Instance.GetPassedDisplayLevel())
                    {
                        UserStrategy.OnClueFound();
                    }
                    
                    break;
                }
            }
        }

        // A null sprite means no new non-answer clue was found at this position, which is the only
        // case where the answer dialog can appear.
        if (clueSprite == null)
        {
            // For example, chapter 3 is stored under id 2 for the show-answer record.
            int chapterId = chapter - 1;
            if (TestHelper.ShouldMiniGameMode(-1) && clue != null && clue.IsAnswer && !ClueRecodeManager.IsShowAnswer(chapterId))
            {
                MonoSingleton<ClueRecodeManager>.Instance.SaveShowAnswerRecode(chapterId);
                isShowLastAnswer = true;
                OnPause();
                // The game stays paused while the dialog is open. If the level was won meanwhile,
                // Win runs after closing with a 1.2 second delay.
                FindAnswerDialog.ShowDialog(chapterId, () =>
                {
                    isShowLastAnswer = false;
                    OnResume();
                    if (isWin)
                    {
                        Win(1.2f);
                    }
                });
            }
        }
    }

    protected override void ShowAutoHint()
    {
        //do nothing
    }

    
    /// <summary>
    /// At the end of a chapter, the full base update runs only when the chapter meets its standard;
    /// otherwise only the passed level is recorded.
    /// </summary>
    protected override void UpdateUserData()
    {
        //判断这次是否是最后一关
        if (isChapterEnd)
        {
            //判断最后一关是否达标
            if (ChapterProgressManager.Instance.IsReachStandard(chapter))
            {
                //只有达标才会记录关卡
                base.UpdateUserData();
            }
            else
            {
                //记录通关关卡
                LevelManager.Instance.SetPassedLevel(chapter, level);
            }
        }
        else
        {
            base.UpdateUserData();
        }
    }

    /// <summary>
    /// Each time the base check returns false, a new no-more-differences guide is created.
    /// </summary>
    protected override bool CheckLastAnswer()
    {
        bool result = base.CheckLastAnswer();
        if (!result)
        {
            guideController.TryShowNoMoreDiffGuide();
        }
        return result;
    }
    #endregion

}
