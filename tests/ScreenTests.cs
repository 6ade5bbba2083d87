/*
 * Drives the home, settings, editor, shop, story, cloud and popin screens through Host commands
 * ("click", "wait", "mouse", "set"), then checks MainScript's mode string, panel flags and the
 * rows the game wrote. Each test boots a fresh player in a new data folder, with an optional A/B
 * group read from the environment at start. Sql reads back through the game's own open stats
 * connection, and Press replays the pointer sequence an editor cell needs. Commands run strictly
 * in order, with "wait" steps giving animated screen changes time to finish before their state is
 * asserted.
 */
using System;
using System.IO;
using Start;
using UnityEngine;
using Xunit;

// The remaining screens through the start: home, settings, editor, shop, story, cloud, popins.
public class ScreenTests
{
    /// <summary>
    /// NewFolder points PERSISTENT_DATA_PATH at a new temp folder, so every boot is a new player;
    /// the group is set before Host.Boot so the start reads it, and passing null removes the
    /// variable, so a "B" left by an earlier boot does not carry over.
    /// </summary>
    static Host Boot(string group = null)
    {
        GameData.NewFolder();
        Environment.SetEnvironmentVariable("ABTEST_GROUP", group);
        return Host.Boot();
    }

    /// <summary>
    /// Uses h.Main.SQLConnexionStats rather than a new connection, so it sees what the running game
    /// wrote and needs no folder; ExecuteScalar returns the first column of the first row, which is
    /// why counts are compared with long values such as 1L.
    /// </summary>
    static object Sql(Host h, string sql)
    {
        var c = h.Main.SQLConnexionStats.CreateCommand();
        c.CommandText = sql;
        return c.ExecuteScalar();
    }

    // A press on an editor cell, as the pointer does it: button down, the cell's down and click.
    static void Press(Host h, int cell)
    {
        // The button is held down while the cell's ButtonDown and ButtonClicked handlers run, and
        // released only after both, as in a real press.
        h.Command("mouse 10 10 down");
        h.Command("click BtGrid#" + cell + ".ButtonDown");
        h.Command("click BtGrid#" + cell + ".ButtonClicked");
        h.Command("mouse 10 10 up");
    }

    /// <summary>
    /// Checks the home menu's music toggle, the switches between modes, the skipped story when not
    /// in group B, and quitting.
    /// </summary>
    [Fact] // J2
    public void HomeMenuSwitchesModesAndSavesMusic()
    {
        Host h = Boot();
        h.Command("click MainScript.GUIMusicSwap");
        Assert.Equal(0.0, Convert.ToDouble(Sql(h, "SELECT music FROM accounts")));
        h.Command("click MainScript.GUIMusicSwap");
        Assert.Equal(-10.0, Convert.ToDouble(Sql(h, "SELECT music FROM accounts")));
        h.Command("click MainScript.GUISettings_Click");
        h.Command("wait 1");
        Assert.Equal("settings", h.Main.sGUIMode);
        h.Command("click MainScript.GUIBackToHome_Click");
        h.Command("click MainScript.GUIEditorModeClick");
        h.Command("wait 1");
        Assert.Equal("editor", h.Main.sGUIMode);
        h.Command("click MainScript.GUICloseMode");
        h.Command("wait 1");
        Assert.Equal("home", h.Main.sGUIMode);
        // Not group B: the story is skipped and the game starts. Stage 1 follows the editor's stage:
        // its level is the current one at once, so a swap still running never reads index -1.
        h.Command("click MainScript.GUIMovieClick");
        // Checked right after the click, with no wait, so oLevel already equals the entry at
        // levelIndex before any swap has finished.
        Assert.Same(h.Main.aLevels[h.Main.oStage.levelIndex], h.Main.oLevel);
        h.Command("wait 2");
        Assert.Equal("game", h.Main.sGUIMode);
        h.Command("click MainScript.btAppQuit_click");
        // quitCalled records that the quit button asked the application to quit.
        Assert.True(Application.quitCalled);
    }

