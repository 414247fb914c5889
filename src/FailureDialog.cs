/*
 * Shows the time-is-up screen after a failed level or challenge. Show registers energy and
 * more-time ad listeners and charges a heart through ConsumeHeart, opening the energy dialog when
 * none remain. It also fades in the hearts and first button and shows the story's fail character.
 * A rewarded more-time video closes the dialog, adds one heart and adds BottomBar.ADD_TIME_ON_FAIL
 * seconds. Try Again returns to the challenge when a ChallengeScore is present, and otherwise to
 * the current level if hearts allow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class FailureDialogContext : DialogContext
{
    public int StoryId { get; set; }
    public ChallengeScore ChallengeScore { get; set; }

    public FailureDialogContext() : base(null)
    {
    }
}

public class FailureDialog : Dialog<FailureDialogContext>
{
    public Image btn1;
    public RawImage panelImage;
    public Image energyImg;
    public Text energyCount;
    public Text energyCountAnim;
    public RectTransform heartGroup;
    public GameObject infiniteImg;
    public Text titleText;

    [Header("Add More Time")] public GameObject addTime;
    
    public Button addTimeButton;
    public Image addTimeVideo;
    public Image addTimeLoading;
    private bool isRewarded;
    private bool isClickVideoBtn = false;

    public Button coinGroupButton;
    public Button energyGroupButton;

    public override void Show()
    {
        base.Show();
        RegEvents();

        // Uses an exact float compare, so only screens at exactly 4:3 (e.g. 1024x768) get the
        // raised, 0.9-scaled panel.
        if ((float) Screen.width / Screen.height == 0.75f)
        {
            panel.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(panel.GetComponent<RectTransform>().anchoredPosition.x, 195);
            panel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }

        energyCount.text = string.Format("{0}", WalletManager.Instance.Hearts);

        // The add-time button is usable only when a video is ready; otherwise a loading icon
        // replaces the video icon.
        var isAvailable = AppRewardAd.MoreTime.IsLoadedWhenShow();
        addTimeButton.interactable = isAvailable;
        addTimeLoading.gameObject.SetActive(!isAvailable);
        addTimeVideo.gameObject.SetActive(isAvailable);
        
        infiniteImg.gameObject.SetActive(WalletManager.Instance.IsHeartsInfinite());

        // Hearts fade in over one second; the button waits 0.8 seconds, then fades in over 0.3
        // seconds.
        CustomUtil.SetGroupAlpha(heartGroup.gameObject, 0);
        CustomUtil.DoGroupFade(heartGroup.gameObject, 1, 1);

        CustomUtil.SetGroupAlpha(btn1.gameObject, 0);
        Timer.Schedule(0.8f, () => { CustomUtil.DoGroupFade(btn1.gameObject, 1, 0.3f); }, this);

        var energyAnimator = energyImg.GetComponent<Animator>();
        if (energyAnimator && WalletManager.Instance.IsHeartsInfinite())
        {
            energyAnimator.enabled = false;
        }

        // Every run of Show consumes a heart; a result of zero without infinite lives opens the
        // energy dialog.
        if (WalletManager.Instance.ConsumeHeart() == 0 && !WalletManager.Instance.IsHeartsInfinite())
        {
            EnergyDialog.ShowDialog();
        }

        // Only a positive StoryId loads a fail character.
        if (dialogContext.StoryId > 0)
        {
            ShowFailCharacter();
        }

        titleText.text = LevelManager.Instance.GetRandomFailureTitle();
        
        FirebaseAnalyticsUtil.recordUserBehavior("Timeisup_show");
        
        
        // Log tags are set only when the header buttons carry these components.
        var energyGroup = energyGroupButton.GetComponent<EnergyGroup>();
        if (energyGroup != null)
        {
            energyGroup.SetLogTag("Timeisup_head_live");
        }


        var coinGroup = coinGroupButton.GetComponent<CoinGroup>();
        if (coinGroup != null)
        {
            coinGroup.SetLogTag("Timeisup_head_coins");
        }
        
    }


    private void ShowFailCharacter()
    {
        panelImage.texture = MonoSingleton<StoryAssetsManager>.Instance.GetStoryFailCharacter(dialogContext.StoryId);
        // With no texture the image is hidden; otherwise it is sized to the texture.
        if (panelImage.texture == null)
        {
            panelImage.gameObject.SetActive(false);
            return;
        }

        panelImage.SetNativeSize();
    }

    private void OnDestroy()
    {
        UnRegEvents();
    }

    protected override bool HandleBackEvent()
    {
        // Back acts like the level-list button.
        OnLevelListClicked();
        return true;
    }

    public void OnLevelListClicked()
    {
        SceneNavigator.GotoLevelList();
        SoundManager.ClickSound();
        
        FirebaseAnalyticsUtil.recordUserBehavior("Timeisup_head_back");
    }

    public void OnTryAgain()
    {
        SoundManager.ClickSound();
        // A challenge retry is checked first, so it skips the heart check.
        if (dialogContext.ChallengeScore != null)
        {
            SceneNavigator.GotoChallenge();
            return;
        }
        if (WalletManager.Instance.Hearts <= 0 && !WalletManager.Instance.IsHeartsInfinite())
        {
            EnergyDialog.ShowDialog();
            return;
        }

        SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
        FirebaseAnalyticsUtil.recordUserBehavior("Timeisup_retry");

    }

    /// <summary>
    /// After 0.6 seconds the old count moves to the animated label, which slides to y -160 and
    /// fades out over one second. The new count fades in from 0.3 seconds over 0.6 seconds. The
    /// infinite icon updates at once.
    /// </summary>
    public void OnEnergyChange(int energy)
    {
        Timer.Schedule(0.6f, () =>
        {
            energyCountAnim.text = energyCount.text;
            energyCountAnim.gameObject.SetActive(true);

            var text = string.Format("{0}", energy);
            energyCount.text = text;
            UnityUtil.SetAlpha(energyCount, 0);

            DOTween.Sequence()
                .Append(energyCountAnim.GetComponent<RectTransform>()
                    .DOAnchorPosY(-160, 1)
                    .SetEase(Ease.OutCirc))
                .Join(energyCountAnim
                    .DOFade(0, 1)
                    .SetEase(Ease.OutCirc))
                .Insert(0.3f, energyCount
                    .DOFade(1, 0.6f));
        }, this);

        if (WalletManager.Instance.IsHeartsInfinite())
        {
            infiniteImg.gameObject.SetActive(true);
        }
    }

    public void OnExtraTimeBtnClick()
    {
        VideoController.Instance.TryLookVideo(AppRewardAd.MoreTime);
    }
    
    private void RegEvents()
    {
        GameEvents.EnergyChangeEvent.AddListener(OnEnergyChange);
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
    }

    private void UnRegEvents()
    {
        GameEvents.EnergyChangeEvent.RemoveListener(OnEnergyChange);
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }
    private void OnVideoLoaded(AppEvent evt)
    {
        // Re-enables the button only when no video is in progress or awaiting its close.
        if (!isClickVideoBtn && !isRewarded)
        {
            addTimeButton.interactable = true;
        }
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // A rewarded close shuts the dialog, adds one heart and adds the fail-time bonus.
        if (isRewarded)
        {
            isRewarded = false;
            
            Close();
            WalletManager.Instance.AddHearts(1);

            GameEvents.GameAddTimeEvent.Invoke(BottomBar.ADD_TIME_ON_FAIL);
        }
    }
}
