/*
 * Runs the timed challenge through the test player. Each test first writes a remote config whose
 * challenge_type picks the mode, then starts Home on a save with a given number of passed
 * chapters, and opens the challenge from Home's click handler. Type 1 is the diminishing mode and
 * type 2 is timing. The tests read the screen dump, the timer's digits, the wallet and the
 * dialogs. TapOdd hits the grid's answer mark. TapOther taps the item farthest from it, which ends
 * the round and opens the time-out dialog.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The timed challenge from Home: the odd item and the score, the time-out dialog's choices, pause, hint, the daily heart.</summary>
public class ChallengeTests : TestGame
{
    /// <summary>
    /// Set after the first Home call, so later calls in the same test restart the game instead of
    /// starting it again. The best-score test depends on this because it opens the challenge three
    /// times.
    /// </summary>
    bool running;

    /// <summary>Home with the remote config's challenge type, on a save with that many chapters passed.</summary>
    void Home(int type, int chapters = 2)
    {
        // The config goes into DataDir and REMOTE_CONFIG points at it before the start or restart,
        // so the game reads it at launch.
        var config = Path.Combine(DataDir, "remote.json");
        File.WriteAllText(config, $"{{\"challenge_type\":{type}}}");
        Environment("REMOTE_CONFIG", config);
        if (running) Restart(); else Start();
        running = true;
        // The chapter count is written once the game is up. The restart after it rebuilds Home, so
        // Home reads the new count.
        PlayerPrefs.SetInt("passed_chapter", chapters);
        PlayerPrefs.Save();
        Restart();
    }

    void Challenge(int type)
    {
        Home(type);
        Player.Call("HomeController.OnChallengeClick");
    }

    static string Screen => Player.Show();
    /// <summary>
    /// Parses the timer's digit label, so the value is whole seconds as shown on screen, not the
    /// exact clock.
    /// </summary>
    static int TimeLeft => int.Parse(Active<ChallengeTimer>().digitTime.text);
    /// <summary>
    /// All Images under content, in hierarchy order. The grid test reads an index here as a
    /// row-major position.
    /// </summary>
    static Image[] Items => Player.Find("content").GetComponentsInChildren<Image>();
    static bool Shown(string name) => Player.Find(name) != null;

    /// <summary>The odd item: the grid's answer mark sits on it.</summary>
    static void TapOdd() => Player.Click("answer");

    /// <summary>The hint's ring sits on the grid's odd item.</summary>
    static void AssertHintOnOdd()
    {
        var items = Items;
        // Assumes the first item is not the odd one. The grid test shows the odd item never sits
        // in the first row or column.
        var odd = Assert.Single(items, i => i.sprite != items[0].sprite);
        Assert.Equal(odd.transform.position, Active<AreaHintAnim>().transform.position);
    }

    /// <summary>The item farthest from the odd one, out of its tap's reach; the odd one then flashes for 3 s.</summary>
    static void TapOther()
    {
        var content = Player.Find("content").transform;
        var odd = Player.Find("answer").transform.position;
        // Click takes coordinates relative to the named object, so the farthest item's world
        // position is converted into content's local space.
        var far = content.InverseTransformPoint(Items.OrderByDescending(i => (i.transform.position - odd).magnitude).First().transform.position);
        Player.Click("content", far.x, far.y);
        Player.Wait(3);
    }

    /// <summary>Timing mode: ten odd items reach its reward mark, then a wrong tap ends the round.</summary>
    static void ReachTheMark()
    {
        // Each odd tap is followed by a 2 s wait, so the next grid is in place before the
        // following tap.
        for (int i = 0; i < 10; i++)
        {
            TapOdd();
            Player.Wait(2);
        }
        TapOther();
    }

    [Fact]
    public void HomeShowsTheChallengeButtonWhichOpensTheChallenge()
    {
        Home(1);
        // Type 1 with the default two chapters passed is enough for the button to show.
        Assert.True(Shown("challengeButton"));
        Player.Call("HomeController.OnChallengeClick");
        Assert.StartsWith("Scene Challenge", Screen);
        Assert.Contains("ScoreText \"SCORE: 0\"", Screen);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheButtonIsHiddenWithoutAChallengeTypeOrBeforeTwoChapters()
    {
        Home(0);
        Assert.False(Shown("challengeButton"));
        // Nor does the end of Home's opening animation bring it back.
        Player.Call("HomeController.OnAnimEnd");
        Assert.False(Shown("challengeButton"));
        // One passed chapter hides the button even when a challenge type is set.
        Home(1, chapters: 1);
        Assert.False(Shown("challengeButton"));
    }

    [Fact]
    public void TheOddItemScoresAndBringsANewGridAndAWrongTapEndsTheRound()
    {
        Challenge(1);
        var grid = Active<ChallengeInitItems>();
        TapOdd();
        Assert.Contains("ScoreText \"SCORE: 1\"", Screen);
        // Half a second is enough for the grid to be replaced, so a new ChallengeInitItems
        // component is active.
        Player.Wait(0.5f);
        Assert.NotSame(grid, Active<ChallengeInitItems>());
        // Diminishing: each grid has the full 20 s.
        Assert.Equal(20, TimeLeft);
        int timeOuts = 0;
        // Counts the time-out events that the wrong tap raises. Exactly one is expected.
        GameEvents.ChallengeTimeOutEvent.AddListener(() => timeOuts++);
        TapOther();
        Assert.True(Shown("ChallengeTimeOutDialog"));
        // The time-out dialog shows the round's score, which is 1 after one odd tap.
        Assert.Contains("scoreText \"1\"", Screen);
        Assert.Equal(1, timeOuts);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TimingAddsTwoSecondsForTheOddItem()
    {
        Challenge(2);
        int left = TimeLeft;
        TapOdd();
        // Waits just over a second after the odd tap. The display then reads two more than before
        // the tap.
        Player.Wait(1.1f);
        Assert.Equal(left + 2, TimeLeft);
        Assert.Contains("ScoreText \"SCORE: 1\"", Screen);
    }

    [Fact]
    public void EachGridHasOneOddItemOffItsEdgesNamedByTheTitle()
    {
        Challenge(1);
        for (int score = 0; score < 4; score++)
        {
            var items = Items;
            // Diminishing's items shrink after every third point, so more fit.
            Assert.Equal(score < 3 ? 42 : 48, items.Length);
            var odd = Assert.Single(items, i => i.sprite != items[0].sprite);
            // The title names the odd sprite by the part of its name after the last underscore.
            // For example, a sprite named "x_cat" gives "Find The cat".
            Assert.Contains($"title \"Find The {odd.sprite.name.Split('_').Last()}\"", Screen);
            Assert.Equal(odd.transform.position, Player.Find("answer").transform.position);
            // Columns are counted as the items that share the first item's y. The odd item's index
            // then gives its row and column.
            int columns = items.Count(i => i.transform.position.y == items[0].transform.position.y), at = Array.IndexOf(items, odd);
            // With 6 columns, for example, the odd item may sit only in columns 1 to 3: never in
            // the first column and never in the last two.
            Assert.InRange(at % columns, 1, columns - 3);
            // The row must be neither the first nor the last.
            Assert.InRange(at / columns, 1, items.Length / columns - 2);
            TapOdd();
            Player.Wait(1);
        }
        Assert.Contains("ScoreText \"SCORE: 4\"", Screen);
    }

    [Fact]
    public void TheBestScoreOfEachTypeIsKeptAfterARestart()
    {
        Challenge(1);
        TapOdd();
        Player.Wait(1);
        TapOdd();
        Player.Wait(1);
        // Challenge(2) restarts the game with a diminishing round still at score 2, so that round
        // is not ended by a time-out.
        Challenge(2);
        TapOdd();
        Player.Wait(2);
        TapOther();
        // Timing mode shows its own best of 1, not diminishing's 2.
        Assert.Contains("bestScore \"1\"", Screen);
        Challenge(1);
        TapOther();
        Assert.Contains("scoreText \"0\"", Screen);
        // Back in diminishing mode, a round lost at 0 still shows the earlier best of 2.
        Assert.Contains("bestScore \"2\"", Screen);
    }

    [Fact]
    public void TimeOutGivesSixtySecondsForAVideoOrTwoHundredCoinsOrTheShopWhenShort()
    {
        Challenge(1);
        // 25 s is past the 20 s clock, so the time-out dialog opens without any tap.
        Player.Wait(25);
        Assert.True(Shown("ChallengeTimeOutDialog"));
        Player.Click("videoButton");
        Assert.False(Shown("ChallengeTimeOutDialog"));
        Player.Wait(2);
        Assert.Equal(60, TimeLeft);
        int left = TimeLeft;
        TapOther();
        Player.Click("consumeCoinButton");
        // The wallet starts with 200 coins, so buying time once spends all of them.
        Assert.Equal(0, WalletManager.Instance.Coins);
        Assert.False(Shown("ChallengeTimeOutDialog"));
        Player.Wait(2);
        // The 60 s are added on top of what the clock showed before the wrong tap.
        Assert.Equal(left + 60, TimeLeft);
        TapOther();
        Player.Click("consumeCoinButton");
        // With no coins left, the shop opens over the time-out dialog, which stays open.
        Assert.True(Shown("ShopDialog"));
        Assert.True(Shown("ChallengeTimeOutDialog"));
    }

    [Fact]
    public void GivingUpsMoreTimeVideoGivesTheHeartBackAndSixtySeconds()
    {
        Challenge(1);
        Player.Wait(25);
        Player.Click("giveUpButton");
        // Giving up costs one heart, from 5 to 4.
        Assert.Equal(4, WalletManager.Instance.Hearts);
        Player.Click("addTimeButton");
        Player.Wait(2);
        Assert.False(Shown("FailureDialog"));
        Assert.False(Shown("ChallengeTimeOutDialog"));
        // The failure dialog's add-time video returns the heart and resumes the round with 60 s.
        Assert.Equal((5, 60), (WalletManager.Instance.Hearts, TimeLeft));
    }

    [Fact]
    public void AShareRevivesOnceWithAFullClock()
    {
        Challenge(1);
        TapOther();
        // The revive button restores the full 20 s clock.
        Player.Click("reviveBtn");
        Player.Wait(1);
        Assert.False(Shown("ChallengeTimeOutDialog"));
        Assert.Equal(20, TimeLeft);
        TapOther();
        Assert.True(Shown("ChallengeTimeOutDialog"));
        // On the second time-out of the same round the revive button is hidden.
        Assert.False(Shown("reviveBtn"));
    }

    [Fact]
    public void TheRewardMarkGivesAHeart()
    {
        Challenge(2);
        // Spends a heart first, so the heart given by the reward shows as a return to 5.
        WalletManager.Instance.ConsumeHeart();
        ReachTheMark();
        Player.Click("rewardBtn");
        Player.Wait(2);
        Assert.Equal(5, WalletManager.Instance.Hearts);
        Assert.False(Shown("rewardBtn"));
    }

    [Fact]
    public void AtMostFiveHeartsADayAreGiven()
    {
        Challenge(2);
        WalletManager.Instance.ConsumeHeart();
        // Records five rewards already given today. The time is stored as the current culture's
        // date string.
        PlayerPrefs.SetInt("challenge_reward_count", 5);
        PlayerPrefs.SetString("challenge_reward_time", DateTime.Now.ToString());
        ReachTheMark();
        Player.Click("rewardBtn");
        Player.Wait(2);
        // The sixth reward of the day is refused, so hearts stay at 4.
        Assert.Equal(4, WalletManager.Instance.Hearts);
        // The next day counts anew.
        PlayerPrefs.SetString("challenge_reward_time", DateTime.Now.AddDays(-1).ToString());
        // Hearts go from 4 to 5 after this, so a retry from the time-out dialog spends no heart.
        Player.Click("retryButton");
        ReachTheMark();
        Player.Click("rewardBtn");
        Player.Wait(2);
        Assert.Equal(5, WalletManager.Instance.Hearts);
        // The new day's count starts again at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("challenge_reward_count"));
    }

    [Fact]
    public void TheRoundEndsInRetryOrHomeOrGivingUpWhoseRetrySpendsAHeart()
    {
        Challenge(1);
        TapOdd();
        Player.Wait(1);
        TapOther();
        Player.Click("retryButton");
        // A retry starts the round over at score 0.
        Assert.Contains("ScoreText \"SCORE: 0\"", Screen);
        TapOther();
        Player.Click("giveUpButton");
        Assert.True(Shown("FailureDialog"));
        Assert.Equal(4, WalletManager.Instance.Hearts);
        // The failure dialog's first button reopens the challenge.
        Player.Click("btn1");
        Assert.StartsWith("Scene Challenge", Screen);
        Assert.False(Shown("FailureDialog"));
        TapOther();
        Player.Click("homeButton");
        Assert.StartsWith("Scene Home", Screen);
    }

    [Fact]
    public void PauseStopsTheClockAndContinueResumesIt()
    {
        Challenge(1);
        Player.Click("pauseButton");
        int left = TimeLeft;
        Player.Wait(5);
        // While paused the digits do not move over 5 s.
        Assert.Equal(left, TimeLeft);
        Player.Click("btnContinue");
        Player.Wait(3);
        // After 3 s of running, the range allows for where in a second the pause and continue
        // landed.
        Assert.InRange(TimeLeft, left - 4, left - 2);
    }

    [Fact]
    public void TheHintTakesAHundredCoinsOrOpensTheShopWhenShort()
    {
        Challenge(1);
        Player.Click("hintButton");
        Player.Click("coinButton");
        // The hint takes 100 of the starting 200 coins.
        Assert.Equal(100, WalletManager.Instance.Coins);
        Assert.False(Shown("UnlockHintDialog"));
        AssertHintOnOdd();
        // The next grid's hint shows at once, already paid for.
        TapOdd();
        Player.Wait(1);
        // Calls the controller's hint handler directly, with the next grid in place.
        Player.Call("ChallengeController.OnHintClick");
        Assert.False(Shown("UnlockHintDialog"));
        Assert.Equal(100, WalletManager.Instance.Coins);
        AssertHintOnOdd();
        // Leaves 50 coins, less than the hint's 100.
        WalletManager.Instance.ConsumeCoins(50);
        Player.Click("pauseButton");
        Player.Click("btnHome");
        // Going Home and back starts a new challenge, so this grid's hint is not paid for yet.
        Player.Call("HomeController.OnChallengeClick");
        Player.Click("hintButton");
        Player.Click("coinButton");
        Assert.True(Shown("ShopDialog"));
        Assert.True(Shown("UnlockHintDialog"));
        // When coins are short the shop opens over the unlock dialog, and no coins are taken.
        Assert.Equal(50, WalletManager.Instance.Coins);
    }

    [Fact]
    public void AHintByVideoIsPaidWithTheHintVideoWhenGivingUp()
    {
        Challenge(1);
        bool watched = false;
        // Records whether the hint video's reward event is dispatched.
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("hintVideoRewarded", e => watched = true);
        Player.Click("hintButton");
        Player.Click("videoButton");
        Assert.False(Shown("UnlockHintDialog"));
        Assert.Equal(200, WalletManager.Instance.Coins);
        // Choosing the video unlocks the hint without spending coins, and the reward event has not
        // fired yet.
        Assert.False(watched);
        TapOther();
        Player.Click("giveUpButton");
        // The event fires only once the round is given up.
        Assert.True(watched);
    }
}
