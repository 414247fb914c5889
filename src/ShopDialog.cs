/*
 * Coin shop dialog. It sets the time scale to 0 while open and back to 1 on close, and fires the
 * game-resume event afterwards if its context asks for it. Show subscribes to rewarded-video and
 * payment events, fills the item texts from ShopConfig and sets the ad button to loading or ready.
 * It also hides the remove-ads cell for users who are already ad-free or have infinite hearts. A
 * finished video only sets isRewarded; the coins are granted when the video-closed event follows.
 * Purchases go through PaymentController and are credited in OnPurchaseSuccess by product id.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialogContext: DialogContext
{
    /// <summary>
    /// When true, closing the shop invokes GameEvents.GameResumeEvent from the close callback.
    /// </summary>
    public bool ResumeTimer { get; set; }

	public ShopDialogContext(bool resumeTimer) : base(null)
	{
        ResumeTimer = resumeTimer;
	}
}

public class ShopDialog : Dialog<ShopDialogContext>
{
    #region Fields
    public RewardedAdButton adButton;
    public GameObject coinsGroup;

    /// <summary>
    /// Set by the reward event and cleared by the closed event, so coins are granted once per
    /// completed video.
    /// </summary>
    private bool isRewarded;
    /// <summary>
    /// Blocks a second ShowAd while a video is running; cleared when the video closes.
    /// </summary>
    private bool isClickVideoBtn;
    private bool isClosing;
    private bool resumeTimer;

    #region iOSPublishAdFree
    public RectTransform content;
    public RectTransform costGroup;
    public RectTransform removeAdCell;
    public RectTransform beginerCell;
    public RectTransform freeAdCell;

    [SerializeField]
    private List<Text> coinTextList;
    [SerializeField]
    private List<Text> priceTextList;

    [SerializeField]
    private Text videoCoinText;
    /// <summary>
    /// Height of the remove-ads cell plus 40, computed in Show. When the cell is hidden, content
    /// shrinks by this amount and costGroup moves up by the same amount.
    /// </summary>
    private float moveHeightY;
    #endregion

    #endregion

    #region Public Functions
    public override void Show()
	{
		base.Show();
        // The free-coin ad cell is shown only when UserStrategy.ShouldHintCostCoin returns true.
        freeAdCell.gameObject.SetActive(UserStrategy.ShouldHintCostCoin());
        Time.timeScale = 0;

        #region iOSPublishAdFree
        // Must be set before InitScrollView or RefreshScrollView runs, since both shift the layout
        // by this value.
        moveHeightY = removeAdCell.sizeDelta.y + 40f;
        #endregion

        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("freeCoinVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("freeCoinVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("freeCoinVideoClosed", OnVideoClosed);
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("payment_successed", OnPurchaseSuccess);

		//update ad button's status
        if (AppRewardAd.FreeCoin.IsLoadedWhenShow())
        {
            adButton.ShowLoading(false);
        }
        else
        {
            adButton.ShowLoading(true);
            AppRewardAd.FreeCoin.LoadAd();
        }

        // Without a context, resumeTimer stays false and closing fires no resume event.
        if (dialogContext != null)
        {
            resumeTimer = dialogContext.ResumeTimer;
        }
        videoCoinText.text = string.Format("+ {0}", RewardManager.GetShopVideoCoins());
        SetShopItems();

        FirebaseAnalyticsUtil.recordUserBehavior("Store_show");

        #region iOSPublishAdFree
        if (PlatformUtils.IsAdFreeUser() || WalletManager.Instance.HeartsInfinite)
        {
             InitScrollView();
        }
        #endregion
    }

    private void SetShopItems()
    {
        // Reads coinTextList and priceTextList by item index, so both lists need at least as many
        // entries as ShopConfig has items.
        for (int i = 0; i < ShopConfig.DefaultConfig.ShopItems.Length; i++)
        {
            Text coinText = coinTextList[i];
            Text priceText = priceTextList[i];

            ShopItem shopItem = ShopConfig.DefaultConfig.ShopItems[i];

            coinText.text = string.Format("+{0}",shopItem.Amount);
            priceText.text = string.Format("{0}",shopItem.Price);
        }
    }

    protected override bool ShouldPauseGame()
    {
        return true;
    }

    /// <summary>
    /// The time scale is restored right away. The resume event is deferred to the callback handed
    /// to base.Close.
    /// </summary>
    public override void Close()
	{
		Time.timeScale = 1.0f;

		base.Close(() =>
		{
			if (resumeTimer)
			{
				GameEvents.GameResumeEvent.Invoke();
			}
		});

        FirebaseAnalyticsUtil.recordUserBehavior("Store_close");
    }
    private void OnDestroy()
    {
	    Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("freeCoinVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("freeCoinVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("freeCoinVideoClosed", OnVideoClosed);
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("payment_successed", OnPurchaseSuccess);
    }

    /// <summary>
    /// Handles the video reward event by marking the player as rewarded.
    /// </summary>
    /// <param name="evt">Reward AppEvent</param>
    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    /// <summary>
    /// Handles the video loaded event.
    /// </summary>
    /// <param name="evt">Loaded AppEvent</param>
    private void OnVideoLoaded(AppEvent evt)
    {
        adButton.ShowLoading(false);
    }

    /// <summary>
    /// Responds to the video player being closed, handling compensation
    /// depending on whether or not the player qualified for a reward.
    /// </summary>
    /// <param name="evt">Closed AppEvent</param>
    private void OnVideoClosed(AppEvent evt)
    {
        // The reward takes two steps: the reward event only sets the flag, and here the shop-video
        // coin amount is added, animated from the ad button. Clearing the flag means a later close
        // without a reward grants nothing.
        if (isRewarded)
        {
            isRewarded = false;
            AddCoinsAnimation.AddCoins(RewardManager.GetShopVideoCoins(), adButton.transform.position, true);
        }
        isClickVideoBtn = false;
        // The ad button stays in its loading state until FreeCoin reports another ad loaded.
        adButton.ShowLoading(!AppRewardAd.FreeCoin.IsLoaded());
    }

    public void OnVideoAdClicked()
    {
		if (isClickVideoBtn)
		{
			return;
		}

		// With no ad ready the click does nothing: no load is started and the flag stays false.
		if (!AppRewardAd.FreeCoin.IsLoadedWhenShow())
		{
			return;
		}
		isClickVideoBtn = true;
		AppRewardAd.FreeCoin.ShowAd();

        FirebaseAnalyticsUtil.recordUserBehavior("Store_200_btn_click");
    }

    public void OnShopItemClicked(int index)
    {
        // Out-of-range indexes are ignored. Valid ones are turned into the item's SKU and passed
        // to the string overload.
        if (index >= 0 && index < ShopConfig.DefaultConfig.ShopItems.Length)
        {
            string sku = ShopConfig.DefaultConfig.ShopItems[index].SKU;
            OnShopItemClicked(sku);
        }
    }

    private void OnShopItemClicked(string sku)
    {
        PaymentController.Instance.PurchaseCoins(sku, Vector3.zero);
        
        string eventKey = "";
        // Maps the SKU ending to an analytics key. For example, an id ending in coin_5 logs
        // Store_499, and an id matching none of the cases logs nothing.
        if (sku.EndsWith("coin_1"))
        {
            eventKey = "Store_99";
        }
        else if (sku.EndsWith("coin_5"))
        {
            eventKey = "Store_499";
        }
        else if (sku.EndsWith("coin_10"))
        {
            eventKey = "Store_999";
        }
        else if (sku.EndsWith("coin_20"))
        {
            eventKey = "Store_1999";
        }

        #region iOSPublishAdFree
        else if (sku.Equals("coin_1"))
		{
			eventKey = "Store_99_new";
		}
		else if (sku.Equals("coin_5"))
		{
			eventKey = "Store_499_new";
		}
		else if (sku.Equals("coin_10"))
		{
			eventKey = "Store_999_new";
		}
		else if (sku.Equals("coin_20"))
		{
			eventKey = "Store_1999_new";
		}
        #endregion

        if (!string.IsNullOrEmpty(eventKey))
        {
            FirebaseAnalyticsUtil.recordUserBehavior(eventKey);
        }
	}


    #region iOSPublishAdFree

    public void OnRemoveAdAndUnlimitedClicked(string sku)
    {
        PaymentController.Instance.PurchaseItem(sku, Vector3.zero);
        FirebaseAnalyticsUtil.recordUserBehavior("Store_superbundle");
    }
    public void OnBeginerBundleClicked()
    {
        PaymentController.Instance.PurchaseItem("beginner_bundle", Vector3.zero);
        FirebaseAnalyticsUtil.recordUserBehavior("Store_beginerbundle");

    }

    public void OnRemoveAdClicked()
    {
        PaymentController.Instance.PurchaseItem("no_ads", Vector3.zero);

        FirebaseAnalyticsUtil.recordUserBehavior("Store_noads");

    }



    /// <summary>
    /// Each special product returns after its own rewards, so only other ids reach the generic
    /// grant, which asks ShopConfig how many coins that id is worth.
    /// </summary>
    public void OnPurchaseSuccess(AppEvent<string> appEvent)
    {
        string inAppId = appEvent.data;

        // The ad-free bundle sets infinite hearts, collapses the remove-ads cell, shows a 300-coin
        // reward dialog and records when that reward was given.
        if (inAppId.Equals("no_ads_unlimited_lives"))
        {
            WalletManager.Instance.SetHeartsInfinite();
            RefreshScrollView();
            RewardDialog.ShowReward(300);
            UserStrategy.RecordVIPRewardCoinssGotTime();
            return;
        }
        else if (inAppId.Equals("beginner_bundle"))
        {
            // beginner_bundle gives a fixed 3000 coins plus 20 free hints.
            AddCoinsAnimation.AddCoins(3000, Vector3.zero, true);
            UserStrategy.AddFreeHint(20);
            return;
        }
        else if (inAppId.Equals("no_ads"))
        {
            // no_ads only collapses the remove-ads cell; it grants no coins.
            RefreshScrollView();
            return;
        }

        AddCoinsAnimation.AddCoins(ShopConfig.DefaultConfig.GetCoins(inAppId), Vector3.zero, true);
    }

    /// <summary>
    /// Instant form of RefreshScrollView, used from Show: it hides the cell, shrinks content by
    /// moveHeightY and moves costGroup up by the same amount.
    /// </summary>
    public void InitScrollView()
    {
        removeAdCell.gameObject.SetActive(false);

        content.sizeDelta = new Vector2(0, content.sizeDelta.y - moveHeightY);
        costGroup.anchoredPosition = new Vector2(0, costGroup.anchoredPosition.y + moveHeightY);

    }
    public void RefreshScrollView()
    {
        removeAdCell.gameObject.SetActive(false);
        Sequence sequence = DOTween.Sequence();

        // costGroup slides up over 1 second, and content is shrunk only once the slide completes.
        sequence.Append(costGroup.DOAnchorPosY(costGroup.anchoredPosition.y + moveHeightY, 1)).OnComplete(
        () =>
        {
            content.sizeDelta = new Vector2(0, content.sizeDelta.y - moveHeightY);
        });
        // Unscaled time: the shop sets the time scale to zero while it is open.
        sequence.SetUpdate(true);
    }
    #endregion
    #endregion
}
