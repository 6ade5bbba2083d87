using System;
using System.IO;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Stages, levels and play (J3-J7) through the start, on the shipped stages: stage 1 = level 0
// (one ball, exit) and level 1 (bumper, hole, exit); stage 3 level 0 a teleporter; stage 4
// level 0 two balls for one exit.
public class PlayTests
{
    string dir;

    // A fresh player; seed (SQL on a copy of the shipped stats.db, player id "tester") gives
    // them stats or stock first.
    Host Boot(string seed = null)
    {
        dir = GameData.NewFolder();
        if (seed != null)
        {
            File.Copy(Path.Combine(Application.streamingAssetsPath, "stats.db"), Path.Combine(dir, "stats.db"));
            File.WriteAllText(Path.Combine(dir, "gamer.txt"), "tester");
            Db("INSERT INTO accounts (localid,stockundo,stockblueberries,fbid,fbname,fbfirstname,fblocale,music,sfx,stocksolutions,locale) VALUES ('tester',0,0,'','','','',0.5,0.7,0,'English');" + seed);
        }
        return Host.Boot();
    }

    object Db(string sql) => GameData.Sql(dir, sql);

    const string Level0Solved = "INSERT INTO mystatlevels (stage,levelid,accountid,mystars,myscore,myshots) VALUES ('1','101','tester',3,34100,2);";

    static void Run(Host h, params string[] commands)
    {
        foreach (string c in commands) h.Command(c);
    }

    static Ball At(Host h, int i, int x, int y)
    {
        Ball b = h.Main.aBalls[i];
        Assert.Equal((x, y), (b.gridx, b.gridy));
        return b;
    }

    // J3: stage 1 chosen: its levels with the player's stats rows, the second one locked, game mode.
    [Fact]
    public void ChoosingAStageLoadsItsLevelsAndStatsRows()
    {
        Host h = Boot();
        Run(h, "click MainScript.stage01Click", "wait 5");
        MainScript m = h.Main;
        Assert.Equal("game", m.sGUIMode);
        Assert.Equal(new[] { "101", "102" }, Array.ConvertAll(m.aLevels, l => l.id));
        Assert.False(m.aLevels[0].locked);
        Assert.True(m.aLevels[1].locked);
        Assert.False(m.oStage.levelbuttons[1].GetComponent<Toggle>().interactable);
        Assert.Equal("102", Db("SELECT levelid FROM mystatlevels WHERE id = " + m.aLevels[1].myStatId + " AND stage = '1' AND accountid = '" + m.oGamer.id + "'"));
        // J4: the locked level's button takes no click, so the keys still play 101.
        Run(h, "click BtLevel#1.ChangeState", "wait 4", "key Keypad1", "key DownArrow", "wait 2", "key RightArrow", "wait 4");
        Assert.Equal(3L, Db("SELECT mystars FROM mystatlevels WHERE levelid = '101'"));
        Assert.Equal(0L, Db("SELECT mystars FROM mystatlevels WHERE levelid = '102'"));
    }

    // J4: a level chosen by its button is built: its exit, its ball placed.
    [Fact]
    public void ChoosingALevelBuildsIt()
    {
        Host h = Boot(Level0Solved);
        Run(h, "click MainScript.stage01Click", "wait 5");
        Assert.Equal(1, h.Main.oStage.levelIndex);
        Run(h, "click BtLevel#0.Select", "wait 4");
        Assert.Equal(0, h.Main.oStage.levelIndex);
        Assert.Equal("e", h.Main.getItem(14, 9).trigger);
        Assert.Null(h.Main.getItem(13, 6).trigger);
        At(h, 0, 10, 7);
    }

    // J5: a ball dragged with the mouse onto a hole falls; the level is lost until an undo,
    // which brings the ball back and spends the undo stock.
    [Fact]
    public void BallInAHoleLosesTheLevelUntilUndo()
    {
        Host h = Boot(Level0Solved + "UPDATE accounts SET stockundo = 1;");
        Run(h, "click MainScript.stage01Click", "wait 5");
        Vector3 v = Camera.main.WorldToViewportPoint(h.Main.aBalls[0].transform.position);
        float x = v.x * Screen.width, y = v.y * Screen.height;
        Run(h, $"mouse {x} {y} down", $"mouse {x + 100} {y} move", $"mouse {x + 100} {y} up", "wait 3");
        Assert.True(h.Main.bLevelIsLost);
        Assert.True(h.Main.aBalls[0].isOut);
        Run(h, "click PopinMessageSmall.Yes_Click", "click MainScript.GUIUndoClick", "wait 3");
        Assert.False(h.Main.bLevelIsLost);
        Assert.True(At(h, 0, 10, 6).gameObject.activeSelf);
        Assert.Equal(0L, Db("SELECT stockundo FROM accounts"));
    }

