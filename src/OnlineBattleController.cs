/*
 * Runs an online battle made of successive rounds, each one a LevelResConfig pulled from
 * OnlineGameManager. A null config means no rounds remain. Start fills the battle frame with this
 * round's difference count followed by the manager's counts, starts the first round, logs the
 * play, and manages the interstitial counter and the hint-ad listeners. Each match moves the
 * player's marker. A win or timeout fetches the next config and, if one exists, plays a blind
 * transition into the new round; otherwise the base win or timeout logic runs. Challenge battles
 * instead chain levels through gameArea.NextLevel after one-second delays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnlineBattleController : BaseGameController
{
    [SerializeField]
    private Button coinGroupButton;
    [SerializeField]
    private Button freeHintButton;
    [SerializeField]
    private Text hintCoinText;

    /// <summary>
    /// The current round. It is replaced on each win, timeout or challenge step, and is null once
    /// the manager has no more rounds.
    /// </summary>
    private LevelResConfig levelResConfig;
    /// <summary>
    /// levelIndex and matchCount are passed together to SetBattleUserPos. matchCount returns to 0
    /// whenever levelIndex advances.
    /// </summary>
    private int levelIndex;
    private int matchCount;

    private bool isRewarded;

    protected override void Start()
    {
        levelResConfig = Singleton<OnlineGameManager>.Instance.GetLevelResConfig();
        // With no config, none of the setup below runs and base.Start is never called.
        if (levelResConfig == null)
        {
            return;
        }
        levelIndex = 0;
        // The list starts with this round's difference count, for example 5, then the counts the
        // manager reports, giving [5, ...] to the battle frame.
        List<int> posCountList = new List<int> { levelResConfig.ItemsPos.Count };
        posCountList.AddRange(Singleton<OnlineGameManager>.Instance.GetConfigPosCountList());
        bottomBar.SetBattleFrame(posCountList);
        // The match is set before base.Start, so the game area already holds its round when the
        // base setup runs.
        gameArea.SetBattleMatch(levelResConfig);
        base.Start();
        UserFav.Instance.SavePlayHistoryAndUpload(levelResConfig.LevelId, gameObject);

        PlatformUtils.ReportEvent("online", "play", levelResConfig.LevelId);
        // The counter rises once per battle start and is reset to 0 in ShowInterstitialAdOrHintAd
        // after the Win interstitial shows. From a value of 2 on, the Win interstitial is
        // preloaded if it is not already loaded.
        UserStrategy.retryCountForOnlineInterstialAd++;
        if (UserStrategy.retryCountForOnlineInterstialAd >= 2 && !AppInterstialAd.isAdLoaded(AdViewIDConstants.Win))
        {
            AppInterstialAd.LoadAd(AdViewIDConstants.Win);
        }

        hintCoinText.text = WalletManager.HintCost.ToString();
        // When hints cost coins, the coin group is shown, the free-hint button appears from
        // display level 3, and the hint-video listeners are added. OnDestroy removes them under
        // the same check, so both calls must return the same answer.
        if (UserStrategy.ShouldHintCostCoin())
        {
            CoinGroup coinGroup = coinGroupButton.GetComponent<CoinGroup>();
            if (coinGroup != null)
            {
                coinGroup.SetLogTag("Online_coins");
            }
            coinGroupButton.gameObject.SetActive(true);
            freeHintButton.gameObject.SetActive(LevelManager.Instance.GetDisplayLevel() >= 3);
            Reg.EventDispatcher.AddEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
            Reg.EventDispatcher.AddEventListener<AppEvent<string>>("hintVideoRewarded", OnVideoReward);
            Reg.EventDispatcher.AddEventListener<AppEvent>("hintVideoClosed", OnVideoClosed);
        }
        else
        {
            coinGroupButton.gameObject.SetActive(false);
        }
        if (!AppRewardAd.Hint.IsLoaded())
        {
            AppRewardAd.Hint.LoadAd();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (UserStrategy.ShouldHintCostCoin())
        {
            Reg.EventDispatcher.RemoveEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
            Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("hintVideoRewarded", OnVideoReward);
            Reg.EventDispatcher.RemoveEventListener<AppEvent>("hintVideoClosed", OnVideoClosed);
        }
    }

    public void OnGetCoinsClick()
    {
        // Works only while playing. If the hint ad is not ready, a toast is shown and a load is
        // started. Otherwise config chooses between GetCoinsDialog and showing the ad directly.
        if (gameState!= GameState.Playing)
        {
            return;
        }
        SoundManager.ClickSound();
        if (!AppRewardAd.Hint.IsLoadedWhenShow())
        {
            PlatformUtils.ShowToast("Ads is not available, try again later.");
            AppRewardAd.Hint.LoadAd();
            return;
        }

        if (ConfigController.ShouldShowGetCoinsDialog())
        {
            DialogUtil.ShowDialog("GetCoinsDialog");
        }
        else
        {
            AppRewardAd.Hint.ShowAd();
        }
    }

    protected override void SetupBottomBar()
    {
        base.SetupBottomBar();
        bottomBar.SetDifferencesCount(levelResConfig.ItemsPos.Count);
        // Every online round gets a fixed 60-second limit, set after the base setup and the
        // difference count.
        bottomBar.SetTotalTime(60);
    }

    protected override void OnMatchedEvent(int answerOrder)
    {
        base.OnMatchedEvent(answerOrder);
        matchCount++;
        // Moves the player's marker. For example, the third match in the second round gives (1,
        // 3), since levelIndex starts at 0.
        bottomBar.battleFrame.SetBattleUserPos(levelIndex, matchCount);
        FirebaseAnalyticsUtil.recordUserBehavior("Online_tap_ok_" + matchCount);
    }

    protected override void OnWin()
    {
        switch (Singleton<OnlineGameManager>.Instance.GetOnlineType())
        {
            case OnlineType.CommonLevle:
                // The next config decides the outcome. Null ends the battle with the base win, the
                // ad timeline and the win dialog; otherwise the next round starts.
                levelResConfig = Singleton<OnlineGameManager>.Instance.GetLevelResConfig();
                if (levelResConfig == null)
                {
                    base.OnWin();
                    CommonOnlineLevel();
                    break;
                }
                ++levelIndex;
                matchCount = 0;
                bottomBar.battleFrame.SetBattleUserPos(levelIndex, matchCount);
                // The new match and bottom bar are applied only in the transition's callback,
                // after the marker has already moved to the new round.
                BlindEffect.Show(gameArea.GetComponent<RectTransform>(), Vector2.one * 100f, () =>
                {
                    gameArea.SetBattleMatch(levelResConfig);
                    SetupBottomBar();
                });
                break;
            case OnlineType.ChallengeLevel:
                gameArea.HideHint();
                ChallengeLevel();
                break;
        }
    }

    public override void OnTimeout()
    {
        // While rounds remain, a timeout does not end the battle and takes the same next-round
        // path as a win. The base timeout runs only when no config is left.
        levelResConfig = Singleton<OnlineGameManager>.Instance.GetLevelResConfig();
        if (levelResConfig == null)
        {
            base.OnTimeout();
            return;
        }
        ++levelIndex;
        matchCount = 0;
        bottomBar.battleFrame.SetBattleUserPos(levelIndex, matchCount);
        BlindEffect.Show(gameArea.GetComponent<RectTransform>(), Vector2.one * 100f, () =>
        {
            gameArea.SetBattleMatch(levelResConfig);
            SetupBottomBar();
        });
    }

    protected override void OnFailLogic()
    {
        base.OnFail();

        // The fail dialog opens now, while the hint ad, if due, plays 1.5 s later. The event logs
        // the wrong count and a fixed 0, so 2 wrong taps give "2@0".
        float delayTime = 1.5f;
        if (shouldPlayHintVideoOnEnd)
        {
            Timer.Schedule(delayTime, () =>
            {
                AppRewardAd.Hint.ShowAd();
                FirebaseAnalyticsUtil.recordUserBehavior("Finish_hint_ad_play");
            }, this);
        }
        PhotoBattleFailDialog.ShowDialog();
        string logValue = string.Format("{0}@{1}", wrongCount, 0);
        PlatformUtils.ReportEvent("level_fail", string.Format("P{0}_{0}", SceneNavigator.feedModel.LevelID), logValue);
    }

    public void OnBackClick()
    {
        OnPauseClick();
    }

    protected override void OnPauseClick()
    {
        // Quitting the battle from this pause dialog is marked as not costing a heart.
        DialogUtil.ShowDialogWithContext("PauseDialog", new PauseDialogContext() { ConsumesHeartIfQuit = false, GameMode = GameMode.Battle, LevelId = levelResConfig.LevelId });
        OnPause();
    }

    private void CommonOnlineLevel()
    {
        // At 1.3 s either the hint ad or the interstitial check runs, and at 1.8 s the win dialog
        // opens. The finish event logs wrong count, 0 and elapsed time as wrong@0@elapsed.
        float delayTime = 1.8f;
        float shortDelayTme = delayTime - 0.5f;
        if (shouldPlayHintVideoOnEnd)
        {
            Timer.Schedule(shortDelayTme, () =>
            {
                AppRewardAd.Hint.ShowAd();
                FirebaseAnalyticsUtil.recordUserBehavior("Finish_hint_ad_play");
            }, this);
        }
        else
        {
            LevelManager.Instance.GetDisplayLevel();
            Timer.Schedule(shortDelayTme, () =>
            {
                ShowInterstitialAdOrHintAd();
            }, this);
        }

        Timer.Schedule(delayTime, () =>
        {
            PhotoBattleWinDialog.ShowDialog();
        }, this);
        string logValue = string.Format("{0}@{1}@{2}", wrongCount, 0, bottomBar.GetElapsedTime());
        PlatformUtils.ReportEvent("level_finish", string.Format("P{0}_{0}", SceneNavigator.feedModel.LevelID), logValue);
    }

    private void ShowInterstitialAdOrHintAd()
    {
        // The Win interstitial shows once the counter has reached 2 and the ad reports loaded.
        // After showing, it is reloaded and the counter is reset to 0.
        if (UserStrategy.retryCountForOnlineInterstialAd >= 2
            && AppInterstialAd.IsAdLoadedWhenShow(AdViewIDConstants.Win))
        {
            AppInterstialAd.ShowAd(AdViewIDConstants.Win);
            AppInterstialAd.LoadAd(AdViewIDConstants.Win);
            FirebaseAnalyticsUtil.recordUserBehavior("Finish_interstitial_ad_show");
            UserStrategy.retryCountForOnlineInterstialAd = 0;
            return;
        }
    }

    void ChallengeLevel()
    {
        // The next config is fetched now but used one second later. Null switches the manager back
        // to CommonLevle, runs the base win and opens the challenge win dialog. Otherwise the game
        // area moves to the next level and UpdateBottomBar refreshes the count. One second after
        // that, the interstitial check runs.
        levelResConfig = Singleton<OnlineGameManager>.Instance.GetLevelResConfig();
        Timer.Schedule(1, () =>
        {
            if (levelResConfig == null)
            {
                Singleton<OnlineGameManager>.Instance.SetOnlineType(OnlineType.CommonLevle);
                base.OnWin();
                ChallengeWinDialog.ShowDialog();
            }
            else
            {
                gameArea.NextLevel(levelResConfig, UpdateBottomBar);
            }
            Timer.Schedule(1, () =>
            {
                ShowInterstitialAdOrHintAd();
            }, this);
        }, this);
    }

    private void UpdateBottomBar()
    {
        // Clears the bar, then sets the difference count from the config that ChallengeLevel just
        // fetched.
        bottomBar.Clear();
        bottomBar.SetDifferencesCount(levelResConfig.ItemsPos.Count);
    }

    private void OnVideoLoaded(AppEvent evt)
    {
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        // OnVideoClosed turns this flag into the coin reward and clears it, so each rewarded event
        // yields at most one reward dialog on close.
        isRewarded = true;
    }

    private void OnVideoClosed(AppEvent evt)
    {
        if (isRewarded)
        {
            isRewarded = false;
            RewardDialog.ShowReward(RewardManager.GetShopVideoCoins());
        }
    }
}
