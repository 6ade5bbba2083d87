/*
 * Runs an in-game level editor on top of the live level. Activate switches the camera and UI into
 * edit view and shows the grid and ball origin markers, and Deactivate puts them back. Two strings
 * choose what grid clicks do: currentMode (draw, triggers, balls, theme, switch) and
 * currentTriggerMode (slider, teleport, switch, exit, invisibleswitch). The eraser flag takes over
 * from the chosen draw state or trigger tool until it is toggled off. Edits write straight into
 * MainScript.Walls and WallsOriginStates and set needSave, which EditionCancelTry checks before
 * reloading the level. Trigger selection lives in fields that TriggerUnselect resets, and most
 * mode changes call it.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EditorPanel : MonoBehaviour
{
    /// <summary>
    /// Fetched from the main camera in Awake, and every other method dereferences it, so none of
    /// them may run before Awake.
    /// </summary>
    private MainScript MainScript;

    public EditorGridPanel Grid;

    public EditorBarPanel Bar;

    /// <summary>
    /// Empty while the editor is inactive. Activate sets it to the requested mode and Deactivate
    /// clears it to empty again.
    /// </summary>
    private string currentMode;

    /// <summary>
    /// Starts as "slider". SwapEraser reads it to know which trigger tool toggle to untick or tick
    /// again.
    /// </summary>
    private string currentTriggerMode;

    /// <summary>
    /// Theme code name captured on activation. Deactivate compares it with the level's theme and
    /// reapplies the stage theme only when they differ.
    /// </summary>
    private string currentTheme;

    private bool isEraserActive;

    private bool isActive;

    /// <summary>
    /// Set by each edit and by NeedSave, and cleared by WasSaved and Deactivate. EditionCancelTry
    /// reads it to decide whether to ask for confirmation.
    /// </summary>
    private bool needSave;

    public GameObject HelpArrowStartDrawing;

    public GameObject BallOriginMarkerRed;

    public GameObject BallOriginMarkerBlue;

    public GameObject BallOriginMarkerGreen;

    public GameObject BallOriginMarkerYellow;

    /// <summary>
    /// Wall state painted by DrawMode_SwapState. SwapEraser maps 0, 1 and 2 to the hole, ground and
    /// wall toggles, and the default is 2.
    /// </summary>
    public int DrawMode_SelectedState;

    public BtGrid TriggersMode_SelectedTrigger;

    /// <summary>
    /// -1 means no trigger is selected. EditorDefineSwitchTarget uses it as the Walls index whose
    /// triggerdataX/Y lists get the targets.
    /// </summary>
    public int TriggersMode_SelectedTriggerIndex;

    public BtGrid TriggersMode_SelectedTriggerTarget;

    /// <summary>
    /// Grid buttons highlighted as targets of the selected trigger. TriggerUnselect resets each one
    /// and then replaces the array.
    /// </summary>
    public global::UnityScript.Lang.Array TriggersMode_Targets;

    public global::UnityScript.Lang.Array TriggersMode_TargetsSelection;

    /// <summary>
    /// When true, EditorDefineSwitchTarget adds a clicked cell as a target. When false, it removes
    /// an existing one.
    /// </summary>
    public bool gEditorSwitchTargetCreate;

    public bool gEditorSwapModeSelectingTargets;

    /// <summary>
    /// Either "select" or "unselect". It decides whether EditorSwapModeSelectTarget adds a clicked
    /// button to aEditorSwitchTargetsSelection or removes it.
    /// </summary>
    public string gEditorSwapModeSelectingAction;

    /// <summary>
    /// Target buttons already attached to the selected switch. EditorDefineSwitchTarget searches it
    /// by reference so the same cell is never added twice.
    /// </summary>
    public global::UnityScript.Lang.Array aEditorSwitchTargets;

    /// <summary>
    /// Buttons picked during a swap-mode selection, each one marked "active".
    /// EditorSwapModeClearSelection sets them back to "on".
    /// </summary>
    public global::UnityScript.Lang.Array aEditorSwitchTargetsSelection;

    /// <summary>
    /// Defaults: editor inactive with an empty mode, the slider tool, the wall draw state, no
    /// trigger selected and empty target arrays.
    /// </summary>
    public EditorPanel()
    {
        currentMode = string.Empty;
        currentTriggerMode = "slider";
        DrawMode_SelectedState = 2;
        TriggersMode_SelectedTriggerIndex = -1;
        TriggersMode_Targets = new global::UnityScript.Lang.Array();
        TriggersMode_TargetsSelection = new global::UnityScript.Lang.Array();
        gEditorSwitchTargetCreate = true;
        gEditorSwapModeSelectingAction = "select";
        aEditorSwitchTargets = new global::UnityScript.Lang.Array();
        aEditorSwitchTargetsSelection = new global::UnityScript.Lang.Array();
    }

    public virtual void Awake()
    {
        // Finds the MainScript component on the main camera by type name, so Camera.main must
        // exist when Awake runs.
        MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
    }

    public virtual void Start()
    {
        // The grid starts hidden and only appears once Activate calls Grid.Show.
        Grid.Hide();
    }

    public virtual string GetMode()
    {
        return currentMode;
    }

    public virtual void SetMode(string mode)
    {
        currentMode = mode;
    }

    public virtual string GetTriggerMode()
    {
        return currentTriggerMode;
    }

    /// <summary>
    /// Let callers flag or clear unsaved edits. The private flag is read only by EditionCancelTry.
    /// </summary>
    public virtual void NeedSave()
    {
        needSave = true;
    }

    public virtual void WasSaved()
    {
        needSave = false;
    }

    public virtual bool IsActive()
    {
        return isActive;
    }

    public virtual bool IsEraserActive()
    {
        return isEraserActive;
    }

    /// <summary>
    /// Switches to the given editor mode. It first drops any trigger selection and turns off an
    /// active eraser. If the editor is already active in the same mode, nothing else happens. If it
    /// is active in another mode, only the mode bar and currentMode change. The full camera and UI
    /// setup runs only when going from inactive to active.
    /// </summary>
    public virtual void Activate(string mode)
    {
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("EditorActivate : ", currentMode), " to "), mode));
        TriggerUnselect();
        // With the eraser on, SwapEraser takes its turn-off branch, and forcePrevious ticks the
        // toggle of the remembered draw state or trigger tool again.
        if (isEraserActive == true)
        {
            SwapEraser(forcePrevious: true);
        }
        if (!(currentMode == mode && isActive == true))
        {
            if (!isActive)
            {
                // First activation only: hide the weather, clear the camera to a solid colour,
                // close the inspector panel if it is open, and swap the bar buttons.
                isActive = true;
                MainScript.Weather.SetActive(value: false);
                MainScript.cam.clearFlags = CameraClearFlags.Color;
                // CameraModeTo runs as a coroutine, so the camera move continues over later frames
                // while the rest of this method runs.
                StartCoroutine(MainScript.CameraModeTo("edit", 90, false));
                HelpArrowStartDrawing.SetActive(value: false);
                isEraserActive = false;
                if (MainScript.GUIInspectorPanel.isOpened == true)
                {
                    MainScript.GUIInspectorPanel.Slide();
                }
                // The quit button appears and the middle button changes from cloud to eraser.
                // Deactivate reverses these three.
                Bar.BtQuit.SetActive(value: true);
                Bar.BtMiddleModeCloud.gameObject.SetActive(value: false);
                Bar.BtMiddleModeEraser.gameObject.SetActive(value: true);
                // A marker is shown only when that many ball origins exist, so with 2 origins only
                // red and blue appear. Origin (x, y) maps to world (x, 1, -y); for example, origin
                // (3, 5) puts the marker at (3, 1, -5).
                if (MainScript.aBallsOrigin.Length >= 1)
                {
                    BallOriginMarkerRed.SetActive(value: true);
                    BallOriginMarkerRed.transform.position = new Vector3(MainScript.aBallsOrigin[0].x, 1f, -MainScript.aBallsOrigin[0].y);
                }
                if (MainScript.aBallsOrigin.Length >= 2)
                {
                    BallOriginMarkerBlue.SetActive(value: true);
                    BallOriginMarkerBlue.transform.position = new Vector3(MainScript.aBallsOrigin[1].x, 1f, -MainScript.aBallsOrigin[1].y);
                }
                if (MainScript.aBallsOrigin.Length >= 3)
                {
                    BallOriginMarkerGreen.SetActive(value: true);
                    BallOriginMarkerGreen.transform.position = new Vector3(MainScript.aBallsOrigin[2].x, 1f, -MainScript.aBallsOrigin[2].y);
                }
                if (MainScript.aBallsOrigin.Length >= 4)
                {
                    BallOriginMarkerYellow.SetActive(value: true);
                    BallOriginMarkerYellow.transform.position = new Vector3(MainScript.aBallsOrigin[3].x, 1f, -MainScript.aBallsOrigin[3].y);
                }
                // Target displays are refreshed before the grid is shown, so existing switch and
                // teleport links are visible as soon as it opens.
                Grid.DisplaySwitchTargets();
                Grid.DisplayTeleportTargets();
                Grid.Show();
                MainScript.levelRefresh();
                // Save is usable only while the editor is active; Deactivate disables it again.
                Bar.BtSave.interactable = true;
                Debug.Log(RuntimeServices.op_Addition("ACTIVATE EDITOR : ", MainScript.oTheme.codeName));
                currentTheme = MainScript.oTheme.codeName;
            }
            // Also runs when the editor is already active in another mode, so changing modes only
            // swaps the mode bar.
            Bar.ShowModeBar(mode);
            currentMode = mode;
        }
    }

    /// <summary>
    /// Leaves the editor. It unticks the bar toggle of the current mode ("switch" maps to the
    /// triggers toggle), reapplies the level theme if it changed, and clears the trigger selection.
    /// It then hides the grid and markers, resets needSave and currentMode, and moves the camera
    /// back to the skybox and "above" view with the weather on.
    /// </summary>
    public virtual void Deactivate()
    {
        Debug.Log(RuntimeServices.op_Addition("DEACTIVATE EDITOR : ", currentMode));
        switch (currentMode)
        {
            case "draw":
                Bar.BtModeDraw.isOn = false;
                break;
            case "triggers":
                Bar.BtModeTriggers.isOn = false;
                break;
            case "balls":
                Bar.BtModeBalls.isOn = false;
                break;
            case "theme":
                Bar.BtModeTheme.isOn = false;
                break;
            case "switch":
                Bar.BtModeTriggers.isOn = false;
                Bar.HideCurrentModeBar();
                break;
        }
        Bar.HideCurrentModeBar();
        // Theme mode can change oLevel.theme during editing. Comparing it with the theme captured
        // in Activate skips the reapply when nothing changed.
        if (MainScript.oLevel.theme != currentTheme)
        {
            currentTheme = MainScript.oLevel.theme;
            MainScript.stageThemeApply(MainScript.oLevel.theme);
        }
        TriggerUnselect();
        HideAllTriggers();
        Grid.Hide();
        Bar.BtQuit.SetActive(value: false);
        Bar.BtMiddleModeCloud.gameObject.SetActive(value: true);
        Bar.BtMiddleModeEraser.gameObject.SetActive(value: false);
        Bar.BtSave.interactable = false;
        isActive = false;
        needSave = false;
        currentMode = string.Empty;
        BallOriginMarkerRed.SetActive(value: false);
        BallOriginMarkerBlue.SetActive(value: false);
        BallOriginMarkerGreen.SetActive(value: false);
        BallOriginMarkerYellow.SetActive(value: false);
        MainScript.cam.clearFlags = CameraClearFlags.Skybox;
        StartCoroutine(MainScript.CameraModeTo("above", 45, true));
        MainScript.Weather.SetActive(value: true);
    }

    /// <summary>
    /// With pending edits, a yes/no popup tagged "editorcancel" is shown and EditionCancel is not
    /// called here. Without pending edits, the editor closes at once.
    /// </summary>
    public virtual void EditionCancelTry()
    {
        if (needSave == true)
        {
            MainScript.PopinMessageSmall.Display("YESNO", "editorcancel", string.Empty, "You are about to close the Editor and lose all changes\nAre you sure you want to do that?", 0);
        }
        else
        {
            EditionCancel();
        }
    }

    /// <summary>
    /// Discards edits by leaving the editor and reloading the current level.
    /// </summary>
    public virtual void EditionCancel()
    {
        Bar.BtQuit.SetActive(value: false);
        Deactivate();
        // The current index is kept in a local before oStage.levelIndex is set to -1, and
        // levelLoad receives that saved index.
        int levelIndex = MainScript.oStage.levelIndex;
        MainScript.oStage.levelIndex = -1;
        MainScript.levelLoad("0", levelIndex, MainScript.nSwappingIndex + 1, "fast");
    }

    /// <summary>
    /// Toggles the eraser. Turning it on clears the selections for the current mode and, with
    /// forcePrevious, unticks the current draw state or trigger tool toggle. Turning it off with
    /// forcePrevious ticks that toggle again. Tool selectors pass false, so the tool toggle is left
    /// to them.
    /// </summary>
    public virtual void SwapEraser(bool forcePrevious)
    {
        if (!isEraserActive)
        {
            isEraserActive = true;
            switch (currentMode)
            {
                case "draw":
                    TriggerUnselect();
                    if (forcePrevious == true)
                    {
                        // For example, DrawMode_SelectedState 1 unticks the ground toggle. A state
                        // outside 0 to 2 changes no toggle.
                        switch (DrawMode_SelectedState)
                        {
                            case 0:
                                Bar.BtDrawMode_Hole.isOn = false;
                                break;
                            case 1:
                                Bar.BtDrawMode_Ground.isOn = false;
                                break;
                            case 2:
                                Bar.BtDrawMode_Wall.isOn = false;
                                break;
                        }
                    }
                    break;
                case "triggers":
                    // For the switch and invisible switch tools, the pending switch target
                    // selection is cleared and its buttons set back to "on" before erasing starts.
                    if (currentTriggerMode == "switch" || currentTriggerMode == "invisibleswitch")
                    {
                        EditorSwapModeClearSelection();
                    }
                    if (forcePrevious == true)
                    {
                        Debug.Log(RuntimeServices.op_Addition("BLA BLA BLA : ", currentTriggerMode));
                        // There is no case for "invisibleswitch", so with that tool no toggle
                        // changes.
                        switch (currentTriggerMode)
                        {
                            case "slider":
                                Bar.BtTriggersMode_Slider.isOn = false;
                                break;
                            case "teleport":
                                Bar.BtTriggersMode_Teleport.isOn = false;
                                break;
                            case "switch":
                                Bar.BtTriggersMode_Switch.isOn = false;
                                break;
                            case "exit":
                                Bar.BtTriggersMode_Exit.isOn = false;
                                break;
                        }
                    }
                    break;
                default:
                    TriggerUnselect();
                    break;
            }
            Debug.Log("EditorEraserActivate TRUE");
        }
        else
        {
            isEraserActive = false;
            Debug.Log("EditorEraserActivate FALSE");
            switch (currentMode)
            {
                case "draw":
                    if (forcePrevious == true)
                    {
                        switch (DrawMode_SelectedState)
                        {
                            case 0:
                                Bar.BtDrawMode_Hole.isOn = true;
                                break;
                            case 1:
                                Bar.BtDrawMode_Ground.isOn = true;
                                break;
                            case 2:
                                Bar.BtDrawMode_Wall.isOn = true;
                                break;
                        }
                    }
                    break;
                case "triggers":
                    if (forcePrevious == true)
                    {
                        switch (currentTriggerMode)
                        {
                            case "slider":
                                Bar.BtTriggersMode_Slider.isOn = true;
                                break;
                            case "teleport":
                                Bar.BtTriggersMode_Teleport.isOn = true;
                                break;
                            case "switch":
                                Bar.BtTriggersMode_Switch.isOn = true;
                                break;
                            case "exit":
                                Bar.BtTriggersMode_Exit.isOn = true;
                                break;
                        }
                    }
                    break;
            }
        }
        // Runs on both branches, keeping the bar's eraser toggle equal to isEraserActive.
        Bar.BtMiddleModeEraser.isOn = isEraserActive;
    }

    /// <summary>
    /// Sets every highlighted target button back to normal with switch target "on", hides the
    /// selector, and replaces both target arrays with empty ones. It also un-highlights the
    /// selected trigger and clears the selection fields, then redraws the switch and teleport
    /// target displays. It can be called with nothing selected.
    /// </summary>
    public virtual void TriggerUnselect()
    {
        int i = 0;
        BtGrid btGrid = default(BtGrid);
        while (i < TriggersMode_Targets.length)
        {
            btGrid = (TriggersMode_Targets[i] as BtGrid);
            btGrid.SetToggleState("Normal");
            btGrid.SetSwitchTarget("on");
            i++;
        }
        MainScript.selector.hide();
        TriggersMode_Targets = new global::UnityScript.Lang.Array();
        TriggersMode_TargetsSelection = new global::UnityScript.Lang.Array();
        if (TriggersMode_SelectedTrigger != null)
        {
            TriggersMode_SelectedTrigger.SetToggleState("Normal");
        }
        TriggersMode_SelectedTrigger = null;
        TriggersMode_SelectedTriggerIndex = -1;
        TriggersMode_SelectedTriggerTarget = null;
        Grid.DisplaySwitchTargets();
        Grid.DisplayTeleportTargets();
    }

    public virtual void ShowAllTriggers()
    {
    }

    public virtual void HideAllTriggers()
    {
    }

    public virtual void SwapModeClearSelection()
    {
    }

    /// <summary>
    /// Choosing a draw state ends erasing. forcePrevious is false, so the old state's toggle is not
    /// ticked again.
    /// </summary>
    public virtual void DrawMode_ChangeState(int nState)
    {
        if (isEraserActive == true)
        {
            SwapEraser(forcePrevious: false);
        }
        DrawMode_SelectedState = nState;
    }

    /// <summary>
    /// Paints one grid cell. Cells holding a ball or ball origin are refused. Otherwise the eraser
    /// writes state 0 and the draw tool writes DrawMode_SelectedState, to both the saved origin
    /// state and the live wall. For example, state 2 on gridId 14 sets WallsOriginStates[14] to 2.
    /// </summary>
    public virtual void DrawMode_SwapState(int gridId)
    {
        if (!isBall(gridId))
        {
            if (isEraserActive == true)
            {
                // Erasing writes state 0 to the stored origin state and moves the live wall to it
                // with "direct".
                MainScript.WallsOriginStates[gridId] = 0;
                MainScript.Walls[gridId].moveToState(0, "direct");
            }
            else
            {
                MainScript.WallsOriginStates[gridId] = DrawMode_SelectedState;
                MainScript.Walls[gridId].moveToState(DrawMode_SelectedState, "direct");
            }
            needSave = true;
        }
        else
        {
            // Ball and origin cells keep their state: only the buzz plays, and needSave stays
            // unchanged.
            MainScript.SoundBuzz.Play();
        }
    }

    /// <summary>
    /// Selects an existing trigger cell, and its trigger code picks the tool: "b" slider, "s"
    /// switch, "d" teleport, "e" exit. Each tool selector runs TriggerUnselect first, so the
    /// selection set here starts empty. For a switch, every stored target coordinate is turned into
    /// its grid button and marked. A teleport uses only its first pair.
    /// </summary>
    public virtual void TriggersMode_SwapMode(int gridId, BtGrid gridButton)
    {
        int i = 0;
        int index = 0;
        Wall wall = default(Wall);
        BtGrid btGrid = default(BtGrid);
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(">> TriggersMode_SwapMode : ", gridId), " Trigger : "), MainScript.Walls[gridId].trigger));
        switch (MainScript.Walls[gridId].trigger)
        {
            case "b":
                TriggersMode_SelectModeSlider();
                break;
            case "s":
                TriggersMode_SelectModeSwitch();
                TriggersMode_SelectedTrigger = gridButton;
                i = 0;
                // triggerdataX and triggerdataY are parallel lists: index i of each together forms
                // one target cell (x, y).
                while (i < MainScript.Walls[gridId].triggerdataX.length)
                {
                    wall = MainScript.getItem(MainScript.Walls[gridId].triggerdataX[i], MainScript.Walls[gridId].triggerdataY[i]);
                    index = wall.index;
                    btGrid = Grid.items[index];
                    btGrid.SetSwitchTarget("on");
                    // Targets are recorded so the next TriggerUnselect can reset their highlight.
                    TriggersMode_Targets[i] = btGrid;
                    i++;
                }
                gridButton.SetToggleState("Hilight");
                break;
            case "d":
                TriggersMode_SelectModeTeleport();
                TriggersMode_SelectedTrigger = gridButton;
                // A teleport reads only index 0 of its coordinate lists as its single target.
                wall = MainScript.getItem(MainScript.Walls[gridId].triggerdataX[0], MainScript.Walls[gridId].triggerdataY[0]);
                index = wall.index;
                btGrid = Grid.items[index];
                btGrid.SetTeleportTarget("active");
                TriggersMode_Targets[0] = btGrid;
                gridButton.SetToggleState("Hilight");
                break;
            case "e":
                TriggersMode_SelectModeExit();
                // Exit has no targets, so no trigger stays selected and the button returns to
                // normal.
                TriggersMode_SelectedTrigger = null;
                gridButton.SetToggleState("Normal");
                break;
        }
    }

    /// <summary>
    /// When switching from a different tool, this ends erasing without forcePrevious, ticks the
    /// slider toggle and records the tool. Selecting the same tool again skips that. Either way,
    /// the selection is cleared at the end.
    /// </summary>
    public virtual void TriggersMode_SelectModeSlider()
    {
        if (currentTriggerMode != "slider")
        {
            if (isEraserActive == true)
            {
                SwapEraser(forcePrevious: false);
            }
            Bar.BtTriggersMode_Slider.isOn = true;
            currentTriggerMode = "slider";
        }
        TriggerUnselect();
    }

    /// <summary>
    /// Same pattern as the slider selector, using the exit toggle.
    /// </summary>
    public virtual void TriggersMode_SelectModeExit()
    {
        if (currentTriggerMode != "exit")
        {
            if (isEraserActive == true)
            {
                SwapEraser(forcePrevious: false);
            }
            Bar.BtTriggersMode_Exit.isOn = true;
            currentTriggerMode = "exit";
        }
        TriggerUnselect();
    }

    /// <summary>
    /// Same pattern, using the switch toggle.
    /// </summary>
    public virtual void TriggersMode_SelectModeSwitch()
    {
        if (currentTriggerMode != "switch")
        {
            if (isEraserActive == true)
            {
                SwapEraser(forcePrevious: false);
            }
            Bar.BtTriggersMode_Switch.isOn = true;
            currentTriggerMode = "switch";
        }
        TriggerUnselect();
    }

    // The invisible switch has no toggle of its own on the bar.
    public virtual void TriggersMode_SelectModeInvisibleSwitch()
    {
        if (currentTriggerMode != "invisibleswitch")
        {
            if (isEraserActive == true)
            {
                SwapEraser(forcePrevious: false);
            }
            currentTriggerMode = "invisibleswitch";
        }
        TriggerUnselect();
    }

    /// <summary>
    /// Same pattern, using the teleport toggle.
    /// </summary>
    public virtual void TriggersMode_SelectModeTeleport()
    {
        if (currentTriggerMode != "teleport")
        {
            if (isEraserActive == true)
            {
                SwapEraser(forcePrevious: false);
            }
            Bar.BtTriggersMode_Teleport.isOn = true;
            currentTriggerMode = "teleport";
        }
        TriggerUnselect();
    }

    /// <summary>
    /// Pressing a cell whose button is already an "active" target starts unselecting. Any other
    /// cell clears the selection and starts selecting. Both paths set
    /// gEditorSwapModeSelectingTargets to true.
    /// </summary>
    public virtual void EditorSwapModeRefreshSelection(int gridId)
    {
        BtGrid gridButtonB = MainScript.Walls[gridId].gridButtonB;
        if (gridButtonB.GetSwitchTargetState() == "active")
        {
            gEditorSwapModeSelectingAction = "unselect";
            gEditorSwapModeSelectingTargets = true;
        }
        else
        {
            EditorSwapModeClearSelection();
        }
    }

    /// <summary>
    /// Sets each selected button back to switch target "on", empties the selection and resets the
    /// action to "select".
    /// </summary>
    public virtual void EditorSwapModeClearSelection()
    {
        int i = 0;
        gEditorSwapModeSelectingAction = "select";
        gEditorSwapModeSelectingTargets = true;
        i = 0;
        while (i < aEditorSwitchTargetsSelection.length)
        {
            (aEditorSwitchTargetsSelection[i] as BtGrid).SetSwitchTarget("on");
            i++;
        }
        aEditorSwitchTargetsSelection = new global::UnityScript.Lang.Array();
    }

    /// <summary>
    /// In select mode, only "on" buttons are added and marked "active", so a button already active
    /// is never added twice. In unselect mode, an "active" button is removed by reference and set
    /// back to "on". Buttons in any other state are ignored.
    /// </summary>
    public virtual void EditorSwapModeSelectTarget(int gridId)
    {
        int i = 0;
        BtGrid btGrid = MainScript.Walls[gridId].gridButtonB;
        if (gEditorSwapModeSelectingAction == "select")
        {
            if (btGrid.GetSwitchTargetState() == "on")
            {
                aEditorSwitchTargetsSelection.Add(btGrid);
                btGrid.SetSwitchTarget("active");
            }
        }
        else if (btGrid.GetSwitchTargetState() == "active")
        {
            i = 0;
            while (i < aEditorSwitchTargetsSelection.length)
            {
                // The loop stops at the first match, so at most one entry is removed.
                if (RuntimeServices.EqualityOperator(aEditorSwitchTargetsSelection[i], btGrid))
                {
                    ((CollectionBase)aEditorSwitchTargetsSelection).RemoveAt(i);
                    btGrid.SetSwitchTarget("on");
                    break;
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Adds or removes one target cell of the trigger at TriggersMode_SelectedTriggerIndex. In
    /// create mode, a cell not yet in aEditorSwitchTargets has its coordinates appended and its
    /// button marked active. In remove mode, a found cell is dropped from aEditorSwitchTargets and
    /// from the first matching coordinate pair.
    /// </summary>
    public virtual void EditorDefineSwitchTarget(int gridId)
    {
        BtGrid gridButtonB = MainScript.Walls[gridId].gridButtonB;
        bool found = false;
        int i = 0;
        if (TriggersMode_SelectedTriggerIndex != gridId)
        {
            found = false;
            i = 0;
            while (i < aEditorSwitchTargets.length)
            {
                if (RuntimeServices.EqualityOperator(aEditorSwitchTargets[i], gridButtonB))
                {
                    found = true;
                    break;
                }
                i++;
            }
            if (gEditorSwitchTargetCreate == true)
            {
                if (!found)
                {
                    // Appends the clicked wall's grid coordinates at the same index in both lists;
                    // for example, a wall at (2, 9) adds 2 to triggerdataX and 9 to triggerdataY.
                    MainScript.Walls[TriggersMode_SelectedTriggerIndex].triggerdataX.Add(MainScript.Walls[gridId].x);
                    MainScript.Walls[TriggersMode_SelectedTriggerIndex].triggerdataY.Add(MainScript.Walls[gridId].y);
                    aEditorSwitchTargets.Add(gridButtonB);
                    gridButtonB.SetSwitchTarget("active");
                    needSave = true;
                }
            }
            else if (found == true)
            {
                ((CollectionBase)aEditorSwitchTargets).RemoveAt(i);
                // The removal above used i while it still held the matched button's position.
                // found and i are now reused for the coordinate search.
                found = false;
                i = 0;
                while (i < MainScript.Walls[TriggersMode_SelectedTriggerIndex].triggerdataX.length)
                {
                    // Both coordinates must match at the same index; for example, target (4, 7)
                    // matches only where triggerdataX[i] is 4 and triggerdataY[i] is 7.
                    if (RuntimeServices.EqualityOperator(MainScript.Walls[TriggersMode_SelectedTriggerIndex].triggerdataX[i], MainScript.Walls[gridId].x) && RuntimeServices.EqualityOperator(MainScript.Walls[TriggersMode_SelectedTriggerIndex].triggerdataY[i], MainScript.Walls[gridId].y))
                    {
                        found = true;
                        break;
                    }
                    i++;
                }
                if (found == true)
                {
                    ((CollectionBase)MainScript.Walls[TriggersMode_SelectedTriggerIndex].triggerdataX).RemoveAt(i);
                    ((CollectionBase)MainScript.Walls[TriggersMode_SelectedTriggerIndex].triggerdataY).RemoveAt(i);
                }
                gridButtonB.SetToggleState("Normal");
            }
        }
        else
        {
            // Clicking the selected trigger's own cell only resets its toggle, so a trigger never
            // becomes its own target.
            gridButtonB.SetToggleState("Normal");
        }
    }

    /// <summary>
    /// Removes the trigger from a cell. Its object is taken out of aLevelExits and destroyed,
    /// whatever the trigger type, and the trigger data becomes empty arrays and an empty string.
    /// The button goes back to tool state "a" with switch target "off". Cells without a trigger are
    /// left alone.
    /// </summary>
    public virtual void EditorGridEraseTrigger(int gridId)
    {
        if (MainScript.Walls[gridId].trigger != null)
        {
            BtGrid btGrid = Grid.items[gridId];
            MainScript.aLevelExits.Remove(MainScript.Walls[gridId].triggerObject);
            UnityEngine.Object.Destroy(MainScript.Walls[gridId].triggerObject);
            MainScript.Walls[gridId].trigger = null;
            MainScript.Walls[gridId].triggerObject = null;
            MainScript.Walls[gridId].triggerdatastr = string.Empty;
            MainScript.Walls[gridId].triggerdataX = new global::UnityScript.Lang.Array();
            MainScript.Walls[gridId].triggerdataY = new global::UnityScript.Lang.Array();
            MainScript.Walls[gridId].gridButtonB.SetToolState("a");
            needSave = true;
            btGrid.SetToggleState("Normal");
            btGrid.SetSwitchTarget("off");
            Grid.DisplaySwitchTargets();
        }
    }

    public virtual void EditorGridEraseProp(int gridId)
    {
        Debug.Log(RuntimeServices.op_Addition("Erase Prop : ", gridId));
        // "0" marks a cell without a prop. Only a cell with another value has its prop object
        // destroyed and the prop sound played.
        if (MainScript.Walls[gridId].sPropType != "0")
        {
            MainScript.Walls[gridId].sPropType = "0";
            UnityEngine.Object.Destroy(MainScript.Walls[gridId].prop);
            MainScript.SoundProp.Play();
        }
    }

    /// <summary>
    /// Returns true when the cell's grid coordinates match a live ball's gridx/gridy or a ball
    /// origin's x/y. DrawMode_SwapState uses it to keep those cells from being painted.
    /// </summary>
    public virtual bool isBall(int id)
    {
        bool result = false;
        int i = 0;
        if (MainScript.nBallsCount > 0)
        {
            for (i = 0; i < MainScript.nBallsCount; i++)
            {
                if (MainScript.aBalls[i].gridx == MainScript.Walls[id].x && MainScript.aBalls[i].gridy == MainScript.Walls[id].y)
                {
                    result = true;
                    break;
                }
            }
        }
        if (MainScript.aBallsOrigin.Length > 0)
        {
            for (i = 0; i < MainScript.nBallsCount; i++)
            {
                if (MainScript.aBallsOrigin[i].x == MainScript.Walls[id].x && MainScript.aBallsOrigin[i].y == MainScript.Walls[id].y)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }
}
