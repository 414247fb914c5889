/*
 * Runs a single-photo battle round taken from OnlineGameManager. It shares the ad, hint and
 * reporting flow of the multi-round battle but has no battle frame: matches call bottomBar.Bingo,
 * and the time limit grows with the number of differences. Start skips all setup when no config is
 * available. A common battle ends on its first win with the base win, the ad timeline and the win
 * dialog. Challenge battles fetch the next config and chain levels through gameArea.NextLevel
 * until none remain. Hint-video listeners are added in Start and removed in OnDestroy under the
 * same ShouldHintCostCoin check.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoBattleController : BaseGameController
{
    [SerializeField]
    private Button coinGroupButton;
    [SerializeField]
    private Button freeHintButton;
    [SerializeField]
    private Text hintCoinText;

    /// <summary>
    /// Holds the current level. ChallengeLevel replaces it, and it is null once the manager has no
    /// more levels.
    /// </summary>
    private LevelResConfig levelResConfig;
    private int matchCount;

    bool isRewarded;

    protected override void Start()
    {
        levelResConfig = Singleton<OnlineGameManager>.Instance.GetLevelResConfig();
        // With no config, none of the setup below runs and base.Start is never called.
        if (levelResConfig == null)
        {
            return;
        }
        // Set before base.Start, so the game area already holds its round when the base setup
        // runs.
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
        // display level 3, and the listeners are added. OnDestroy removes them only under the same
        // check.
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
        // started. Otherwise config chooses between GetCoinsDialog and the ad itself.
        if (gameState != GameState.Playing)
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
        // With zero differences, no total time is set here.
        if (levelResConfig.ItemsPos.Count > 0)
        {
            //count: 图片的不同数量+聚焦框，30秒/处
            int count = levelResConfig.ItemsPos.Count + Singleton<OnlineGameManager>.Instance.GetConfigPosCount();
            // For example, 5 differences plus 1 configured count gives 6 × 30 = 180 s.
            bottomBar.SetTotalTime(count * 30);
        }
    }

    protected override void OnMatchedEvent(int answerOrder)
    {
        base.OnMatchedEvent(answerOrder);
        matchCount++;
        // Unlike the multi-round battle, a match here only updates the bottom bar, and matchCount
        // feeds the event name, for example Online_tap_ok_3.
        bottomBar.Bingo();
        FirebaseAnalyticsUtil.recordUserBehavior("Online_tap_ok_" + matchCount);
    }

    protected override void OnWin()
    {
        // A common battle ends on its first win. A challenge battle hides the hint and hands over
        // to ChallengeLevel.
        switch (Singleton<OnlineGameManager>.Instance.GetOnlineType())
        {
            case OnlineType.CommonLevle:
                base.OnWin();
                CommonOnlineLevel();
                break;
            case OnlineType.ChallengeLevel:
                gameArea.HideHint();
                ChallengeLevel();
                break;
        }
    }

    protected override void OnFailLogic()
    {
        base.OnFail();

        // The fail dialog opens now, while the hint ad, if due, plays 1.5 s later. The event logs
        // the wrong count and a fixed 0, for example "2@0".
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
        // opens. The finish event logs wrong@0@elapsed.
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
        // Shows the Win interstitial once the counter has reached 2 and the ad reports loaded,
        // then reloads it and resets the counter to 0.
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
        // The config is fetched now but used one second later. Null returns the manager to
        // CommonLevle and ends with the base win and the challenge win dialog. Otherwise the next
        // level loads with UpdateBottomBar as its callback. The interstitial check follows one
        // second after that.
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
        // Clears the bar, then sets the difference count from the config fetched in
        // ChallengeLevel.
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
