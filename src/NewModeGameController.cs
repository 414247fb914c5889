/*
 * Runs one level of the mode. Start reads the level time and wrong-tap penalty from config, loads
 * the current level, creates its session and spawns the game prefab whose GameType matches the
 * level. It then subscribes to the shared GameEvents, and OnDestroy removes each of those
 * listeners. gameState becomes Ready after the page transition, Pause while paused, and GameOver
 * on win or fail; GameOver stops later pause and resume calls. Countdown ticks of 5 or less start
 * a looping red flash and a tick sound on alternate calls. Win and fail both end in the result
 * dialog.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Serializable so the inspector can list which game prefab to spawn for each LevelGameType.
/// GenerateGameArea takes the first pair that matches.
/// </summary>
[System.Serializable]
public class GameModePair {
    public LevelGameType GameType;
    public GameBaseMode GamePrefab;
}

public class NewModeGameController : BaseController {
    private const float TIME_DELAY_AFTER_COLLECT_CLUE = 2.8f;
    private const float TIME_WAIT_SHOW_HINT_BTN_ANIM = 10;
    private float waitToShowHintBtnAnim = TIME_WAIT_SHOW_HINT_BTN_ANIM;
    /// <summary>
    /// Despite the constant-style names, these are filled from config in Start. Their ratio caps
    /// how many reduce-timer popups OnWrongEvent shows.
    /// </summary>
    private float TIME_TOTAL;
    private float TIME_DECREASE_ON_WRONG;

    public Canvas canvas;
    public RectTransform gameAreaTransform;
    public Text levelIdText;
    public HintButton hintButton;
    public RewardedVideoButton videoButton;
    public Text hintCoinText;
    public GameObject hintTipPrefab;
    public GameObject reduceTimerPrefab;

    #region 倒计时

    /// <summary>
    /// Seconds left at or below which both the warning light and the warning sound start.
    /// </summary>
    private const float TIME_LEFT_TO_WARNING_SOUND = 5;

    #endregion

    #region WarningLight

    public Image warningBg;
    /// <summary>
    /// Kept so StopWarningAnimation can kill the sequence, including the endless loop started by
    /// the countdown.
    /// </summary>
    private Sequence warningBySequence;

    #endregion

    #region WarningSound

    /// <summary>
    /// isSoundWarning flips on every countdown tick, so the sound plays only on alternate ticks.
    /// isShowWarning makes the light start only once.
    /// </summary>
    private bool isSoundWarning;
    private bool isShowWarning;

    #endregion

    public GameModePair[] gameModePrefabs;

    private GameBaseMode gameMode;

    private NewModeGameSession gameSession;
    private GameState gameState;

    /// <summary>
    /// Wrong taps so far in this level, compared against the time-to-penalty ratio.
    /// </summary>
    private int wrongCount;
    private int watchHintAdCount;

    private bool isHintOnGoing;

    private NewModeChapterInfo chapterInfo;
    private NewModeLevelInfo levelInfo;
    private int chapter;
    private int level;
    private float collectClueTime;
    private bool isHintCoinConsumed;
    private bool shouldPlayHintVideoOnEnd;
    private bool timeOutHasShown;
    public WinAnimPanel winAnimPrefab;

    void Start() {
        TIME_TOTAL = ConfigController.GetLevelTime();
        TIME_DECREASE_ON_WRONG = ConfigController.GetPunishTime();
        // Level music is skipped when the "is_quiet_music" preference is true.
        if (!CPlayerPrefs.GetBool("is_quiet_music", false)) {
            SoundManager.PlayLevelMusic();
        }

        // Until this fires, gameState keeps its default value.
        Timer.Schedule(TransitionHelper.PageTransitionDuration, () => { gameState = GameState.Ready; }, this);

        level = LevelManager.Instance.NewModeCurrentLevel;
        levelInfo = LevelManager.Instance.GetNewModeLevelInfo(level);
        // The session must exist before GenerateGameArea, which hands it to the spawned game mode.
        gameSession = LevelManager.Instance.CreateNewModeSession(levelInfo);
        GenerateGameArea(levelInfo);

        // Every listener added here is removed in OnDestroy, so events raised after this
        // controller is destroyed don't reach it.
        GameEvents.GameWinEvent.AddListener(OnWin);
        GameEvents.GameStartEvent.AddListener(OnGameStart);
        GameEvents.GameFailEvent.AddListener(OnFail);
        GameEvents.GameResumeEvent.AddListener(OnResume);
        GameEvents.ClickMatchedEvent.AddListener(OnMatchedEvent);
        GameEvents.ClickWrongEvent.AddListener(OnWrongEvent);
        GameEvents.ClickMatchedPositionEvent.AddListener(OnMatchedPositionEvent);

        GameEvents.ReliveTimerDialogResume.AddListener(OnReliveTimerDialogResume);

        GameEvents.GameCountDownEvent.AddListener(UpdateCountDown);
    }

    private void GenerateGameArea(NewModeLevelInfo levelInfo) {
        // LINQ First throws InvalidOperationException when no pair matches the level's GameType.
        var prefab = gameModePrefabs.First(x => x.GameType == levelInfo.GameType).GamePrefab;
        gameMode = Instantiate(prefab, gameAreaTransform);
        gameMode.GameSession = gameSession;
    }

    void OnDestroy() {
        GameEvents.GameWinEvent.RemoveListener(OnWin);
        GameEvents.GameStartEvent.RemoveListener(OnGameStart);
        GameEvents.GameFailEvent.RemoveListener(OnFail);
        GameEvents.GameResumeEvent.RemoveListener(OnResume);
        GameEvents.ClickMatchedEvent.RemoveListener(OnMatchedEvent);
        GameEvents.ClickWrongEvent.RemoveListener(OnWrongEvent);
        GameEvents.ClickMatchedPositionEvent.RemoveListener(OnMatchedPositionEvent);
        GameEvents.ReliveTimerDialogResume.RemoveListener(OnReliveTimerDialogResume);
        GameEvents.GameCountDownEvent.RemoveListener(UpdateCountDown);
    }

    private void OnMatchedEvent(int answerOrder) {
    }

    protected void OnMatchedPositionEvent(AnswerPosition answerPosition) {
    }

    private void OnWrongEvent() {
        // A reduce-timer popup appears only while the wrong count is below how many penalties the
        // total time could absorb. E.g. 60s with a 10s penalty gives 6.
        if (wrongCount < TIME_TOTAL / TIME_DECREASE_ON_WRONG) {
            Instantiate(reduceTimerPrefab, canvas.transform);
        }
        // The count goes up after the check. With a ratio of 6, wrong taps one through six (counts
        // 0 to 5) get a popup and the seventh does not. With a zero penalty and a nonzero total
        // the ratio is infinite, so every wrong tap gets one. Every wrong tap vibrates either way.
        wrongCount++;

        Vibrate();
    }

    private void Vibrate() {
        Handheld.Vibrate();
    }

    public void OnPauseClick() {
        // The pause dialog is told that quitting from here consumes no heart.
        DialogUtil.ShowDialogWithContext<PauseDialogContext>("PauseDialog",
            new PauseDialogContext() {ConsumesHeartIfQuit = false});
        OnPause();
    }

    public void OnPause() {
        // A finished round is neither paused nor resumed.
        if (gameState == GameState.GameOver) return;
        gameState = GameState.Pause;
        // A time scale of 0 makes Time.deltaTime zero, freezing frame-time-driven logic and scaled
        // tweens until OnResume sets it back to 1.
        Time.timeScale = 0;
        gameMode.BlockClick(true);
    }

    public void OnResume() {
        if (gameState == GameState.GameOver) return;
        // Reached from the resume event and from the opening animation's callback, as well as by
        // direct calls.
        gameState = GameState.Ready;
        Time.timeScale = 1;
        gameMode.BlockClick(false);
    }

    public void OnRelive() {
        // Unlike OnResume, this skips the GameOver check and leaves Time.timeScale as it is. It
        // only readies the state and unblocks clicks.
        gameState = GameState.Ready;
        gameMode.BlockClick(false);
    }

    /// <summary>
    /// Starts the warning animation. Flashes every 2 seconds by default.
    /// If <paramref name="isLoop"/>is true the flashing animation will loop until the animation is killed.
    /// </summary>
    /// <param name="isLoop">Should the animation loop.</param>
    public void PlayWarningAnimation(bool isLoop) {
        warningBg.gameObject.SetActive(true);
        // The alpha is reset so each start fades in from fully transparent. One cycle takes 0.6 +
        // 0.4 + 0.6 + 0.4 = 2 seconds.
        UnityUtil.SetAlpha(warningBg, 0);
        warningBySequence = DOTween.Sequence()
            .Append(warningBg.DOFade(0.65f, 0.6f).SetEase(Ease.OutCubic))
            .AppendInterval(0.4f)
            .Append(warningBg.DOFade(0, 0.6f).SetEase(Ease.OutCubic))
            .AppendInterval(0.4f);
        if (isLoop) {
            warningBySequence.SetLoops(-1);
        }
    }


    /// <summary>
    /// Stops any running warning light animations.
    /// </summary>
    public void StopWarningAnimation() {
        warningBg.gameObject.SetActive(false);
        warningBySequence.Kill();
    }

    /// <summary>
    /// Plays the warning audio. Will only start playing as long as the argument is 5 or less.
    /// Played in toggling patters ie. on then off then on then off etc.
    /// </summary>
    /// <param name="timeLeft"></param>
    public void PlayWarningSound(int timeLeft) {
        if (timeLeft <= TIME_LEFT_TO_WARNING_SOUND && timeLeft >= 0 && !isSoundWarning) {
            SoundManager.CountDownSound();
        }

        // The flag flips on every call, including ticks above 5. Whether the sound lands on 5, 3,
        // 1 or on 4, 2, 0 therefore depends on how many ticks came before.
        isSoundWarning = !isSoundWarning;
    }

    #region TIMEOUT, FAIL AND RELIVE

    /// <summary>
    /// Called when player runs out of time to finish the level.
    /// The level is lost.
    /// </summary>
    public void OnTimeout() {
        OnFail();
    }

    /// <summary>
    /// Called when the player has lost a level.
    /// </summary>
    public void OnFail() {
        StopWarningAnimation();
        // The light is stopped on every call, but the GameOver guard lets the result dialog open
        // only once per round.
        if (gameState != GameState.GameOver) {
            gameState = GameState.GameOver;
            gameMode.BlockClick(true);
            gameMode.HideHint();
            DialogUtil.ShowDialogWithContext<NewModeResultDialogContext>(
                "NewModeResultDialog",
                new NewModeResultDialogContext(levelInfo, false, Reg.isNewModePlayFirstFail));
        }
    }

    /// <summary>
    /// Processes result of relive dialog.
    /// </summary>
    /// <param name="isConsumeHeart"></param>
    public void OnReliveTimerDialogResume(bool isConsumeHeart) {
        // A relive that consumed a heart is left alone here. Only the no-heart resume readies the
        // board again.
        if (!isConsumeHeart) {
            OnRelive();
        }
    }

    #endregion

    #region START, PASS LEVEL (WIN)

    public void OnGameStart() {
        gameMode.StartGame();
    }

    public void StartPlayWinAnim() {
        var winPanel = Instantiate(winAnimPrefab, canvas.transform);
        // The panel's proivt rect slides to y -20 in 0.2s. After 2.5s it slides to -855 in 0.4s,
        // and the panel is destroyed at about 2.9s.
        winPanel.proivt.DOAnchorPosY(-20, 0.2f);

        Timer.Schedule(2.5f, () => {
            winPanel.proivt.DOAnchorPosY(-855, 0.4f).OnComplete(() => { Destroy(winPanel.gameObject); });
        }, this);
    }

    /// <summary>
    /// Called when the player has completed a level.
    /// </summary>
    public void OnWin() {
        Debug.LogError("OnWin");
        StopWarningAnimation();
        gameState = GameState.GameOver;
        gameMode.BlockClick(true);
        StartPlayWinAnim();
        // The win sound and result dialog come 1.5s in, while the win panel is still on screen.
        Timer.Schedule(1.5f, () => {
            SoundManager.WinSound();
            DialogUtil.ShowDialogWithContext<NewModeResultDialogContext>(
                "NewModeResultDialog",
                new NewModeResultDialogContext(levelInfo, true, Reg.isNewModePlayFirstFail));
        }, this);
    }

    #endregion

    #region 开场动画

    private void ShowOpening() {
        // Only level 1 can show the opening. The round pauses only when Opening.Show reports that
        // it showed something, and its callback resumes play.
        if (level == 1 && Opening.Show(canvas.transform, chapter, level, () => { OnResume(); })) {
            OnPause();
        }
    }

    #endregion

    #region FIREBASE LOGGING

    private void LogHint(NewModeAnswerPosition answerPosition, bool isConsumedCoins) {
        if (answerPosition != null) {
            // Chapter 2, level 15 is reported as "L002_015". Answer order 3 paid with coins is
            // reported as "3_1".
            PlatformUtils.ReportEvent("hint_click",
                string.Format("L{0:000}_{1:000}", chapter, level),
                string.Format("{0}_{1}", answerPosition.Order, isConsumedCoins ? "1" : "0"));
        }
    }

    #endregion

    #region 倒计时,Warning

    private void UpdateCountDown(int leftTime) {
        // The light starts once, at 5 seconds or less, and loops until StopWarningAnimation kills
        // it on win or fail. The sound is handled on every tick.
        if (!isShowWarning && leftTime <= TIME_LEFT_TO_WARNING_SOUND) {
            PlayWarningAnimation(true);
            isShowWarning = true;
        }

        PlayWarningSound(leftTime);
    }

    #endregion

    #region 3.5.0 创意工坊

    private void SetPlayHintVideoOnEnd() {
        // Sets the flag and shows the tip popup on the canvas.
        shouldPlayHintVideoOnEnd = true;
        Instantiate(hintTipPrefab, canvas.transform);
    }

    #endregion

    #region back event handler

    protected override bool HandleBackEvent() {
        // The back button behaves exactly like the pause button.
        OnPauseClick();
        return true;
    }

    #endregion
}
