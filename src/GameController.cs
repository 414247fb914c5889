/*
 * Runs one level of a find-the-differences game: it loads the current chapter and level from
 * LevelManager, creates a GameSession for GameArea and BottomBar, and reacts to match, wrong-tap,
 * win, pause and timeout events raised through GameEvents. A gameState field gates input: it is
 * Ready while play is allowed, Pause while a dialog or opening covers the board, and GameOver once
 * the level is won or failed. Hints are paid for with free hints, coins or rewarded video
 * depending on UserStrategy. Ads are preloaded on Start and shown on the way to the win or lose
 * dialogs. Listeners added in Start must be removed in OnDestroy, because the event objects
 * outlive this scene object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Subclasses can override the virtual handlers to change match, win and bottom-bar behaviour while
/// keeping the same event wiring.
/// </summary>
public class GameController : BaseController
{
	/// <summary>
	/// Seconds left before the hint button starts its idle animation; LateUpdate counts it down and
	/// a match or a hint resets it to 10.
	/// </summary>
	private float waitToShowHintBtnAnim = TIME_WAIT_SHOW_HINT_BTN_ANIM;

	private const float TIME_DELAY_AFTER_COLLECT_CLUE = 2.8f;
	private const float TIME_WAIT_SHOW_HINT_BTN_ANIM = 10f;

	/// <summary>
	/// Set in Start from ConfigController and used with TIME_DECREASE_ON_WRONG only to cap how many
	/// time-penalty effects are spawned.
	/// </summary>
	private float TIME_TOTAL;

	private float TIME_DECREASE_ON_WRONG;

	public Canvas canvas;

	public GameArea gameArea;

	public BottomBar bottomBar;

	public HintButton hintButton;

	public Text hintCoinText;

	public GameObject hintTipPrefab;

	public GameObject reduceTimerPrefab;

	public GameObject[] synopses;

	public StoryEnding[] endings;

	public Button coinGroupButton;

	public Button freeHintButton;

	[SerializeField]
	private FloatIAPGuideButton specialOfferEntry;

	protected readonly List<Clue> collectClues = new List<Clue>();

	/// <summary>
	/// Static, so the set of chapters whose synopsis has played survives this controller being
	/// destroyed and recreated.
	/// </summary>
	private static HashSet<int> synopsisPlayedChapter;

	protected GameSession gameSession;

	protected GameplayMode gameplayMode;

	protected GameState gameState;

	protected bool isWin;

	private bool isShowClueCollection;

	protected bool isShowLastAnswer;

	private int wrongCount;

	private bool isRewarded;

	private bool immediateHint;

	private int watchHintAdCount;

	private bool isHintOnGoing;

	protected ChapterInfo chapterInfo;

	protected LevelInfo levelInfo;

	protected int chapter;

	protected int level;

	protected bool isChapterEnd;

	private int matchCount;

	protected float collectClueTime;

	private bool isHintCoinConsumed;

	private bool shouldPlayHintVideoOnEnd;

	private bool timeOutHasShown;

	private bool zoomOutOnCorrect;

	private Coroutine autoHintCoroutine;

	[SerializeField] private BlockMode blockModePrefab;
	[SerializeField] private PuzzleMode puzzleModePrefab;
	private PuzzleMode puzzleMode;
	private bool isPuzzleMode = false;
	protected FloatVideoAd floatVideoAd;

	protected InHouseAdLargeImg inHouseAdLargeImg;

	/// <summary>
	/// Builds the puzzle for a Battle level under the lower container, starting hidden;
	/// isPuzzleMode stays true, and hints are refused, until the puzzle's completion callback
	/// clears it. The returned object is later handed to GameArea.TryPlaySpecialLevelEffect.
	/// </summary>
	private PuzzleMode ExecutePuzzle(LevelInfo levelInfo)
	{
		isPuzzleMode = true;
		PuzzleMode puzzleMode = UnityEngine.Object.Instantiate(puzzleModePrefab, gameArea.downContainer);
		puzzleMode.Init(levelInfo.Id, delegate
		{
			isPuzzleMode = false;
		});
		puzzleMode.gameObject.SetActive(value: false);
		return puzzleMode;
	}

	/// <summary>
	/// Level data must be loaded and the session created before SetupBottomBar, which reads the
	/// answer count. ShowOpening pauses the game, so the Ready state set after the page transition
	/// is soon replaced by Pause until the mission dialog resumes play.
	/// </summary>
	protected virtual void Start()
	{
		isWin = false;
		isShowClueCollection = false;
		TIME_TOTAL = ConfigController.GetLevelTime();
		TIME_DECREASE_ON_WRONG = UserStrategy.GetPunishTime();
		if (!CPlayerPrefs.GetBool("is_quiet_music", defaultValue: false))
		{
			SoundManager.PlayLevelMusic();
		}
		Timer.Schedule(TransitionHelper.PageTransitionDuration, delegate
		{
			gameState = GameState.Ready;
		}, this);
		chapter = LevelManager.Instance.CurrentChapter;
		chapterInfo = LevelManager.Instance.GetCurrentChapter();
		level = LevelManager.Instance.CurrentLevel;
		levelInfo = LevelManager.Instance.GetLevelInfo(chapterInfo, level);
		gameSession = LevelManager.Instance.CreateSession(chapterInfo, levelInfo);
		gameArea.SetGameSession(gameSession);
		SetupBottomBar();
		GameEvents.GameWinEvent.AddListener(OnWin);
		GameEvents.GameResumeEvent.AddListener(OnResume);
		GameEvents.GamePauseEvent.AddListener(OnPause);
		GameEvents.ClickMatchedEvent.AddListener(OnMatchedEvent);
		GameEvents.ClickWrongEvent.AddListener(OnWrongEvent);
		GameEvents.ClickMatchedPositionEvent.AddListener(OnMatchedPositionEvent);
		GameEvents.ReliveTimerDialogResume.AddListener(OnReliveTimerDialogResume);
		GameEvents.GameAddTimeEvent.AddListener(OnAddTimeVideoRewarded);
		GameEvents.PlayHintVideoOnEndEvent.AddListener(SetPlayHintVideoOnEnd);
		GameEvents.CreateBlockEvent.AddListener(StartBlockMode);
		PreLoadAds();
		if (UserStrategy.ShouldHintCostCoin())
		{
			CoinGroup coinGroup = coinGroupButton.GetComponent<CoinGroup>();
			if (coinGroup != null)
			{
				coinGroup.SetLogTag("Play_coins");
			}
			coinGroupButton.gameObject.SetActive(value: true);
			// The free-hint button appears only from display level 3 onward.
			freeHintButton.gameObject.SetActive(LevelManager.Instance.GetDisplayLevel() >= 3);
			specialOfferEntry.gameObject.SetActive(TestHelper.ShouldShowIAPGuide() && IapStrategy.IsInIAPGuideShowTime());
			// These listeners exist only in coin mode, and OnDestroy removes them under the same
			// condition.
			Reg.EventDispatcher.AddEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
			Reg.EventDispatcher.AddEventListener<AppEvent<string>>("hintVideoRewarded", OnVideoReward);
			Reg.EventDispatcher.AddEventListener<AppEvent>("hintVideoClosed", OnVideoClosed);
			Reg.EventDispatcher.AddEventListener<AppEvent<int>>("show_float_iap_guide", ShowFloatIAPGuide);
		}
		else
		{
			coinGroupButton.gameObject.SetActive(value: false);
			freeHintButton.gameObject.SetActive(value: false);
			specialOfferEntry.gameObject.SetActive(value: false);
		}
		ShowOpening();
		if (chapter == 1 && level == 1)
		{
			// Step 1 of the tutorial for chapter 1, level 1; OnMatchedEvent shows the later steps.
			gameArea.ShowGuide(1, null);
		}
		UserStrategy.ShowNotificationGuide();
		UserStrategy.retryCountForAd++;
		// Matches the 100-coin price charged in OnHintClickedInCoinMode.
		hintCoinText.text = 100.ToString();
		UserStrategy.RecordCurPlayLevel();
		ScheduleAutoHint(TIME_WAIT_SHOW_HINT_BTN_ANIM);
	}

	/// <summary>
	/// Loads the hint ad at once, the more-time ad after 10 seconds, and the relive ad after 60
	/// seconds only when the player has at most one heart. Each timer is tied to this controller.
	/// </summary>
	private void PreLoadAds()
	{
		if (!AppRewardAd.Hint.IsLoaded())
		{
			AppRewardAd.Hint.LoadAd();
		}
		Timer.Schedule(TIME_WAIT_SHOW_HINT_BTN_ANIM, delegate
		{
			if (!AppRewardAd.MoreTime.IsLoaded())
			{
				AppRewardAd.MoreTime.LoadAd();
			}
		}, this);
		if (WalletManager.Instance.Hearts <= 1)
		{
			Timer.Schedule(60f, delegate
			{
				if (!AppRewardAd.Relive.IsLoaded())
				{
					AppRewardAd.Relive.LoadAd();
				}
			}, this);
		}
		PreLoadFloatVideoAds();
		PreLoadInHouseAdsInFinal();
	}

	private void LateUpdate()
	{
		TimingForHintButtonAnim();
	}

	/// <summary>
	/// Undoes every subscription made in Start and stops a pending auto-hint coroutine.
	/// </summary>
	private void OnDestroy()
	{
		if (autoHintCoroutine != null)
		{
			StopCoroutine(autoHintCoroutine);
			autoHintCoroutine = null;
		}
		GameEvents.GameWinEvent.RemoveListener(OnWin);
		GameEvents.GameResumeEvent.RemoveListener(OnResume);
		GameEvents.GamePauseEvent.RemoveListener(OnPause);
		GameEvents.ClickMatchedEvent.RemoveListener(OnMatchedEvent);
		GameEvents.ClickWrongEvent.RemoveListener(OnWrongEvent);
		GameEvents.ClickMatchedPositionEvent.RemoveListener(OnMatchedPositionEvent);
		GameEvents.ReliveTimerDialogResume.RemoveListener(OnReliveTimerDialogResume);
		GameEvents.GameAddTimeEvent.RemoveListener(OnAddTimeVideoRewarded);
		GameEvents.PlayHintVideoOnEndEvent.RemoveListener(SetPlayHintVideoOnEnd);
		GameEvents.CreateBlockEvent.RemoveListener(StartBlockMode);
		if (UserStrategy.ShouldHintCostCoin())
		{
			Reg.EventDispatcher.RemoveEventListener<AppEvent<int>>("show_float_iap_guide", ShowFloatIAPGuide);
			Reg.EventDispatcher.RemoveEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
			Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("hintVideoRewarded", OnVideoReward);
			Reg.EventDispatcher.RemoveEventListener<AppEvent>("hintVideoClosed", OnVideoClosed);
		}
	}

	/// <summary>
	/// The device back action opens the pause dialog, and the method returns true.
	/// </summary>
	protected override bool HandleBackEvent()
	{
		OnPauseClick();
		return true;
	}

	/// <summary>
	/// answerOrder is 1-based, since it indexes Answers at answerOrder - 1. On the first match
	/// only, the double-reward ad and the win interstitial are preloaded if they will be needed.
	/// Each match also restarts the hint-button idle timer and the auto-hint delay.
	/// </summary>
	protected virtual void OnMatchedEvent(int answerOrder)
	{
		SoundManager.RightSound();
		hintButton.StopAnim();
		ResetTimingForHintButtonAnim();
		// Set by ShowHint, so the first match after a hint undoes the zoom the hint caused.
		if (zoomOutOnCorrect)
		{
			zoomOutOnCorrect = false;
			gameArea.ResetPictureZoom();
		}
		matchCount++;
		int displayLevel = LevelManager.Instance.GetDisplayLevel();
		if (matchCount == 1 && GiftManager.Instance.IsShowRewardButton(displayLevel) && !AppRewardAd.Double.IsLoaded())
		{
			AppRewardAd.Double.LoadAd();
		}
		if (matchCount == 1 && UserStrategy.ShouldShowInterstialAd(displayLevel) && !AppInterstialAd.isAdLoaded(AdViewIDConstants.Win))
		{
			AppInterstialAd.LoadAd(AdViewIDConstants.Win);
		}
		if (chapter == 1 && level == 1)
		{
			// Step 1 was shown at Start, so after the first match the tutorial moves to step 2.
			int step = matchCount + 1;
			gameArea.ShowGuide(step, gameSession.Answers[answerOrder - 1]);
		}
		ScheduleAutoHint(TIME_WAIT_SHOW_HINT_BTN_ANIM);
		FirebaseAnalyticsUtil.recordUserBehavior("Play_tap_ok_" + matchCount);
	}

	/// <summary>
	/// Looks up the clue whose Order equals the tapped position. A non-answer clue is collected
	/// with its sprite into collectClues, which later goes to the win dialog. Otherwise an empty
	/// bottom-bar item is marked.
	/// </summary>
	protected virtual void OnMatchedPositionEvent(AnswerPosition answerPosition)
	{
		if (answerPosition == null)
		{
			return;
		}
		Sprite sprite = null;
		Clue clue = null;
		foreach (Clue curClue in levelInfo.Clues)
		{
			if (curClue.Order == answerPosition.Order)
			{
				clue = curClue;
				if (!curClue.IsAnswer)
				{
					sprite = curClue.GetSprite(forceChecked: false);
					collectClueTime = Time.realtimeSinceStartup;
					curClue.SetAnalyse(ClueRecodeManager.IsClueAnalysed(curClue));
					FirebaseAnalyticsUtil.recordUserBehavior("find_clue_show");
					DifferencesListItem item = bottomBar.Bingo(sprite);
					ClueFireworksAnim.Show(answerPosition.Position, item.transform.position);
					collectClues.Add(curClue);
					// The clue-found strategy hook is skipped when replaying a level whose display
					// level has already been passed.
					if (LevelManager.Instance.GetDisplayLevel() <= LevelManager.Instance.GetPassedDisplayLevel())
					{
						break;
					}
					UserStrategy.OnClueFound();
					break;
				}
			}
		}
		// No sprite means either no clue matched or the matched clue is an answer clue.
		if (sprite == null)
		{
			DifferencesListItem item = bottomBar.Bingo(sprite);
			int lastChapter = chapter - 1;
			// In mini-game mode, the answer clue reveals the previous chapter's answer only once,
			// saved per chapter. The game pauses until the dialog closes. OnWin skips Win while
			// isShowLastAnswer is true, so Win is called here if the level was won in the
			// meantime.
			if (TestHelper.ShouldMiniGameMode() && clue != null && clue.IsAnswer && !ClueRecodeManager.IsShowAnswer(lastChapter))
			{
				MonoSingleton<ClueRecodeManager>.Instance.SaveShowAnswerRecode(lastChapter);
				isShowLastAnswer = true;
				OnPause();
				ClueFireworksAnim.Show(answerPosition.Position, item.transform.position, delegate
				{
					FindAnswerDialog.ShowDialog(lastChapter, delegate
					{
						isShowLastAnswer = false;
						OnResume();
						if (isWin)
						{
							Win(1.2f);
						}
					});
				});
			}
			else
			{
				ClueFireworksAnim.Show(answerPosition.Position, item.transform.position);
			}
		}
	}

	/// <summary>
	/// The penalty effect is spawned only while wrongCount is below TIME_TOTAL /
	/// TIME_DECREASE_ON_WRONG. For example, with 60 and 5 the limit is 12, so wrong taps 1 to 12
	/// show it. Analytics log only the first nine wrong taps.
	/// </summary>
	protected virtual void OnWrongEvent()
	{
		if (wrongCount < TIME_TOTAL / TIME_DECREASE_ON_WRONG)
		{
			UnityEngine.Object.Instantiate(reduceTimerPrefab, bottomBar.transform);
		}
		SoundManager.WrongSound();
		bottomBar.Wrong();
		Vibrate();
		wrongCount++;
		// After the increment the count is at least 1, so every wrong tap starts the hint button
		// animation.
		if (wrongCount >= 1)
		{
			hintButton.PlayAnim();
		}
		if (wrongCount < 10)
		{
			FirebaseAnalyticsUtil.recordUserBehavior("Play_tap_error_" + wrongCount);
		}
	}

	private void Vibrate()
	{
		Handheld.Vibrate();
	}

	protected virtual void SetupBottomBar()
	{
		bottomBar.SetDifferencesCount(gameSession.Answers.Length);
		bottomBar.OnTimeoutAction = OnTimeout;
	}

	public void OnPauseClick()
	{
		// Quitting from the pause dialog is flagged to cost a heart once the elapsed time is 30 or
		// more.
		bool consumesHeartIfQuit = bottomBar.GetElapsedTime() >= 30;
		DialogUtil.ShowDialogWithContext("PauseDialog", new PauseDialogContext
		{
			ConsumesHeartIfQuit = consumesHeartIfQuit
		});
		OnPause();
		FirebaseAnalyticsUtil.recordUserBehavior("Play_pause");
	}

	/// <summary>
	/// Has no effect after the game is over, so a late pause cannot reopen input or restart the
	/// timer.
	/// </summary>
	public void OnPause()
	{
		if (gameState != GameState.GameOver)
		{
			gameState = GameState.Pause;
			bottomBar.Pause();
			gameArea.BlockClick(isBlock: true);
		}
	}

	public void OnResume()
	{
		if (gameState != GameState.GameOver)
		{
			gameState = GameState.Ready;
			bottomBar.Resume();
			gameArea.BlockClick(isBlock: false);
		}
	}

	/// <summary>
	/// Unlike OnResume, this ignores GameOver: it is the path back into play after a failure, and
	/// it resets the bottom bar.
	/// </summary>
	public void OnRelive()
	{
		gameState = GameState.Ready;
		bottomBar.Reset();
		gameArea.BlockClick(isBlock: false);
	}

	/// <summary>
	/// A hint runs only when the game is Ready, some answer is still unmatched, no puzzle is active
	/// and no earlier hint animation is still running.
	/// </summary>
	public void OnHintClick()
	{
		if (gameState != GameState.Ready || !CheckLastAnswer())
		{
			return;
		}
		if(isPuzzleMode) return;
		SoundManager.HintSound();
		hintButton.StopAnim();
		ResetTimingForHintButtonAnim();
		if (!isHintOnGoing)
		{
			if (UserStrategy.ShouldHintCostCoin())
			{
				OnHintClickedInCoinMode();
				return;
			}
			OnHintClickedInVideoMode();
		}
	}

	protected virtual bool CheckLastAnswer()
	{
		return gameSession.Answers.Any((PictureAnswer x) => !x.Matched);
	}

	/// <summary>
	/// Free hints are used before coins. Without a free hint and with fewer than 100 coins, the
	/// game pauses and the shop opens with the timer set to resume.
	/// </summary>
	private void OnHintClickedInCoinMode()
	{
		if (UserStrategy.GetFreeHint() > 0)
		{
			isHintCoinConsumed = true;
			UserStrategy.CosumeFreeHint();
			ShowHint(consumedCoins: false);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_free");
		}
		else if (WalletManager.Instance.Coins >= 100)
		{
			SoundManager.HintSound();
			WalletManager.Instance.ConsumeCoins(100);
			ShowHint(consumedCoins: true);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_coin");
		}
		else
		{
			GameEvents.GamePauseEvent.Invoke();
			DialogUtil.ShowDialogWithContext("ShopDialog", new ShopDialogContext(resumeTimer: true));
		}
	}

	/// <summary>
	/// Once immediateHint is set by a free hint or a loaded ad, every later hint in this level is
	/// given at once with no further cost. With a loaded ad the hint is shown first, and
	/// SetPlayHintVideoOnEnd defers the video until the win or lose screen.
	/// </summary>
	private void OnHintClickedInVideoMode()
	{
		if (immediateHint)
		{
			ShowHint(consumedCoins: true);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_free");
		}
		else if (UserStrategy.GetFreeHint() > 0)
		{
			immediateHint = true;
			UserStrategy.CosumeFreeHint();
			ShowHint(consumedCoins: true);
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_free");
		}
		else if (!AppRewardAd.Hint.IsLoadedWhenShow())
		{
			PlatformUtils.ShowToast("Ads is not available, try again later.");
			AppRewardAd.Hint.LoadAd();
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_adunfill");
		}
		else
		{
			immediateHint = true;
			ShowHint(consumedCoins: true);
			SetPlayHintVideoOnEnd();
			FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_adfill");
		}
	}

	/// <summary>
	/// Only retention-test players in chapters 1 and 2 get auto hints. A running wait is stopped
	/// first, so only one countdown exists at a time.
	/// </summary>
	private void ScheduleAutoHint(float delay)
	{
		if (UserStrategy.IsRetentionTestMode() && chapter <= 2)
		{
			if (autoHintCoroutine != null)
			{
				StopCoroutine(autoHintCoroutine);
				autoHintCoroutine = null;
			}
			autoHintCoroutine = StartCoroutine(DelayShowAutoHint(delay));
		}
	}

	/// <summary>
	/// The handle is cleared before rescheduling so that ScheduleAutoHint does not stop this
	/// coroutine. After the first delay, auto hints repeat every 16 seconds.
	/// </summary>
	private IEnumerator DelayShowAutoHint(float delay)
	{
		yield return new WaitForSeconds(delay);
		ShowAutoHint();
		autoHintCoroutine = null;
		ScheduleAutoHint(16f);
	}

	/// <summary>
	/// Acts only while Ready. An unloaded ad shows a toast and starts a reload, and a config flag
	/// chooses between a dialog and playing the ad directly.
	/// </summary>
	public void OnGetCoinsClick()
	{
		if (gameState == GameState.Ready)
		{
			SoundManager.ClickSound();
			if (!AppRewardAd.Hint.IsLoadedWhenShow())
			{
				PlatformUtils.ShowToast("Ads is not available, try again later.");
				AppRewardAd.Hint.LoadAd();
				FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_adunfill");
			}
			else if (ConfigController.ShouldShowGetCoinsDialog())
			{
				DialogUtil.ShowDialog("GetCoinsDialog");
			}
			else
			{
				AppRewardAd.Hint.ShowAd();
				FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_adfill");
			}
		}
	}

	public void OnFeedbackClicked()
	{
		SoundManager.ClickSound();
		DialogUtil.ShowDialogWithContext("PreferDialog", new PreferDialogContext(levelInfo.Id.ToString()));
		OnPause();
		PlatformUtils.ReportEvent("game", "feedBack", "click");
	}

	public void OnTimeout()
	{
		OnFail();
	}

	/// <summary>
	/// The GameOver guard makes failure run once. The time-out dialog is offered only the first
	/// time and only with at least 200 coins. Otherwise the lose dialog opens, and in video mode a
	/// deferred hint video plays 1.8 seconds later.
	/// </summary>
	public void OnFail()
	{
		if (gameState != GameState.GameOver)
		{
			gameState = GameState.GameOver;
			gameArea.BlockClick(isBlock: true);
			gameArea.HideHint();
			bottomBar.OnFail();
			if (!timeOutHasShown && WalletManager.Instance.Coins >= 200)
			{
				timeOutHasShown = true;
				DialogUtil.ShowDialogWithContext("TimeOutDialog", new TimeOutDialogContext(chapter)
				{
					PlayHintOnFail = shouldPlayHintVideoOnEnd
				});
			}
			else
			{
				float delay = 1.8f;
				if (shouldPlayHintVideoOnEnd && !UserStrategy.ShouldHintCostCoin())
				{
					Timer.Schedule(delay, delegate
					{
						AppRewardAd.Hint.ShowAd();
						FirebaseAnalyticsUtil.recordUserBehavior("Finish_hint_ad_play");
					}, this);
				}
				DialogUtil.ShowDialog("LoseEnergyDialog");
			}
			AnalyticHelper.LogDiffLeft(levelInfo, gameSession.Answers, wrongCount, watchHintAdCount);
		}
	}

	/// <summary>
	/// A heart-consuming outcome leads to the failure dialog; otherwise play continues through
	/// OnRelive.
	/// </summary>
	public void OnReliveTimerDialogResume(bool isConsumeHeart)
	{
		if (isConsumeHeart)
		{
			DialogUtil.ShowDialogWithContext("FailureDialog", new FailureDialogContext
			{
				StoryId = chapterInfo.StoryId
			});
		}
		else
		{
			OnRelive();
		}
	}

	/// <summary>
	/// Setting GameOver first blocks further pauses, failures and hints. Win is postponed while the
	/// last-answer dialog is open.
	/// </summary>
	protected virtual void OnWin()
	{
		gameState = GameState.GameOver;
		isWin = true;
		gameArea.BlockClick(isBlock: true);
		bottomBar.OnWin();
		gameArea.HideHint();
		if (!isShowClueCollection && !isShowLastAnswer)
		{
			Win();
		}
	}

	/// <summary>
	/// Schedules the deferred hint video, or else an interstitial, at the same delay as the win
	/// dialog. Answers are saved and the ending or dialog appears after the delay, but user data
	/// and analytics are updated right away.
	/// </summary>
	public void Win(float timeDelayToShowDialog = 2.2f)
	{
		if (shouldPlayHintVideoOnEnd)
		{
			Timer.Schedule(timeDelayToShowDialog, delegate
			{
				AppRewardAd.Hint.ShowAd();
				FirebaseAnalyticsUtil.recordUserBehavior("Finish_hint_ad_play");
			}, this);
		}
		else
		{
			int displayLevel = LevelManager.Instance.GetDisplayLevel();
			Timer.Schedule(timeDelayToShowDialog, delegate
			{
				ShowInterstitialAdOrHintAd(displayLevel);
			}, this);
		}
		// Levels are 1-based, so the last level equals the list length.
		isChapterEnd = chapterInfo.LevelList.Length == level;
		// For example, with PassedChapter 2 and PassedLevel 3, chapter 3 level 4 counts as a first
		// pass, chapter 3 level 3 does not, and any level of chapter 4 does.
		bool isFirstPass = chapter > LevelManager.Instance.PassedChapter + 1 || (chapter == LevelManager.Instance.PassedChapter + 1 && level > LevelManager.Instance.PassedLevel);
		Action callback = delegate
		{
			ShowWinDialog(isFirstPass, isChapterEnd);
		};
		Timer.Schedule(timeDelayToShowDialog, delegate
		{
			Singleton<AnswerRecodeManager>.Instance.SaveAnswer(gameSession);
			SoundManager.WinSound();
			if (!isChapterEnd)
			{
				callback();
			}
			else
			{
				// Endings are indexed by chapter - 1. A missing entry falls back to showing the
				// win dialog directly, and otherwise the ending calls it on completion.
				int endingIndex = chapter - 1;
				if (endingIndex < endings.Length && endings[endingIndex] != null)
				{
					StoryEnding storyEnding = UnityEngine.Object.Instantiate(endings[endingIndex]);
					storyEnding.Completion = callback;
				}
				else
				{
					callback();
				}
			}
		}, this);
		UpdateUserData();
		// Read after UpdateUserData, so LevelManager.Win has already run.
		int levelNum = LevelManager.Instance.GetDisplayLevel() - 1;
		AnalyticHelper.LogLevelFinish(levelNum, watchHintAdCount, wrongCount, bottomBar.GetElapsedTime(), levelInfo.Id);
		RemoteAnalytics.OnLevelFinish(levelNum);
	}

	protected virtual void UpdateUserData()
	{
		LevelManager.Instance.Win();
		WalletManager.Instance.AddCoins(RewardManager.GetLevelFinishCoins());
	}

	protected virtual void ShowWinDialog(bool isFirstPass, bool isChapterEnd)
	{
		DialogUtil.ShowDialogWithContext("WinDialog", new WinDialogContext(chapter, level, floatVideoAd, isFirstPass, isChapterEnd, inHouseAdLargeImg, collectClues));
	}

	/// <summary>
	/// The interstitial is skipped when the reward button is offered. Showing it resets the retry
	/// counter and starts loading the next one. Every tenth display level resets the counter too.
	/// </summary>
	private void ShowInterstitialAdOrHintAd(int displayLevel)
	{
		if (!GiftManager.Instance.IsShowRewardButton(displayLevel) && UserStrategy.ShouldShowInterstialAd(displayLevel) && AppInterstialAd.IsAdLoadedWhenShow(AdViewIDConstants.Win))
		{
			AppInterstialAd.ShowAd(AdViewIDConstants.Win);
			CPlayerPrefs.RecordInterstialShowTime();
			UserStrategy.retryCountForAd = 0;
			AppInterstialAd.LoadAd(AdViewIDConstants.Win);
			FirebaseAnalyticsUtil.recordUserBehavior("Finish_interstitial_ad_show");
		}
		if (displayLevel % 10 == 0)
		{
			UserStrategy.retryCountForAd = 0;
		}
	}

	/// <summary>
	/// Auto hints appear only during active play with 40 or less time left.
	/// </summary>
	protected virtual void ShowAutoHint()
	{
		if (gameState != GameState.Ready || bottomBar.GetTimeLeft() > 40f)
		{
			return;
		}
		gameArea.ShowAutoHint();
	}

	/// <summary>
	/// isHintOnGoing stays true until the floating hint animation finishes, which blocks
	/// overlapping hints. When GameArea returns no position, the flag is cleared at once.
	/// </summary>
	private void ShowHint(bool consumedCoins)
	{
		isHintOnGoing = true;
		gameArea.HideHint();
		AnswerPosition answerPosition = gameArea.ShowHint();
		if (answerPosition != null)
		{
			zoomOutOnCorrect = true;
			FloatHint.Show(canvas, hintButton.transform.position, answerPosition, delegate
			{
				isHintOnGoing = false;
			});
		}
		else
		{
			zoomOutOnCorrect = true;
			isHintOnGoing = false;
		}
		LogHint(answerPosition, consumedCoins);
		ScheduleAutoHint(TIME_WAIT_SHOW_HINT_BTN_ANIM);
	}

	/// <summary>
	/// Play starts paused. On level 1, a shown opening calls ShowMissionDialog when it finishes;
	/// otherwise, and on all other levels, it is called after 2 seconds. Screenshot capture skips
	/// the whole sequence.
	/// </summary>
	private void ShowOpening()
	{
		if(CaptureScreenshotSimple.isRunning) return;
		if(levelInfo.MissionType == MissionType.Battle)
		{
			puzzleMode = ExecutePuzzle(levelInfo);
		}
		if (level == 1)
		{
			OnPause();
			if (Opening.Show(canvas.transform, chapter, level, ShowMissionDialog))
			{
				bottomBar.HideMask();
			}
			else
			{
				Timer.Schedule(2f, ShowMissionDialog, this);
			}
		}
		else
		{
			OnPause();
			Timer.Schedule(2f, ShowMissionDialog, this);
		}
	}

	/// <summary>
	/// The IAP guide is tried only when no special level effect was played.
	/// </summary>
	private void ShowMissionDialog()
	{
		OnResume();
		if (!gameArea.TryPlaySpecialLevelEffect(levelInfo.MissionType, null, puzzleMode))
		{
			TryShowIapGuide();
		}
	}

	private void StartBlockMode()
	{
		if(levelInfo.MissionType == MissionType.Battle)
		{
			UnityEngine.Object.Instantiate(blockModePrefab, gameArea.transform);
		}
	}

	/// <summary>
	/// Only in coin mode. The game stays paused until the guide dialog closes. The dispatched event
	/// reaches ShowFloatIAPGuide, which reveals the floating offer button.
	/// </summary>
	private void TryShowIapGuide()
	{
		if (!UserStrategy.ShouldHintCostCoin())
		{
			return;
		}
		if (TestHelper.ShouldShowIAPGuide() && !UserStrategy.ShouldShowRateusDialog())
		{
			OnPause();
			bottomBar.HideMask();
			Timer.Schedule(1f, delegate
			{
				PayableUnit iAPGuidePayableUnit = TestHelper.GetIAPGuidePayableUnit();
				IapStrategy.RecordIAPGuideEndTime(iAPGuidePayableUnit.LimitTime);
				IapGuideDialogContext context = new IapGuideDialogContext("game", iAPGuidePayableUnit, delegate
				{
					OnResume();
				});
				DialogUtil.ShowDialogWithContext("IapGuideDialog", context);
				Reg.EventDispatcher.DispatchEventWith("show_float_iap_guide", iAPGuidePayableUnit.Off);
			}, this);
		}
		else
		{
			OnResume();
		}
	}

	private void ShowSynopsis()
	{
		if (level == 1 && chapter == 1)
		{
			int synopsisIndex = chapter - 1;
			if (!HasPlayedSynopsis() && synopses != null && synopsisIndex < synopses.Length)
			{
				GameObject synopsis = synopses[synopsisIndex];
				if (synopsis)
				{
					UnityEngine.Object.Instantiate(synopsis);
					MarkSynopsisPlayed();
				}
			}
		}
	}

	private bool HasPlayedSynopsis()
	{
		if (synopsisPlayedChapter != null)
		{
			return synopsisPlayedChapter.Contains(chapter);
		}
		return false;
	}

	private void MarkSynopsisPlayed()
	{
		if (synopsisPlayedChapter == null)
		{
			synopsisPlayedChapter = new HashSet<int>();
		}
		synopsisPlayedChapter.Add(chapter);
	}

	/// <summary>
	/// The label is the zero-padded chapter and level, e.g. chapter 3 level 7 gives L003_007. The
	/// value is the answer order plus 1 or 0 for coins; for example, order 2 paid with coins gives
	/// 2_1.
	/// </summary>
	private void LogHint(AnswerPosition answerPosition, bool isConsumedCoins)
	{
		if (answerPosition != null)
		{
			PlatformUtils.ReportEvent("hint_click", $"L{chapter:000}_{level:000}", $"{answerPosition.Order}_{(isConsumedCoins ? "1" : "0")}");
		}
	}

	private void OnVideoLoaded(AppEvent evt)
	{
	}

	/// <summary>
	/// Only marks the reward; the coin reward dialog waits for the close event, so it is not shown
	/// over the ad.
	/// </summary>
	private void OnVideoReward(AppEvent<string> evt)
	{
		isRewarded = true;
		watchHintAdCount++;
	}

	private void OnVideoClosed(AppEvent evt)
	{
		if (isRewarded)
		{
			isRewarded = false;
			RewardDialog.ShowReward(RewardManager.GetShopVideoCoins());
		}
	}

	/// <summary>
	/// Runs every frame. Once the countdown reaches zero, PlayAnim is called on each frame until a
	/// match or hint resets it.
	/// </summary>
	private void TimingForHintButtonAnim()
	{
		if (waitToShowHintBtnAnim > 0f)
		{
			waitToShowHintBtnAnim -= Time.deltaTime;
		}
		else
		{
			hintButton.PlayAnim();
		}
	}

	private void ResetTimingForHintButtonAnim()
	{
		waitToShowHintBtnAnim = TIME_WAIT_SHOW_HINT_BTN_ANIM;
	}

	/// <summary>
	/// gameState is set to Ready first because OnResume does nothing in GameOver, which is the
	/// state after a timeout.
	/// </summary>
	private void OnAddTimeVideoRewarded(float extraTime)
	{
		bottomBar.PlayAddTimeAnim(addMoreTime: true, extraTime);
		gameState = GameState.Ready;
		OnResume();
	}

	/// <summary>
	/// Records that a hint video is owed at the end of the level and shows a tip about it.
	/// </summary>
	private void SetPlayHintVideoOnEnd()
	{
		shouldPlayHintVideoOnEnd = true;
		UnityEngine.Object.Instantiate(hintTipPrefab, canvas.transform);
	}

	/// <summary>
	/// A float video ad is created only when the win interstitial will not be shown or is not
	/// loaded yet; the result goes to the win dialog and may stay null.
	/// </summary>
	private void PreLoadFloatVideoAds()
	{
		int displayLevel = LevelManager.Instance.GetDisplayLevel();
		if (!UserStrategy.ShouldShowInterstialAd(displayLevel) || !AppInterstialAd.IsAdLoadedWhenShow(AdViewIDConstants.Win))
		{
			GameObject adObject = FloatVideoAd.createObject(gameObject);
			if (adObject)
			{
				floatVideoAd = adObject.GetComponent<FloatVideoAd>();
			}
		}
	}

	/// <summary>
	/// The preloaded image is passed to the win dialog, and it stays null when the strategy
	/// disables it.
	/// </summary>
	private void PreLoadInHouseAdsInFinal()
	{
		if (UserStrategy.IsShowInHouseAdInFinal())
		{
			inHouseAdLargeImg = new InHouseAdLargeImg();
			inHouseAdLargeImg.preload();
		}
	}

	private void ShowFloatIAPGuide(AppEvent<int> evt)
	{
		if (specialOfferEntry != null)
		{
			specialOfferEntry.gameObject.SetActive(value: true);
			FirebaseAnalyticsUtil.recordUserBehavior("iap_float_btn_show");
			IapEvent.LogFloatShow();
		}
	}

	private void HideFloatIAPGuide(AppEvent evt)
	{
		if (specialOfferEntry != null)
		{
			specialOfferEntry.gameObject.SetActive(value: false);
		}
	}
}
