using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common.Cryptography;
using Start;
using UnityEngine;
using Xunit;

// Accounts, the dictionary, the activity log and the web posts (J1, J13, J14, J15).
public class AccountTests : IDisposable
{
    readonly string dir = GameData.NewFolder();
    GameServer server;
    StringWriter output;
    readonly TextWriter stdout = Console.Out;

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        Console.SetOut(stdout);
        server?.Stop();
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // The game's http_proxy on a free loopback port, with the server stand-in listening there or not; the console is captured.
    void Proxy(bool serving)
    {
        int port = FreePort();
        if (serving) (server = new GameServer()).Start(port);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        Console.SetOut(output = new StringWriter());
    }

    // The server stand-in logs each request once it has replied.
    bool Served(string request)
    {
        for (int i = 0; i < 50 && !output.ToString().Contains(request); i++) Thread.Sleep(20);
        return output.ToString().Contains(request);
    }

    object Sql(string sql) => GameData.Sql(dir, sql);

    string Log(Host h) => AES.Decrypt(File.ReadAllText(Path.Combine(dir, "log" + h.Main.oGamer.id + ".txt")));

    // J1: a second start reads the id and the account row the first one made, and loads the row's language.
    [Fact]
    public void SecondStartReadsAccountAndLanguage()
    {
        string id = Host.Boot().Main.oGamer.id;
        Sql("UPDATE accounts SET locale = 'French', stockundo = 7");
        Host h = Host.Boot();
        Assert.Equal(id, h.Main.oGamer.id);
        Assert.Equal(7, h.Main.oGamer.nStockUndo);
        Assert.Equal("Parfait !", h.Main.DICO.GetString("perfect"));
        Assert.Equal(1L, Sql("SELECT count(*) FROM accounts"));
    }

    // J13: with no linked id, the account mode lists the stored social accounts, four at most; the friends panel, off, is
    // shown and hidden.
    [Fact]
    public void AccountModeListsStoredAccounts()
    {
        Host.Boot();
        for (int i = 0; i < 5; i++)
            Sql("INSERT INTO accounts (localid,stockundo,stockblueberries,fbid,fbname,fbfirstname,fblocale,music,sfx,stocksolutions,locale) VALUES ('other" + i + "',1,2,'fb" + i + "','Bob B','Bob" + i + "','en',0.5,0.7,0,'English')");
        Host h = Host.Boot();
        Console.SetOut(output = new StringWriter());
        h.Command("click MainScript.GUIAccountClick");
        h.Command("wait 1");
        Assert.Equal("bob0", h.Main.aAccountsButtons[0].label.text);
        Assert.Equal("bob3", h.Main.aAccountsButtons[3].label.text);
        Assert.DoesNotContain("Exception", output.ToString());
        Assert.Equal("disconnected", h.Main.oGamer.connectingState);
        h.Command("click FriendsPanel.Show");
        Assert.True(h.Main.GUIFriendsPanel.gameObject.activeSelf);
        h.Command("click FriendsPanel.BtQuit_Click");
        h.Command("wait 1");
        Assert.False(h.Main.GUIFriendsPanel.gameObject.activeSelf);
    }

    // J13: entering the stages with a linked id restores that account and its picture (WebAccountInit).
    [Fact]
    public void StagesRestoreLinkedAccount()
    {
        Host.Boot();
        Sql("UPDATE accounts SET fbid = 'fb1', fbfirstname = 'Ann'");
        File.WriteAllText(Path.Combine(dir, "picfb1"), "picture");
        Host h = Host.Boot();
        h.Command("click CloudPanel.GoBackButton_Click");
        h.Command("wait 1");
        Assert.Equal("connected", h.Main.oGamer.connectingState);
        Assert.Equal("Ann", h.Main.oGamer.FBFirstname);
        Assert.True(h.Main.GUIFBPanel.gameObject.activeSelf);
        Assert.NotNull(h.Main.GUIFBPanel.picture.sprite);
        h.Command("click MainScript.GUISettings_Click"); // settings hide the FB panel, home shows it again
        h.Command("wait 1");
        h.Command("click MainScript.GUIBackToHome_Click");
        h.Command("wait 1");
        Assert.True(h.Main.GUIFBPanel.isOpened);
    }