    // A switch and an invisible switch raise the walls that stop the ball, and the four bumpers
    // turn it, so each stored solution brings the ball out (stage 2 levels 0 and 1, stage 3 level 1).
    [Fact]
    public void SwitchesAndBumpersBringTheBallOut()
    {
        Host h = Boot();
        Run(h, "click MainScript.stage02Click", "wait 5", "key Keypad1", "key UpArrow", "wait 3");
        At(h, 0, 13, 6);
        Run(h, "key LeftArrow", "wait 4");
        Assert.True(h.Main.GUIWinPanel.IsOpened());
        h = Boot("INSERT INTO mystatlevels (stage,levelid,accountid,mystars,myscore,myshots) VALUES ('2','201','tester',3,1,2),('3','301','tester',3,1,2);");
        Run(h, "click MainScript.stage02Click", "wait 5", "key Keypad1", "key RightArrow", "wait 3");
        At(h, 0, 11, 7);
        Run(h, "key RightArrow", "wait 3");
        At(h, 0, 13, 7);
        Run(h, "key DownArrow", "wait 4");
        Assert.True(h.Main.GUIWinPanel.IsOpened());
        h = Boot("INSERT INTO mystatlevels (stage,levelid,accountid,mystars,myscore,myshots) VALUES ('3','301','tester',3,1,2);");
        Run(h, "click MainScript.stage03Click", "wait 5", "key Keypad1", "key RightArrow", "wait 8");
        Assert.True(h.Main.GUIWinPanel.IsOpened());
    }

    // A teleporter sends the ball to its target cell.
    [Fact]
    public void TeleporterSendsTheBallToItsTarget()
    {
        Host h = Boot();
        Run(h, "click MainScript.stage03Click", "wait 5", "key Keypad1", "key RightArrow", "wait 3");
        At(h, 0, 13, 8);
    }

    // J5 by touch and zoom (2D view): a touch slid right from the ball sends it right; a pinch and the wheel zoom in,
    // and zoomed in, a drag pans the camera.
    [Fact]
    public void TouchSlidesTheBallAndZoomingInLetsADragPan()
    {
        Host h = Boot();
        Run(h, "click MainScript.stage01Click", "wait 5", "click InspectorPanel.Bt2D3D_Click", "wait 3");
        Vector3 v = Camera.main.WorldToViewportPoint(h.Main.aBalls[0].transform.position);
        float x = v.x * Screen.width, y = v.y * Screen.height, fov = Camera.main.fieldOfView;
        Run(h, $"touch {x} {y} began", $"touch {x + 50} {y} moved", $"touch {x + 100} {y} ended", "wait 3");
        At(h, 0, 14, 7);
        Run(h, "pinch -20", "wait 1");
        Assert.True(Camera.main.fieldOfView < fov);
        fov = Camera.main.fieldOfView;
        Run(h, "axis 0.5 Mouse ScrollWheel", "wait 1");
        Assert.True(Camera.main.fieldOfView < fov);
        Vector3 at = h.Main.transform.position;
        Run(h, "mouse 300 300 down", "mouse 400 300 move", "mouse 400 300 up", "wait 1");
        Assert.NotEqual(at, h.Main.transform.position);
    }

    // A touch on a ball, with the mouse that the device simulates from it, released: a later press off any ball leaves the
    // keys working.
    [Fact]
    public void TouchWithItsSimulatedMouseLeavesNoDragBehind()
    {
        Host h = Boot();
        Run(h, "click MainScript.stage01Click", "wait 5");
        Vector3 v = Camera.main.WorldToViewportPoint(h.Main.aBalls[0].transform.position);
        float x = v.x * Screen.width, y = v.y * Screen.height;
        Run(h, $"mouse {x} {y} down", $"touch {x} {y} began", $"touch {x} {y} ended", $"mouse {x} {y} up", "wait 1");
        Run(h, "mouse 10 10 down", "key Keypad1", "key RightArrow", "wait 2", "mouse 10 10 up");
        At(h, 0, 14, 7);
    }

