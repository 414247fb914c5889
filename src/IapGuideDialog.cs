/*
 * Presents a purchase offer for the PayableUnit in the dialog context, filling the price, old
 * price, discount, coin and hint texts from it and starting a coin purchase when either pay button
 * is pressed. Show wires the buttons and subscribes to "payment_successed", and OnDestroy removes
 * both. A success event is matched against the unit's SKU before the offer is closed and its
 * reward granted. While the dialog exists, FixedUpdate refreshes the countdown text or, once
 * IapStrategy reports the show time over, dispatches "hide_float_iap_guide".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IapGuideDialog: Dialog<IapGuideDialogContext> {
    [SerializeField]
    private Text beginGuideSubText;

    [SerializeField]
    private Text timeText;

    [SerializeField]
    private Text coinCntText;

    [SerializeField]
    private Text hintCntText;

    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Text discountText;
    [SerializeField]
    private Text offText;

    /// <summary>
    /// 继续按钮
    /// </summary>
    [SerializeField]
    private Button continueButton;

    /// <summary>
    /// 点击购买
    /// </summary>
    [SerializeField]
    private Button clickButton;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    [SerializeField]
    private Button closeButton;

    public const string IAP_REWARD = "reward";
    public const string IAP_GUIDE = "guide";

    /// <summary>
    /// Cached from the context in Show. The pay handler and the success filter both read its Sku,
    /// so nothing that uses it can fire before it is set.
    /// </summary>
    private PayableUnit payableUnit;

    public override void Show() {
        base.Show();
        payableUnit = dialogContext.PayableUnit;
        // An empty SKU closes the dialog before listeners, texts and analytics are set up.
        if (string.IsNullOrEmpty(payableUnit.Sku)){
            Close();
            return;
        }

        continueButton.onClick.AddListener(OnPayClicked);
        clickButton.onClick.AddListener(OnPayClicked);
        closeButton.onClick.AddListener(OnCloseClicked);

        // Price is shown as given, the old price gets a "$ " prefix and Off a percent sign, so Off
        // 50 shows "50%".
        priceText.text = string.Format("{0}", payableUnit.Price);
        discountText.text = string.Format("$ {0}", payableUnit.OldPrice);
        offText.text = string.Format("{0}%", payableUnit.Off);

        coinCntText.text = string.Format("{0} COINS", payableUnit.Credits);
        hintCntText.text = string.Format("{0} HINTS", payableUnit.Hints);
        // The sub-text is shown only while IapStrategy reports no earlier purchase.
        beginGuideSubText.gameObject.SetActive(!IapStrategy.GetIsPurchased());
        // Registered only after the SKU check passes; OnDestroy removes it with the same event
        // name and handler.
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("payment_successed", OnPaymentSucceed);

        FirebaseAnalyticsUtil.recordUserBehavior("iap_guide_dialog_show");

        IapEvent.LogGuideDialogShow();

        IapStrategy.RecordIAPGuideShowTimes();
    }

    private void OnDestroy() {
        continueButton.onClick.RemoveAllListeners();
        clickButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("payment_successed", OnPaymentSucceed);
    }

    /// <summary>
    /// 支付
    /// </summary>
    private void OnPayClicked() {
        // Only starts the purchase. The dialog stays open until a matching success event reaches
        // OnPaymentSucceed.
        MonoSingleton<PaymentController>.Instance.PurchaseCoins(payableUnit.Sku, Vector3.zero);
        FirebaseAnalyticsUtil.recordUserBehavior("iap_guide_purchase");
        IapEvent.LogGuidePurchase();
    }

    private void OnCloseClicked() {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("iap_guide_close");
        IapEvent.LogGuideDialogClose();
        // The same optional callback also runs after a successful purchase, so the caller hears
        // about both outcomes.
        dialogContext.callback?.Invoke();
    }

    /// <summary>
    /// Runs every fixed step; while the show time stays over, the hide event is dispatched on each
    /// step.
    /// </summary>
    private void FixedUpdate() {
        if (IapStrategy.IsInIAPGuideShowTime()) {
            timeText.text = IapStrategy.GetIAPGuideTimeLeft();
        } else {
            Reg.EventDispatcher.DispatchEvent("hide_float_iap_guide");
        }

    }

    private void OnPaymentSucceed(AppEvent<string> evt) {

       if (evt == null) {
            return;
       }
       // Success events for any other SKU are ignored, so only this offer's purchase is acted on.
       if (!string.Equals(evt.data, payableUnit.Sku)) {
            return;
       }
        IapEvent.LogGuidePurchaseSuccesss();
        Reg.EventDispatcher.DispatchEvent("hide_float_iap_guide");
        IapStrategy.ResetIAPGuideEndTime();
        dialogContext.callback?.Invoke();
        Close();
        // The reward uses fixed amounts here, 4000 coins and 20 free hints, and is granted after
        // Close is called.
        AddCoinsAnimation.AddCoins(4000, Vector3.zero, true);
        UserStrategy.AddFreeHint(20);
    }
}
