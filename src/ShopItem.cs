/*
 * One shop entry parsed from JSON, with a SKU per store, a price string and a coin amount.
 */
using SimpleJSON;

public class ShopItem
{
	/// <summary>
	/// Resolves to the Google Play SKU in every case.
	/// </summary>
	public string SKU
	{
		get
		{
			return GooglePlaySKU;
		}
	}

	public string GooglePlaySKU { get; private set; }

	public string AppStoreSKU { get; private set; }

	public string Title { get; private set; }

	public string Price { get; private set; }

	public int Amount { get; private set; }

	public static ShopItem Parse(JSONNode node)
	{
		// The title is the amount as text, so amount 500 gives title 500.
		return new ShopItem
		{
			GooglePlaySKU = node["sku_gp"],
			AppStoreSKU = node["sku_ios"],
			Price = node["price"],
            Amount = node["amount"].AsInt,
			Title = node["amount"].AsInt.ToString()
        };
	}
}
