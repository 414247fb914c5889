/*
 * Drives the home screen. On start it checks whether a tapped notification should send the player
 * straight into the current level. Otherwise it starts the music, tags the header coin and energy
 * widgets for analytics, grants the daily reward, logs the first login and subscribes to the
 * home-animation end event. ChallengeLogic runs first, so isChallengeBtnVisible is settled before
 * OnAnimEnd reads it to restore the challenge button. The play button either opens the current
 * level directly or, in score mode, spends energy first through the EnergyGroup field. The
 * listener added in Start is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HomeController : BaseController
{
    public Image logo;
    public Button coinGroupButton;
    public Button energyGroupButton;
    public Button settingsButton;
    public Button playButton;
    public Button onlineButton;
    public Button challengeButton;
    public EnergyGroup energyGroup;
    /// <summary>
    /// Set false by ChallengeLogic when challenges are off or too few chapters are passed.
    /// OnAnimEnd needs it because AnimObjsVisible(true) reactivates the challenge button
    /// unconditionally.
    /// </summary>
    bool isChallengeBtnVisible = true;

    void Start()
    {
        // Runs before the notification check, so the challenge button state is fixed even when
        // Start returns early to jump into a level.
        ChallengeLogic();

        if (OnHandleNotification())
        {
            // A notification that leads into a level refills hearts when they are zero or below,
            // so the player is not sent in without lives. The relive ad is then preloaded and the
            // rest of the home setup is skipped.
            if (WalletManager.Instance.Hearts <= 0)
                WalletManager.Instance.RefillHearts();
            SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
            AppRewardAd.Relive.LoadAd();
            return;
        }
        // Music starts only when the stored is_quiet_music flag is false, and the flag defaults to
        // false when absent.
        if (!CPlayerPrefs.GetBool("is_quiet_music",false))
        {
            SoundManager.PlayHomeMusic();
        }
        // This local shadows the energyGroup field. Only the component on the header button is
        // tagged here, while OnPlayButtonClicked uses the serialized field.
        EnergyGroup energyGroup = energyGroupButton.GetComponent<EnergyGroup>();
        if (energyGroup != null)
        {
            energyGroup.SetLogTag("Home_head_live");
        }
        CoinGroup coinGroup = coinGroupButton.GetComponent<CoinGroup>();
        if (coinGroup != null)
        {
            coinGroup.SetLogTag("Home_head_coins");
        }
        if (UserStrategy.ShouldGiveDailyReward())
        {
            RewardDialog.ShowReward(ConfigController.AdFreeUserRewardEveryDay);
            UserStrategy.RecordVIPRewardCoinssGotTime();
        }

        PlatformUtils.RequestNotificationOnLevelStart(LevelManager.Instance.GetDisplayLevel());
        // The flag is cleared right after the login is logged, so later home visits skip the log
        // while it stays false.
        if (Reg.IsFirstEnterHomePage)
        {
            RemoteAnalytics.LogLogin();
            Reg.IsFirstEnterHomePage = false;
        }
        RegisterEvents();

        // Hiding the platform splash is deferred to the end of the frame, after Start has built
        // the home UI.
        Timer.ScheduleEndOfFrame(PlatformUtils.HidePlatformSplash,this);
    }

    private void ChallengeLogic()
    { 
        // The config value is cast straight to ChallengeType. ChallengeType.None, or PassedChapter
        // below 2 (for example 1), hides the button. Otherwise the type is stored statically on
        // ChallengeController, where OnChallengeClick later reads it for its event label.
        ChallengeType type = (ChallengeType)ConfigController.GetChallengeTypeConfig();
        if (type == ChallengeType.None || LevelManager.Instance.PassedChapter < 2)
        {
            isChallengeBtnVisible = false;
            challengeButton.gameObject.SetActive(false);
        }
        else
        {
            ChallengeController.challengeType = type;
        }
    }
        

    private void OnDestroy()
    {
        UnregisterEvents();
    }
    
    /// <summary>
    /// Must be paired with UnregisterEvents, which OnDestroy calls, so HomeAnimEndEvent no longer
    /// reaches a destroyed controller.
    /// </summary>
    public void RegisterEvents()
    {
        GameEvents.HomeAnimEndEvent.AddListener(OnAnimEnd);
    }

    public void UnregisterEvents()
    {
        GameEvents.HomeAnimEndEvent.RemoveListener(OnAnimEnd);
    }

    //return true 跳转LevelScene, return false 在HomeScene 播放领取动画
    bool OnHandleNotification()
    {
        // Each notification kind is consumed once through its Reg flag, and the checks run in this
        // order, so at most one kind is handled per call. A hint notification also grants 1 free
        // hint before jumping to the level.
        if (!Reg.isHintNotifyHandled && PlatformUtils.IsFromHintNotify())
        {
            UserStrategy.AddFreeHint(1);
            Reg.isHintNotifyHandled = true;
            return true;
        }
        if (!Reg.isNewChapterNotifyHandled && PlatformUtils.IsFromNewChapterNotify())
        {
            Reg.isNewChapterNotifyHandled = true;
            return true;
        }
        // This path is skipped when hearts are already infinite. The handled flag is set at once,
        // but the gift dialog and the infinite-life grant run 1.2 s later through a Timer bound to
        // this controller.
        if (!Reg.isUnlimitedEnergyNotifyHandled && PlatformUtils.IsFromUnlimitedEnergyNotify() && !WalletManager.Instance.IsHeartsInfinite())
        {
            Timer.Schedule(1.2f, () =>
            {
                DialogUtil.ShowDialogWithContext("GiftRemindDialog", new GiftRemindDialogContext(true, UnlimitedHeartEnum.HOURS_12));
                UserStrategy.AddInfiniteLifeEndTime();
            }, this);
            Reg.isUnlimitedEnergyNotifyHandled = true;
            return false;
        }
        if (!Reg.isClueNotifyHandled && PlatformUtils.IsFromClueNotify())
        {
            Reg.isClueNotifyHandled = true;
            return true;
        }

        return false;
    }

    protected override bool HandleBackEvent()
    {
        // Back on home opens the quit dialog and reports true to the base controller.
        DialogUtil.ShowDialog("QuitDialog");
        return true;
    }

    public void OnSettingsClicked()
    {
        SoundManager.ClickSound();
        DialogUtil.ShowDialog("SettingDialog");
        FirebaseAnalyticsUtil.recordUserBehavior("Home_head_setting");
    }

    public void OnPlayButtonClicked()
    {
        // In score mode, play costs energy and ConsumeEnergy receives GotoLevel as its callback.
        // When it returns true, the play button is disabled, which blocks a repeat tap.
        if (TestHelper.ShouldScoreMode())
        {
            playButton.enabled = !energyGroup.ConsumeEnergy(playButton.transform.position, GotoLevel, false);
        }
        else
        {
            GotoLevel();
        }
        SoundManager.ClickSound();
        PlatformUtils.ReportEvent("home", "btn", "play");
        FirebaseAnalyticsUtil.recordUserBehavior("Home_start");
    }

    private void GotoLevel()
    {
        SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
    }

    private void OnCoinClicked()
    {
        DialogUtil.ShowDialog("ShopDialog");
    }

    public void OnChallengeClick()
    {
        SoundManager.ClickSound();
        SceneNavigator.GotoChallenge();
        // The label appends the integer value of the challenge type, for example challenge_2 for a
        // type whose value is 2.
        PlatformUtils.ReportEvent("home", "btn", "challenge_" + (int)ChallengeController.challengeType);
        FirebaseAnalyticsUtil.recordUserBehavior("Home_challenge");
    }

    public void OnPhotoBattleClick()
    {
        SceneNavigator.GotoBattleMain();
        PlatformUtils.ReportEvent("home", "btn", "online");
        FirebaseAnalyticsUtil.recordUserBehavior("Home_online");
    }

    public void OnEditorClick()
    {
        SceneNavigator.GotoPhotoEditor();
    }

    public void OnSeekClick()
    {
        SeekLevelDialog.ShowDialog();
    }

    void AnimInit()
    {
        // Unless HomeAnim.isDisplayed is set, the six animated buttons are hidden and their group
        // alpha is zeroed, so the fades in OnAnimEnd start from fully transparent.
        if (!HomeAnim.isDisplayed)
        {
            AnimObjsVisible(false);
            CustomUtil.SetGroupAlpha(playButton.gameObject,0);
            CustomUtil.SetGroupAlpha(onlineButton.gameObject, 0);
            CustomUtil.SetGroupAlpha(challengeButton.gameObject, 0);
            CustomUtil.SetGroupAlpha(settingsButton.gameObject, 0);
            CustomUtil.SetGroupAlpha(coinGroupButton.gameObject,0);
            CustomUtil.SetGroupAlpha(energyGroupButton.gameObject, 0);
        }
    }

    void AnimObjsVisible(bool visible)
    {
        playButton.gameObject.SetActive(visible);
        onlineButton.gameObject.SetActive(visible);
        challengeButton.gameObject.SetActive(visible);
        settingsButton.gameObject.SetActive(visible);
        coinGroupButton.gameObject.SetActive(visible);
        energyGroupButton.gameObject.SetActive(visible);
    }

    public void OnAnimEnd()
    {
        // This activates every button, then puts the challenge button back as ChallengeLogic left
        // it; it only fades in when isChallengeBtnVisible is true.
        AnimObjsVisible(true);
        challengeButton.gameObject.SetActive(isChallengeBtnVisible);
        // The first fade is appended and the others are joined, so every shown button fades to
        // alpha 1 together over 0.5 s.
        var seq = DOTween.Sequence();
        seq.Append(CustomUtil.DoGroupFade(playButton.gameObject, 1, 0.5f));
        seq.Join(CustomUtil.DoGroupFade(onlineButton.gameObject, 1, 0.5f));
        seq.Join(CustomUtil.DoGroupFade(settingsButton.gameObject, 1, 0.5f));
        seq.Join(CustomUtil.DoGroupFade(coinGroupButton.gameObject, 1, 0.5f));
        seq.Join(CustomUtil.DoGroupFade(energyGroupButton.gameObject, 1, 0.5f));
        if (isChallengeBtnVisible)
        {
            seq.Join(CustomUtil.DoGroupFade(challengeButton.gameObject, 1, 0.5f));
        }
    }
}
