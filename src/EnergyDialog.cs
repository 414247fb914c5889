/*
 * Shows the lives screen in one of three layouts chosen in Show: permanent unlimited lives, a
 * timed unlimited period counted down in Update, or the normal panel. The normal panel offers a
 * coin refill, free the first time, and a rewarded "relive" video that gives one heart and
 * restarts the current level. Energy change events keep the count, refill amount and cost in step.
 * Listeners are added in Show and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EnergyDialog : Dialog
{
    public RectTransform heartGroup;
    public RectTransform buttonsGroup;
    public RewardedAdButton adButton;
    public Text energyText;
    public Text fillCountText;
    public Text fillCostText;
    public Image fillCoinsImg;
    public Text fillFreeText;
    public Text tipText;
    public Text videoTxt;
    public GameObject coinButton;
    public GameObject videoButton;
    public GameObject closeButton;
    private bool isRewarded;
    private bool isClickVideoBtn = false;
    
    
    public RectTransform normalPanel;
    public RectTransform normalPanelBg;
    
    public RectTransform unlimitePanel;

    public Text countDownText;
    public Text descText;

    /// <summary>
    /// Set only in the timed-unlimited branch of Show; it keeps Update counting down until time
    /// runs out.
    /// </summary>
    private bool isInfinteLives;
    private float time;
    
    /// <summary>
    /// Loaded from prefs with a default of true; it is cleared after the first refill.
    /// </summary>
    private bool isFirstTimeFillUp;
    
    /// <summary>
    /// The amount the panel shrinks when the buttons group is hidden.
    /// </summary>
    private float deltaHeight = 500;
    
    private const int videoRewardHeart = 1;

    public static void ShowDialog()
    {
        // Score mode sends players to BuyLiveDialog instead.
        if (TestHelper.ShouldScoreMode())
        {
            BuyLiveDialog.ShowDialog();
        }
        else
        {
            DialogUtil.ShowDialog("EnergyDialog");
        }
    }

    private void Update()
    {
        if (isInfinteLives)
        {
            Debug.Log(time);
            
            // Remaining seconds are end time minus server time, e.g. 1000 - 925 = 75, shown as
            // minutes and seconds. When time reaches zero or less, updates stop and the last text
            // stays.
            time = UserStrategy.GetInfiniteLifeEndTime() - Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
                
            countDownText.text = Utils.TimeUtil.TimeFormatInMinSec((int)time);

            if (time <= 0)
            {
                isInfinteLives = false;
            }
        }
    }

    public override void Show()
    {
        base.Show();
        videoTxt.text = "+" + videoRewardHeart;

        // Permanent unlimited lives take priority over a timed period.
        if (WalletManager.Instance.HeartsInfinite)
        {
            normalPanel.gameObject.SetActive(false);
            unlimitePanel.gameObject.SetActive(true);
            
            countDownText.gameObject.SetActive(false);
            
            descText.text = "You have unlimited lives";
        }
        else if (UserStrategy.IsInfiniteLifeTime())
        {
            normalPanel.gameObject.SetActive(false);
            unlimitePanel.gameObject.SetActive(true);
            
            countDownText.gameObject.SetActive(true);
            
            descText.text = "You have unlimited lives for";

            isInfinteLives = true;
        }
        else
        {
            normalPanel.gameObject.SetActive(true);
            unlimitePanel.gameObject.SetActive(false);
            
            // Zero hearts shows the buttons, 1 to 4 hides them and shrinks the panel, and 5 or
            // more leaves the layout to UpdateEnergyCount.
            if (WalletManager.Instance.Hearts <= 0)
            {
                buttonsGroup.gameObject.SetActive(true);
            }
            else if (WalletManager.Instance.Hearts < 5)
            {
                buttonsGroup.gameObject.SetActive(false);
                SetHeightOnLivesIsFull(deltaHeight);
            }
        }

        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);

        GameEvents.EnergyChangeEvent.AddListener(UpdateEnergyCount);

        // When no ad is ready, the spinner shows and a load is requested; OnVideoLoaded later
        // hides the spinner.
        if (AppRewardAd.Relive.IsLoadedWhenShow())
        {
            adButton.ShowLoading(false);
        }
        else
        {
            adButton.ShowLoading(true);
            AppRewardAd.Relive.LoadAd();
        }

        if (WalletManager.Instance.Hearts == 0)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Live_empty_show");
        }
        else
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Live_status_show");
        }

        // The first refill is free, so the cost and coin icon are hidden, the free label is shown,
        // and the video button is hidden.
        isFirstTimeFillUp = CPlayerPrefs.GetBool("lives_fill_up_first_time", true);
        fillCostText.gameObject.SetActive(!isFirstTimeFillUp);
        fillCoinsImg.gameObject.SetActive(!isFirstTimeFillUp);
        fillFreeText.gameObject.SetActive(isFirstTimeFillUp);
        videoButton.gameObject.SetActive(!isFirstTimeFillUp);

        UpdateEnergyCount(WalletManager.Instance.Hearts);
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);

        GameEvents.EnergyChangeEvent.RemoveListener(UpdateEnergyCount);
    }

    /// <summary>
    /// The label uses the passed energy, but the refill amount and cost use the wallet, e.g. max 5
    /// and hearts 2 give "+3" at 3 times EnergyCost. At full energy it switches to the full layout
    /// and shrinks the panel by 300.
    /// </summary>
    private void UpdateEnergyCount(int energy)
    {
        var maxHeart = WalletManager.Instance.MaxHeartCount;
        energyText.text = energy.ToString();
        fillCountText.text = string.Format("+{0}", maxHeart - WalletManager.Instance.Hearts);
        fillCostText.text = GetCurrentCost().ToString();

        if (energy == maxHeart)
        {
            tipText.text = "LIVES ARE FULL";
            coinButton.gameObject.SetActive(false);
            videoButton.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(true);

            SetHeightOnLivesIsFull(300);

            return;
        }
    }
    
    private int GetCurrentCost()
    {
        // The cost per missing heart times the hearts missing; it is zero when hearts are full.
        return WalletManager.EnergyCost * (WalletManager.Instance.MaxHeartCount - WalletManager.Instance.Hearts);
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        adButton.ShowLoading(false);
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // A rewarded close gives one heart, restarts the current level and closes this dialog.
        if (isRewarded)
        {
            isRewarded = false;
            WalletManager.Instance.AddHearts(videoRewardHeart);
            SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
            Close();
        }
        isClickVideoBtn = false;
        // The spinner stays while the next ad has not loaded.
        adButton.ShowLoading(!AppRewardAd.Relive.IsLoaded());
    }

    public void OnVideoAdClicked()
    {
        if (isClickVideoBtn)
        {
            return;
        }
        // If no ad is ready the click is ignored and the flag is left unset.
        if (!AppRewardAd.Relive.IsLoadedWhenShow())
        {
            return;
        }
        isClickVideoBtn = true;
        AppRewardAd.Relive.ShowAd();
        FirebaseAnalyticsUtil.recordUserBehavior("Live_empty_btn_click");
    }

    public void OnRefillClicked()
    {
        // Does nothing when hearts are full. The first refill clears the prefs flag and is free;
        // later ones need coins or open the shop.
        if (!WalletManager.Instance.IsHeartsFull())
        {
            if (isFirstTimeFillUp)
            {
                CPlayerPrefs.SetBool("lives_fill_up_first_time", false);
                WalletManager.Instance.RefillHearts();
            }
            else
            {
                if (WalletManager.Instance.Coins < GetCurrentCost())
                {
                    DialogUtil.ShowDialog("ShopDialog");
                    return;
                }
                WalletManager.Instance.ConsumeCoins(GetCurrentCost());
                WalletManager.Instance.RefillHearts();

                PlatformUtils.ReportEvent("spent_coin", "refill_lives", GetCurrentCost().ToString());
                FirebaseAnalyticsUtil.recordUserBehavior("Live_empty_cost_1000");
            }
        }
    }

    /// <summary>
    /// Shrinks the background by the given height and moves it and the panel by half that in
    /// opposite directions. For example 300 gives height -300, background y +150 and panel y -150.
    /// Calls add up.
    /// </summary>
    public void SetHeightOnLivesIsFull(float deltaHeight)
    {
        normalPanelBg.sizeDelta = new Vector2(normalPanelBg.sizeDelta.x, normalPanelBg.sizeDelta.y - deltaHeight);
        Vector2 normalPanelBgPos = normalPanelBg.anchoredPosition;
        normalPanelBg.anchoredPosition = new Vector2(normalPanelBgPos.x, normalPanelBgPos.y + deltaHeight / 2f);
        
        Vector2 normalPanelPos = normalPanel.anchoredPosition;
        normalPanel.anchoredPosition = new Vector2(normalPanelPos.x, normalPanelPos.y - deltaHeight / 2f);
    }

    public void OnCloseClicked()
    {
        // Closes first, then records analytics based on whether hearts are zero.
        Close();
        if (WalletManager.Instance.Hearts == 0)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Live_empty_close");
        }
        else
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Live_status_close");
        }
    }
}
