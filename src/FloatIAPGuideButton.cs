/*
 * Shows a floating purchase-offer button only while the offer window is open. Start decides
 * visibility and fills in the discount text. FixedUpdate refreshes the countdown and, once the
 * window closes, broadcasts "hide_float_iap_guide", whose handler hides the button. A click opens
 * the offer dialog and logs analytics.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FloatIAPGuideButton : MonoBehaviour
{
	[SerializeField]
	private Button btn;

	[SerializeField]
	private Text timeText;

	[SerializeField]
	private Text offText;

	private bool isShowFloatGuide;

	private Sequence showFinishGuideSeq;

	private PayableUnit payableUnit;

	private void Start()
	{
		btn.onClick.AddListener(OnButtonClicked);
		isShowFloatGuide = IapStrategy.IsInIAPGuideShowTime();
		payableUnit = TestHelper.GetIAPGuidePayableUnit();
		// An Off of 30 shows as "30%".
		offText.text = $"{payableUnit.Off}%";
		base.gameObject.SetActive(isShowFloatGuide);
		Reg.EventDispatcher.AddEventListener<AppEvent>("hide_float_iap_guide", HideFloatIAPGuide);
	}

	private void OnDestroy()
	{
		btn.onClick.RemoveListener(OnButtonClicked);
		Reg.EventDispatcher.RemoveEventListener<AppEvent>("hide_float_iap_guide", HideFloatIAPGuide);
	}

	private void FixedUpdate()
	{
		if (isShowFloatGuide)
		{
			if (IapStrategy.IsInIAPGuideShowTime())
			{
				timeText.text = IapStrategy.GetIAPGuideTimeLeft();
				return;
			}
			// Clearing the flag first stops a second dispatch before the hide event deactivates
			// the object.
			isShowFloatGuide = false;
			Reg.EventDispatcher.DispatchEvent("hide_float_iap_guide");
		}
	}

	private void OnButtonClicked()
	{
		FirebaseAnalyticsUtil.recordUserBehavior("iap_float_btn_clk");
		IapGuideDialogContext userData = new IapGuideDialogContext("game", payableUnit, null);
		DialogUtil.ShowDialogWithContext("IAPGuideDialog", userData, null);
		IapEvent.LogFloatClick();
	}

	private void HideFloatIAPGuide(AppEvent evt)
	{
		base.gameObject.SetActive(value: false);
		isShowFloatGuide = false;
	}
}
