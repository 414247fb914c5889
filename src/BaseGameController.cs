/*
 * Runs one timed round of the photo game. Start reads the level time and wrong-tap penalty, starts
 * music unless muted, gives OnTimeout to the bottom bar and subscribes to GameEvents; OnDestroy
 * unsubscribes. gameState is the shared gate: hint clicks act only in Ready, and pause, resume,
 * win and fail move it while blocking or unblocking taps on gameArea. A hint costs a free hint,
 * 100 coins or a rewarded video, as UserStrategy decides, and a floating hint locks out new hints
 * until it ends.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Playing aliases Ready, so both are 1; Start is 0, Pause 2 and GameOver 3.
/// </summary>
public enum GameState
{
    Start,
    Ready,
    Playing = Ready,
    Pause,
    GameOver
}
public class BaseGameController : BaseController
{
	private const float TIME_WAIT_SHOW_HINT_BTN_ANIM = 10;
    [SerializeField]
    protected PhotoGameArea gameArea;
    [SerializeField]
    protected BottomBar bottomBar;
    [SerializeField]
    protected HintButton hintButton;
    [SerializeField]
    protected Text titleText;
    [SerializeField]
    Canvas canvas;
    [SerializeField]
    private GameObject reduceTimerPrefab;

    [SerializeField]
    private GameObject hintTipPrefab;
    protected int wrongCount;

    protected float TIME_TOTAL;
    protected float TIME_DECREASE_ON_WRONG;


    protected GameState gameState;
    protected bool zoomOutOnCorrect = false;
	float waitToShowHintBtnAnim = TIME_WAIT_SHOW_HINT_BTN_ANIM;
    protected virtual void Start()
    {
        TIME_TOTAL = ConfigController.GetLevelTime();
        TIME_DECREASE_ON_WRONG = UserStrategy.GetPunishTime();


        if (!CPlayerPrefs.GetBool("is_quiet_music", false))
            SoundManager.PlayLevelMusic();
        SetupBottomBar();
        RegisteredEvents();

        // gameState keeps its default Start until the transition ends, so early hint clicks are
        // ignored.
        Timer.Schedule(TransitionHelper.PageTransitionDuration, delegate() {
            gameState=GameState.Ready;
        }, this);

        PreLoadAds();
    }


    protected virtual void OnDestroy()
    {
        CancellationEvents();
    }

    /// <summary>
    /// Each listener added here is removed in CancellationEvents; overriding one means mirroring
    /// the other.
    /// </summary>
    protected virtual void RegisteredEvents()
    {
        GameEvents.GameWinEvent.AddListener(OnWin);
        GameEvents.GameResumeEvent.AddListener(OnResume);
        GameEvents.GamePauseEvent.AddListener(OnPause);
        GameEvents.ClickWrongEvent.AddListener(OnWrongEvent);
        GameEvents.ClickMatchedEvent.AddListener(OnMatchedEvent);
    }

    protected virtual void CancellationEvents()
    {
        GameEvents.GameWinEvent.RemoveListener(OnWin);
        GameEvents.GameResumeEvent.RemoveListener(OnResume);
        GameEvents.GamePauseEvent.RemoveListener(OnPause);
        GameEvents.ClickWrongEvent.RemoveListener(OnWrongEvent);
        GameEvents.ClickMatchedEvent.RemoveListener(OnMatchedEvent);
    }





    /// <summary>
    /// Back opens the pause dialog and returns true so the key counts as handled.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        OnPauseClick();
        return true;
    }
    private void PreLoadAds()
    {
        if (!AppRewardAd.Hint.IsLoaded())
        {
            AppRewardAd.Hint.LoadAd();
        }
        Timer.Schedule(30f, delegate() {
            if (!AppRewardAd.MoreTime.IsLoaded())
            {
                AppRewardAd.MoreTime.LoadAd();
            }
        }, this);
    }

    protected virtual void SetupBottomBar()
    {
        bottomBar.OnTimeoutAction = OnTimeout;
    }
    /// <summary>
    /// ShowHint sets zoomOutOnCorrect, so only the first correct match after a hint resets the
    /// zoom.
    /// </summary>
    protected virtual void OnMatchedEvent(int answerOrder)
    {
        SoundManager.RightSound();
        if (zoomOutOnCorrect)
        {
            zoomOutOnCorrect = false;
            gameArea.ResetPictureZoom();
        }
    }

    

    protected void Vibrate()
    {
        Handheld.Vibrate();
    }

    bool isHintOnGoing = false;
    int watchHintAdCount;
    /// <summary>
    /// In video mode, once true, every later hint is shown without a free hint or an ad.
    /// </summary>
    bool immediateHint = false;
    public void OnHintClick()
    {
        // Start, Pause and GameOver all ignore the click.
        if (gameState != GameState.Ready)
            return;
		hintButton.StopAnim ();
		ResetTimingForHintButtonAnim ();

        if (isHintOnGoing)
        {
            SoundManager.ClickSound();
            return;
        }

        if (UserStrategy.ShouldHintCostCoin())
        {
            OnHintClickedInCoinMode();
        }
        else
        {
            OnHintClickedInVideoMode();
        }
    }

    /// <summary>
    /// Order: a free hint, then 100 coins, otherwise pause and open the shop.
    /// </summary>
    private void OnHintClickedInCoinMode()
    {
        if (UserStrategy.GetFreeHint() > 0)
        {
            UserStrategy.CosumeFreeHint();
            ShowHint(false);
            FirebaseAnalyticsUtil.recordUserBehavior("Online_hint_free");
        } else if (WalletManager.Instance.Coins >= 100)
        {
            SoundManager.HintSound();
            WalletManager.Instance.ConsumeCoins(100);
            ShowHint(false);
            FirebaseAnalyticsUtil.recordUserBehavior("Online_hint_coin");
        }
        else
        {
            // OnPause listens to this event, so the timer stops and taps are blocked while the
            // shop shows.
            GameEvents.GamePauseEvent.Invoke();
            DialogUtil.ShowDialogWithContext<ShopDialogContext>("ShopDialog", new ShopDialogContext(true), null);
        }
    }

    /// <summary>
    /// Even the ad path shows the hint at once and only flags the video; with no ad loaded the
    /// click gives a toast and an ad reload but no hint.
    /// </summary>
    void OnHintClickedInVideoMode()
    {
        if (immediateHint)
        {
            ShowHint(true);
            FirebaseAnalyticsUtil.recordUserBehavior("Online_hint_free");
        }else if (UserStrategy.GetFreeHint() > 0)
        {
            immediateHint = true;
            UserStrategy.CosumeFreeHint();
            ShowHint(true);
            FirebaseAnalyticsUtil.recordUserBehavior("Online_hint_free");
        }
        else if (!AppRewardAd.Hint.IsLoadedWhenShow())
        {
            PlatformUtils.ShowToast("Ads is not available, try again later.");
            AppRewardAd.Hint.LoadAd();
            FirebaseAnalyticsUtil.recordUserBehavior("Online_hint_adunfill");
        }
        else
        {
            immediateHint = true;
            ShowHint(true);
            SetPlayHintVideoOnEnd();
            FirebaseAnalyticsUtil.recordUserBehavior("Online_hint_adfill");
        }
    }

    protected virtual void OnPauseClick()
    {
        DialogUtil.ShowDialogWithContext<PauseDialogContext>("PauseDialog", new PauseDialogContext() { ConsumesHeartIfQuit = false }, null);
        OnPause();
    }


    #region Events
    public void OnPause()
    {
        // A finished round is not paused, so a later resume cannot bring it back either.
        if (gameState == GameState.GameOver)
            return;
        gameState = GameState.Pause;
        bottomBar.Pause();

        gameArea.BlockClick(true);
    }

    public void OnResume()
    {
        if (gameState == GameState.GameOver)
            return;
        gameState = GameState.Ready;
        bottomBar.Resume();

        gameArea.BlockClick(false);
    }

    /// <summary>
    /// No GameOver check here, so this brings a finished round back to Ready and resets the bottom
    /// bar.
    /// </summary>
    public void OnRelive()
    {
        gameState = GameState.Ready;
        bottomBar.Reset();
        
        gameArea.BlockClick(false);
    }

    public virtual void OnTimeout()
    {
        OnFail();
    }

    protected virtual void OnWin()
    {
        gameState = GameState.GameOver;
        gameArea.BlockClick(true);

        bottomBar.OnWin();
        
        gameArea.HideHint();
    }

    protected virtual void OnFail()
    {
        // The fail steps run once; a repeated timeout does nothing until OnRelive sets Ready
        // again.
        if (gameState != GameState.GameOver)
        {
            gameState = GameState.GameOver;
			gameArea.BlockClick(true);
            gameArea.HideHint();

			bottomBar.OnFail();
			OnFailLogic ();
        }
    }
    protected virtual void OnFailLogic()
    {
    }


    protected virtual void OnWrongEvent()
    {
        // wrongCount is compared before the increment: 120 s total and a 30 s penalty give a limit
        // of 4, so only the first 4 wrong taps spawn the popup.
        if (wrongCount < TIME_TOTAL / TIME_DECREASE_ON_WRONG) {
            GameObject.Instantiate(reduceTimerPrefab, canvas.transform);
        }
        wrongCount++;
        SoundManager.WrongSound();
        bottomBar.Wrong();
        Vibrate();
		// After the increment this logs events _1 through _9 only.
		if (wrongCount < 10) {
			FirebaseAnalyticsUtil.recordUserBehavior("Online_tap_error_"+wrongCount);
		}
    }

    #endregion
    /// <summary>
    /// A missing hint position clears the lock at once; otherwise the FloatHint callback clears it.
    /// </summary>
    private void ShowHint(bool consumedCoins)
    {
        SoundManager.HintSound();
        isHintOnGoing = true;
        gameArea.HideHint();
        AnswerPosition hintPosition = gameArea.ShowHint();

        
        if (hintPosition != null)
        {
            zoomOutOnCorrect = true;

            FloatHint.Show(canvas, hintButton.transform.position, hintPosition, delegate() {
                isHintOnGoing = false;
            });
        }
        else
        {
            isHintOnGoing = false;
        }
        
    }
	/// <summary>
	/// Once the wait is spent, PlayAnim runs on every call until ResetTimingForHintButtonAnim
	/// restores the ten seconds.
	/// </summary>
	private void TimingForHintButtonAnim(){
		if (waitToShowHintBtnAnim > 0) {
			waitToShowHintBtnAnim -= Time.deltaTime;
		} else {
			hintButton.PlayAnim ();
		}
	}
	private void ResetTimingForHintButtonAnim(){
		waitToShowHintBtnAnim = TIME_WAIT_SHOW_HINT_BTN_ANIM;
	}

    protected bool shouldPlayHintVideoOnEnd = false;
	private void SetPlayHintVideoOnEnd()
    {
        shouldPlayHintVideoOnEnd = true;
        
        GameObject.Instantiate(hintTipPrefab, canvas.transform);
    }
}