    /// <summary>
    /// Volumes, locale and modes change in the panel, and the accounts row is checked only after
    /// leaving it.
    /// </summary>
    [Fact] // J8
    public void LeavingSettingsSavesVolumesAndLocaleAndTranslatesTitles()
    {
        Host h = Boot();
        h.Command("click MainScript.GUISettings_Click");
        h.Command("wait 1");
        h.Command("set SettingsPanel.MusicSlider -20");
        h.Command("set SettingsPanel.SFXSlider -5");
        h.Command("click SettingsPanel.btFlagFR_Click");
        h.Command("click SettingsPanel.btIndieMode_Click");
        h.Command("click SettingsPanel.btSpeedRunMode_Click");
        Assert.True(h.Main.IsIndieMode);
        Assert.True(h.Main.IsSpeedRunMode);
        h.Command("click SettingsPanel.btQuit_Click");
        h.Command("wait 1");
        Assert.Equal("home", h.Main.sGUIMode);
        // The slider values -20 and -5 come back unchanged as the music and sfx columns.
        Assert.Equal(-20.0, Convert.ToDouble(Sql(h, "SELECT music FROM accounts")));
        Assert.Equal(-5.0, Convert.ToDouble(Sql(h, "SELECT sfx FROM accounts")));
        Assert.Equal("French", Sql(h, "SELECT locale FROM accounts"));
        // The French flag both stores "French" and retranslates titles already on screen.
        Assert.Equal("Niveau", h.Main.UI.InspectorPanel.MainTitle.text);
        Assert.Equal("Parfait !", h.Main.UI.WinPanel.PerfectText.text);
    }

    /// <summary>
    /// Cells are numbered row * 25 + column, so cell 77 is row 3, column 2, and 7 * 25 + 24 is the
    /// last column of row 7.
    /// </summary>
    [Fact] // J9
    public void EditorDrawsPlacesTriggersMovesBallsAndAsksBeforeQuitting()
    {
        Host h = Boot();
        MainScript m = h.Main;
        h.Command("click MainScript.GUIEditorModeClick");
        h.Command("wait 1");
        // A new player has no editor levels until one is added.
        Assert.Empty(m.aLevels);
        h.Command("click InspectorPanel.BtAddLevel_Click"); // one level or none: the "empty" template
        h.Command("wait 1");
        // The second wait gives the added level time to be built before its cells are pressed.
        h.Command("wait 3");
        Assert.Equal(1L, Sql(h, "SELECT count(*) FROM mylevels"));

        h.Command("click EditorBarPanel.BtModeDraw_Click");
        Assert.True(m.GUIEditor.IsActive());
        h.Command("click EditorBarPanel.BtDrawMode_Wall_Click");
        Press(h, 77);
        // WallsOriginStates holds 2 for a wall and 0 for a hole or an erased cell.
        Assert.Equal(2, m.WallsOriginStates[77]);
        h.Command("click EditorBarPanel.BtDrawMode_Hole_Click");
        Press(h, 78);
        Assert.Equal(0, m.WallsOriginStates[78]);
        h.Command("click EditorBarPanel.BtEraser_Click"); // the eraser in draw mode, then a tool picked again draws
        Press(h, 77);
        Assert.Equal(0, m.WallsOriginStates[77]);
        h.Command("click EditorBarPanel.BtDrawMode_Wall_Click");
        Press(h, 80);
        Assert.Equal(2, m.WallsOriginStates[80]);

        h.Command("click EditorBarPanel.BtModeTriggers_Click");
        h.Command("click EditorBarPanel.BtTriggersMode_Exit_Click");
        Press(h, 79);
        Assert.Equal("e", m.Walls[79].trigger);
        h.Command("click EditorBarPanel.BtTriggersMode_Slider_Click");
        Press(h, 81);
        // The rotation is kept so the second press can be compared with the first.
        Quaternion turn = m.Walls[81].triggerObject.transform.localRotation;
        Press(h, 81); // a new direction, on the same wall side
        Assert.Equal("2", m.Walls[81].triggerdatastr);
        Assert.NotEqual(turn, m.Walls[81].triggerObject.transform.localRotation);
        // The up vector stays the same while the rotation changes, so the slider turns about the
        // vertical axis without moving to another wall side.
        Assert.True(turn * Vector3.up == m.Walls[81].triggerObject.transform.localRotation * Vector3.up);
        h.Command("click EditorBarPanel.BtTriggersMode_Teleport_Click");
        Press(h, 127);
        Press(h, 130);
        // The teleporter on cell 127 (column 2) targets cell 130 in the same row, stored as its
        // column, 5.
        Assert.Equal(5, Convert.ToInt32(m.Walls[127].triggerdataX[0]));
        Press(h, 127);
        Press(h, 7 * 25 + 24); // in the last column, the default target steps back
        // A teleporter placed in column 24 has no column to its right, so its default target is
        // column 23.
        Assert.Equal(23, Convert.ToInt32(m.Walls[7 * 25 + 24].triggerdataX[0]));
        h.Command("click EditorBarPanel.BtTriggersMode_Switch_Click");
        Press(h, 83);
        Press(h, 84);
        Assert.Equal("s", m.Walls[83].trigger);
        // A switch takes its target from the next pressed cell, here 84, leaving one entry.
        Assert.Equal(1, m.Walls[83].triggerdataX.length);
        h.Command("click EditorPanel.TriggersMode_SelectModeInvisibleSwitch");
        Press(h, 86);
        Press(h, 87);
        Assert.Equal("i", m.Walls[86].trigger);
        Assert.Equal(1, m.Walls[86].triggerdataX.length);
        h.Command("click EditorBarPanel.BtEraser_Click");
        // The exit object is taken before erasing, so the test can check it also left aLevelExits.
        GameObject exit = m.Walls[79].triggerObject;
        Press(h, 79);
        Assert.Null(m.Walls[79].trigger);
        Assert.DoesNotContain(exit, m.aLevelExits);
        // The second eraser click turns the eraser off again before ball mode.
        h.Command("click EditorBarPanel.BtEraser_Click");

        h.Command("click EditorBarPanel.BtModeBalls_Click");
        Press(h, 7 * 25 + 11);
        Press(h, 12 * 25 + 11);
        // The first press picks the ball at row 7, column 11, and the second moves it to row 12,
        // stored as (x 11, y 12).
        Assert.Equal(new Vector2(11, 12), m.aBallsOrigin[0]);

        h.Command("click EditorBarPanel.BtQuit_Click");
        // The drawn walls and triggers are unsaved, so quitting asks first.
        Assert.True(m.PopinMessageSmall.isDisplayed);
        h.Command("click PopinMessageSmall.Yes_Click");
        h.Command("wait 1");
        Assert.False(m.GUIEditor.IsActive());
    }

