/*
 * Runs an endless timed challenge in which each correct find scores a point and swaps in a fresh
 * puzzle, with rules chosen by the static challengeType. Start loads the best score and the mode's
 * config, builds the first puzzle and subscribes to game events, which OnDestroy unsubscribes in
 * matching pairs. The event handlers move gameState between Ready, Pause and GameOver and drive
 * challengeTimer. FinishAni swaps puzzles behind a shadow fade. A wrong tap or a time-out ends the
 * run once and hands the score, a revive flag and a heart-reward callback to the time-out dialog.
 */
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Events;

public class ChallengeController : BaseController
{
    /// <summary>
    /// Most hearts RewardCallBack grants per calendar day.
    /// </summary>
    public const int RewardUpperLimit = 5;
    
    
    /// <summary>
    /// Built lazily by the ChallengeConfig getter, since its lambdas capture this instance's timer,
    /// score and difficulty.
    /// </summary>
    private Dictionary<ChallengeType, ChallengeConfig> challengeConfig;
    public Dictionary<ChallengeType,ChallengeConfig> ChallengeConfig
    {
        get
        {
            if (challengeConfig == null) {
                LoadConfig();
            }
            return challengeConfig;
        }
    }

    private void LoadConfig()
    {
        challengeConfig = new Dictionary<ChallengeType, ChallengeConfig>()
        {
            {
                ChallengeType.Diminishing, new ChallengeConfig()
                {
                    time = 20, scale = 1,
                    rewardScore = 22,
                    timerAction = () =>
                    {
                        challengeTimer.Reset();
                    },
                    nextAction = () =>
                    {
                        // Lowers the difficulty after every third point; from scale 1, score 3
                        // gives 0.9 and score 6 gives 0.8.
                        if (score % 3 == 0)
                        {
                            difficultyScale-=0.1f;
                        }
                        Timer.Schedule(1, () =>
                        {
                            FinishAni();
                        }, this);
                    }
                }
            },
            {
                ChallengeType.Timing, new ChallengeConfig()
                {
                    time = 60, scale = 0.3f,
                    rewardScore = 10,
                    timerAction = () =>
                    {
                        // Adds 2 seconds to the timer and passes FinishAni to AddTime.
                        challengeTimer.AddTime(2f, FinishAni);
                    },
                }
            },
        };
    }


    public Canvas canvas;
    public HintButton hintButton;
    public Text hintCoinText;
    public GameObject hintTipPrefab;
    public ChallengeTimer challengeTimer;

    public Text ScoreText;
    public Transform levelContainer;

    //内部动画二用遮罩
    public Image shadow;

    //题目难度系数
    float difficultyScale = 1.0f;
    
    /// <summary>
    /// Static so it can be set before this scene starts; Start and both score methods read it.
    /// </summary>
    public static ChallengeType challengeType;

    private GameState gameState;

    private int score;
    private int bestScore;

    private bool isRewarded = false;

    private bool immediateHint = false;
    private int watchHintAdCount = 0;
    private bool isHintOnGoing = false;

    private ChallengeInitItems challengeInitItems;
    private ChapterInfo chapterInfo;
    private LevelInfo levelInfo;
    ChallengeConfig config;
    private int chapter;
    private int level;
    int matchCount = 0;

    float collectClueTime = 0;

    bool isHintCoinConsumed = false;
    bool shouldPlayHintVideoOnEnd = false;
    bool zoomOutOnCorrect = false;

    private bool hasRevivedWithShare = false;

