/*
 * Supplies coin amounts and the spin-wheel prize table, each picked from one of two tables by
 * UserStrategy.ShouldHintCostCoin(). Heart prizes take their chance from the player's hearts at
 * the moment the list is built, so a list built earlier keeps the chances of that moment.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardManager
{
    public static int GetDefaultCoins()
    {
        // Starting coins are 200 when hints cost coins and none otherwise.
        return UserStrategy.ShouldHintCostCoin() ? 200 : 0;
    }

    public static int GetShopVideoCoins()
    {
        return UserStrategy.ShouldHintCostCoin() ? 100 : 200;
    }

    public static int GetLevelFinishCoins()
    {
        // Finishing a level gives 24 coins only when hints are free; with paid hints it gives
        // none.
        return UserStrategy.ShouldHintCostCoin() ? 0 : 24;
    }

    public static int GetLevelFinishVideoRewardCoins()
    {
        return UserStrategy.ShouldHintCostCoin() ? 120 : 240;
    }

    public static int GetWelcomRewardCoins()
    {
        return UserStrategy.ShouldHintCostCoin() ? 100 : 200;
    }

    /// <summary>
    /// Both tables list eight prizes in the same order: four coin amounts with chances 10, 33, 5
    /// and 2 (50 in total), then hearts +1, +2 and -1, then a Random entry with chance 0.
    /// </summary>
    public static List<SpinRewardItemValue> GetSpinRewardItemList()
    {
        // Paid-hint table: coin amounts are 50, 80, 120 and 150, against 100, 200, 300 and 500 in
        // the other table.
        if (UserStrategy.ShouldHintCostCoin())
        {
            List<SpinRewardItemValue> hintCostCoinItems = new List<SpinRewardItemValue>();
            hintCostCoinItems.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Coin, itemValue = 50, chance = 10f });
            hintCostCoinItems.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Coin, itemValue = 80, chance = 33f });
            hintCostCoinItems.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Coin, itemValue = 120, chance = 5f });
            hintCostCoinItems.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Coin, itemValue = 150, chance = 2f });
            hintCostCoinItems.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Heart, itemValue = 1, chance = GetHeartChance(1) });
            hintCostCoinItems.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Heart, itemValue = 2, chance = GetHeartChance(2) });
            hintCostCoinItems.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Heart, itemValue = -1, chance = GetHeartChance(-1) });
            hintCostCoinItems.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Random, itemValue = 0, chance = 0 });
            return hintCostCoinItems;
        }

        List<SpinRewardItemValue> items = new List<SpinRewardItemValue>();
        items.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Coin, itemValue = 100, chance = 10f });
        items.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Coin, itemValue = 200, chance = 33f });
        items.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Coin, itemValue = 300, chance = 5f });
        items.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Coin, itemValue = 500, chance = 2f });
        items.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Heart, itemValue = 1, chance = GetHeartChance(1) });
        items.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Heart, itemValue = 2, chance = GetHeartChance(2) });
        items.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Heart, itemValue = -1, chance = GetHeartChance(-1) });
        items.Add(new SpinRewardItemValue() { itemType = SpinRewardItemType.Random, itemValue = 0, chance = 0 });
        return items;
    }

    /// <summary>
    /// Chance for a prize of addHeart hearts: 30 for +1, 10 for +2 and -1, and 0 for any other
    /// value.
    /// </summary>
    private static float GetHeartChance(int addHeart)
    {
        if (WalletManager.Instance.IsHeartsInfinite())
        {
            // With unlimited hearts, every heart prize has chance 0.
            return 0;
        }

        var hearts = WalletManager.Instance.Hearts;

        // Gains that would take the player past 5 hearts get chance 0. At 4 hearts, +1 keeps 30
        // but +2 gets 0; a loss is not excluded here.
        if (addHeart > 0 && (hearts + addHeart > 5))
            return 0;

        switch (addHeart)
        {
            case 1:
                return 30f;
            case 2:
                return 10f;
            case -1:
                return 10f;
        }

        return 0;
    }
}