    /// <summary>
    /// Two empty levels, then a wall drawn and a third added, which asks first; Yes copies the
    /// current level, making 3 rows.
    /// </summary>
    [Fact] // J9: the player's levels added as a copy (which leaves no unsaved change) and deleted
    public void EditorAddsACopyAndDeletesALevel()
    {
        Host h = Boot();
        h.Command("click MainScript.GUIEditorModeClick");
        h.Command("wait 1");
        h.Command("click InspectorPanel.BtAddLevel_Click");
        h.Command("wait 1");
        h.Command("click InspectorPanel.BtAddLevel_Click");
        h.Command("wait 1");
        h.Command("wait 3");
        h.Command("click EditorBarPanel.BtModeDraw_Click");
        h.Command("click EditorBarPanel.BtDrawMode_Wall_Click");
        Press(h, 77);
        h.Command("click InspectorPanel.BtAddLevel_Click");
        h.Command("click PopinMessageSmall.Yes_Click"); // a copy of the current level
        h.Command("wait 1");
        Assert.Equal(3L, Sql(h, "SELECT count(*) FROM mylevels"));
        Assert.Equal(3, h.Main.aLevels.Length);
        h.Command("click InspectorPanel.BtTrash_Click");
        h.Command("click PopinMessageSmall.Yes_Click");
        h.Command("wait 1");
        Assert.Equal(2L, Sql(h, "SELECT count(*) FROM mylevels"));
        h.Command("click EditorBarPanel.BtQuit_Click");
        // After the copy nothing is unsaved, so quitting opens no popin.
        Assert.False(h.Main.PopinMessageSmall.isDisplayed);
        h.Command("wait 3"); // back in the editor, Draw (on when it was left) is chosen again with one click
        h.Command("click EditorBarPanel.BtModeDraw_Click");
        Press(h, 62);
        h.Command("click MainScript.LevelSave");
        // The grid column holds one entry per cell separated by ';', and the entry for cell 62
        // begins with the wall state 2.
        Assert.StartsWith("2", ((string)Sql(h, "SELECT grid FROM mylevels WHERE id = " + h.Main.oLevel.id)).Split(';')[62]);
    }