    private void Start()
    {
        // Order matters: config must be set before LoadLevel, which sends config.time as the time
        // limit.
        ReadSorce();
        config = ChallengeConfig[challengeType];
        difficultyScale = config.scale;
        LoadLevel(difficultyScale);

        if(!CPlayerPrefs.GetBool("is_quiet_music",false)){
            SoundManager.PlayLevelMusic();
        }
        // gameState stays at its default until the page transition ends, so hint and coin taps are
        // ignored until then.
        Timer.Schedule(TransitionHelper.PageTransitionDuration, () =>
        {
            gameState = GameState.Ready;
        }, this);
        chapter = LevelManager.Instance.CurrentChapter;
        chapterInfo = LevelManager.Instance.GetCurrentChapter();
        level = LevelManager.Instance.CurrentLevel;
        levelInfo = LevelManager.Instance.GetLevelInfo(chapterInfo, level);

        GameEvents.GameResumeEvent.AddListener(OnResume);
        GameEvents.ClickMatchedEvent.AddListener(OnMatchedEvent);
        GameEvents.ClickWrongEvent.AddListener(OnWrongEvent);
        GameEvents.ChallengeTimeOutEvent.AddListener(OnTimeOut);
        GameEvents.ChallengeTimeLeftEvent.AddListener(OnTimeLeft);
        GameEvents.ChallengeReviveEvent.AddListener(OnRevive);
        GameEvents.GameAddTimeEvent.AddListener(OnAddTime);
        GameEvents.PlayHintVideoOnEndEvent.AddListener(SetPlayHintVideoOnEnd);

        PreLoadAds();
        UserStrategy.retryCountForAd++;

        hintCoinText.text = WalletManager.HintCost.ToString();
        ScoreText.text = $"SCORE: {score}";
        
    }

    private void LoadLevel(float scale)
    {

        // The previous puzzle's items are unspawned and its object destroyed before the new one is
        // built, so only one puzzle lives under levelContainer.
        if (null != challengeInitItems)
        {
            Singleton<ChallengeAssetManager>.Instance.UnSpawnItems();
            Destroy(challengeInitItems.gameObject);
        }

        challengeInitItems = Resources.Load<ChallengeInitItems>("Challenge/Challenge");
        challengeInitItems = Instantiate(challengeInitItems, levelContainer);
        // Clearing this lets each new puzzle take one hint.
        isHintOnGoing = false;
        challengeInitItems.SetDifficulty(difficultyScale);
        if (challengeInitItems.option_answer)
        {
            // The title takes the text after the last underscore, so an answer named a_b_Cup gives
            // "Find The Cup".
            string[] nameParts = challengeInitItems.option_answer.name.Split('_');
            challengeTimer.SetTitle($"Find The {nameParts[nameParts.Length-1]}");
        }
        //准备时间开始计时
        GameEvents.ChallengeTimeLimitEvent.Invoke(config.time);
    }

    private void PreLoadAds()
    {
        if (!AppRewardAd.MoreTime.IsLoaded())
        {
            AppRewardAd.MoreTime.LoadAd();
        }
    }

    /// <summary>
    /// A hint unlocked by video is paid with the hint video played when the run ends.
    /// </summary>
    private void SetPlayHintVideoOnEnd()
    {
        shouldPlayHintVideoOnEnd = true;
        Instantiate(hintTipPrefab, canvas.transform);
    }

    private void OnDestroy()
    {
        Singleton<ChallengeAssetManager>.Instance.Clear();
        GameEvents.GameResumeEvent.RemoveListener(OnResume);
        GameEvents.ClickMatchedEvent.RemoveListener(OnMatchedEvent);
        GameEvents.ClickWrongEvent.RemoveListener(OnWrongEvent);
        GameEvents.ChallengeTimeOutEvent.RemoveListener(OnTimeOut);
        GameEvents.ChallengeTimeLeftEvent.RemoveListener(OnTimeLeft);
        GameEvents.ChallengeReviveEvent.RemoveListener(OnRevive);
        GameEvents.GameAddTimeEvent.RemoveListener(OnAddTime);
        GameEvents.PlayHintVideoOnEndEvent.RemoveListener(SetPlayHintVideoOnEnd);
    }

    protected override bool HandleBackEvent()
    {
        OnPauseClick();
        return true;
    }

