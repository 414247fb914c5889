/*
 * Exercises score mode, which is turned on by a remote config file with score_mode 1 written to
 * DataDir and pointed to by REMOTE_CONFIG before Start. Play enters the first level from home and
 * waits out the chapter opening. Find taps the level's shown diff items on the upper picture, Miss
 * taps (0, 0), and Done finds some of them, then presses Done unless it found all three. The last
 * tests drive LevelRecorder and ChapterProgressManager directly to check how stars and chapter
 * grades are counted.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Score mode (remote config score_mode 1 on a new save): FlexibleGame, stars, Done, chapter progress and its dialogs.</summary>
public class ScoreModeTests : TestGame
{
    void Config(string json)
    {
        var file = Path.Combine(DataDir, "config.json");
        File.WriteAllText(file, json);
        // The config must be written before Start or Restart, since the game reads it when it
        // starts.
        Environment("REMOTE_CONFIG", file);
    }

    void StartScoreMode()
    {
        Config("{\"score_mode\":1}");
        Start();
    }

    void Play()
    {
        StartScoreMode();
        Player.Call("HomeController.OnPlayButtonClicked");
        // The chapter's opening pauses the first level until it has played.
        Player.Wait(15);
    }

    static string Picture => "upContainer/" + Player.Find("upContainer").GetComponentInChildren<PictureArea>().name;

    /// <summary>Taps the first differences the level asks for (its shown diff items), on the upper picture.</summary>
    static void Find(int count)
    {
        // The positions are collected with ToList before the taps change the scene.
        foreach (var at in Object.FindObjectsOfType<DiffItem>().Select(d => ((RectTransform)d.transform).anchoredPosition).Take(count).ToList())
            Player.Click(Picture, at.x, at.y);
    }

    static void Miss() => Player.Click(Picture, 0, 0);

    /// <summary>Finds some differences and ends the level: Done, or finding them all.</summary>
    static void Done(int found)
    {
        Find(found);
        // Finding three ends the level by itself, so Done is pressed only for fewer finds.
        if (found < 3) Player.Call("FlexibleGameController.OnDoneClickEvent");
        Player.Wait(3);
    }

    static float Width(string path) => ((RectTransform)Player.Find(path).transform).sizeDelta.x;

    static int Hearts => WalletManager.Instance.Hearts;

    [Fact]
    public void PlaySpendsOneOfTenHeartsOpensFlexibleGameAndDifferencesFillTheStarBar()
    {
        Play();
        Assert.StartsWith("Scene FlexibleGame", Player.Show());
        // Score mode caps hearts at ten, and Play used one of them.
        Assert.Equal((9, 10), (Hearts, WalletManager.Instance.MaxHeartCount));
        Assert.Equal(0, Width("starProBar/progressImg"));
        Find(1);
        // One of the level's three differences: a third of the bar and the first star.
        Assert.Equal(200, Width("starProBar/progressImg"), 1);
        // Only the first star is collected.
        Assert.NotNull(Player.Find("stars0/collectedImg"));
        Assert.Null(Player.Find("stars1/collectedImg"));
        Assert.Contains("wrongTxt \"x 1\"", Player.Show());
        // One heart back in every 1800 s.
        Player.Wait(1780);
        // The heart comes back only once the full interval has passed.
        Assert.Equal(9, Hearts);
        Player.Wait(20);
        Assert.Equal(10, Hearts);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void DoneAfterADifferenceShowsTheStarsTheChapterProgressAndNextCostsAHeart()
    {
        Play();
        var done = Player.Find("doneBtn").GetComponent<AnimatedButton>();
        // Done stays disabled until the first find.
        Assert.False(done.interactable);
        Find(1);
        Assert.True(done.interactable);
        // The first find shows the Done guide.
        Assert.NotNull(Player.Find("canvas/doneGuidePrefab"));
        Player.Call("FlexibleGameController.OnDoneClickEvent");
        Player.Wait(3);
        Assert.NotNull(Active<FlexibleWinDialog>());
        Assert.NotNull(Player.Find("winDialogAnimation/stars0"));
        Assert.Null(Player.Find("winDialogAnimation/stars1"));

        // Next flies the star into the chapter's bar (1 of 9) and, the first time, explains it.
        Player.Call("FlexibleWinDialog.OnNextClick");
        Player.Wait(4);
        Assert.Contains("totalAnswerTxt \"1\"", Player.Show());
        // 600 / 9 ≈ 66.7: one of nine stars fills that much of the 600-wide bar.
        Assert.Equal(600 / 9f, Width("chapterProgressBar/progressBar/progressImg"), 1);
        // No heart is spent until the next level actually starts.
        Assert.Equal(9, Hearts);
        Player.Click("doneGameGuide");
        Player.Wait(2);
        // Dismissing the guide starts level 2, which spends a heart, 9 to 8.
        Assert.Equal((8, 2), (Hearts, LevelManager.Instance.CurrentLevel));
        Assert.Contains("Level_002(Clone) (PictureArea)", Player.Show());

        // Without hearts Next offers lives instead.
        Player.Wait(3);
        while (Hearts > 0) WalletManager.Instance.ConsumeHeart();
        Done(1);
        Player.Call("FlexibleWinDialog.OnNextClick");
        Assert.NotNull(Active<BuyLiveDialog>());
        // The current level has already moved to 3, while level 2's picture stays loaded.
        Assert.Equal(3, LevelManager.Instance.CurrentLevel);
        Assert.Contains("Level_002(Clone) (PictureArea)", Player.Show());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ThreeWrongTapsFailRetrySpendsAHeartAndCloseGoesToTheLevelList()
    {
        Play();
        Miss();
        Miss();
        Assert.Null(Active<GameFailDialog>());
        // The third miss fails the level.
        Miss();
        Assert.NotNull(Active<GameFailDialog>());
        Player.Click("retryBtn");
        Player.Wait(15);
        // The retry spends a heart, 9 to 8.
        Assert.Equal(8, Hearts);
        Assert.Null(Active<GameFailDialog>());
        Assert.StartsWith("Scene FlexibleGame", Player.Show());

        Miss();
        Miss();
        Miss();
        // Closing goes to the level list without spending a heart, so there are still 8.
        Player.Click("closeButton");
        Assert.StartsWith("Scene Levels", Player.Show());
        Assert.Equal(8, Hearts);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AChapterUnderNinetyPercentWarnsAReplayPassingItUnlocksTheNextAndChaptersShowProgressAndGrade()
    {
        Play();
        // The dialogs open from tween callbacks, where an error is only logged.
        var log = new StringWriter();
        Debug.Out = log;
        // Level 1 earns all three stars.
        Done(3);
        Player.Call("FlexibleWinDialog.OnNextClick");
        Player.Wait(4);
        Player.Click("doneGameGuide");
        Player.Wait(4);
        // Level 2 earns just one star.
        Done(1);
        Player.Call("FlexibleWinDialog.OnNextClick");
        Player.Wait(6);
        // The chapter's last level: 3 + 1 + 3 of 9 stars is under the mark of 8.
        Done(3);
        Player.Call("FlexibleWinDialog.OnNextClick");
        Player.Wait(4);
        Assert.NotNull(Active<NoReachStandardDialog>());
        Assert.Contains("totalAnswerTxt \"7\"", Player.Show());
        Assert.Equal(0, LevelManager.Instance.PassedChapter);
        Player.Click("closeButton");
        Assert.StartsWith("Scene Levels", Player.Show());

        // Three stars on level 2 again: 9 of 9, the chapter passes and the next one opens.
        Object.FindObjectsOfType<LevelCell>()[1].OnClick();
        Player.Wait(4);
        // Three stars replace level 2's one: 3 + 3 + 3 = 9 of 9.
        Done(3);
        Player.Call("FlexibleWinDialog.OnNextClick");
        Player.Wait(4);
        Assert.NotNull(Active<UnlockChapterDialog>());
        Assert.Contains("chapterText \"The Second Case\"", Player.Show());
        Assert.Equal(1, LevelManager.Instance.PassedChapter);
        Player.Click("playButton");
        Player.Wait(1);
        Assert.StartsWith("Scene Chapters", Player.Show());
        var cells = Object.FindObjectsOfType<ChapterCell>();
        // Chapter 1 shows 9/9 and chapter 2 shows 0/9.
        Assert.Equal(new[] { "9/9", "0/9" }, cells.Take(2).Select(c => c.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "proTxt").text));
        Assert.Equal((true, false), (cells[0].transform.Find("classGroup").gameObject.activeSelf, cells[1].transform.Find("classGroup").gameObject.activeSelf));
        // A chapter with all of its stars shows the S grade.
        Assert.Equal("class_s", cells[0].transform.Find("classGroup/classImg").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Empty(Player.Errors);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    static LiveItem Live(int i) => Player.Find("liveItems" + i)?.GetComponent<LiveItem>();

    [Fact]
    public void BuyLiveGivesFiveFreeHeartsOnceThenHeartsForCoinsOrTheShop()
    {
        StartScoreMode();
        // One heart under the cap of ten leaves 9.
        WalletManager.Instance.ConsumeHeart();
        Player.Call("EnergyGroup.OnClick");
        Assert.Contains("priceTxt \"FREE\"", Player.Show());
        Player.Click("liveItems0");
        Player.Wait(3);
        // Score mode keeps hearts bought past the cap of ten.
        Assert.Equal(14, Hearts);
        // Once used, the free item is gone from the dialog.
        Assert.Null(Live(0));

        Player.Call("BuyLiveDialog.Close");
        WalletManager.Instance.ConsumeHeart();
        Player.Call("EnergyGroup.OnClick");
        Assert.Null(Live(0));
        Player.Click("liveItems1");
        // Short of coins, the item opens the shop.
        Assert.NotNull(Active<ShopDialog>());
        Assert.Equal(13, Hearts);
        WalletManager.Instance.AddCoins(100);
        Live(1).OnBuyClick();
        Player.Wait(3);
        // With 100 coins added, the purchase spends them all and adds two hearts: 13 to 15.
        Assert.Equal((15, 0), (Hearts, WalletManager.Instance.Coins));
    }

    [Fact]
    public void TheModeStaysOnceASaveHasPassedLevelsWhateverTheConfigSaysLater()
    {
        Play();
        // Passing a level in score mode fixes the save's mode.
        Done(1);
        Config("{\"score_mode\":0}");
        Restart();
        Player.Call("HomeController.OnPlayButtonClicked");
        Player.Wait(2);
        Assert.StartsWith("Scene FlexibleGame", Player.Show());
    }

    [Fact]
    public void AStorySaveStaysStoryWhenTheConfigLaterAsksForScoreMode()
    {
        Start();
        // Win passes a story level, which fixes the save as a story save.
        LevelManager.Instance.Win();
        Config("{\"score_mode\":1}");
        Restart();
        Assert.False(TestHelper.ShouldScoreMode());
        // Story mode keeps the five-heart cap.
        Assert.Equal(5, WalletManager.Instance.MaxHeartCount);
    }

    /// <summary>
    /// Builds a LevelRecorder the way play does: it sets the current level, creates a session from
    /// the chapter and level info, and then fills the recorder's answer count from that session.
    /// </summary>
    static LevelRecorder Recorder(int chapter, int level)
    {
        var levels = LevelManager.Instance;
        levels.SetCurrentLevel(chapter, level);
        var info = levels.GetChapter(chapter);
        var session = levels.CreateSession(info, levels.GetLevelInfo(info, level));
        var recorder = new LevelRecorder(session, info, levels.GetLevelInfo(info, level));
        recorder.AppendAnswerCount(session);
        return recorder;
    }

    [Fact]
    public void StarsAreOneForAFindTwoFromFourFifthsOfTheDifferencesAndThreeForAll()
    {
        StartScoreMode();
        // Chapter 1's first level has three differences, giving stars 1, 2, 3; chapter 3's first
        // level has five, where two stars need four finds.
        foreach (var (chapter, stars) in new[] { (1, new[] { 1, 2, 3 }), (3, new[] { 1, 1, 1, 2, 3 }) })
        {
            var recorder = Recorder(chapter, 1);
            Assert.Equal(stars.Length, recorder.totalAnswerCount);
            // Correct(i + 1) reports i + 1 finds, and collectStar is read after each one.
            Assert.Equal(stars, stars.Select((_, i) => { recorder.Correct(i + 1); return recorder.collectStar; }));
            recorder.Evaluate();
            Assert.True(recorder.isFinish);
        }
    }

    [Fact]
    public void AChapterPassesAtNinetyPercentOfItsStarsGradedAWithinTheRestAndSWithAll()
    {
        StartScoreMode();
        var progress = ChapterProgressManager.Instance;
        var recorder = Recorder(3, 1);
        bool Record(int order, int stars) { recorder.collectStar = stars; return progress.RecordLevelAnswer(3, order, recorder); }
        // Six levels: 18 stars, 16 to pass, 17 for A.
        for (int order = 1; order <= 5; order++) Record(order, 3);
        Assert.False(progress.IsReachStandard(3));
        Record(6, 1);
        // 16 reaches the standard, while a class of -1 means no grade yet.
        Assert.Equal((16, true, -1), (progress.GetChapterAnswerCount(3), progress.IsReachStandard(3), progress.GetChapterClass(3, out _)));
        Record(6, 2);
        // 17 stars give class 1, graded A.
        Assert.Equal(1, progress.GetChapterClass(3, out var grade));
        Assert.Equal("A", grade);
        // A worse replay keeps the level's best.
        Assert.False(Record(6, 1));
        // Only a better replay is recorded: 18 stars give class 0, graded S.
        Assert.True(Record(6, 3));
        Assert.Equal((18, 0), (progress.GetChapterAnswerCount(3), progress.GetChapterClass(3, out grade)));
        Assert.Equal("S", grade);
    }
}