    /// <summary>
    /// An exit alone must make quitting ask; No keeps the editor open.
    /// </summary>
    [Fact] // J9 faults: a trigger alone is an unsaved change, which LevelSave saves and quitting keeps; a deselected switch frees the tool; an erased target does not stop new ones
    public void EditorAsksAfterATriggerAndSwitchesCanBeDeselectedAndRetargeted()
    {
        Host h = Boot();
        MainScript m = h.Main;
        h.Command("click MainScript.GUIEditorModeClick");
        h.Command("wait 1");
        h.Command("click InspectorPanel.BtAddLevel_Click");
        h.Command("wait 1");
        h.Command("wait 3");
        h.Command("click EditorBarPanel.BtModeTriggers_Click");
        h.Command("click EditorBarPanel.BtTriggersMode_Exit_Click");
        Press(h, 79);
        h.Command("click EditorBarPanel.BtQuit_Click");
        Assert.True(m.PopinMessageSmall.isDisplayed);
        h.Command("click PopinMessageSmall.No_Click");
        Assert.True(m.GUIEditor.IsActive());
        h.Command("click EditorBarPanel.BtTriggersMode_Switch_Click");
        Press(h, 83);
        Press(h, 84);
        // Pressing the selected switch again deselects it, so the next press places a new switch
        // on 90 instead of adding a target.
        Press(h, 83); // deselect
        Press(h, 90);
        Assert.Equal("s", m.Walls[90].trigger);
        Press(h, 84); // the first switch's target picked, then unpicked
        // Cell 84 shows "active" while picked as a target of switch 90 and "on" once unpicked.
        Assert.Equal("active", m.Walls[84].gridButtonB.GetSwitchTargetState());
        Press(h, 84);
        Assert.Equal("on", m.Walls[84].gridButtonB.GetSwitchTargetState());
        Press(h, 90); // deselect
        Press(h, 83); // select the first again
        h.Command("click EditorBarPanel.BtEraser_Click");
        Press(h, 84);
        // Erasing switch 83's only target leaves it with none, and 669 then shows it still accepts
        // a new one, 85.
        Assert.Equal(0, m.Walls[83].triggerdataX.length);
        h.Command("click EditorBarPanel.BtEraser_Click");
        Press(h, 83);
        Press(h, 85);
        Assert.Equal(1, m.Walls[83].triggerdataX.length);
        h.Command("click MainScript.LevelSave"); // saved: the level's row holds the exit, and quitting asks nothing
        // Cell 79's entry ends with the exit trigger "e".
        Assert.EndsWith("e", ((string)Sql(h, "SELECT grid FROM mylevels")).Split(';')[79]);
        h.Command("click EditorBarPanel.BtQuit_Click");
        Assert.False(m.PopinMessageSmall.isDisplayed);
        Assert.False(m.GUIEditor.IsActive());
        h.Command("wait 3"); // the level rebuilt on quitting is the saved one
        // After the wait the level rebuilt on quitting still holds the saved exit.
        Assert.Equal("e", m.Walls[79].trigger);
    }

    /// <summary>
    /// Opening the shop makes the game modal and closing it ends that; the stock updates show in
    /// both the labels and the accounts row.
    /// </summary>
    [Fact] // J10
    public void ShopOpensAndClosesAndStocksShow()
    {
        Host h = Boot();
        h.Command("click InspectorPanel.BtShop_Click");
        Assert.True(h.Main.GUIShopPanelB.isOpened);
        Assert.True(h.Main.bIsModal);
        h.Command("click ShopPanel.BtQuit_Click");
        Assert.False(h.Main.GUIShopPanelB.isOpened);
        Assert.False(h.Main.bIsModal);
        h.Main.BlueberriesUpdate(3, false);
        h.Main.StockUndoUpdate(2, false);
        Assert.Equal("3", h.Main.GUIBlueberriePanel.BlueberriesCountLabel.text);
        Assert.Equal("2", h.Main.GUIGamePanel.UndoCountLabel.text);
        Assert.Equal(3L, Sql(h, "SELECT stockblueberries FROM accounts"));
        Assert.Equal(2L, Sql(h, "SELECT stockundo FROM accounts"));
    }