    private void OnMatchedEvent(int order)
    {
        SoundManager.RightSound();
        // The timer stays paused until FinishAni's midpoint callback resumes it with the new
        // puzzle in place.
        challengeTimer.Pause();
            score++;
            // Called on every match, but it writes only when the score beats the stored best.
            SaveSorce();
            ScoreText.text = $"SCORE: {score}";
            LoadNextLevel();
    }

    private void LoadNextLevel() {

        // Runs the current mode's configured actions; Diminishing's action schedules FinishAni one
        // second later.
        config.InvokeAction();
    }

    private void FinishAni()
    {

        float duration = 0.25f;
        // The shadow fades to 0.9 over 0.25 s and blocks taps while the puzzle is swapped out of
        // sight, then fades back over 0.25 s and lets taps through again, half a second in all.
        DOTween.Sequence()
            .Append(shadow.DOFade(0.9f,duration))
            .AppendCallback(()=>
            {
                shadow.raycastTarget=true;
                LoadLevel(difficultyScale);
                challengeTimer.Resume();
            })
            .Append(shadow.DOFade(0,duration))
            .OnComplete(()=>
            {
                shadow.raycastTarget = false;
            });
    }

    private void OnWrongEvent()
    {
        SoundManager.WrongSound();
        Vibrate();

        OnFail();
    }

    private void Vibrate()
    {
        Handheld.Vibrate();
    }

    public void OnPauseClick()
    {
        DialogUtil.ShowDialogWithContext<PauseDialogContext>("ChallengePauseDialog",
             new PauseDialogContext{ConsumesHeartIfQuit = false});
        OnPause();
    }

    public void OnPause()
    {
        gameState = GameState.Pause;
            challengeTimer.Pause();
    }

    public void OnResume()
    {
        gameState = GameState.Ready;
            challengeTimer.Resume();
    }

    public void OnRelive()
    {
        gameState = GameState.Ready;
        challengeTimer.Reset();
    }

    /// <summary>
    /// The time-out dialog's extra time: the run goes on with a new puzzle once the time is added.
    /// </summary>
    private void OnAddTime(float time)
    {
        gameState = GameState.Ready;
        challengeTimer.AddTime(time, FinishAni);
    }

    public void OnHintClick()
    {
        // Both early returns also skip the hint dialog, so repeated taps on a hinted grid, or
        // outside Ready, do nothing.
        if (GameState.Ready != gameState)
        {
            return;
        }
        SoundManager.HintSound();
        hintButton.StopAnim();
        if (isHintOnGoing)
        {
            return;
        }
        // After one unlock, every later hint in this run is shown without the unlock dialog.
        if (isHintCoinConsumed) {
            ShowHint(false);
        } else {
            DialogUtil.ShowDialogWithContext<UnlockHintDialogContext>("UnlockHintDialog", 
                new UnlockHintDialogContext{ OnHintUnlocked = () => {
                isHintCoinConsumed = true;
                ShowHint(true);
            }});
        }
    }

    public void OnGetCoinsClick()
    {
        if (GameState.Ready != gameState)
        {
            return;
        }
        // With no ad ready, the player sees a toast and a new load starts, so a later tap may
        // succeed.
        if (!AppRewardAd.Hint.IsLoadedWhenShow()) {
            PlatformUtils.ShowToast("Ads is not available, try again later.");
            AppRewardAd.Hint.LoadAd();
        } else {
            if (ConfigController.ShouldShowGetCoinsDialog()) {
                DialogUtil.ShowDialog("GetCoinsDialog");
            } else {
                AppRewardAd.Hint.ShowAd();
            }
        }
    }

    public void OnTimeOut()
    {
        OnFail();
    }

    public void OnTimeLeft(float timeLeftEvent)
    {
    }