    // J5 by gamepad: the axes steer the picked ball, fully left too.
    [Fact]
    public void AxesSteerThePickedBall()
    {
        Host h = Boot();
        Run(h, "click MainScript.stage01Click", "wait 5", "key Keypad1", "axis 1 Horizontal", "wait 2");
        At(h, 0, 14, 7);
        Run(h, "axis -1 Horizontal", "wait 2");
        At(h, 0, 10, 7);
    }

    // J6: the ball out wins: stars and shots saved, stocks rewarded, the next level open; a
    // refresh then places this level's one ball, not stage 4's second one at its origin.
    [Fact]
    public void BallOutWinsTheLevel()
    {
        Host h = Boot();
        Run(h, "click MainScript.stage04Click", "wait 6", "click MainScript.GUICloseMode", "wait 2");
        Run(h, "click MainScript.stage01Click", "wait 5", "key Keypad1", "key DownArrow", "wait 2", "key RightArrow", "wait 4");
        Assert.True(h.Main.GUIWinPanel.IsOpened());
        Assert.Equal("3,2", Db("SELECT mystars || ',' || myshots FROM mystatlevels WHERE levelid = '101'"));
        Assert.Equal("5,3", Db("SELECT stockundo || ',' || stockblueberries FROM accounts"));
        Assert.True(h.Main.oStage.levelbuttons[1].GetComponent<Toggle>().interactable);
        Run(h, "click WinPanel.RefreshClick", "wait 1");
        Assert.NotEqual(new Vector3(10, 1, -8), h.Main.aBalls[1].transform.position);
    }

    // A ball at the exit out of order is refused and brought back, with no undo stock spent;
    // then both out in order win, the arrows doing nothing to the ball out.
    [Fact]
    public void WrongExitOrderIsRefused()
    {
        Host h = Boot();
        Run(h, "click MainScript.stage04Click", "wait 6", "key Alpha2", "key RightArrow", "wait 2", "key UpArrow", "wait 4");
        At(h, 1, 14, 8);
        Assert.False(h.Main.aBalls[1].isOut);
        Assert.False(h.Main.GUIWinPanel.IsOpened());
        Run(h, "key Keypad1", "key RightArrow", "wait 3", "key RightArrow", "key LeftArrow", "key UpArrow", "wait 3", "key Alpha2", "key UpArrow", "wait 4");
        Assert.True(h.Main.GUIWinPanel.IsOpened());
    }

    // With stage 1 solved, level 0 replayed, "next" leads to level 1; level 1 won, to stage 2.
    [Fact]
    public void LastLevelOfAStageLeadsToTheNextStage()
    {
        Host h = Boot(Level0Solved + "INSERT INTO mystatlevels (stage,levelid,accountid,mystars,myscore,myshots) VALUES ('1','102','tester',3,1,1);");
        Run(h, "click MainScript.stage01Click", "wait 5", "key Keypad1", "key DownArrow", "wait 2", "key RightArrow", "wait 4", "click WinPanel.NextLevelClick", "wait 4");
        Assert.Equal(1, h.Main.oStage.levelIndex);
        Run(h, "key Keypad1", "key RightArrow", "wait 5");
        Assert.True(h.Main.GUIWinPanel.IsOpened());
        Run(h, "click WinPanel.NextLevelClick", "wait 6");
        Assert.Equal("2", h.Main.oStage.id);
        At(h, 0, 13, 10);
    }

    // J7: an undo replays the move backwards, counts the shot back and spends the stock.
    [Fact]
    public void UndoReplaysTheMoveAndSpendsStock()
    {
        Host h = Boot("UPDATE accounts SET stockundo = 2;");
        Run(h, "click MainScript.stage01Click", "wait 5", "key Keypad1", "key DownArrow", "wait 2");
        At(h, 0, 10, 9);
        Run(h, "click MainScript.GUIUndoClick", "wait 2");
        At(h, 0, 10, 7);
        Assert.Equal(0, h.Main.nShotsCount);
        Assert.Equal(1L, Db("SELECT stockundo FROM accounts"));
    }

    // With no undo stock, the undo is refused in game mode.
    [Fact]
    public void UndoIsRefusedWithNoStock()
    {
        Host h = Boot();
        Run(h, "click MainScript.stage01Click", "wait 5", "key Keypad1", "key DownArrow", "wait 2", "click MainScript.GUIUndoClick", "wait 2");
        At(h, 0, 10, 9);
        Assert.Equal(1, h.Main.nShotsCount);
    }
}