    /// <summary>
    /// Each click gets its own fresh group B player, so the second run does not see the first one's
    /// progress.
    /// </summary>
    [Fact] // J11: in group B, a new player's Play and the Movie tell the story (skippable), then stage 1's first level is played
    public void PlayAndMovieTellTheStoryThenTheFirstLevelIsPlayed()
    {
        foreach (string click in new[] { "GUIPlayClick", "GUIMovieClick" })
        {
            Host h = Boot("B");
            h.Command("click MainScript." + click);
            h.Command("wait 3");
            Assert.Equal("story", h.Main.sGUIMode);
            Assert.False(h.Main.WallsContainer.activeSelf);
            Vector3 ship = h.Main.GUIStoryPanel.monolitheShip.transform.position;
            // Play lets the whole 40-second story run, while Movie skips it at once.
            h.Command(click == "GUIPlayClick" ? "wait 40" : "click MainScript.GUIStorySkipClick");
            h.Command("wait 8");
            // The ship stays put only on the skipped run, since skipping happens before it starts
            // moving.
            Assert.Equal(click == "GUIMovieClick", ship == h.Main.GUIStoryPanel.monolitheShip.transform.position); // skipped before it starts, the ship stays
            Assert.Equal("game", h.Main.sGUIMode);
            Assert.True(h.Main.WallsContainer.activeSelf);
            Assert.False(h.Main.GUIStoryPanel.monolithe.activeSelf);
            foreach (string c in new[] { "key Keypad1", "key DownArrow", "wait 2", "key RightArrow", "wait 4" }) h.Command(c);
            Assert.True(h.Main.GUIWinPanel.IsOpened());
        }
        // Clears group B so later boots that call Host.Boot directly start outside it.
        Environment.SetEnvironmentVariable("ABTEST_GROUP", null);
    }

    /// <summary>
    /// The cloud is reached from the stages, opened by playing and then closing back.
    /// </summary>
    [Fact] // J12: closed back to the stages or home, the walls shown again
    public void CloudModeTurnsTheCameraByDraggingAndGoesBack()
    {
        Host h = Boot();
        h.Command("click MainScript.GUIPlayClick");
        h.Command("wait 1");
        h.Command("click MainScript.GUICloseMode");
        h.Command("wait 1");
        h.Command("click MainScript.stageCloudClick");
        h.Command("wait 3");
        Assert.Equal("cloud", h.Main.sGUIMode);
        Assert.False(h.Main.WallsContainer.activeSelf);
        Quaternion before = h.Main.transform.rotation;
        // A 60-pixel horizontal drag must turn the camera rig, read through h.Main.transform.
        h.Command("mouse 600 300 down");
        h.Command("mouse 660 300 move");
        h.Command("mouse 660 300 up");
        h.Command("wait 0.5");
        Assert.NotEqual(before, h.Main.transform.rotation);
        h.Command("click CloudPanel.GoBackButton_Click");
        h.Command("wait 3");
        Assert.Equal("stages", h.Main.sGUIMode);
        Assert.True(h.Main.WallsContainer.activeSelf);
        h.Command("click MainScript.stageCloudClick");
        h.Command("wait 3");
        // GUICloudClose leads home, while GoBackButton_Click earlier led back to the stages; both
        // show the walls again.
        h.Command("click MainScript.GUICloudClose"); // closed to home, through the cloud's exit
        h.Command("wait 3");
        Assert.Equal("home", h.Main.sGUIMode);
        Assert.True(h.Main.WallsContainer.activeSelf);
    }

    /// <summary>
    /// Each popin context has its own action on the button pressed: "lab" opens the inspector,
    /// "helpmode" with No opens the shop, "fromshop" keeps the game modal, and "screensmall"
    /// toggles fullscreen and ends modal.
    /// </summary>
    [Fact] // J16
    public void PopinContextsDoTheirActionAndATimedPopinHidesItself()
    {
        Host h = Boot();
        PopinMessageSmall p = h.Main.PopinMessageSmall;
        p.Display("OK", "lab", string.Empty, "lab", 0);
        h.Command("click PopinMessageSmall.Ok_Click");
        Assert.True(h.Main.GUIInspectorPanel.isOpened);
        p.Display("YESNO", "helpmode", string.Empty, "help", 0);
        h.Command("click PopinMessageSmall.No_Click");
        Assert.True(h.Main.GUIShopPanelB.isOpened);
        p.Display("OK", "fromshop", string.Empty, "shop", 0);
        h.Command("click PopinMessageSmall.Close_Click");
        Assert.True(h.Main.bIsModal);
        bool full = Screen.fullScreen;
        p.Display("OK", "screensmall", string.Empty, "small", 0);
        h.Command("click PopinMessageSmall.Ok_Click");
        Assert.NotEqual(full, Screen.fullScreen);
        Assert.False(h.Main.bIsModal);
        // Shown for 2 seconds: still displayed after 1 second and hidden after 2.5.
        p.Display("OK", string.Empty, string.Empty, "timed", 2);
        h.Command("wait 1");
        Assert.True(p.isDisplayed);
        h.Command("wait 1.5");
        Assert.False(p.isDisplayed);
    }
}
