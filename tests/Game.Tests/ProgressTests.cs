/*
 * Checks how LevelManager reads saved progress from PlayerPrefs on start and corrects values that
 * are out of range, and how WalletManager starts a new save. SaveAndRestart writes int prefs,
 * flushes them and restarts the game, so each test sees the values as read on a fresh start; tests
 * call Start first so that a game exists to restart.
 */
using UnityEngine;
using Xunit;

/// <summary>LevelManager's reading and repair of saved progress, WalletManager's first run.</summary>
public class ProgressTests : TestGame
{
    void SaveAndRestart(params (string key, int value)[] prefs)
    {
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        Restart();
    }

    [Fact]
    public void NewSaveIsOnChapterOneLevelOne()
    {
        Start();
        Assert.Equal(1, LevelManager.Instance.CurrentChapter);
        Assert.Equal(1, LevelManager.Instance.CurrentLevel);
        Assert.Equal(0, LevelManager.Instance.PassedChapter);
        Assert.Equal(0, LevelManager.Instance.PassedLevel);
    }

    [Fact]
    public void SavedProgressIsReadBackOnTheNextStart()
    {
        Start();
        // Passed level 1-2 and current level 1-3 are saved through LevelManager's own setters.
        LevelManager.Instance.SetPassedLevel(1, 2);
        LevelManager.Instance.SetCurrentLevel(1, 3);
        Restart();
        Assert.Equal(1, LevelManager.Instance.CurrentChapter);
        Assert.Equal(3, LevelManager.Instance.CurrentLevel);
        Assert.Equal(2, LevelManager.Instance.PassedLevel);
    }

    [Fact]
    public void ChapterBeyondTheLastIsResetToTheFirstLevel()
    {
        Start();
        // Chapter 5 lies beyond the last chapter, so progress is reset to 1-1.
        SaveAndRestart(("current_chapter", 5), ("current_lvl", 2));
        Assert.Equal(1, LevelManager.Instance.CurrentChapter);
        Assert.Equal(1, LevelManager.Instance.CurrentLevel);
    }

    [Fact]
    public void LevelPastTheChapterMovesToTheNextChapter()
    {
        Start();
        // Level 7 lies past chapter 1's last level, so play moves to 2-1 and chapter 1 counts as
        // passed.
        SaveAndRestart(("current_chapter", 1), ("current_lvl", 7), ("passed_chapter", 0));
        Assert.Equal(2, LevelManager.Instance.CurrentChapter);
        Assert.Equal(1, LevelManager.Instance.CurrentLevel);
        Assert.Equal(1, LevelManager.Instance.PassedChapter);
        Assert.Equal(0, LevelManager.Instance.PassedLevel);
    }

    [Fact]
    public void LevelPastTheLastChapterIsLeftAsItIs()
    {
        Start();
        // Chapter 4 is the last, so level 9 there is kept rather than corrected.
        SaveAndRestart(("current_chapter", 4), ("current_lvl", 9));
        Assert.Equal(4, LevelManager.Instance.CurrentChapter);
        Assert.Equal(9, LevelManager.Instance.CurrentLevel);
    }

    [Fact]
    public void FirstRunHasTwoHundredCoinsAndFullHeartsAndKeepsWhatIsSpent()
    {
        Start();
        Assert.Equal(WalletManager.InitialCoins, WalletManager.Instance.Coins);
        Assert.Equal(5, WalletManager.Instance.Hearts);
        WalletManager.Instance.ConsumeCoins(50);
        Restart();
        // The 50 spent coins stay spent after the restart: 200 - 50 = 150.
        Assert.Equal(150, WalletManager.Instance.Coins);
    }
}
