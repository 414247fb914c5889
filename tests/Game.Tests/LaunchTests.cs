/*
 * Covers the ways the game can be launched and the infinite-life timer. A gift-code link can
 * arrive through LAUNCH_URL at start, or be sent while the game runs. Verification answers are
 * sent straight to GiftCodeMonitor. Notification launches come in through LAUNCH_NOTIFY. The
 * Android bridge's events and toasts are read from debug output captured in the log field. Coin
 * checks start from the wallet's 200 coins. The life checks rely on the server-time clock moving
 * with Player.Wait.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Starts from a gift-code link or a notification, the infinite-life time.</summary>
public class LaunchTests : TestGame
{
    /// <summary>
    /// Each test gets its own log, which it takes in through Debug.Out.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    [Fact]
    public void GiftCodeLinkAtLaunchIsVerifiedAndItsRefusalToasted()
    {
        Environment("LAUNCH_URL", "findiff://giftcode?code=SPRING24");
        Debug.Out = log;
        Start();
        // The code is not among the valid codes, so verification fails and a toast reports it.
        Assert.Contains("[Android] event gift_code fail", log.ToString());
        Assert.Contains("[Android] toast: Invalid gift code", log.ToString());
        Assert.Null(Active<GiftCodeRewardDialog>());
        // The coins stay at the starting 200.
        Assert.Equal(200, WalletManager.Instance.Coins);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ValidGiftCodeOpensTheBoxAndPaysItsCoinsOnClose()
    {
        Start();
        // Registers the code as valid, worth 500 coins.
        Android.MainActivity.ValidGiftCodes["SPRING24"] = 500;
        // A link opened while the game runs, as the activity hands it on (UnitySendMessage).
        GameObject.Find("AppStartBridge").SendMessage("HandleOpenURL", "findiff://giftcode?code=SPRING24");
        Player.Wait(1);
        var screen = Player.Show();
        Assert.Contains("titleText \"REWARD\"", screen);
        Assert.Contains("rewardText \"500\"", screen);
        Assert.Contains("rewardButton [button]", screen);
        Player.Click("rewardButton");
        Player.Wait(2);
        // The box pays out only when it is closed: 200 + 500 = 700.
        Assert.Equal(700, WalletManager.Instance.Coins);
        Assert.Null(Active<GiftCodeRewardDialog>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void GiftCodeAnswersAreReadByTheirCodeDiamondsAndMessage()
    {
        Start();
        Debug.Out = log;
        void Answer(string json) => GameObject.Find("GiftCodeMonitor").SendMessage("OnGiftCodeVerificationCallback", json);
        // Only this answer carries 80 diamonds, which become coins.
        Answer("{\"code\":0,\"data\":{\"params\":{\"diamond\":80}}}");
        // A success with no params still counts as a success but adds nothing.
        Answer("{\"code\":0,\"data\":{}}");
        Answer("{\"code\":4,\"msg\":\"Code expired\"}");
        Answer("{\"code\":3}");
        Answer("<html>");
        Player.Wait(3);
        // 200 + 80 = 280.
        Assert.Equal(280, WalletManager.Instance.Coins);
        var toasts = System.Text.RegularExpressions.Regex.Matches(log.ToString(), "toast: (.*)");
        // The three failing answers toast in order: the answer's own message, then the text shown
        // for code 3, then the text for an unreadable answer.
        Assert.Equal(new[] { "Code expired", "Network error", "Unknown error." }, System.Linq.Enumerable.Select(toasts, m => m.Groups[1].Value.Trim()));
        // Both code-0 answers log a success.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(log.ToString(), "event gift_code success").Count);
    }

    [Theory]
    [InlineData("hint", 2)]
    [InlineData("chapter", 1)]
    [InlineData("clue", 1)]
    public void NotificationLaunchGoesStraightIntoTheCurrentLevel(string notify, int freeHints)
    {
        Environment("LAUNCH_NOTIFY", notify);
        Start();
        Player.Wait(1);
        Assert.StartsWith("Scene Game", Player.Show());
        Assert.Equal(1, LevelManager.Instance.CurrentLevel);
        // A hint notification leaves two free hints, and the other kinds leave one.
        Assert.Equal(freeHints, UserStrategy.GetFreeHint());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void EnergyNotificationShowsTheGiftAndGrantsInfiniteLives()
    {
        Environment("LAUNCH_NOTIFY", "energy");
        Start();
        Player.Wait(1);
        Assert.StartsWith("Scene Home", Player.Show());
        // The energy gift's dialog shows a limit of 720 minutes.
        Assert.Contains("messageText \"Limit: 720 mins\"", Player.Show());
        Assert.True(UserStrategy.IsInfiniteLifeTime());
        // ConsumeHeart still returns 5 while lives are infinite.
        Assert.Equal(5, WalletManager.Instance.ConsumeHeart());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void InfiniteLivesLastTenMinutesOfServerTime()
    {
        Start();
        var now = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
        UserStrategy.AddInfiniteLifeEndTime();
        // One grant lasts 600 s, with one second of slack in case the clock ticks between the
        // reads.
        Assert.InRange(UserStrategy.GetInfiniteLifeEndTime() - now, 600, 601);
        Assert.True(WalletManager.Instance.IsHeartsInfinite());
        Player.Wait(540);
        // 540 s in, lives are still infinite.
        Assert.True(UserStrategy.IsInfiniteLifeTime());
        Player.Wait(120);
        // At 660 s the grant has ended.
        Assert.False(UserStrategy.IsInfiniteLifeTime());
        // With the grant over, a heart is spent again.
        Assert.Equal(4, WalletManager.Instance.ConsumeHeart());

        // A grant while one runs adds its ten minutes to the end, and both count.
        UserStrategy.AddInfiniteLifeEndTime();
        UserStrategy.AddInfiniteLifeEndTime();
        // Two grants in a row give 1200 s from now.
        Assert.InRange(UserStrategy.GetInfiniteLifeEndTime() - Utils.TimeUtil.GetCurrentServerUnixTimeStamp(), 1199, 1200);
        Assert.True(WalletManager.Instance.IsHeartsInfinite());
    }
}