    // J14: an undo, a win and a rating are logged (encrypted); with an FB id linked, the log is posted, signed (the salt kept back), and the reply
    // (the server's stock totals for that id) clears it and sets the stocks.
    [Fact]
    public void PlayIsLoggedThenPostedAndCleared()
    {
        Host.Boot();
        Sql("UPDATE accounts SET stockundo = 2");
        Host h = Host.Boot();
        foreach (string c in new[] { "click MainScript.stage01Click", "wait 5", "key Keypad1", "key DownArrow", "wait 2", "click MainScript.GUIUndoClick", "wait 2",
            "key Keypad1", "key DownArrow", "wait 2", "key RightArrow", "wait 4", "click WinPanel.Note4_Click" })
            h.Command(c);
        string log = Log(h);
        Assert.Contains("\"undos\":\"4\"", log); // -1, then 5 won
        Assert.Contains("\"score_1_0\":\"3," + h.Main.aLevels[0].myStatScore + ",2\"", log);
        Assert.Contains("\"note_1_0\":\"4\"", log);

        Sql("UPDATE accounts SET fbid = 'fb1'");
        Proxy(true);
        h = Host.Boot();
        h.Command("click WinPanel.Close");
        h.Command("wait 1");
        Assert.True(Served("logSubmit.php?hash=" + MainScript.Md5("/cloud/logSubmit.php_fb1_" + h.Main.oGamer.id + "_HASH_SALT_PLACEHOLDER")));
        Assert.DoesNotContain("_HASH_SALT_PLACEHOLDER", output.ToString()); // the hash goes, not what it is made of
        Assert.Equal("{}", Log(h));
        Assert.Equal("4,3", Sql("SELECT stockundo || ',' || stockblueberries FROM accounts")); // 6 undos here, 4 posted
    }

    // J14: a post that fails keeps the log for a later submit.
    [Fact]
    public void FailedPostKeepsLog()
    {
        Host.Boot();
        Sql("UPDATE accounts SET fbid = 'fb1'");
        Proxy(false);
        Host h = Host.Boot();
        h.Command("click WinPanel.Note2_Click");
        h.Command("click WinPanel.Close");
        h.Command("wait 1");
        Assert.Contains("WebPost CallBack Error", output.ToString());
        Assert.Contains(":\"2\"", Log(h));
    }

    // J15: the web page's profile name and photo (its own size) are shown, and a press on its button posts to the wall.
    [Fact]
    public void WebProfilePostsToWall()
    {
        Proxy(true);
        Host h = Host.Boot();
        string photo = Path.Combine(dir, "photo.png");
        new System.Drawing.Bitmap(50, 50).Save(photo, System.Drawing.Imaging.ImageFormat.Png);
        h.Command("click FBPHPSDKWebCommunication.SetFacebookProfileName Ann");
        h.Command("click FBPHPSDKWebCommunication.SetFacebookProfilePhoto file://" + photo);
        h.Command("mouse 640 350 down"); // the button: 128 x 24 below the screen's middle
        h.Command("mouse 640 350 up");
        h.Command("wait 1");
        FBPHPSDKWebCommunication web = null;
        foreach (Transform t in h.Main.GUIFBPanel.transform.parent)
            web = web ?? t.GetComponent<FBPHPSDKWebCommunication>();
        Assert.Equal("Ann", web.m_guiText.text);
        Assert.Equal(new Rect(0, 0, 50, 50), web.m_guiTexture.pixelInset);
        Assert.True(Served("POST http://studio.example/facebook/unity3dexample/publishtowall.php 200"));
    }
}
