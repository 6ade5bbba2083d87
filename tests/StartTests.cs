using System;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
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
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        Host h = Host.Boot();

        Assert.Contains(h.Main.oGamer.id, File.ReadAllText(Path.Combine(dir, "gamer.txt")));
        using (var db = new SqliteConnection("URI=file:" + Path.Combine(dir, "stats.db")))
        {
            db.Open();
            SqliteCommand cmd = db.CreateCommand();
            cmd.CommandText = "SELECT count(*) FROM accounts WHERE localid = @localid";
            cmd.Parameters.AddWithValue("@localid", h.Main.oGamer.id);
            Assert.Equal(1L, (long)cmd.ExecuteScalar());
        }
        Assert.Equal(425, h.Main.Walls.Count(w => w != null));
        Assert.Equal("home", h.Main.sGUIMode);
        Assert.True(h.Main.GUIHomeMenu.gameObject.activeSelf);
    }
}
