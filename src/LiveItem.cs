/*
 * A shop row that sells a number of lives for coins, or for free. Buying with too few coins opens
 * the shop dialog. A free claim is recorded in player prefs and reported through the callback,
 * before the hearts animation and the coin deduction.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveItem : MonoBehaviour
{
    [SerializeField]
    Transform heartImg;
    [SerializeField]
    Text liveTxt;
    [SerializeField]
    Text priceTxt;

    private int live;
    private int price;
    private System.Action removeFreeCallback;
    public void Setup(int live, int price, System.Action removeFreeCallback)
    {
        this.live = live;
        this.price = price;
        this.removeFreeCallback = removeFreeCallback;
        liveTxt.text = "+" + live;
        priceTxt.text = price == 0 ? "FREE" : price.ToString();

    }

    public void OnBuyClick()
    {
        if (WalletManager.Instance.Coins < price)
        {
            DialogUtil.ShowDialog("ShopDialog", null);
            return;
        }

        // Price 0 passes the coin check with any balance, so this is the free claim path.
        if (price == 0)
        {
            CPlayerPrefs.SetBool("is_claim_free_live", true);
            removeFreeCallback?.Invoke();
        }
        AddCoinsAnimation.AddHearts(live, heartImg.transform.position, true);
        WalletManager.Instance.ConsumeCoins(price);
    }
}
