/*
 * Lists lives for purchase: each row takes an amount and a price from two parallel arrays. Once
 * the free first row has been claimed, it is hidden and the panel shrinks to fit.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuyLiveDialog : Dialog
{
    [SerializeField]
    private VerticalLayoutGroup layoutGroup;

    [SerializeField]
    private List<LiveItem> liveItems;

    /// <summary>
    /// Index 0 is the free offer (price 0); indexes line up with priceConfig and with liveItems.
    /// </summary>
    private int[] liveConfig = new int[] { 5, 2, 5, 10 };

    private int[] priceConfig = new int[] { 0, 300, 750, 1500 };

    public static void ShowDialog()
    {
        DialogUtil.ShowDialog("BuyLiveDialog");
    }

    public override void Show()
    {
        base.Show();
        // Stops at the shorter of the item list and the config, so any extra rows stay
        // unconfigured; every configured row gets the same remove-free callback.
        for (int i = 0; i < liveItems.Count && i < liveConfig.Length; i++)
        {
            liveItems[i].Setup(liveConfig[i], priceConfig[i], () =>
            {
                RemoveFreeItem(true);
            });
        }

        var isClaimFree = CPlayerPrefs.GetBool("is_claim_free_live", false);
        if (isClaimFree)
        {
            RemoveFreeItem(false);
        }
    }

    private void RemoveFreeItem(bool isHasAnim)
    {
        var freeRT = liveItems[0].GetComponent<RectTransform>();
        liveItems[0].gameObject.SetActive(false);
        var panelRT = panel.GetComponent<RectTransform>();
        Vector2 freesize = freeRT.sizeDelta;
        Vector2 panelSizeDelta = panelRT.sizeDelta;
        // The panel loses the row height plus the layout spacing, e.g. 900 - 150 - 20 = 730; a
        // duration of 0 applies the new size at once.
        var newSize = new Vector2(panelSizeDelta.x, panelSizeDelta.y - freesize.y - layoutGroup.spacing);
        panelRT.DOSizeDelta(newSize, isHasAnim? 0.5f : 0);
    }
}
