/*
 * Drives the game through Player to test clues: collecting them in clue levels, opening and
 * solving their mini-games, solving chapter puzzles at chapter ends, and what ClueRecodeManager
 * keeps across a restart. PlayLevel, Tap and WinLevel get a level won so that Active<WinDialog>
 * can be inspected. Play and Answered open a dialog with its context and feed it moves written in
 * the small command language that Moves parses; SortBooks serves the book commands. Restart quits
 * and starts again on the same data folder, so any state read after it must have been saved to
 * file.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Clues: collected in clue levels, analysed in their mini-games, kept in ClueRecodeManager's file.</summary>
public class ClueTests : TestGame
{
    /// <summary>Plays the level of the chapter (a new start there) and taps the given differences, else every one.</summary>
    internal static void WinLevel(int chapter, int level, params Vector2[] taps)
    {
        // Leaves the level won and its win dialog active, which Slot and the WinDialog calls in
        // the tests rely on.
        PlayLevel(chapter, level);
        Tap(taps);
        // An empty taps array makes Tap do nothing, so this fallback clicks every DiffItem in the
        // scene instead, each addressed by the names of its grandparent, its parent and itself.
        if (taps.Length == 0)
            foreach (var item in Object.FindObjectsOfType<DiffItem>())
                Player.Click($"{item.transform.parent.parent.name}/{item.transform.parent.name}/{item.name}");
        Player.Wait(3);
    }

    static void PlayLevel(int chapter, int level)
    {
        // The level has to be set before the play button's handler runs, because that handler
        // starts whichever level is current.
        LevelManager.Instance.SetCurrentLevel(chapter, level);
        Player.Call("HomeController.OnPlayButtonClicked");
        Player.Wait(15);
    }

    static void Tap(params Vector2[] taps)
    {
        // Each tap is a point given to Player.Click on the PictureArea under upContainer; the area
        // is looked up again for every tap.
        foreach (var at in taps) Player.Click("upContainer/" + Object.FindObjectOfType<PictureArea>().name, at.x, at.y);
    }

    /// <summary>Level 2, chapter 1's clue level: its clue is the first difference asked for.</summary>
    static readonly Vector2[] Level2 = { new Vector2(-375, 180), new Vector2(-125, 180), new Vector2(125, 180) };

    /// <summary>
    /// Throws if no WinDialog is active, so callers win the level first.
    /// </summary>
    static WinDialogNewClue Slot(int i) => Active<WinDialog>().clues[i];

    /// <summary>The clue of the shipped data that opens this mini-game.</summary>
    static Clue ClueOf(string dialog) => Enumerable.Range(1, LevelManager.Instance.ChapterCount)
        .SelectMany(c => LevelManager.Instance.GetChapter(c).LevelList).SelectMany(l => l.Clues).First(c => c.PuzzleDialog == dialog);

    [Fact]
    public void WinningAClueLevelShowsItsClueInTheWinDialogWhoseTapOpensItsMiniGame()
    {
        Start();
        PlayLevel(1, 2);
        // Only the first difference, the clue, is tapped here, so the clue animation can be
        // checked while the level is still running.
        Tap(Level2[0]);
        // Found, the clue flies into its slot of the differences list, which then shows it.
        Assert.NotNull(Active<ClueFireworksAnim>());
        Player.Wait(1);
        Assert.Null(Active<ClueFireworksAnim>());
        Assert.Equal("clue_002", Player.Find("list").transform.GetChild(0).Find("starImg").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Tap(Level2[1], Level2[2]);
        Player.Wait(3);

        Assert.Equal("clue_002", Slot(0).clueParent.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.True(Slot(0).checkGroup.gameObject.activeSelf);
        // The level has one clue, so the second slot stays hidden.
        Assert.False(Slot(1).gameObject.activeSelf);
        Slot(0).OnClickEvent();
        Player.Wait(1);
        Assert.NotNull(Active<ArithmeticDialog>());
        // Player.Show returns the scene as text, so labels are matched as quoted substrings.
        Assert.Contains("titleTxt \"Work out the sum on the ticket and type it in.\"", Player.Show());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void SolvingTheMiniGameMarksTheClueAnalysedAndShowsItsAnswerAlsoAfterARestart()
    {
        Start();
        WinLevel(1, 2, Level2);
        Slot(0).OnClickEvent();
        Player.Wait(1);
        // "keys 846" is the right answer in the mini-game theory below, where "keys 847" fails.
        Moves("keys 846");
        Assert.Contains("titleTxt \"The ticket was bought the night before.\"", Player.Show());
        Assert.True(Slot(0).markImg.gameObject.activeSelf);

        // The restart reloads from the data folder, so the analysed mark and the answer text must
        // have been written to file.
        Restart();
        var clue = ClueOf("ArithmeticDialog");
        Assert.True(ClueRecodeManager.IsClueAnalysed(clue));
        Assert.Equal("The ticket was bought the night before.", clue.GetText());
    }

    [Fact]
    public void ClueRecodeManagerKeepsAnalysedCluesAnswersAndShownAnswersInItsFile()
    {
        Start();
        var clue = ClueOf("BalanceDialog");
        ClueRecodeManager.Instance.SaveClueRecode(clue);
        ClueRecodeManager.Instance.SaveAnswerRecode(2, 1);
        ClueRecodeManager.Instance.SaveAnswerRecode(2, 2);
        ClueRecodeManager.Instance.SaveShowAnswerRecode(3);
        // Saving alone does not make the clue read as analysed; it reads as analysed only after
        // the restart below.
        Assert.False(ClueRecodeManager.IsClueAnalysed(clue));

        Restart();
        // Every clue in the file reads back as analysed; a chapter keeps its last answer.
        Assert.True(ClueRecodeManager.IsClueAnalysed(ClueOf("BalanceDialog")));
        Assert.False(ClueRecodeManager.IsClueAnalysed(ClueOf("ArithmeticDialog")));
        // Chapter 2 was saved with answer 1 and then 2, so it reads 2, while chapter 1, never
        // saved, returns false.
        Assert.True(ClueRecodeManager.GetAnswer(2, out var answer));
        Assert.Equal(2, answer);
        Assert.False(ClueRecodeManager.GetAnswer(1, out _));
        Assert.True(ClueRecodeManager.IsShowAnswer(3));
        Assert.False(ClueRecodeManager.IsShowAnswer(2));
    }

    [Fact]
    public void AtAChapterEndFindTheTruthOpensItsPuzzleWhoseAnswerIsSavedAndTheLevelsListReopensIt()
    {
        Start();
        // With no taps given, every difference is clicked, which ends chapter 1 and brings up the
        // find-the-truth entry.
        WinLevel(1, 3);
        Assert.Contains("endingEntryText \"WHO WAS THERE LAST NIGHT?\"", Player.Show());
        Player.Call("WinDialog.OnFindTheTruthClicked");
        var puzzle = Active<ChapterPuzzleDialog>();
        Assert.Equal("MazePuzzleDialog(Clone)", puzzle.name);
        // The chapter's one clue, collected.
        Assert.Equal(new[] { true, false }, puzzle.clues.Take(2).Select(c => c.gameObject.activeSelf));
        Assert.Equal("clue_002", puzzle.clues[0].clueParent.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name);

        // option2 maps to optionBtns[1] and saves answer 1, so options are counted from zero in
        // the saved answer.
        Player.Click("option2/optionBtn");
        Assert.Equal(1, puzzle.optionBtns[1].mark.fillAmount);
        Assert.True(ClueRecodeManager.GetAnswer(1, out var answer));
        Assert.Equal(1, answer);
        Assert.True(puzzle.nextCanvasGroup.gameObject.activeSelf);
        // Next goes on as the win dialog's Next does at a chapter end: to the chapters.
        Player.Click("nextCanvasGroupBtn");
        Assert.StartsWith("Scene Chapters", Player.Show());

        Restart();
        // After the restart, the level list reads the saved answer back and marks option2 when the
        // puzzle reopens.
        SceneNavigator.GotoLevelList(1);
        Player.Wait(1);
        Assert.Contains("truthTitle \"Who was there last night?\"", Player.Show());
        Player.Call("LevelsController.OnTruthClicked");
        Assert.True(Player.Find("option2/mark").activeSelf);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheLastChaptersAnswerDifferenceShowsFindAnswerDialogWhoseViewRevealsTheAnswer()
    {
        Start();
        // Level 5 asks for its clue, then for chapter 1's answer.
        WinLevel(2, 2, new Vector2(-375, 180), new Vector2(-125, 180));
        Player.Wait(1);
        Assert.Contains("title \"CHAPTER 1\"", Player.Show());
        Assert.Contains("question \"Who was there last night?\"", Player.Show());
        Player.Click("viewButton");
        Assert.Equal("MazePuzzleDialog(Clone)", Active<ChapterPuzzleDialog>().name);
        Assert.True(Player.Find("option1/answer").activeSelf);
        // Viewing the answer is recorded per chapter, as SaveShowAnswerRecode does.
        Assert.True(ClueRecodeManager.IsShowAnswer(1));
        Player.Click("closeBtn");
        Assert.Null(Active<ChapterPuzzleDialog>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheWinDialogsAnswerButtonOpensTheLastChaptersPuzzle()
    {
        Start();
        WinLevel(2, 1);
        Player.Call("WinDialog.OnAnswerBtnClicked");
        Assert.Equal("MazePuzzleDialog(Clone)", Active<ChapterPuzzleDialog>().name);
        Assert.Empty(Player.Errors);
    }

    /// <summary>
    /// Typed commands, `;` between them; `N*command` repeats one; `keys 846` taps those keys of the mini keyboard;
    /// `books` drags each book to the place it belongs (`books by taps` taps it there; `books 2134` puts them in that order
    /// instead); `pipes` taps each pipe until it fits.
    /// </summary>
    static void Moves(string moves)
    {
        // Moves are split on ';' and trimmed, so "a; b" runs "a" and then "b".
        foreach (var move in moves.Split(';').Select(m => m.Trim()))
        {
            var star = move.IndexOf('*');
            // A prefix counts as a repeat only when something comes before the '*' and it parses
            // as an integer; otherwise the move runs once, unchanged.
            bool repeated = star > 0 && int.TryParse(move.Substring(0, star), out _);
            // Example: "2*click tile3" gives times 2 and command "click tile3".
            int times = repeated ? int.Parse(move.Substring(0, star)) : 1;
            var command = repeated ? move.Substring(star + 1) : move;
            for (int i = 0; i < times; i++)
            {
                // "keys 846" clicks key8/btn, key4/btn and key6/btn. "books 2134 by taps" gives
                // taps mode and order "2134"; plain "books" uses "1234". "pipes" clicks each pipe
                // that is neither the source nor useless until it reports IsMatch. Any other
                // command, such as click, drag or wait, goes to Player.Execute.
                if (command.StartsWith("keys ")) foreach (var key in command.Substring(5)) Player.Click($"key{key}/btn");
                else if (command.StartsWith("books")) SortBooks(command.EndsWith("by taps"), command.Split(' ').FirstOrDefault(w => w.All(char.IsDigit)) ?? "1234");
                else if (command == "pipes")
                    foreach (var pipe in Object.FindObjectsOfType<WaterPipeCell>().Where(p => !p.isSource && !p.isUseless))
                        while (!pipe.IsMatch) Player.Click(pipe.name);
                else Player.Execute(command);
            }
        }
    }

    /// <summary>
    /// Puts the books in the order, each in its place by dragging it onto the book there (with none out of
    /// place, a drag off the rack), or by tapping it and then that book (with none out of place, Book1 twice).
    /// </summary>
    static void SortBooks(bool byTaps, string order)
    {
        // The rack's children, in their current order, are the places the books must fill.
        var rack = Player.Find("bookRack").transform;
        bool dragged = false;
        for (int i = 0; i < rack.childCount; i++)
        {
            // order[i] names the book for place i. For "2134" and i = 0 that is Book2, so order
            // must have at least as many digits as the rack has children.
            var book = rack.Find("Book" + order[i]);
            // GetChild is read again on every pass, so any reordering that earlier moves caused is
            // seen here.
            var at = rack.GetChild(i);
            if (at == book) continue;
            // A tap moves the book by tapping it and then the book in its place. A drag goes from
            // the book's centre to the target's position, converted into the book's local
            // coordinates.
            if (byTaps) { Player.Click(book.name); Player.Click(at.name); }
            else { var to = book.InverseTransformPoint(at.position); Player.Drag(book.name, 0, 0, to.x, to.y); }
            dragged = true;
        }
        // The fallback runs only when the books were already in the asked order and nothing was
        // moved.
        if (dragged) return;
        if (byTaps) { Player.Click("Book1"); Player.Click("Book1"); }
        else Player.Drag("Book1", 0, 0, 0, 500);
    }

    static bool Play(string dialog, string moves)
    {
        bool solved = false;
        // The finish callback sets solved, so the result is whether the mini-game reported a
        // finish, not whether the dialog closed.
        var shown = DialogUtil.ShowDialogWithContext(dialog, new MiniGameDialogContext { Clue = ClueOf(dialog), finishCallback = () => solved = true });
        Player.Wait(1);
        Moves(moves);
        // Leaves time for a finish to fire before the dialog is closed.
        Player.Wait(6);
        shown.Close();
        Player.Wait(1);
        return solved;
    }

    [Theory]
    [InlineData("ArithmeticDialog", "keys 846", "keys 847")]
    [InlineData("BalanceDialog", "drag weight50 0 0 125 400; drag weight150 0 0 -625 400", "drag weight150 0 0 -625 400; drag weight80 0 0 -125 400")]
    [InlineData("BookrackDialog", "books", "books 2134")]
    [InlineData("BookrackDialog", "books by taps", "books 2134 by taps")]
    [InlineData("ChooseSocketDialog", "click socket2", "click socket1; click socket3")]
    [InlineData("GearLockerDialog", "drag gearA 100 0 0 100; drag gearB 100 0 71 -71; click chest",
        "drag gearA 100 0 0 100; drag gearB 100 0 71 71; click chest; drag gearA 100 0 -100 0; click chest")]
    [InlineData("GestureCodeDialog", "drag content 0 200 -200 200; drag content -200 200 -200 0 0 0 200 0 200 -200 0 -200", "drag content -200 200 -200 0 200 0 200 -200")]
    [InlineData("HiddenBoxDialog", "click tile1; click tile2; 2*click tile3; click openBtn",
        "2*click tile1; click tile2; 2*click tile3; click openBtn")]
    [InlineData("LoginEmailDialog", "click inputField; keys 01012000; click loginButton",
        "click inputField; keys 20000101; click loginButton")]
    [InlineData("MatchLockDialog", "click lock1; click lock6; click lock2; click lock4; click lock3; click lock5",
        "click lock1; click lock6; click lock2; click lock3; click lock4; click lock5")]
    [InlineData("WardrobeCodeDialog", "4*click digit2/bottom; 3*click digit3/top; click digit4/top; click door",
        "6*click digit2/top; 3*click digit3/top; click door")]
    [InlineData("WaterPipeDialog", "4*click spare; pipes; click box", "click source; click box")]
    public void EachMiniGameIsSolvedByItsRightMovesAndNotByAWrongOne(string dialog, string right, string wrong)
    {
        Start();
        // A fixed draw for the pipes' random starting turns.
        Random.InitState(4);
        // The wrong moves are tried first, each in a freshly shown dialog, so a wrong try leaves
        // no state behind for the right one.
        Assert.False(Play(dialog, wrong));
        Assert.True(Play(dialog, right));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ThePipesOpenTheBoxAlsoWhenEveryPipeStartsInPlace()
    {
        Start();
        // A draw that turns every pipe into place at the start.
        Random.InitState(30);
        Assert.True(Play("WaterPipeDialog", "click box"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheBalanceFinishesOnceAndKeepsItsWeightsAfterTheWin()
    {
        Start();
        // Counts calls to the callback, so a second finish after the win would show as 2.
        int finished = 0;
        DialogUtil.ShowDialogWithContext("BalanceDialog", new MiniGameDialogContext { Clue = ClueOf("BalanceDialog"), finishCallback = () => finished++ });
        Player.Wait(1);
        // The 50 goes on while the pole still tilts from the 150; then a drag after the win.
        Moves("drag weight150 0 0 -625 400; drag weight50 0 0 125 400; wait 3; drag weight120 0 0 0 300; wait 3");
        Assert.Equal(1, finished);
        // The 50 weight stays in the left pan after the later drag.
        Assert.Equal("leftPan", Player.Find("weight50").transform.parent.name);
        Assert.Empty(Player.Errors);
    }

    /// <summary>Whether the chapter's puzzle saved an answer after the moves.</summary>
    static bool Answered(int chapter, string moves)
    {
        // Each chapter names its own puzzle dialog, and the context carries the chapter number so
        // the answer is saved under it.
        var shown = DialogUtil.ShowDialogWithContext(LevelManager.Instance.GetChapter(chapter).PuzzleDialog, new ChapterPuzzleDialogContext(chapter));
        Player.Wait(1);
        Moves(moves);
        Player.Wait(1);
        // The dialog is destroyed outright rather than closed.
        Object.Destroy(shown.gameObject);
        // Reports only whether any answer is stored for the chapter, not which one.
        return ClueRecodeManager.GetAnswer(chapter, out _);
    }

    [Theory]
    [InlineData(1, "click playBtn; drag maze 0 0 0 -100; wait 4; drag maze 0 0 100 0; wait 4; drag maze 0 0 0 -100; wait 2; drag maze 0 0 100 0; wait 3",
        "click playBtn; drag maze 0 0 100 0; wait 7")]
    [InlineData(2, "keys 8420", "keys 8421")]
    [InlineData(3, "click sliderDown; keys 2028460861", "click sliderDown; keys 2028460862")]
    [InlineData(4, "drag piece1 0 0 -400 300; drag piece2 0 0 200 300; drag piece3 0 0 200 300", "drag piece1 0 0 0 300; drag piece2 0 0 200 300; drag piece3 0 0 200 300")]
    public void EachChapterPuzzleSavesItsAnswerWhenSolvedAndNotOnAWrongTry(int chapter, string right, string wrong)
    {
        Start();
        Assert.False(Answered(chapter, wrong));
        Assert.True(Answered(chapter, right));
        ClueRecodeManager.GetAnswer(chapter, out var answer);
        // Every chapter's right answer is stored as 0.
        Assert.Equal(0, answer);
        Assert.Empty(Player.Errors);
    }
}
