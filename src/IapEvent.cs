/// <summary>
/// Sends real-time analytics events for the floating offer button and the offer dialog, each tagged
/// with the same player-state label.
/// </summary>
public static class IapEvent
{
	public static void LogFloatShow()
	{
		PlatformUtils.ReportRealTimeEvent("iap_float", "show", GetLabel());
	}

	public static void LogFloatClick()
	{
		PlatformUtils.ReportRealTimeEvent("iap_float", "click", GetLabel());
	}

	public static void LogGuideDialogShow()
	{
		PlatformUtils.ReportRealTimeEvent("iap_guide", "show", GetLabel());
	}

	public static void LogGuideDialogClose()
	{
		PlatformUtils.ReportRealTimeEvent("iap_guide", "close", GetLabel());
	}

	public static void LogGuidePurchase()
	{
		PlatformUtils.ReportRealTimeEvent("iap_guide", "purchase", GetLabel());
	}

	public static void LogGuidePurchaseSuccesss()
	{
		PlatformUtils.ReportRealTimeEvent("iap_guide", "purchase_success", GetLabel());
	}

	private static string GetLabel()
	{
		// The label joins display level, coins and hearts with "@": level 12 with 500 coins and 3
		// hearts gives "12@500@3".
		return string.Format("{0}@{1}@{2}", LevelManager.Instance.GetDisplayLevel(), WalletManager.Instance.Coins, WalletManager.Instance.Hearts);
	}
}