    public void OnFail()
    {
        // The guard makes sure the time-out dialog opens only once, even if a wrong tap and a
        // time-out both arrive.
        if (gameState != GameState.GameOver)
        {
            gameState = GameState.GameOver;
            challengeTimer.Pause();
            ChallengeScore challengeScore = new ChallengeScore
            {
                Score = score,
                BestScore = bestScore,
                RewardScore = config.rewardScore
            };
            DialogUtil.ShowDialogWithContext<ChallengeTimeOutDialogContext>(
                "ChallengeTimeOutDialog", new ChallengeTimeOutDialogContext(chapter)
                    {
                        PlayHintOnFail = shouldPlayHintVideoOnEnd, 
                        ChallengeScore = challengeScore, 
                        RewardCallBack = RewardCallBack,
                        CanRevive = !hasRevivedWithShare
                    }
            );
        }
    }

    public void OnWin()
    {
    }

    public void OnReliveTimerDialogResume(bool isConsumeHeart)
    {
        // True shows the failure dialog for the chapter's story; false keeps playing with a reset
        // timer.
        if (isConsumeHeart)
        {
            DialogUtil.ShowDialogWithContext<FailureDialogContext>("FailureDialog",
                new FailureDialogContext
                {
                    StoryId = chapterInfo.StoryId
                });
        }
        else
        {
            OnRelive();
        }
    }

    private void ShowHint(bool consumedCoins) {
        isHintOnGoing = true;
        challengeInitItems.ShowHint();
    }

    private void LogHint(AnswerPosition answerPosition, bool isConsumedCoins)
    {
        if (answerPosition != null)
        {
            PlatformUtils.ReportEvent("hint_click",
                $"L{chapter:000}_{level:000}",
                $"{answerPosition.Order.ToString()}_{(isConsumedCoins ? "1" : "0")}");
        }
    }

    private void ReadSorce()
    {
        switch (ChallengeController.challengeType)
        {
            case ChallengeType.Diminishing:
                bestScore = CPlayerPrefs.GetInt("challenge_Diminishin_score",0);
                break;
            case ChallengeType.Timing:
                bestScore = CPlayerPrefs.GetInt("challenge_timing_score",0);
                break;
        }
        
    }

    private void SaveSorce()
    {
        if (score > bestScore)
        {
            bestScore = score; 
            switch (ChallengeController.challengeType)
            {
                case ChallengeType.Diminishing:
                    CPlayerPrefs.SetInt("challenge_Diminishin_score",bestScore);
                    break;
                case ChallengeType.Timing:
                    CPlayerPrefs.SetInt("challenge_timing_score",bestScore);
                    break;
            }
        }
    }

    private void RewardCallBack(Vector3 targetPos)
    {
        // The stored time and count form a daily quota: an earlier date resets the count to 0, and
        // on the same day five grants block any more, so the sixth call returns without a heart.
        string rewardTimeStr = CPlayerPrefs.GetString("challenge_reward_time",null);
        int count = 0;
        // With no stored time yet, count starts at 0 and the first grant stores 1.
        if (!string.IsNullOrEmpty(rewardTimeStr))
        {
            count = CPlayerPrefs.GetInt("challenge_reward_count", 0);
            DateTime lastTime = DateTime.Parse(rewardTimeStr);
            if (lastTime.Date < DateTime.Now.Date)
            {
                count = 0;
                CPlayerPrefs.SetInt("challenge_reward_count",0);
            }
            else
            {
                if (count >= RewardUpperLimit)
                {
                    return;
                }
            }
        }
        AddHeartsAnimation.AddHearts(1,targetPos);
        CPlayerPrefs.SetInt("challenge_reward_count",++count);
        CPlayerPrefs.SetString("challenge_reward_time",DateTime.Now.ToString(""));

    }

    public void OnRevive()
    {
        // Only the first revive in a run has any effect; it resets the timer, returns to Ready and
        // fades in a fresh puzzle.
        if (!hasRevivedWithShare)
        {
            hasRevivedWithShare = true;
            switch (challengeType)
            {
                case ChallengeType.Diminishing:
                    OnRelive();
                    FinishAni();
                    break;
                case ChallengeType.Timing:
                    OnRelive();
                    FinishAni();
                    break;
            }
        }
    }
}
