/*
 * Handles clicks, presses and drags on one cell button of the level editor grid, and its id
 * indexes MainScript.Walls. ButtonClicked acts by editor mode. In balls mode a first click picks
 * the ball on the cell and a second click moves it. In triggers mode a click places, cycles,
 * selects or erases an exit, slider, switch, invisible switch or teleport on the wall. ButtonDown
 * and ButtonEnter run while the mouse is held, so a drag over cells draws walls, erases, or adds
 * and selects switch targets. Selection lives in EditorPanel fields that every cell shares, and
 * SetToggleState, SetSwitchTarget and SetTeleportTarget show each cell's state on its toggles and
 * markers.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Boo.Lang;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityScript.Lang;

/// <summary>
/// Behaviour for one editor grid cell. Its wall is MainScript.Walls[id], and all edits go into that
/// wall's trigger fields and into selection fields on EditorPanel. Every cell reads and writes
/// those fields, so a click on one cell changes what the next click on another cell does.
/// </summary>
[Serializable]
public class BtGrid : MonoBehaviour
{
    /// <summary>
    /// Index of this cell in MainScript.Walls. It is also compared with
    /// EditorPanel.TriggersMode_SelectedTriggerIndex to tell whether this cell holds the selected
    /// switch.
    /// </summary>
    public int id;

    /// <summary>
    /// Set in Awake from the main camera. Every method reads walls, balls and prefabs through it,
    /// so none of them may run before Awake.
    /// </summary>
    private MainScript MainScript;

    /// <summary>
    /// The editor panel held in MainScript.GUIEditor when Awake runs. It supplies the current mode,
    /// the trigger mode, the eraser flag and the shared selection fields.
    /// </summary>
    private EditorPanel EditorPanel;

    /// <summary>
    /// Main cell toggle. SetToggleState "Hilight" turns it on while the cell is the selected
    /// trigger, and "Normal" or any trigger key turns it off.
    /// </summary>
    public Toggle Button;

    /// <summary>
    /// Toggles for the four slider directions and the teleport. Start files them under the keys b1
    /// to b4 and d, which SetToggleState uses.
    /// </summary>
    public Toggle trigger_b1;

    public Toggle trigger_b2;

    public Toggle trigger_b3;

    public Toggle trigger_b4;

    /// <summary>
    /// Toggle shown for a teleport on this cell, filed under the key "d".
    /// </summary>
    public Toggle trigger_d;

    /// <summary>
    /// Marker for a cell that is a switch target. SetSwitchTarget hides it, or shows it with or
    /// without interaction.
    /// </summary>
    public Button switchTarget;

    /// <summary>
    /// Marker for the cell that a teleport points to, driven by SetTeleportTarget.
    /// </summary>
    public Button teleportTarget;

    /// <summary>
    /// Last value passed to SetToggleState and returned by GetState; it is null until the first
    /// call.
    /// </summary>
    private string state;

    /// <summary>
    /// Last value passed to SetSwitchTarget. ButtonDown reads it to learn whether a cell is already
    /// a target of the selected switch.
    /// </summary>
    private string switchTargetState;

    /// <summary>
    /// Maps toggle-state keys to the trigger toggles. It is filled in Start, so a SetToggleState
    /// call before Start treats every key as unknown.
    /// </summary>
    private Dictionary<string, Toggle> triggers;

    /// <summary>
    /// Trigger toggle last turned on by SetToggleState; "Normal" turns it off and clears this
    /// field.
    /// </summary>
    private Toggle currentTrigger;

    /// <summary>
    /// Runs when Unity creates the component. It sets defaults so that GetSwitchTargetState returns
    /// "off" before any SetSwitchTarget call and the key map exists before Start fills it.
    /// </summary>
    public BtGrid()
    {
        this.switchTargetState = "off";
        this.triggers = new Dictionary<string, Toggle>();
    }

    /// <summary>
    /// Looks up MainScript by component name on the main camera and caches the editor panel from
    /// it. This needs a main camera that carries a MainScript; otherwise MainScript is null and
    /// reading GUIEditor throws.
    /// </summary>
    public virtual void Awake()
    {
        // GetComponent<Camera>() returns the main camera itself, so the string lookup runs on the
        // camera's own GameObject.
        this.MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
        this.EditorPanel = this.MainScript.GUIEditor;
    }

    /// <summary>
    /// Files the five trigger toggles under the keys that SetToggleState receives: "b" plus a
    /// slider direction from 1 to 4, and "d" for a teleport.
    /// </summary>
    public virtual void Start()
    {
        triggers["b1"] = this.trigger_b1;
        triggers["b2"] = this.trigger_b2;
        triggers["b3"] = this.trigger_b3;
        triggers["b4"] = this.trigger_b4;
        triggers["d"] = this.trigger_d;
    }

    /// <summary>
    /// Click handler for the cell. Draw and theme clicks do nothing here, because those modes act
    /// through ButtonEnter during the press. Every other branch depends on the shared selection in
    /// EditorPanel, so the same click can select, place, move a target or deselect, depending on
    /// what was clicked before.
    /// </summary>
    public virtual void ButtonClicked()
    {
        GameObject go;
        BtGrid BtGrid;
        Wall Wall;
        int i;
        int mState;
        string WallTrigger;
        int teleportX;
        int targetIndex;
        string mode;

        Debug.Log("Grid Button Clicked : " + id);
        // While MainScript reports a moving ball, the click is dropped, not queued, and no edit is
        // made.
        if (this.MainScript.bBallIsMoving == true)
        {
            return;
        }
        // mode picks the branch below. mState is the wall's current state, and several trigger
        // branches activate the new object only when it is 1.
        mode = this.EditorPanel.GetMode();
        mState = this.MainScript.Walls[id].state;
        Debug.Log("EditorGridClicked :" + id + " MODE : " + mode + "  TOOL MODE : " + this.EditorPanel.GetMode() + " TRIGGER : " + this.MainScript.Walls[id].trigger + ", WALL STATE : " + mState + ", SELECTEDTRIGGER : " + this.EditorPanel.TriggersMode_SelectedTriggerIndex);
        switch (mode)
        {
            case "draw":
                break;
            // In balls mode TriggersMode_SelectedTriggerIndex holds the selected ball's index in
            // aBalls, with -1 meaning no ball is selected. Ball picking therefore shares the field
            // that triggers mode uses for switches.
            case "balls":
                if (this.EditorPanel.TriggersMode_SelectedTriggerIndex == -1)
                {
                    if (this.MainScript.nBallsCount > 0)
                    {
                        // Finds the first ball whose grid cell equals this wall's x and y. A first
                        // click on a cell without a ball selects nothing and shows nothing.
                        for (i = 0; i < this.MainScript.nBallsCount; i++)
                        {
                            if (this.MainScript.aBalls[i].gridx == this.MainScript.Walls[id].x && this.MainScript.aBalls[i].gridy == this.MainScript.Walls[id].y)
                            {
                                this.EditorPanel.TriggersMode_SelectedTriggerIndex = i;
                                // Marks the chosen ball and prompts for its new cell; the break
                                // stops the search at the first ball on the cell.
                                this.MainScript.selector.display(i, "none");
                                this.MainScript.PopinMessageSmall.Display("OK", "", "", "Chose a target position for the selected ball", 3);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    int targetBall;
                    int mSelectedBall;
                    // impact des billes sélectionnées
                    targetBall = -1;
                    if (this.MainScript.nBallsCount > 0)
                    {
                        for (i = 0; i < this.MainScript.nBallsCount; i++)
                        {
                            if (this.MainScript.aBalls[i].gridx == this.MainScript.Walls[id].x && this.MainScript.aBalls[i].gridy == this.MainScript.Walls[id].y)
                            {
                                targetBall = i;
                                break;
                            }
                        }
                    }
                    // Clicking the selected ball's own cell cancels the selection. Example: with
                    // ball 2 selected, a click on its cell gives targetBall 2, so the index
                    // returns to -1 and the selector hides.
                    if (targetBall == this.EditorPanel.TriggersMode_SelectedTriggerIndex)
                    {
                        this.EditorPanel.TriggersMode_SelectedTriggerIndex = -1;
                        this.MainScript.selector.hide();
                    }
                    else if (targetBall == -1 && this.MainScript.WallsOriginStates[id] == 1 && isBall(id) != true)
                    {
                        // Moves the selected ball to this cell. Both its saved origin and its live
                        // grid position change, so the move is kept in the level and shown at
                        // once.
                        mSelectedBall = this.EditorPanel.TriggersMode_SelectedTriggerIndex;
                        this.MainScript.aBallsOrigin[mSelectedBall].x = this.MainScript.Walls[id].x;
                        this.MainScript.aBallsOrigin[mSelectedBall].y = this.MainScript.Walls[id].y;
                        this.MainScript.aBalls[mSelectedBall].gridx = this.MainScript.Walls[id].x;
                        this.MainScript.aBalls[mSelectedBall].gridy = this.MainScript.Walls[id].y;
                        // World position is (x, 1, -y): grid y runs along negative world Z, and
                        // the ball sits at height 1.
                        this.MainScript.aBalls[mSelectedBall].transform.position = new Vector3(this.MainScript.aBallsOrigin[mSelectedBall].x, 1, -this.MainScript.aBallsOrigin[mSelectedBall].y);
                        // Marks the level as changed and ends the selection, so the next click
                        // picks a ball again.
                        this.EditorPanel.NeedSave();
                        this.EditorPanel.TriggersMode_SelectedTriggerIndex = -1;
                        this.MainScript.selector.hide();
                    }
                    else
                    {
                        // Reached for a cell that holds another ball or a ball origin, or whose
                        // WallsOriginStates value is not 1. The selection is kept, so another cell
                        // can be tried.
                        this.MainScript.SoundBuzz.Play();
                    }
                }
                break;
            case "theme":
                break;
            // Triggers mode. With the eraser on, any trigger on the wall is removed; otherwise the
            // trigger mode from EditorPanel decides what a click places or selects.
            case "triggers":
                {
                    if (this.EditorPanel.IsEraserActive() == true)
                    {
                        Debug.Log("ERASER IS ACTIVATED");
                        // The same removal steps run for every trigger type: the object is removed
                        // from aLevelExits, destroyed, and the wall's trigger fields are reset.
                        if (this.MainScript.Walls[id].trigger != null)
                        {
                            this.MainScript.aLevelExits.Remove(this.MainScript.Walls[id].triggerObject);
                            Destroy(this.MainScript.Walls[id].triggerObject);
                            this.MainScript.Walls[id].trigger = null;
                            this.MainScript.Walls[id].triggerObject = null;
                            this.MainScript.Walls[id].triggerdatastr = "";
                            // Fresh empty target arrays replace the old ones, so a later trigger
                            // placed on this wall starts without targets.
                            this.MainScript.Walls[id].triggerdataX = new UnityScript.Lang.Array();
                            this.MainScript.Walls[id].triggerdataY = new UnityScript.Lang.Array();
                            this.EditorPanel.NeedSave();
                            // Target markers are redrawn because a removed switch or teleport may
                            // have left markers on other cells.
                            this.EditorPanel.Grid.DisplaySwitchTargets();
                            this.EditorPanel.Grid.DisplayTeleportTargets();
                        }
                        // The selection is cleared even when the cell held no trigger, so an
                        // eraser click also ends any switch or teleport selection.
                        this.EditorPanel.TriggersMode_SelectedTrigger = null;
                        this.EditorPanel.TriggersMode_SelectedTriggerIndex = -1;
                        this.SetToggleState("Normal");
                    }
                    else
                    {
                        // The trigger mode picks which trigger a click places. On a cell that
                        // already holds a different trigger type, each branch passes the click to
                        // TriggersMode_SwapMode.
                        WallTrigger = this.EditorPanel.GetTriggerMode();
                        switch (WallTrigger)
                        {
                            case "exit":
                                // An exit is placed only on a wall with no trigger and no ball or
                                // ball origin on it; otherwise the click buzzes.
                                if (this.MainScript.Walls[id].trigger == null)
                                {
                                    if (isBall(id) == false)
                                    {
                                        // The world position given to Instantiate is replaced by
                                        // the localPosition set below once the object is parented
                                        // to the wall.
                                        go = Instantiate(this.MainScript.oExit, new Vector3(this.MainScript.Walls[id].x, 1, -this.MainScript.Walls[id].y), Quaternion.identity);
                                        go.transform.parent = this.MainScript.Walls[id].transform;
                                        int tmpRotation;
                                        // nRotation picks the wall face the exit sits on. 1 puts
                                        // it at local (0,0,-1), 2 at (1,0,0), 3 at (0,0,1) and any
                                        // other value at (-1,0,0), each with its own rotation.
                                        // Switch and teleport objects use the same table.
                                        tmpRotation = this.MainScript.Walls[id].nRotation;
                                        if (tmpRotation == 1)
                                        {
                                            go.transform.localPosition = new Vector3(0, 0, -1);
                                            go.transform.localRotation = Quaternion.Euler(270, 0, 0);
                                        }
                                        else if (tmpRotation == 2)
                                        {
                                            go.transform.localPosition = new Vector3(1, 0, 0);
                                            go.transform.localRotation = Quaternion.Euler(0, 180, 90);
                                        }
                                        else if (tmpRotation == 3)
                                        {
                                            go.transform.localPosition = new Vector3(0, 0, 1);
                                            go.transform.localRotation = Quaternion.Euler(-90, 180, 0);
                                        }
                                        else
                                        {
                                            go.transform.localPosition = new Vector3(-1, 0, 0);
                                            go.transform.localRotation = Quaternion.Euler(0, 180, 270);
                                        }


                                        // "e" marks the wall as holding an exit. The object is
                                        // also added to aLevelExits, and the eraser branch removes
                                        // it from there.
                                        this.MainScript.Walls[id].trigger = "e";
                                        this.MainScript.Walls[id].triggerObject = go;
                                        this.MainScript.Walls[id].triggerdatastr = "";
                                        this.EditorPanel.NeedSave();
                                        this.MainScript.aLevelExits.Add(go);
                                        // The new exit is activated only when the wall state is 1;
                                        // otherwise it keeps the active state it was instantiated
                                        // with.
                                        if (mState == 1)
                                        {
                                            go.SetActive(true);
                                        }
                                        this.SetToggleState("e");
                                    }
                                    else
                                    {
                                        this.MainScript.SoundBuzz.Play();
                                    }
                                    this.EditorPanel.TriggersMode_SelectedTrigger = null;
                                    this.EditorPanel.TriggersMode_SelectedTriggerIndex = -1;
                                    // Ends any selection after the click, whether an exit was
                                    // placed or the click buzzed. "Normal" also replaces the state
                                    // recorded by SetToggleState("e"), since "e" has no toggle.
                                    this.SetToggleState("Normal");
                                }
                                else if (this.MainScript.Walls[id].trigger == "e")
                                {
                                    // Clicking an existing exit only resets the cell's toggles;
                                    // the exit stays in place.
                                    this.SetToggleState("Normal");
                                }
                                else
                                {
                                    this.EditorPanel.TriggersMode_SwapMode(id, this);
                                }
                                break;
                            // A slider is placed under the same conditions as an exit, but it also
                            // carries a direction, stored in triggerdatastr.
                            case "slider":
                                if (this.MainScript.Walls[id].trigger == null)
                                {
                                    if (isBall(id) == false)
                                    {
                                        go = Instantiate(this.MainScript.oBumper, new Vector3(this.MainScript.Walls[id].x, 1, -this.MainScript.Walls[id].y), Quaternion.identity);
                                        this.MainScript.Walls[id].trigger = "b";
                                        this.MainScript.Walls[id].triggerObject = go;
                                        // A new slider always starts with direction "1", so on
                                        // creation only case "1" runs in the inner switches below.
                                        this.MainScript.Walls[id].triggerdatastr = "1";
                                        go.transform.parent = this.MainScript.Walls[id].transform;
                                        int tmpRotation;
                                        tmpRotation = this.MainScript.Walls[id].nRotation;
                                        // Face placement follows nRotation as for exits. The inner
                                        // switch then sets the rotation for the stored direction.
                                        if (tmpRotation == 1)
                                        {
                                            go.transform.localPosition = new Vector3(0, 0, -1);
                                            switch (this.MainScript.Walls[id].triggerdatastr)
                                            {
                                                case "1":
                                                    go.transform.localRotation = Quaternion.Euler(270, 0, 0);
                                                    break;
                                                case "2":
                                                    go.transform.localRotation = Quaternion.Euler(0, 90, 270);
                                                    break;
                                                case "3":
                                                    go.transform.localRotation = Quaternion.Euler(90, 180, 0);
                                                    break;
                                                case "4":
                                                    go.transform.localRotation = Quaternion.Euler(0, 270, 90);
                                                    break;
                                            }
                                        }
                                        else if (tmpRotation == 2)
                                        {
                                            go.transform.localPosition = new Vector3(1, 0, 0);
                                            switch (this.MainScript.Walls[id].triggerdatastr)
                                            {
                                                case "1":
                                                    go.transform.localRotation = Quaternion.Euler(270, 270, 0);
                                                    break;
                                                case "2":
                                                    go.transform.localRotation = Quaternion.Euler(0, 0, 270);
                                                    break;
                                                case "3":
                                                    go.transform.localRotation = Quaternion.Euler(90, 90, 0);
                                                    break;
                                                case "4":
                                                    go.transform.localRotation = Quaternion.Euler(0, 180, 90);
                                                    break;
                                            }
                                        }
                                        else if (tmpRotation == 3)
                                        {
                                            go.transform.localPosition = new Vector3(0, 0, 1);
                                            switch (this.MainScript.Walls[id].triggerdatastr)
                                            {
                                                case "1":
                                                    go.transform.localRotation = Quaternion.Euler(270, 180, 0);
                                                    break;
                                                case "2":
                                                    go.transform.localRotation = Quaternion.Euler(0, 270, 270);
                                                    break;
                                                case "3":
                                                    go.transform.localRotation = Quaternion.Euler(90, 90, 90);
                                                    break;
                                                case "4":
                                                    go.transform.localRotation = Quaternion.Euler(0, 90, 90);
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // Any nRotation other than 1, 2 or 3 lands here, at
                                            // local (-1,0,0).
                                            go.transform.localPosition = new Vector3(-1, 0, 0);
                                            switch (this.MainScript.Walls[id].triggerdatastr)
                                            {
                                                case "1":
                                                    go.transform.localRotation = Quaternion.Euler(270, 180, 0);
                                                    break;
                                                case "2":
                                                    go.transform.localRotation = Quaternion.Euler(0, 270, 270);
                                                    break;
                                                case "3":
                                                    go.transform.localRotation = Quaternion.Euler(90, 90, 90);
                                                    break;
                                                case "4":
                                                    go.transform.localRotation = Quaternion.Euler(0, 90, 90);
                                                    break;
                                            }
                                        }
                                        this.EditorPanel.NeedSave();
                                        // Unlike the exit, a slider is also explicitly deactivated
                                        // when the wall state is not 1.
                                        if (mState == 1)
                                        {
                                            go.SetActive(true);
                                        }
                                        else
                                        {
                                            go.SetActive(false);
                                        }
                                        // "b1" turns on trigger_b1, matching the starting
                                        // direction 1.
                                        this.SetToggleState("b1");
                                    }
                                    else
                                    {
                                        this.MainScript.SoundBuzz.Play();
                                    }
                                    // Placing a slider clears TriggersMode_SelectedTrigger and the
                                    // selected target, but leaves
                                    // TriggersMode_SelectedTriggerIndex unchanged.
                                    this.EditorPanel.TriggersMode_SelectedTrigger = null;
                                    this.EditorPanel.TriggersMode_SelectedTriggerTarget = null;
                                }
                                else if (this.MainScript.Walls[id].trigger == "b")
                                {
                                    // Clicking an existing slider steps its direction 1 → 2 → 3 →
                                    // 4 → 1, a quarter turn each (0, 90, 180 and 270 degrees from
                                    // direction 1); "3" becomes "4" at 270. Any other stored value
                                    // is left as it is.
                                    int rot = 0;
                                    switch (this.MainScript.Walls[id].triggerdatastr)
                                    {
                                        case "1":
                                            this.MainScript.Walls[id].triggerdatastr = "2";
                                            rot = 90;
                                            break;
                                        case "2":
                                            this.MainScript.Walls[id].triggerdatastr = "3";
                                            rot = 180;
                                            break;
                                        case "3":
                                            this.MainScript.Walls[id].triggerdatastr = "4";
                                            rot = 270;
                                            break;
                                        case "4":
                                            this.MainScript.Walls[id].triggerdatastr = "1";
                                            rot = 0;
                                            break;
                                    }
                                    // Each step turns the object a quarter about its own Y axis,
                                    // so it keeps the wall-side orientation given at creation.
                                    this.MainScript.Walls[id].triggerObject.transform.localRotation = this.MainScript.Walls[id].triggerObject.transform.localRotation * Quaternion.Euler(0, 90, 0);
                                    // Shows the new direction. Example: after "2" becomes "3",
                                    // this calls SetToggleState("b3"), and trigger_b3 is turned
                                    // on.
                                    this.SetToggleState("b"+this.MainScript.Walls[id].triggerdatastr);
                                    this.EditorPanel.TriggersMode_SelectedTrigger = null;
                                    this.EditorPanel.TriggersMode_SelectedTriggerTarget = null;
                                    this.EditorPanel.NeedSave();
                                }
                                else
                                {
                                    this.EditorPanel.TriggersMode_SwapMode(id, this);
                                }
                                break;
                            case "switch":
                                {
                                    // With no switch selected, a click on a switch selects it, a
                                    // click on an empty wall creates and selects one, and a click
                                    // on another trigger type swaps. While a switch is selected,
                                    // only a click on its own cell acts here; picking targets goes
                                    // through ButtonDown and ButtonEnter.
                                    if (this.EditorPanel.TriggersMode_SelectedTriggerIndex == -1)
                                    {
                                        if (this.MainScript.Walls[id].trigger == "s")
                                        {
                                            // triggers_selecttarget
                                            this.EditorPanel.TriggersMode_SelectedTriggerIndex = id;
                                            // Selects this switch, then shows each stored target:
                                            // target i sits at (triggerdataX[i], triggerdataY[i]).
                                            this.EditorPanel.TriggersMode_SelectedTrigger = this;
                                            for (i = 0; i < this.MainScript.Walls[id].triggerdataX.length; i++)
                                            {
                                                // getItem turns the stored coordinates into a Wall.
                                                // That wall's gridButtonB gets its marker set to
                                                // active and is stored at TriggersMode_Targets[i].
                                                Wall = this.MainScript.getItem(this.MainScript.Walls[id].triggerdataX[i], this.MainScript.Walls[id].triggerdataY[i]);
                                                targetIndex = Wall.index;
                                                BtGrid = this.MainScript.Walls[targetIndex].gridButtonB;
                                                BtGrid.SetSwitchTarget("active");
                                                this.EditorPanel.TriggersMode_Targets[i] = BtGrid;
                                            }
                                            this.SetToggleState("Hilight");
                                        }
                                        else if (this.MainScript.Walls[id].trigger == null)
                                        {
                                            if (isBall(id) == false)
                                            {
                                                // Creates a switch object on this wall with empty
                                                // target lists, placed on the face given by
                                                // nRotation as for exits.
                                                go = Instantiate(this.MainScript.oSwitch, new Vector3(this.MainScript.Walls[id].x, 1, -this.MainScript.Walls[id].y), Quaternion.identity);
                                                this.MainScript.Walls[id].trigger = "s";
                                                this.MainScript.Walls[id].triggerObject = go;
                                                this.MainScript.Walls[id].triggerdataX = new UnityScript.Lang.Array();
                                                this.MainScript.Walls[id].triggerdataY = new UnityScript.Lang.Array();
                                                go.transform.parent = this.MainScript.Walls[id].transform;
                                                int tmpRotation;
                                                tmpRotation = this.MainScript.Walls[id].nRotation;
                                                if (tmpRotation == 1)
                                                {
                                                    go.transform.localPosition = new Vector3(0, 0, -1);
                                                    go.transform.localRotation = Quaternion.Euler(270, 0, 0);
                                                }
                                                else if (tmpRotation == 2)
                                                {
                                                    go.transform.localPosition = new Vector3(1, 0, 0);
                                                    go.transform.localRotation = Quaternion.Euler(0, 180, 90);
                                                }
                                                else if (tmpRotation == 3)
                                                {
                                                    go.transform.localPosition = new Vector3(0, 0, 1);
                                                    go.transform.localRotation = Quaternion.Euler(-90, 180, 0);
                                                }
                                                else
                                                {
                                                    go.transform.localPosition = new Vector3(-1, 0, 0);
                                                    go.transform.localRotation = Quaternion.Euler(0, 180, 270);
                                                }
                                                this.EditorPanel.NeedSave();
                                                // SetToggleState("s") only records "s"; the
                                                // "Hilight" call below shows the cell as selected.
                                                this.SetToggleState("s");
                                                // A new switch is selected at once, so the next drag
                                                // adds targets to it. Slot 0 of TriggersMode_Targets
                                                // is filled with Grid.items[0].
                                                this.EditorPanel.TriggersMode_SelectedTriggerIndex = id;
                                                this.EditorPanel.TriggersMode_SelectedTrigger = this;
                                                this.EditorPanel.TriggersMode_Targets[0] = this.EditorPanel.Grid.items[0];
                                                this.SetToggleState("Hilight");
                                                // The switch object is activated only when the wall
                                                // state is 1.
                                                if (mState == 1)
                                                {
                                                    go.SetActive(true);
                                                }
                                            }
                                            else
                                            {
                                                this.MainScript.SoundBuzz.Play();
                                                this.SetToggleState("Normal");
                                            }
                                        }
                                        else
                                        {
                                            this.EditorPanel.TriggersMode_SwapMode(id, this);
                                        }
                                    }
                                    else if (id == this.EditorPanel.TriggersMode_SelectedTriggerIndex)
                                    {
                                        // Clicking the selected switch's own cell ends the
                                        // selection through TriggerUnselect.
                                        Debug.Log(" >> DESELECTING THE SWITCH TRIGGER");
                                        this.EditorPanel.TriggerUnselect();
                                    }
                                    break;
                                }
                            case "invisibleswitch":
                                {
                                    // Same flow as the switch, except that no object is created:
                                    // the trigger is stored as "i" with a null triggerObject and
                                    // the data string "10".
                                    if (this.EditorPanel.TriggersMode_SelectedTriggerIndex == -1)
                                    {
                                        if (this.MainScript.Walls[id].trigger == "i")
                                        {
                                            // triggers_selecttarget
                                            this.EditorPanel.TriggersMode_SelectedTriggerIndex = id;
                                            this.EditorPanel.TriggersMode_SelectedTrigger = this;
                                            for (i = 0; i < this.MainScript.Walls[id].triggerdataX.length; i++)
                                            {
                                                Wall = this.MainScript.getItem(this.MainScript.Walls[id].triggerdataX[i], this.MainScript.Walls[id].triggerdataY[i]);
                                                targetIndex = Wall.index;
                                                BtGrid = this.MainScript.Walls[targetIndex].gridButtonB;
                                                BtGrid.SetSwitchTarget("active");
                                                this.EditorPanel.TriggersMode_Targets[i] = BtGrid;
                                            }
                                            this.SetToggleState("Hilight");
                                        }
                                        else if (this.MainScript.Walls[id].trigger == null)
                                        {
                                            if (isBall(id) == false)
                                            {
                                                // Nothing is instantiated, so nothing appears or is
                                                // activated on the wall; only the trigger fields
                                                // mark it.
                                                this.MainScript.Walls[id].trigger = "i";
                                                this.MainScript.Walls[id].triggerObject = null;
                                                this.MainScript.Walls[id].triggerdatastr = "10";
                                                this.MainScript.Walls[id].triggerdataX = new UnityScript.Lang.Array();
                                                this.MainScript.Walls[id].triggerdataY = new UnityScript.Lang.Array();
                                                this.EditorPanel.NeedSave();
                                                this.SetToggleState("i");
                                                this.EditorPanel.TriggersMode_SelectedTriggerIndex = id;
                                                this.EditorPanel.TriggersMode_SelectedTrigger = this;
                                                // As with a visible switch, the new trigger is
                                                // selected at once and slot 0 of
                                                // TriggersMode_Targets is set to Grid.items[0].
                                                this.EditorPanel.TriggersMode_Targets[0] = this.EditorPanel.Grid.items[0];
                                                this.SetToggleState("Hilight");
                                            }
                                            else
                                            {
                                                this.MainScript.SoundBuzz.Play();
                                                this.SetToggleState("Normal");
                                            }
                                        }
                                        else
                                        {
                                            this.EditorPanel.TriggersMode_SwapMode(id, this);
                                        }
                                    }
                                    else if (id == this.EditorPanel.TriggersMode_SelectedTriggerIndex)
                                    {
                                        Debug.Log(" >> DESELECTING THE SWITCH TRIGGER");
                                        this.EditorPanel.TriggerUnselect();
                                    }
                                    break;
                                }
                            case "teleport":
                                // Teleport selection uses TriggersMode_SelectedTrigger, the
                                // selected cell object, not the index that switches use. With
                                // nothing selected, a click selects, creates or swaps. A click on
                                // the selected teleport deselects it, and a click on any other
                                // cell makes that cell its target.
                                if (this.EditorPanel.TriggersMode_SelectedTrigger == null)
                                {
                                    if (this.MainScript.Walls[id].trigger == "d")
                                    {
                                        // triggers_selecttarget
                                        this.EditorPanel.TriggersMode_SelectedTrigger = this;
                                        // A teleport has one target, kept in slot 0 of
                                        // triggerdataX and triggerdataY. Its marker is reached
                                        // through EditorPanel.Grid.items, not through the wall's
                                        // gridButtonB.
                                        Wall = this.MainScript.getItem(this.MainScript.Walls[id].triggerdataX[0], this.MainScript.Walls[id].triggerdataY[0]);
                                        targetIndex = Wall.index;
                                        BtGrid = this.EditorPanel.Grid.items[targetIndex];
                                        BtGrid.SetTeleportTarget("active");
                                        this.EditorPanel.TriggersMode_Targets[0] = BtGrid;
                                        this.SetToggleState("Hilight");
                                    }
                                    else if (this.MainScript.Walls[id].trigger == null)
                                    {
                                        if (isBall(id) == false)
                                        {
                                            go = Instantiate(this.MainScript.oTeleporter, new Vector3(this.MainScript.Walls[id].x, 1, -this.MainScript.Walls[id].y), Quaternion.identity);
                                            this.MainScript.Walls[id].trigger = "d";
                                            this.MainScript.Walls[id].triggerObject = go;
                                            go.transform.parent = this.MainScript.Walls[id].transform;
                                            int tmpRotation;
                                            tmpRotation = this.MainScript.Walls[id].nRotation;
                                            if (tmpRotation == 1)
                                            {
                                                go.transform.localPosition = new Vector3(0, 0, -1);
                                                go.transform.localRotation = Quaternion.Euler(270, 0, 0);
                                            }
                                            else if (tmpRotation == 2)
                                            {
                                                go.transform.localPosition = new Vector3(1, 0, 0);
                                                go.transform.localRotation = Quaternion.Euler(0, 180, 90);
                                            }
                                            else if (tmpRotation == 3)
                                            {
                                                go.transform.localPosition = new Vector3(0, 0, 1);
                                                go.transform.localRotation = Quaternion.Euler(-90, 180, 0);
                                            }
                                            else
                                            {
                                                go.transform.localPosition = new Vector3(-1, 0, 0);
                                                go.transform.localRotation = Quaternion.Euler(0, 180, 270);
                                            }
                                            // The target lists are replaced with new ones before
                                            // slot 0 is written.
                                            this.MainScript.Walls[id].triggerdataX = new UnityScript.Lang.Array();
                                            this.MainScript.Walls[id].triggerdataY = new UnityScript.Lang.Array();
                                            // The default target is the next cell in +X. When that
                                            // falls off the grid it steps back two instead, so x = 24
                                            // targets 23, while x = 5 targets 6.
                                            teleportX = this.MainScript.Walls[id].x + 1;
                                            if (teleportX == 25)
                                            {
                                                teleportX = teleportX - 2;
                                            }
                                            this.MainScript.Walls[id].triggerdataX[0] = teleportX;
                                            this.MainScript.Walls[id].triggerdataY[0] = this.MainScript.Walls[id].y;
                                            this.SetToggleState("d");
                                            // The default target cell's button gets its marker set
                                            // to active and becomes the selection's only target.
                                            // getItem has to return a wall at (teleportX, y) for
                                            // Wall.index to be read.
                                            Wall = this.MainScript.getItem(teleportX, this.MainScript.Walls[id].y);
                                            targetIndex = Wall.index;
                                            BtGrid = this.EditorPanel.Grid.items[targetIndex];
                                            BtGrid.SetTeleportTarget("active");
                                            this.EditorPanel.TriggersMode_Targets[0] = BtGrid;
                                            this.EditorPanel.TriggersMode_SelectedTrigger = this;
                                            this.SetToggleState("Hilight");
                                            this.EditorPanel.NeedSave();
                                            if (mState == 1)
                                            {
                                                go.SetActive(true);
                                            }
                                        }
                                        else
                                        {
                                            this.MainScript.SoundBuzz.Play();
                                        }
                                    }
                                    else
                                    {
                                        this.EditorPanel.TriggersMode_SwapMode(id, this);
                                    }
                                }
                                else if (this.EditorPanel.TriggersMode_SelectedTrigger == this)
                                {
                                    // Clicking the selected teleport's own cell ends the
                                    // selection.
                                    this.EditorPanel.TriggerUnselect();
                                }
                                else
                                {
                                    // Moves the target: the old target's marker is hidden, the
                                    // clicked cell's x and y go into slot 0 of the selected
                                    // teleport's wall, and this cell's marker becomes active.
                                    // Example: a teleport at (4,7) targeting (5,7), then a click
                                    // on (9,2), stores 9 and 2 and moves the marker there.
                                    BtGrid = (BtGrid)this.EditorPanel.TriggersMode_Targets[0];
                                    BtGrid.SetTeleportTarget("off");
                                    this.MainScript.Walls[this.EditorPanel.TriggersMode_SelectedTrigger.id].triggerdataX[0] = this.MainScript.Walls[id].x;
                                    this.MainScript.Walls[this.EditorPanel.TriggersMode_SelectedTrigger.id].triggerdataY[0] = this.MainScript.Walls[id].y;
                                    Debug.Log("DEFINE TELEPORT TARGET : " + this.MainScript.Walls[this.EditorPanel.TriggersMode_SelectedTrigger.id].triggerdataX[0] + " " + this.MainScript.Walls[this.EditorPanel.TriggersMode_SelectedTrigger.id].triggerdataY[0]);
                                    this.EditorPanel.TriggersMode_Targets[0] = this;
                                    this.SetTeleportTarget("active");
                                    // The teleport stays selected, so further clicks keep moving
                                    // its target.
                                    this.EditorPanel.NeedSave();
                                }
                                break;
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Press handler. It only acts when MainScript allows touch.
    /// </summary>
    public virtual void ButtonDown()
    {
        RaycastHit hit;
        Ray ray;
        int mtid;
        bool doTouch;

        hit = default(RaycastHit);
        ray = default(Ray);
        mtid = 0;
        Debug.Log("ButtonDown");
        // A press is ignored when the ray from the mouse first hits a collider tagged "Ball". Any
        // other press is passed to ButtonEnter as if the pointer had just entered the cell.
        if (this.MainScript.bAllowTouch == true)
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            doTouch = false;
            // Only the first hit along the ray is tested, so a ball behind another collider does
            // not block the press.
            if (Physics.Raycast(ray, out hit) && hit.collider.tag == "Ball")
            {
                Debug.Log("ARGHHHH TOUCHING A BALL");
                doTouch = true;
            }
            if (doTouch == false)
            {
                Debug.Log("ButtonDown : EditorPanel.GetTriggerMode() = " + this.EditorPanel.GetTriggerMode());
                string mode = this.EditorPanel.GetTriggerMode();
                mtid = id;
                // When a switch or invisible switch is selected and the press is on another cell,
                // the press decides the whole drag. A pressed cell that is already a target
                // (marker "on" or "active") sets gEditorSwitchTargetCreate to false, and any other
                // cell sets it to true. ButtonEnter then reads that flag for every cell the drag
                // enters.
                if (mode == "switch" || mode == "invisibleswitch")
                {
                    if (this.EditorPanel.TriggersMode_SelectedTriggerIndex != -1)
                    {
                        if (this.EditorPanel.TriggersMode_SelectedTriggerIndex != mtid)
                        {
                            // Refreshes the selection view for the pressed cell before its target
                            // marker state is read.
                            this.EditorPanel.EditorSwapModeRefreshSelection(mtid);
                            if (this.MainScript.Walls[mtid].gridButtonB.GetSwitchTargetState() == "on" || this.MainScript.Walls[mtid].gridButtonB.GetSwitchTargetState() == "active")
                            {
                                this.EditorPanel.gEditorSwitchTargetCreate = false;
                            }
                            else
                            {
                                this.EditorPanel.gEditorSwitchTargetCreate = true;
                            }
                        }
                    }
                }
                // The pressed cell is handled at once, so a single click also draws, erases or
                // adds a target.
                this.ButtonEnter();
            }
        }
    }

    /// <summary>
    /// Pointer-enter handler, also called by ButtonDown. It acts only while the left mouse button
    /// is held and no ball is being touched (touchBallIndex -1), so dragging across cells applies
    /// the same edit to each cell entered.
    /// </summary>
    public virtual void ButtonEnter()
    {
        if (Input.GetMouseButton(0) && this.MainScript.touchBallIndex == -1)
        {
            string mode = this.EditorPanel.GetMode();

            if (mode == "draw")
            {
                // Draw mode swaps the wall state of each cell entered.
                this.EditorPanel.DrawMode_SwapState(id);
            }
            else if (mode == "triggers")
            {
                // With a switch or invisible switch selected and the pointer on another cell, the
                // eraser-off path adds this cell as a target when the press set
                // gEditorSwitchTargetCreate, and otherwise takes the select-target path. With the
                // eraser on, the flag is forced to false before EditorDefineSwitchTarget is
                // called.
                if (this.EditorPanel.GetTriggerMode() == "switch" || this.EditorPanel.GetTriggerMode() == "invisibleswitch")
                {
                    if (this.EditorPanel.TriggersMode_SelectedTriggerIndex != -1)
                    {
                        if (this.EditorPanel.TriggersMode_SelectedTriggerIndex != id)
                        {
                            if (this.EditorPanel.IsEraserActive() == false)
                            {
                                if (this.EditorPanel.gEditorSwitchTargetCreate == true)
                                {
                                    this.EditorPanel.EditorDefineSwitchTarget(id);
                                }
                                // The flag is read again after EditorDefineSwitchTarget, as a
                                // separate test rather than an else.
                                if (this.EditorPanel.gEditorSwitchTargetCreate == false)
                                {
                                    this.EditorPanel.EditorSwapModeSelectTarget(id);
                                }
                            }
                            else
                            {
                                this.EditorPanel.gEditorSwitchTargetCreate = false;
                                this.EditorPanel.EditorDefineSwitchTarget(id);
                            }
                        }
                        else
                        {
                            // Erasing over the selected switch's own cell only buzzes.
                            if (this.EditorPanel.IsEraserActive() == true)
                            {
                                this.MainScript.SoundBuzz.Play();
                            }
                        }
                    }
                    else if (this.EditorPanel.IsEraserActive() == true)
                    {
                        // With no switch selected, the eraser removes the trigger of each cell
                        // dragged over.
                        this.EditorPanel.EditorGridEraseTrigger(id);
                    }
                }
                else if (this.EditorPanel.IsEraserActive() == true)
                {
                    // In other trigger modes the eraser removes triggers the same way.
                    this.EditorPanel.EditorGridEraseTrigger(id);
                }
            }
            else if (mode == "theme")
            {
                if (this.EditorPanel.IsEraserActive() == true)
                {
                    // Theme mode acts only with the eraser on, removing the prop of each cell
                    // entered.
                    this.EditorPanel.EditorGridEraseProp(id);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the tested wall's x and y match a ball's current cell or its origin cell
    /// in aBallsOrigin. Trigger placement and ball moves above call it to keep ball cells free. The
    /// id parameter hides the field, so any wall can be tested. Example: a ball at (3,5) with
    /// origin (2,5) makes the walls at (3,5) and (2,5) both return true.
    /// </summary>
    public virtual bool isBall(int id)
    {
        int i;
        bool r;

        r = false;
        if (this.MainScript.nBallsCount > 0)
        {
            for (i = 0; i < this.MainScript.nBallsCount; i++)
            {
                if (this.MainScript.aBalls[i].gridx == this.MainScript.Walls[id].x && this.MainScript.aBalls[i].gridy == this.MainScript.Walls[id].y)
                {
                    r = true;
                    break;
                }
            }
        }
        // Both loops check indices below nBallsCount, and a match in either loop is enough.
        if (this.MainScript.aBallsOrigin.Length > 0)
        {
            for (i = 0; i < this.MainScript.nBallsCount; i++)
            {
                if (this.MainScript.aBallsOrigin[i].x == this.MainScript.Walls[id].x && this.MainScript.aBallsOrigin[i].y == this.MainScript.Walls[id].y)
                {
                    r = true;
                    break;
                }
            }
        }
        return r;
    }

    /// <summary>
    /// Only logs the requested type; it changes no state.
    /// </summary>
    public virtual void SetToolState(string triggerType)
    {
        Debug.Log("SetToolState (" + triggerType + ") for button :" + id);
    }

    /// <summary>
    /// Returns the last state given to SetToggleState, such as "Normal", "Hilight", "b3" or "s".
    /// </summary>
    public virtual string GetState()
    {
        return this.state;
    }


    /// <summary>
    /// Applies a state to the cell's toggles. A key from Start ("b1" to "b4" or "d") turns that
    /// trigger toggle on and the main Button off. "Normal" turns off the remembered trigger toggle
    /// and the Button, and "Hilight" turns the Button on without touching the trigger toggles. Any
    /// other string, such as "e", "s" or "i", changes no toggle.
    /// </summary>
    public virtual void SetToggleState(string newState)
    {
        Debug.Log("SetToggleState (" + newState + ") for button :" + id);
        if (triggers.ContainsKey(newState))
        {
            this.currentTrigger = triggers[newState];
            this.currentTrigger.isOn = true;
            this.Button.isOn = false;
        }
        else
        {
            switch (newState)
            {
                case "Normal":
                    // currentTrigger is null when no key has been applied since the last "Normal",
                    // so it is checked before use.
                    if (this.currentTrigger != null)
                        this.currentTrigger.isOn = false;
                    this.currentTrigger = null;
                    this.Button.isOn = false;
                    break;
                case "Hilight":
                    this.Button.isOn = true;
                    break;
            }
        }
        // The string is stored for every input, whether or not it matched a case.
        this.state = newState;
    }

    /// <summary>
    /// "on" shows the marker without interaction, "off" hides it, and "active" shows it
    /// interactable; other strings do nothing. The parameter hides the state field, which stays
    /// unchanged, and unlike SetSwitchTarget no record of the marker state is kept.
    /// </summary>
    public virtual void SetTeleportTarget(string state)
    {

        switch (state)
        {
            case "on":
                this.teleportTarget.interactable = false;
                this.teleportTarget.gameObject.SetActive(true);
                break;
            case "off":
                this.teleportTarget.interactable = false;
                this.teleportTarget.gameObject.SetActive(false);
                break;
            case "active":
                this.teleportTarget.interactable = true;
                this.teleportTarget.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Uses the same three marker states as SetTeleportTarget, but records the string first, even
    /// when it matches no case, so GetSwitchTargetState returns exactly what was passed.
    /// </summary>
    public virtual void SetSwitchTarget(string state)
    {
        this.switchTargetState = state;

        switch (state)
        {
            case "on":
                this.switchTarget.interactable = false;
                this.switchTarget.gameObject.SetActive(true);
                break;
            case "off":
                this.switchTarget.interactable = false;
                this.switchTarget.gameObject.SetActive(false);
                break;
            case "active":
                this.switchTarget.interactable = true;
                this.switchTarget.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Returns "off" until SetSwitchTarget is first called. ButtonDown treats "on" and "active" as
    /// meaning the cell is already a target.
    /// </summary>
    public virtual string GetSwitchTargetState()
    {
        return this.switchTargetState;
    }
}
