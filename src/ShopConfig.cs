/*
 * Lazily loads the shop items once from a JSON text resource, choosing shop_new or shop according
 * to UserStrategy, and looks up coin amounts by SKU.
 */
using System.Linq;
using SimpleJSON;
using UnityEngine;

public class ShopConfig
{
	private static ShopConfig instance = null;
	public ShopItem[] ShopItems { get; private set; }

	public static ShopConfig DefaultConfig
	{
		get
		{
			if (instance == null)
			{
				instance = new ShopConfig();
			}
			return instance;
		}
	}

	private ShopConfig()
	{
		var config = UserStrategy.ShouldHintCostCoin() ? "shop_new" : "shop";
		JSONArray asArray = JSON.Parse(Resources.Load<TextAsset>(config).text)["items"].AsArray;
		ShopItem[] array = new ShopItem[asArray.Count];
		for (int i = 0; i < asArray.Count; i++)
		{
			array[i] = ShopItem.Parse(asArray[i]);
		}
		ShopItems = array;
	}

	public int GetCoins(string sku)
	{
		// First throws InvalidOperationException when no item has this SKU.
		ShopItem shopItem = ShopItems.First((ShopItem x) => x.SKU == sku);
		return shopItem.Amount;
	}
}
