/*
 * Runs the start of the game through the player on a fresh save and checks Home's buttons and
 * counters, settings that survive a restart, and how Back closes dialogs. Restart quits and starts
 * again on the same data folder, so only what the game saved carries over.
 */
using UnityEngine;
using Xunit;

/// <summary>The start, Home, settings and the quit dialog, as the player runs them.</summary>
public class StartTests : TestGame
{
    [Fact]
    public void NewSaveStartsOnHomeWithCoinsAndHearts()
    {
        Start();
        var screen = Player.Show();
        Assert.StartsWith("Scene Home", screen);
        Assert.Contains("playButton [button]", screen);
        Assert.Contains("settingsButton [button]", screen);
        // In the dump a child sits indented under its parent, so this line pins the coin group's
        // image and its text of 200.
        Assert.Contains("coinGroupButton (CoinGroup) [button]\n    image [shown]\n    text \"200\"", screen);
        Assert.Contains("energyCount \"5\"", screen);
    }

    [Fact]
    public void SoundAndMusicTurnedOffStayOffAfterRestart()
    {
        Start();
        Player.Click("settingsButton");
        Assert.Contains("soundOn [shown]", Player.Show());
        // Both are turned off before the restart; SoundManager.isQuiet then shows the loaded sound
        // setting.
        Player.Click("btnSound");
        Player.Click("btnMusic");

        Restart();
        Player.Click("settingsButton");
        var screen = Player.Show();
        Assert.Contains("SettingDialog(Clone)", screen);
        Assert.Contains("soundOff [shown]", screen);
        Assert.Contains("musicOff [shown]", screen);
        Assert.True(SoundManager.isQuiet);
    }

    [Fact]
    public void BackOnHomeOpensQuitDialogAndItsBackButtonClosesIt()
    {
        Start();
        Player.Back();
        Assert.NotNull(Active<QuitDialog>());

        Player.Click("btnBack");
        Assert.Null(Active<QuitDialog>());
        Assert.DoesNotContain("QuitDialog", Player.Show());
    }

    [Fact]
    public void BackClosesAnOpenDialogBeforeReachingHome()
    {
        Start();
        Player.Click("settingsButton");
        // A single Back closes the settings dialog and stops there, without opening the quit
        // dialog.
        Player.Back();
        Assert.Null(Active<SettingDialog>());
        Assert.Null(Active<QuitDialog>());
    }
}
