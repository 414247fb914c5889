/*
 * Drives the shop through the player on a fresh save, then checks the wallet, purchase flags and
 * screen text left by each shop action. OpenShop starts on Home and opens the shop through the
 * coin group's click handler. Purchases stay unpaid unless Android.Billing.PayForTests is set,
 * which separates the failed path from the paid one. Coin figures start from the new save's 200.
 * All tests but the last check that Player.Errors is empty.
 */
using UnityEngine;
using Xunit;

/// <summary>The shop and its purchases, free coins, the daily reward of ad-free players.</summary>
public class ShopTests : TestGame
{
    /// <summary>
    /// Read on each use, so every assert sees the wallet as it is after the last click.
    /// </summary>
    static int Coins => WalletManager.Instance.Coins;

    /// <summary>
    /// The returned dialog gives tests its fields, such as removeAdCell and adButton.
    /// </summary>
    ShopDialog OpenShop()
    {
        Start();
        Player.Call("CoinGroup.OnClick");
        return Active<ShopDialog>();
    }

    [Fact]
    public void ShopListsThePacksAndAnUnpaidPurchaseEndsWithoutCoins()
    {
        var shop = OpenShop();
        var screen = Player.Show();
        // The dumped screen names each pack's text by child name; these lines check the first
        // pack's coins and the fourth pack's price.
        Assert.Contains("coins0 \"+500\"", screen);
        Assert.Contains("price3 \"$19.99\"", screen);

        // Without PayForTests the purchase is unpaid: the loading dialog shows while it runs, is
        // gone after two seconds, and the wallet stays at 200.
        shop.OnShopItemClicked(0);
        Assert.NotNull(Active<LoadingDialog>());
        Player.Wait(2);
        Assert.Null(Active<LoadingDialog>());
        Assert.Equal(200, Coins);
        Assert.False(IapStrategy.GetIsPurchased());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void PaidPurchasesGrantCoinsBundlesNoAdsAndUnlimitedLives()
    {
        var shop = OpenShop();
        // From here every purchase is paid, so each click below adds to the previous total.
        Android.Billing.PayForTests = true;

        Player.Click("price1");
        Player.Wait(3);
        // price1 is the 3000-coin pack: 200 + 3000 = 3200, and the purchased flag is now set.
        Assert.Equal(200 + 3000, Coins);
        Assert.True(IapStrategy.GetIsPurchased());

        // The beginner bundle adds 3000 coins (3200 → 6200) and 20 hints to the new save's single
        // free hint.
        Player.Click("beginerCell");
        Player.Wait(3);
        Assert.Equal(3200 + 3000, Coins);
        Assert.Equal(1 + 20, UserStrategy.GetFreeHint());

        // The remove-ads cell hides once the player is ad-free.
        Assert.True(shop.removeAdCell.gameObject.activeSelf);
        Player.Click("freeAdCell");
        Assert.True(PlatformUtils.IsAdFreeUser());
        Assert.False(shop.removeAdCell.gameObject.activeSelf);

        // The product id is passed as the argument. This bundle gives infinite hearts and unlocks
        // the superior bundle, and an ad-free player is offered the +300 daily reward: 6200 + 300
        // = 6500 once claimed.
        Player.Call("ShopDialog.OnRemoveAdAndUnlimitedClicked", "no_ads_unlimited_lives");
        Assert.True(WalletManager.Instance.HeartsInfinite);
        Assert.True(PlatformUtils.IsSuperiorBundleUnlocked());
        Assert.Contains("coinText \"+300\"", Player.Show());
        Player.Click("claimButton");
        Player.Wait(2);
        Assert.Equal(6200 + 300, Coins);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ShopVideoShowsTheFreeCoinAdAndPaysItsCoins()
    {
        var shop = OpenShop();
        // The ad was asked for when the shop opened and has loaded: the video icon replaces the spinner.
        Assert.True(shop.adButton.videoImage.gameObject.activeSelf);
        Assert.False(shop.adButton.loading.gameObject.activeSelf);
        Assert.Contains("videoCoinText \"+ 100\"", Player.Show());

        Player.Click("adButton");
        Player.Wait(2);
        // A new player's hints cost coins, so RewardManager pays 100 for the video (200 otherwise).
        Assert.Equal(300, Coins);
        // One watched video sets the reward_times count in PlayerPrefs to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("reward_times"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AdFreePlayerGetsThreeHundredCoinsOnHomeOnceADay()
    {
        Start();
        Android.Billing.PayForTests = true;
        Player.Call("CoinGroup.OnClick");
        // The paid ad-free cell alone is bought; Back closes the shop before Home is entered
        // again.
        Player.Click("freeAdCell");
        Player.Back();

        // Entering Home offers the daily +300, and claiming it takes the new save's 200 to 500.
        SceneNavigator.GoHome();
        Player.Wait(2);
        Assert.Contains("coinText \"+300\"", Player.Show());
        Player.Click("claimButton");
        Player.Wait(2);
        Assert.Equal(500, Coins);

        // A second Home visit on the same day shows no reward dialog.
        SceneNavigator.GoHome();
        Player.Wait(2);
        Assert.Null(Active<RewardDialog>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void FloatingOfferCountsDownOpensTheGuideAndBuyingThereFailsUnpaid()
    {
        Start();
        // TestHelper's rule opens the guide window on display level 20 (chapter 4, level 8).
        LevelManager.Instance.SetCurrentLevel(4, 8);
        Player.Call("HomeController.OnPlayButtonClicked");
        Player.Wait(4);
        Assert.NotNull(Active<IapGuideDialog>());
        Player.Click("IapGuideDialog/closeButton");
        // The floating offer button counts down from three hours, and the pattern allows a few
        // seconds already gone.
        Assert.Matches("specialOfferEntry \\(FloatIAPGuideButton\\)\n    btn \\[button\\]\n    timeText \"(03:00:00|02:59:5\\d)\"", Player.Show());
        // After 120 s more the clock reads 02:57 or 02:58, which leaves room for timing.
        Player.Wait(120);
        Assert.Matches("timeText \"02:5[78]:\\d\\d\"", Player.Show());
        // The level's clock has run out meanwhile: an ad's more time takes its dialog away.
        Player.Call("TimeOutDialog.OnWatchAdClicked");

        // The floating button reopens the guide with the offer's 4000 coins at 2.99.
        Player.Click("specialOfferEntry/btn");
        var screen = Player.Show();
        Assert.Contains("coinCntText \"4000 COINS\"", screen);
        Assert.Contains("priceText \"2.99\"", screen);
        // Debug output goes to a writer so the billing line can be asserted; TestGame.Dispose
        // points it back at the console.
        var log = new System.IO.StringWriter();
        Debug.Out = log;
        // Unpaid, the purchase logs its product id, leaves no loading dialog, keeps the guide open
        // with coins at 200, and the guide window keeps running.
        Player.Click("IAPGuideDialog/continueButton");
        Player.Wait(1);
        Assert.Contains("[Android] purchase mega_offer: unpaid", log.ToString());
        Assert.Null(Active<LoadingDialog>());
        Assert.NotNull(Active<IapGuideDialog>());
        Assert.Equal(200, Coins);
        Assert.True(IapStrategy.IsInIAPGuideShowTime());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void GuideWindowLastsTheOffersHoursOrFortyEightAndBlocksAnotherGuide()
    {
        Start();
        // A new save has no guide window, and its time left reads zero.
        Assert.False(IapStrategy.IsInIAPGuideShowTime());
        Assert.Equal("00:00:00", IapStrategy.GetIAPGuideTimeLeft());
        // The argument is in hours, so 3 gives a three-hour window; while the window runs,
        // TestHelper offers no other guide.
        IapStrategy.RecordIAPGuideEndTime(3);
        Assert.True(IapStrategy.IsInIAPGuideShowTime());
        Assert.Matches("^(03:00:00|02:59:5\\d)$", IapStrategy.GetIAPGuideTimeLeft());
        Assert.False(TestHelper.ShouldShowIAPGuide());
        // An argument of 0 gives 48 hours, not an empty window.
        IapStrategy.RecordIAPGuideEndTime(0);
        Assert.Matches("^(48:00:00|47:59:5\\d)$", IapStrategy.GetIAPGuideTimeLeft());

        // Reset ends the window, and time left reads zero again.
        IapStrategy.ResetIAPGuideEndTime();
        Assert.False(IapStrategy.IsInIAPGuideShowTime());
        Assert.Equal("00:00:00", IapStrategy.GetIAPGuideTimeLeft());
        // Below display level 50 only level 20 in a level opens it.
        Assert.False(TestHelper.ShouldShowIAPGuide());
    }
}
