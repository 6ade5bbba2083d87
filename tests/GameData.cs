using System;
using System.IO;
using Mono.Data.Sqlite;

// What the tests share: a fresh data folder for a new player, and SQL on that player's stats.db.
static class GameData
{
    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        return dir;
    }

    public static object Sql(string dir, string sql)
    {
        using (var db = new SqliteConnection("URI=file:" + Path.Combine(dir, "stats.db")))
        {
            db.Open();
            SqliteCommand cmd = db.CreateCommand();
            cmd.CommandText = sql;
            return cmd.ExecuteScalar();
        }
    }
}
