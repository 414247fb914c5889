/*
 * Drives chapter 4's five levels end to end. Enter writes progress into PlayerPrefs, restarts on
 * the chapter list, opens the fourth chapter cell and, past the first level, a level cell, then
 * waits for the level to settle. Picture, Tap, Found and Tiles read or act on the live scene, so
 * they only make sense after Enter. Each test then asserts on tiles, picture areas and the scene
 * dump from Player.Show, and several finish by checking that Player.Errors stayed empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Chapter 4's mission levels and opening, reached from its level list after a save that passed chapters 1-3.</summary>
public class MissionTests : TestGame
{
    /// <summary>Plays level `level` of chapter 4 (1 Battle, 2 Night, 3 Turns, 4 Gray, 5 Same), the levels before it passed.</summary>
    void Enter(int level, int puzzleGuide = 0, float wait = 0)
    {
        // Start runs before the prefs are written, and Restart below reloads the game so that it
        // reads the saved progress on the way in.
        Start();
        // passed_lvl is level - 1, so every earlier level counts as passed; for example, Enter(3)
        // saves passed_lvl 2 and current_lvl 3. A puzzleGuide of 0 lets the Battle puzzle's
        // tutorial show, and 1 skips it.
        foreach (var (key, value) in new[] { ("passed_chapter", 3), ("passed_lvl", level - 1), ("current_chapter", 4), ("current_lvl", level), ("puzzle_mode_guide", puzzleGuide) })
            PlayerPrefs.SetInt(key, value);
        // Flushes the values so that the restarted game can read them.
        PlayerPrefs.Save();
        // Restarting on the Chapters scene puts the chapter cells on screen for the click below.
        Restart("Chapters");
        // Index 3 is taken as chapter 4, which assumes the cells come back in chapter order.
        Object.FindObjectsOfType<ChapterCell>()[3].OnClick();
        Player.Wait(1);
        // The current chapter's first level opens at once; a later one from the level list.
        if (level > 1) Object.FindObjectsOfType<LevelCell>()[level - 1].OnClick();
        // By default a later level gets 5 s and level 1 gets 18 s, so that its chapter opening can
        // play out; a positive wait overrides both, as the opening test does with 2 to stop inside
        // the opening.
        Player.Wait(wait > 0 ? wait : level > 1 ? 5 : 18);
    }

    /// <summary>
    /// side is "up" or "down", naming upContainer or downContainer.
    /// </summary>
    static PictureArea Picture(string side) => Player.Find(side + "Container").GetComponentInChildren<PictureArea>();
    /// <summary>
    /// Clicks the picture by its object's own name, so the path resolves whatever level prefab was
    /// loaded.
    /// </summary>
    static void Tap(string side, float x, float y) => Player.Click(side + "Container/" + Picture(side).name, x, y);
    /// <summary>
    /// Takes the first line of the scene dump that mentions foundCount, trimmed to something like
    /// foundCount "(1/5)"; First throws if no such line is shown.
    /// </summary>
    static string Found => Player.Show().Split('\n').First(l => l.Contains("foundCount")).Trim();
    /// <summary>
    /// Queried again on each read, so counts follow the live tiles.
    /// </summary>
    static PuzzleItem[] Tiles => Object.FindObjectsOfType<PuzzleItem>();

    /// <summary>Taps the tile at one place, then the tile at another: the two swap.</summary>
    static void Swap(Vector2 from, Vector2 to)
    {
        Player.Click("itemArea", from.x, from.y);
        Player.Click("itemArea", to.x, to.y);
    }

    [Fact]
    public void BattlePuzzleGuidesTheFirstSwapAndOnceSolvedClosesWithTheBlindsAndTheLevelPlays()
    {
        // The Battle level starts with four tiles out of place and the guide's panel up.
        Enter(1);
        Assert.Equal(4, Tiles.Count(t => !t.isMatched));
        Assert.NotNull(Active<TutorialPanel>());
        // Two presses walk the tutorial through its guided swap, which leaves two tiles matched.
        Player.Click("clickBtn");
        Player.Click("clickBtn");
        Assert.Equal(2, Tiles.Count(t => t.isMatched));
        // The two tiles still unmatched are each other's partners, so a single swap to this tile's
        // origin finishes the puzzle.
        var left = Tiles.First(t => !t.isMatched);
        Swap(left.rectTransform.anchoredPosition, left.originPos);
        Assert.True(Tiles.All(t => t.isMatched));
        // The blinds: strips across the picture turn shut and open again, then the puzzle goes.
        Assert.Equal(7, Active<PuzzleMode>().transform.Find("container").childCount);
        // Two seconds covers the blinds, after which the puzzle mode object is gone.
        Player.Wait(2);
        Assert.Null(Active<PuzzleMode>());
        // A tap at this point on the lower picture counts as a find, so the level is playable once
        // the puzzle is over.
        Tap("down", -375, 180);
        Assert.Equal("foundCount \"(1/5)\"", Found);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void PuzzleIsSolvedOnlyWhenEveryPickedTileIsBackAtItsOrigin()
    {
        // A puzzleGuide of 1 marks the guide as seen, so no tutorial panel opens.
        Enter(1, puzzleGuide: 1);
        Assert.Null(Active<TutorialPanel>());
        var a = Tiles[0];
        // Picks a tile that does not sit on a's origin, so the swap cannot put a back home.
        var notPartner = Tiles.First(t => t != a && t.rectTransform.anchoredPosition != a.originPos);
        Swap(a.rectTransform.anchoredPosition, notPartner.rectTransform.anchoredPosition);
        Assert.False(a.isMatched || notPartner.isMatched);
        // Each swap moves the chosen tile onto its own origin, so the loop ends once every tile is
        // home.
        while (Tiles.FirstOrDefault(t => !t.isMatched) is PuzzleItem t)
            Swap(t.rectTransform.anchoredPosition, t.originPos);
        Player.Wait(2);
        Assert.Null(Active<PuzzleMode>());
    }

    [Fact]
    public void NightPlaysUnderAMovingScanLightAndDifferencesAreFoundAsUsual()
    {
        Enter(2);
        // The scan light hangs under the upper picture's container.
        var scan = Active<ScanArea>();
        Assert.Same(Player.Find("upContainer").transform, scan.transform.parent);
        var at = scan.transform.localPosition;
        // Two seconds later its local position has changed, so it moves by itself.
        Player.Wait(2);
        Assert.NotEqual(at, scan.transform.localPosition);
        Tap("up", -375, 180);
        Assert.Equal("foundCount \"(1/5)\"", Found);
        // The performer's clown smiled and took the performer away: nothing threw on the way.
        Assert.Null(Active<NightPerformer>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TurnsMirrorsTheLowerPictureAndGrayGreysTheUpperThenTheLevelPlays()
    {
        Enter(3);
        // An x scale of -1 mirrors the lower picture left to right.
        Assert.Equal(-1f, Picture("down").transform.localScale.x);
        Tap("down", -375, 180);
        Assert.Equal("foundCount \"(1/5)\"", Found);
        // Quit ends this session so that the next Enter starts a fresh one.
        Player.Quit();

        Enter(4);
        // Only the upper picture carries the gray material; the lower one has no material at all.
        Assert.Equal("grayMaterial", Picture("up").rawImage.material.name);
        Assert.Null(Picture("down").rawImage.material);
        Tap("up", -375, 180);
        Assert.Equal("foundCount \"(1/5)\"", Found);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void SameShowsTwoPicturesAndAPairCountsWhenBothTapsAreTheSameAnswer()
    {
        Enter(5);
        // Level 5 loads two different prefabs, a and b, one on each side.
        Assert.Equal(("Level_017a(Clone)", "Level_017b(Clone)"), (Picture("up").name, Picture("down").name));
        Assert.IsType<FindSameArea>(Picture("down"));
        // One tap alone counts nothing; the count rises only when the other picture's tap at (375,
        // -180) completes the pair.
        Tap("up", -375, 180);
        Assert.Equal("foundCount \"(0/5)\"", Found);
        Tap("down", 375, -180);
        Assert.Equal("foundCount \"(1/5)\"", Found);
    }

    [Fact]
    public void SamePairOfDifferentAnswersCountsNothingAndStartsTheNextPairAfresh()
    {
        Enter(5);
        // These two taps belong to different answers, so no pair counts.
        Tap("up", -125, 180);
        Tap("down", -125, -180);
        Assert.Equal("foundCount \"(0/5)\"", Found);
        // The next pair starts fresh with this tap and matches the up tap that follows.
        Tap("down", 125, -180);
        Tap("up", -125, 180);
        Assert.Equal("foundCount \"(1/5)\"", Found);
    }

    [Fact]
    public void BattleDropsABlockEverySecondMatchThatLandsCrackedAndATapRemovesIt()
    {
        Enter(1);
        // The first match drops no block; the second match does.
        Tap("up", -375, 180);
        Assert.Null(Active<BlockMode>());
        Tap("up", -125, 180);
        Assert.NotNull(Active<BlockMode>());
        // The throw's flight lasts a tenth of its length (in world units) in seconds.
        Player.Wait(3);
        // After three seconds the throw has landed, and the block sits under gameArea.
        Assert.Null(Active<BlockMode>());
        Assert.Same(Player.Find("gameArea").transform, Active<BlockItem>().transform.parent);
        Player.Click("blockItem");
        Assert.Null(Active<BlockItem>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AChaptersFirstLevelPlaysItsOpeningWithTheClockStoppedThenStarts()
    {
        // A wait of 2 stops Enter early, inside level 1's opening.
        Enter(1, wait: 2);
        var opening = Player.Show();
        Assert.Contains("title \"The Last Case\"", opening);
        Assert.Contains("detective (OpeningCharacter)", opening);
        Assert.Contains("clueKey (OpeningClues)", opening);
        Assert.NotNull(Active<OpeningTelescope>());
        // At 11 s the opening is still running and the clock still reads the full 120.
        Player.Wait(9);
        Assert.NotNull(Active<Opening>());
        Assert.Equal(120f, Active<BottomBar>().GetTimeLeft());
        // By 14 s the opening has closed, the clock has started counting down and the puzzle
        // performer is active.
        Player.Wait(3);
        Assert.Null(Active<Opening>());
        Assert.True(Active<BottomBar>().GetTimeLeft() < 120);
        Assert.NotNull(Active<PuzzlePerformer>());
    }
}
