using System;
using System.IO;
using System.Linq;
using Start;
using Xunit;

// The stand-in engine is one static scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    // J1: the start, as the host boots it, reaches the home menu with the player's account row.
    [Fact]
    public void BootReachesHomeMenuWithAccountRow()
    {
        string dir = GameData.NewFolder();
        Host h = Host.Boot();

        Assert.Contains(h.Main.oGamer.id, File.ReadAllText(Path.Combine(dir, "gamer.txt")));
        Assert.Equal(h.Main.oGamer.id, GameData.Sql(dir, "SELECT localid FROM accounts"));
        Assert.Equal(425, h.Main.Walls.Count(w => w != null));
        Assert.Equal("home", h.Main.sGUIMode);
        Assert.True(h.Main.GUIHomeMenu.gameObject.activeSelf);
    }
}
