/*
 * Describes a product that can be bought. Every property has a private setter and is filled only
 * through Create, so a unit does not change after creation.
 */
using System.Diagnostics.CodeAnalysis;

public struct PayableUnit
{
    public static PayableUnit Create(string sku, float price, float oldPrice,int credits, int hints, int limitTime, int off)
    {
        var unit = new PayableUnit
        {
            Sku = ConvertSku(sku),
            Price = price,
            OldPrice = oldPrice,
            Credits = credits,
            Hints = hints,
            LimitTime = limitTime,
            Off = off,
        };
        return unit;
    }

    private static string ConvertSku(string sku)
    {
        return sku;
    }

    public static bool Equals(PayableUnit unitA, PayableUnit unitB)
    {
        // Two units count as equal when their Sku strings match, whatever their prices, credits or
        // other fields.
        return string.Equals(unitA.Sku, unitB.Sku);
    }

    public bool IsNoAdUnit()
    {
        // Case-sensitive ordinal comparison against the fixed no_ads sku.
        return string.Equals(Sku, "no_ads");
    }
    
    public string Sku { get; private set; }
    public float Price { get; private set; }
    public int Credits { get; private set; }
    public int Hints { get; private set; }
    public int LimitTime { get; private set; }
    public float OldPrice { get; private set; }
    public int Off { get; private set; }
}
