using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests : TestGame
{
    [Fact]
    public void SettingsOpens()
    {
        Start();
        Player.Call("HomeController.OnSettingsClicked");
        Player.Wait(1);
        var s = Player.Show();
        System.Console.WriteLine(s);
        Assert.NotNull(Active<SettingDialog>());
    }
}
