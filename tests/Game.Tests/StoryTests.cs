/*
 * Plays a new save through the player and checks finding differences, the clock, winning and
 * losing, hints, hearts, and the chapter and level lists. Play starts on Home, presses play and
 * waits out the chapter opening. Tap clicks a picture at a point in the picture's own coordinates,
 * so one point works on either side. Differences holds the points a new save's first chapter-1
 * session asks for, so WinLevel finds all three. Several tests set LevelManager progress directly
 * and then Restart, so the new start loads it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Story play from Home: a level found, won and lost, its dialogs, the chapter and level lists, hearts.</summary>
public class StoryTests : TestGame
{
    /// <summary>The first three differences of a level's value file: what a new save is asked for in chapter 1.</summary>
    static readonly Vector2[] Differences = { new Vector2(-375, 180), new Vector2(-125, 180), new Vector2(125, 180) };

    /// <summary>
    /// The side, "up" or "down", is prefixed to "Container" to find that half's PictureArea.
    /// </summary>
    static PictureArea Picture(string side) => Player.Find(side + "Container").GetComponentInChildren<PictureArea>();
    /// <summary>
    /// The running level's bar, which holds its clock.
    /// </summary>
    static BottomBar Bar => Active<BottomBar>();

    void Play()
    {
        Start();
        Player.Call("HomeController.OnPlayButtonClicked");
        // The chapter's opening pauses the first level's clock until it has played.
        Player.Wait(15);
    }

    /// <summary>
    /// The click path is the container and then the picture's object name, e.g. up gives
    /// "upContainer/Level_001(Clone)", clicked at the point's x and y.
    /// </summary>
    void Tap(string side, Vector2 at) => Player.Click(side + "Container/" + Picture(side).name, at.x, at.y);

    /// <summary>
    /// Taps on either side count. The three seconds let the win and its payout happen before the
    /// asserts.
    /// </summary>
    void WinLevel()
    {
        Tap("up", Differences[0]);
        Tap("down", Differences[1]);
        Tap("up", Differences[2]);
        Player.Wait(3);
    }

    [Fact]
    public void PlayOpensTheCurrentLevelWithBothPicturesTheCountAndTheClock()
    {
        Play();
        var screen = Player.Show();
        Assert.StartsWith("Scene Game", screen);
        // Both containers hold a copy of level 1, the count starts at 0 of 3, and the clock shows
        // 01:5x after the opening wait.
        Assert.Contains("upContainer\n      Level_001(Clone) (PictureArea)", screen);
        Assert.Contains("downContainer\n      Level_001(Clone) (PictureArea)", screen);
        Assert.Contains("foundCount \"(0/3)\"", screen);
        Assert.Contains("digitTime \"01:5", screen);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ATapOnADifferenceMarksBothPicturesAndCountsIt()
    {
        Play();
        // A tap on one side marks the matching difference on both pictures.
        Tap("down", Differences[0]);
        Assert.Single(Picture("up").GetCorrects());
        Assert.Single(Picture("down").GetCorrects());
        Assert.Contains("foundCount \"(1/3)\"", Player.Show());
        // A second tap on a found difference counts nothing more and costs nothing.
        var left = Bar.GetTimeLeft();
        Tap("up", Differences[0]);
        Assert.Single(Picture("up").GetCorrects());
        // The clock drops by only the one second that any tap here costs; the last argument
        // compares to one decimal place.
        Assert.Equal(left - 1, Bar.GetTimeLeft(), 1);
    }

    [Fact]
    public void ATapFarFromEveryDifferenceCostsThePunishTime()
    {
        Play();
        var left = Bar.GetTimeLeft();
        Tap("up", new Vector2(0, 0));
        // A miss costs that second plus the punish time and marks nothing.
        Assert.Equal(left - 1 - UserStrategy.GetPunishTime(), Bar.GetTimeLeft(), 1);
        Assert.Empty(Picture("up").GetCorrects());
    }

    [Fact]
    public void PunishTimeIsTenOnTheFirstFiveLevelsThenTheRemoteConfigsOrThirty()
    {
        Start();
        // Chapter 1 level 1 is among the first five levels, so 10. Chapter 2 level 3 is the sixth
        // level, since chapter 1 has three, so the default 30 applies.
        Assert.Equal(10, UserStrategy.GetPunishTime());
        LevelManager.Instance.SetCurrentLevel(2, 3);
        Assert.Equal(30, UserStrategy.GetPunishTime());
        // The JSON file is named through REMOTE_CONFIG before Restart, so the new start reads the
        // 45.
        var config = System.IO.Path.Combine(DataDir, "config.json");
        System.IO.File.WriteAllText(config, "{\"punish_time\": 45}");
        Environment("REMOTE_CONFIG", config);
        Restart();
        Assert.Equal(45, UserStrategy.GetPunishTime());
    }

    [Fact]
    public void FindingAllDifferencesWinsPaysSavesAndNextPlaysTheNextLevel()
    {
        Play();
        var coins = WalletManager.Instance.Coins;
        WinLevel();
        Assert.NotNull(Active<WinDialog>());
        // The win pays the level-finish coins and moves the current level to chapter 1 level 2,
        // with level 1 passed.
        Assert.Equal(coins + RewardManager.GetLevelFinishCoins(), WalletManager.Instance.Coins);
        Assert.Equal((1, 2, 1), (LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel, LevelManager.Instance.PassedLevel));

        // After Restart the saved progress is back, and play opens level 2's pictures.
        Restart();
        Assert.Equal((2, 1), (LevelManager.Instance.CurrentLevel, LevelManager.Instance.PassedLevel));
        Player.Call("HomeController.OnPlayButtonClicked");
        Assert.Equal("Level_002(Clone)", Picture("up").name);
    }

    [Fact]
    public void WinDialogNextAndLevelListAndTheLevelListsBackToChapters()
    {
        Play();
        WinLevel();
        // Next goes straight to level 2. After that win the level list opens, and its back button
        // leads to Chapters.
        Player.Call("WinDialog.OnNextClick");
        Assert.Equal("Level_002(Clone)", Picture("up").name);
        WinLevel();
        Player.Call("WinDialog.OnLevelListBtnClicked");
        Assert.StartsWith("Scene Levels", Player.Show());
        Player.Call("LevelsController.OnBackClicked");
        Assert.StartsWith("Scene Chapters", Player.Show());
    }

    [Fact]
    public void TimeOutOffersSixtySecondsForTwoHundredCoins()
    {
        Play();
        // 140 s runs past the level's clock of about two minutes, to the time-out dialog.
        Player.Wait(140);
        Assert.NotNull(Active<TimeOutDialog>());
        // With 199 coins the 200-coin button opens the shop instead. Back at 200, adding time
        // spends all of them and gives about 60 s.
        WalletManager.Instance.ConsumeCoins(1);
        Player.Click("consumeCoinButton");
        Assert.NotNull(Active<ShopDialog>());
        WalletManager.Instance.AddCoins(1);
        Player.Call("TimeOutDialog.OnAddTime");
        Assert.Null(Active<TimeOutDialog>());
        Assert.Equal(0, WalletManager.Instance.Coins);
        Assert.InRange(Bar.GetTimeLeft(), 55, 60);
    }

    [Fact]
    public void TimeOutMoreTimeVideoAddsTimeThroughTheAd()
    {
        Play();
        Player.Wait(140);
        // The video adds time and leaves the coins at 200.
        Player.Click("videoButton");
        Player.Wait(2);
        Assert.Null(Active<TimeOutDialog>());
        Assert.InRange(Bar.GetTimeLeft(), 50, 60);
        Assert.Equal(200, WalletManager.Instance.Coins);
    }

    [Fact]
    public void UnderFiftyOneSecondsLeftTheMoreTimeButtonShowsAndAddsAMinute()
    {
        Play();
        // After 60 s the button is still hidden. 12 s more puts the clock between 40 and 51, where
        // it shows.
        Player.Wait(60);
        Assert.Null(Player.Find("moreTime"));
        Player.Wait(12);
        var left = Bar.GetTimeLeft();
        Assert.InRange(left, 40, 51);
        Player.Click("moreTime");
        // The click costs the usual second and adds BottomBar.ADD_TIME_IN_GAME.
        Assert.Equal(left - 1 + BottomBar.ADD_TIME_IN_GAME, Bar.GetTimeLeft(), 1);
    }

    [Fact]
    public void GivingUpSpendsAHeartAndRetryPlaysTheLevelAgain()
    {
        Play();
        Player.Wait(140);
        // Closing the time-out spends a heart (5 → 4) and offers retry, and retry restarts the
        // level with nothing found.
        Player.Click("closeButton");
        Player.Wait(1);
        Assert.NotNull(Active<LoseEnergyDialog>());
        Assert.Equal(4, WalletManager.Instance.Hearts);
        Player.Click("retryBtn");
        Assert.StartsWith("Scene Game", Player.Show());
        Assert.Null(Active<LoseEnergyDialog>());
        Assert.Contains("foundCount \"(0/3)\"", Player.Show());

        // A second loss, closed from the lose dialog, returns Home with 3 hearts.
        Player.Wait(140);
        Player.Click("closeButton");
        Player.Wait(1);
        Player.Click("LoseEnergyDialog/closeButton");
        Assert.StartsWith("Scene Home", Player.Show());
        Assert.Equal(3, WalletManager.Instance.Hearts);
    }

    [Fact]
    public void HintUsesTheFreeHintThenCoinsThenOpensTheShop()
    {
        Play();
        // The new save's one free hint is used first and the coins stay at 200. The second hint
        // costs 100 (→ 100), the third costs 100 (→ 0), and the fourth, with no coins, opens the
        // shop. The 3 s waits let each hint animation finish.
        Player.Call("GameController.OnHintClick");
        Assert.Equal(0, UserStrategy.GetFreeHint());
        Assert.Equal(200, WalletManager.Instance.Coins);
        Assert.NotNull(Active<AreaHintAnim>());
        Player.Wait(3);
        Player.Call("GameController.OnHintClick");
        Assert.Equal(100, WalletManager.Instance.Coins);
        Player.Wait(3);
        Player.Call("GameController.OnHintClick");
        Player.Wait(3);
        Player.Call("GameController.OnHintClick");
        Assert.Equal(0, WalletManager.Instance.Coins);
        Assert.NotNull(Active<ShopDialog>());
    }

    [Fact]
    public void HintWithoutCoinCostPlaysAHintVideoOnceTheFreeHintsAreGone()
    {
        Start();
        // With coin cost off and the free hint already spent, the hint still shows and the coins
        // stay at 200; the log shows an ad only after the level is won.
        UserStrategy.SetHintCostCoinEnable(false);
        UserStrategy.CosumeFreeHint();
        Player.Call("HomeController.OnPlayButtonClicked");
        Player.Wait(15);
        Player.Call("GameController.OnHintClick");
        Assert.NotNull(Active<AreaHintAnim>());
        Assert.Equal(200, WalletManager.Instance.Coins);
        var log = new System.IO.StringWriter();
        Debug.Out = log;
        WinLevel();
        Player.Wait(2);
        Assert.Contains("[Android] show ad 3", log.ToString());
    }

    [Fact]
    public void PauseContinuesAndLeavingForTheLevelListCostsAHeart()
    {
        Play();
        // Pause holds the clock through five seconds, and Continue starts it again.
        Player.Call("GameController.OnPauseClick");
        Player.Click("btnSound");
        Assert.True(SoundManager.isQuiet);
        var left = Bar.GetTimeLeft();
        Player.Wait(5);
        Assert.Equal(left, Bar.GetTimeLeft());
        Player.Click("btnContinue");
        Assert.True(Bar.GetTimeLeft() < left);

        // After 30 s of play, leaving costs a heart, asked first.
        Player.Wait(30);
        Player.Call("GameController.OnPauseClick");
        Player.Click("btnLevelList");
        Assert.NotNull(Active<QuitGameDialog>());
        // Confirming opens the level list and leaves 4 hearts.
        Player.Click("quitButton");
        Assert.StartsWith("Scene Levels", Player.Show());
        Assert.Equal(4, WalletManager.Instance.Hearts);
    }

    [Fact]
    public void PauseOpensTheAuthorsLinksAndFeedbackLikesOrDislikes()
    {
        Play();
        Player.Call("GameController.OnPauseClick");
        var log = new System.IO.StringWriter();
        Debug.Out = log;
        // Both buttons write an OpenURL line to the redirected output: one for the picture's
        // source and one for its licence.
        Player.Click("urlButton");
        Player.Click("ccButton");
        Assert.Contains("OpenURL https://example.org/photo/1", log.ToString());
        Assert.Contains("OpenURL https://creativecommons.org/licenses/by/2.0/", log.ToString());

        // A like closes feedback without a PreferDialog; a dislike opens FeedbackDialog.
        Player.Click("btnFeedback");
        Player.Click("likeButton");
        Assert.Null(Active<PreferDialog>());
        Player.Call("GameController.OnPauseClick");
        Player.Click("btnFeedback");
        Player.Click("dislikeButton");
        Assert.NotNull(Active<FeedbackDialog>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ChaptersListOpenAndLockedChaptersAndACellOpensItsLevelOrLevels()
    {
        // Only chapter 1 is open on a new save, and its cell plays the current level directly.
        // Once level 2 is current, the same cell opens the level list instead.
        Start("Chapters");
        var cells = Object.FindObjectsOfType<ChapterCell>();
        Assert.Equal(new[] { true, false, false, false }, cells.Select(c => c.GetComponentInChildren<UnityEngine.UI.Button>().IsInteractable()));
        cells[0].OnClick();
        Player.Wait(1);
        Assert.StartsWith("Scene Game", Player.Show());

        LevelManager.Instance.SetCurrentLevel(1, 2);
        Restart("Chapters");
        Object.FindObjectsOfType<ChapterCell>()[0].OnClick();
        Player.Wait(1);
        Assert.StartsWith("Scene Levels", Player.Show());
    }

    [Fact]
    public void LevelsListPlaysPassedAndCurrentLevelsButNotLockedOnes()
    {
        Start();
        // With level 1 passed and level 2 current, the list has three cells: the first two
        // playable, the third locked.
        LevelManager.Instance.SetPassedLevel(1, 1);
        LevelManager.Instance.SetCurrentLevel(1, 2);
        Restart();
        SceneNavigator.GotoLevelList(1);
        Player.Wait(1);
        var cells = Object.FindObjectsOfType<LevelCell>();
        Assert.Equal(3, cells.Length);
        Assert.Equal(new[] { true, true, false }, cells.Select(c => c.GetComponentInChildren<UnityEngine.UI.Button>().IsInteractable()));
        // A click on the locked third cell stays on Levels; the passed first cell replays level 1.
        Player.Click(Player.Find("contentTransform").transform.GetChild(2).name);
        Assert.StartsWith("Scene Levels", Player.Show());
        cells[0].OnClick();
        Player.Wait(1);
        Assert.StartsWith("Scene Game", Player.Show());
        Assert.Equal(1, LevelManager.Instance.CurrentLevel);
    }

    [Fact]
    public void WithoutHeartsPlayOpensTheEnergyDialogWhoseFirstRefillIsFree()
    {
        Start();
        // With all five hearts used, play stays on Home and opens the energy dialog; its first
        // refill restores 5 hearts without spending the 200 coins.
        for (int i = 0; i < 5; i++) WalletManager.Instance.ConsumeHeart();
        Player.Call("HomeController.OnPlayButtonClicked");
        Assert.StartsWith("Scene Home", Player.Show());
        Assert.NotNull(Active<EnergyDialog>());
        Player.Click("coinButton");
        Assert.Equal((5, 200), (WalletManager.Instance.Hearts, WalletManager.Instance.Coins));

        // Then 200 coins a missing heart (the shop when short), or one heart for a Relive video;
        // with 1-4 hearts the dialog shows no refill.
        Player.Click("closeButton");
        WalletManager.Instance.ConsumeHeart();
        EnergyDialog.ShowDialog();
        Player.Wait(1);
        Assert.DoesNotContain("coinButton", Player.Show());
        Player.Click("closeButton");
        // Coins are 200 + 800 = 1000 and hearts 0 after four more are used, so the refill buys 5 ×
        // 200 = 1000 and leaves 0.
        WalletManager.Instance.AddCoins(800);
        for (int i = 0; i < 4; i++) WalletManager.Instance.ConsumeHeart();
        EnergyDialog.ShowDialog();
        Player.Wait(1);
        Player.Click("coinButton");
        Assert.Equal((5, 0), (WalletManager.Instance.Hearts, WalletManager.Instance.Coins));
        // With no coins the refill opens the shop, and the video gives one heart and goes straight
        // into a level.
        for (int i = 0; i < 5; i++) WalletManager.Instance.ConsumeHeart();
        Player.Call("EnergyDialog.OnRefillClicked");
        Assert.NotNull(Active<ShopDialog>());
        Player.Call("EnergyDialog.OnVideoAdClicked");
        Player.Wait(2);
        Assert.Equal(1, WalletManager.Instance.Hearts);
        Assert.StartsWith("Scene Game", Player.Show());
    }

    [Fact]
    public void HeartsRefillOneInEveryTenMinutesOfPlay()
    {
        Start();
        // From 3 hearts: still 3 at 500 s, 4 at 600 s and 5 at 1200 s, so each heart takes a full
        // 600 s.
        WalletManager.Instance.ConsumeHeart();
        WalletManager.Instance.ConsumeHeart();
        Player.Wait(500);
        Assert.Equal(3, WalletManager.Instance.Hearts);
        Player.Wait(100);
        Assert.Equal(4, WalletManager.Instance.Hearts);
        Player.Wait(600);
        Assert.Equal(5, WalletManager.Instance.Hearts);
    }

    [Fact]
    public void ATapMatchesWithinAHundredUnitsOfADifferenceOnly()
    {
        Play();
        // 95 units from the first difference still counts. 105 from the second misses and costs
        // the punish time, so more than 1.5 s.
        Tap("up", Differences[0] + new Vector2(0, 95));
        Assert.Single(Picture("up").GetCorrects());
        var left = Bar.GetTimeLeft();
        Tap("up", Differences[1] + new Vector2(0, -105));
        Assert.Single(Picture("up").GetCorrects());
        Assert.True(Bar.GetTimeLeft() < left - 1.5f);
    }

    /// <summary>
    /// The order numbers of the differences a session asks for.
    /// </summary>
    static int[] Orders(GameSession session) => session.Answers.Select(a => a.Order).ToArray();

    [Fact]
    public void SessionsAskForClueDifferencesFirstThreeOrFourByChapterAndNotTheLastOnesAgain()
    {
        Start();
        var levels = LevelManager.Instance;
        // Chapter 1 level 2 asks for orders 0 to 2.
        var clueLevel = levels.CreateSession(levels.GetChapter(1), levels.GetLevelInfo(levels.GetChapter(1), 2));
        Assert.Equal(new[] { 0, 1, 2 }, Orders(clueLevel));

        levels.SetCurrentLevel(2, 1);
        // Chapter 2 asks for four. A second session of the same level skips the four just asked
        // and gets 4 to 7.
        var first = levels.CreateSession(levels.GetChapter(2), levels.GetLevelInfo(levels.GetChapter(2), 1));
        Assert.Equal(new[] { 0, 1, 2, 3 }, Orders(first));
        var again = levels.CreateSession(levels.GetChapter(2), levels.GetLevelInfo(levels.GetChapter(2), 1));
        Assert.Equal(new[] { 4, 5, 6, 7 }, Orders(again));
        // Every difference asked for: the history starts over.
        var third = levels.CreateSession(levels.GetChapter(2), levels.GetLevelInfo(levels.GetChapter(2), 1));
        Assert.Equal(new[] { 0, 1, 2, 3 }, Orders(third));
    }

    [Fact]
    public void WinningTheLastLevelOpensTheNextChapterAndReplaysDoNotMovePassedProgress()
    {
        Start();
        var levels = LevelManager.Instance;
        // Winning chapter 1's last level moves the current level to chapter 2 level 1; the passed
        // pair reads (1, 0).
        levels.SetCurrentLevel(1, 3);
        levels.Win();
        Assert.Equal((2, 1, 1, 0), (levels.CurrentChapter, levels.CurrentLevel, levels.PassedChapter, levels.PassedLevel));
        // Replaying and winning level 2 makes level 3 current but leaves the passed pair
        // unchanged, and Restart loads the same four values.
        levels.SetCurrentLevel(1, 2);
        levels.Win();
        Assert.Equal((1, 3, 1, 0), (levels.CurrentChapter, levels.CurrentLevel, levels.PassedChapter, levels.PassedLevel));
        Restart();
        Assert.Equal((1, 3, 1, 0), (LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel, LevelManager.Instance.PassedChapter, LevelManager.Instance.PassedLevel));
    }
}
