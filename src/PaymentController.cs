/*
 * Starts coin and item purchases through PlatformUtils while a loading dialog is shown, and turns
 * their outcomes into events. Success dispatches payment_successed with the SKU and marks the
 * purchase in IapStrategy. Failure and cheating both log and dispatch payment_failed, so listeners
 * cannot tell them apart.
 */
using UnityEngine;

public class PaymentController : MonoSingleton<PaymentController>
{
	private Vector3 fromPosition;

	public void PurchaseCoins(string sku, Vector3 fromPosition)
	{
		LoadingDialog.StartLoading();
		this.fromPosition = fromPosition;
        PlatformUtils.PurchaseCoins(sku);
    }

    public void PurchaseItem(string sku, Vector3 fromPosition)
    {
        LoadingDialog.StartLoading();
        this.fromPosition = fromPosition;
        PlatformUtils.PurchaseItem(sku);
    }

    private void PaymentSuccess(string sku)
	{
		LoadingDialog.EndLoading(false);
		Reg.EventDispatcher.DispatchEventWith("payment_successed", sku);
        IapStrategy.SetPurchased();
	}

	private void PaymentFailure(string msg)
	{
        AndroidAdBridge.Instance.logMsg("PaymentFailure msg:" + msg);
		LoadingDialog.EndLoading(false);
		Reg.EventDispatcher.DispatchEvent("payment_failed");
	}

	private void PaymentCheating(string msg)
	{

        AndroidAdBridge.Instance.logMsg("PaymentCheating msg:" + msg);
        LoadingDialog.EndLoading(false);
		Reg.EventDispatcher.DispatchEvent("payment_failed");
	}
}
