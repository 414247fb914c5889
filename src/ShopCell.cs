/*
 * Fills a shop row's title and price labels from a ShopItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCell : MonoBehaviour
{
	public Text titleText;
	public Text priceText;

	public void SetShopItem(ShopItem shopItem)
	{
		titleText.text = shopItem.Title;
		priceText.text = shopItem.Price;
	}
}
