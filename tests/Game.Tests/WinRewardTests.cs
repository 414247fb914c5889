/*
 * Tests the win page's reward dialogs by driving a simulated player: each test starts the game,
 * opens a dialog or wins a level, then clicks buttons or calls handlers and checks the wallet and
 * which objects are active. Wallet takes a snapshot of coins, hearts and the infinite flag. Spin
 * steps frames and reads the prize from the highlighted cell. AssertPaid checks that the wallet
 * now equals an earlier snapshot plus that prize. Each test ends by checking that the player
 * logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The win page's rewards: the lucky spin and rate us.</summary>
public class WinRewardTests : TestGame
{
    static (int coins, int hearts, bool infinite) Wallet() =>
        (WalletManager.Instance.Coins, WalletManager.Instance.Hearts, WalletManager.Instance.IsHeartsInfinite());

    /// <summary>
    /// Runs the spin out and returns what the cell it stopped on shows, as the change it makes to
    /// the wallet (read each frame: a heart prize closes the dialog).
    /// </summary>
    static (int coins, int hearts, bool infinite) Spin()
    {
        (int, int, bool) prize = default;
        // Runs all 360 frames (12 × 30) even after the spin stops, so prize holds the last reading
        // taken.
        for (int frame = 0; frame < 12 * 30; frame++)
        {
            Player.Frames(1);
            var selected = Object.FindObjectsOfType<SpinRewardItem>().Where(i => i.transform.Find("selectImg").gameObject.activeSelf).ToList();
            // Reads only when exactly one cell has its selectImg active; a frame with no
            // highlighted cell, or with several, is skipped.
            if (selected.Count != 1) continue;
            var cell = selected[0].transform;
            // Returns null for an inactive part and an empty string for an active part that has no
            // Text.
            string Shown(string part) => cell.Find(part).gameObject.activeInHierarchy ? cell.Find(part).GetComponent<UnityEngine.UI.Text>()?.text ?? "" : null;
            // Coin text is checked first, so "+50" becomes (50, 0, false); after that come the
            // infinity heart and then the heart count. If no part shows, the previous reading is
            // kept.
            prize = Shown("itemText") is string coins ? (int.Parse(coins.TrimStart('+')), 0, false)
                : Shown("heart/heartInfinity") != null ? (0, 0, true) : Shown("heart/heartNum") is string hearts ? (0, int.Parse(hearts), false) : prize;
        }
        return prize;
    }

    static void AssertPaid((int coins, int hearts, bool infinite) before, (int coins, int hearts, bool infinite) prize)
    {
        var now = Wallet();
        Assert.Equal(before.coins + prize.coins, now.coins);
        // An infinite prize leaves the heart count unchanged; a 1-heart prize with 4 hearts
        // expects 5.
        Assert.Equal(prize.infinite ? before.hearts : before.hearts + prize.hearts, now.hearts);
        // The infinite flag is expected to stay set once either the old wallet or the prize had
        // it.
        Assert.Equal(before.infinite || prize.infinite, now.infinite);
    }

    [Fact]
    public void LuckySpinPaysThePrizeItsCellShowsAndSpinsOnceMoreForTheDoubleVideo()
    {
        Start();
        // With infinite lives only coin prizes are drawn, and a coin prize leaves the dialog open.
        UserStrategy.AddInfiniteLifeEndTime();
        // The win page loaded the Double video before it opened the spin.
        AppRewardAd.Double.LoadAd();
        var before = Wallet();
        DialogUtil.ShowDialogWithContext("SpinRewardDialog", new SpinRewardDialogContext());
        AssertPaid(before, Spin());
        Assert.True(Player.Find("spinButton").activeSelf);

        before = Wallet();
        var log = new System.IO.StringWriter();
        Debug.Out = log;
        Player.Call("SpinRewardDialog.OnSpinClicked");
        // The second spin is expected to show an ad, which is detected only through this log text.
        Assert.Contains("[Android] show ad 7", log.ToString());
        AssertPaid(before, Spin());
        // No third spin: OK instead.
        Assert.Null(Player.Find("spinButton"));
        Assert.True(Player.Find("spinOK").activeSelf);
        Player.Call("SpinRewardDialog.OnOkClicked");
        Assert.Null(Active<SpinRewardDialog>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void EverySpinPaysWhatItsCellShowsAndNeverMoreHeartsThanFit()
    {
        Start();
        // The heart-cap assertion in the loop depends on this heart having been spent.
        WalletManager.Instance.ConsumeHeart();
        for (int i = 0; i < 6; i++)
        {
            var before = Wallet();
            DialogUtil.ShowDialogWithContext("SpinRewardDialog", new SpinRewardDialogContext { DisableSpinAgain = true });
            var prize = Spin();
            // Four hearts: +2 would pass five.
            Assert.NotEqual(2, prize.hearts);
            AssertPaid(before, prize);
            // Null-conditional because a heart prize may already have closed the dialog, and the
            // reminder may not appear.
            Object.FindObjectOfType<SpinRewardDialog>()?.OnCloseBtnClicked();
            Object.FindObjectOfType<GiftRemindDialog>()?.Close();
            Player.Wait(1);
        }
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void RateUsOpensOnTheSeventhLevelsWinPageOnceAndFromSettingsTakesStarsAndSubmitsToContactUs()
    {
        Start();
        ClueTests.WinLevel(2, 3);
        Assert.NotNull(Active<RateUsDialog>());
        Player.Click("stars2");
        Player.Click("stars4");
        Assert.True(Player.Find("fivePanel").activeSelf);
        var log = new System.IO.StringWriter();
        Debug.Out = log;
        Player.Click("submit");
        Assert.Contains("contact us", log.ToString().ToLower());
        Assert.Null(Active<RateUsDialog>());
        // After submitting, the game should not offer the dialog again.
        Assert.False(UserStrategy.ShouldShowRateusDialog());

        // Opened from settings, the dialog still appears; choosing stars and then going back
        // closes it without submitting.
        Restart();
        Player.Call("HomeController.OnSettingsClicked");
        Player.Click("btnRateUs");
        Player.Click("stars0");
        Player.Click("back");
        Assert.Null(Active<RateUsDialog>());
        Assert.Empty(Player.Errors);
    }
}
