/*
 * Runs the level's timed actions as Unity coroutines: level start-up, the demo that swaps to
 * random levels, switch cells that flip walls, and a ball reaching an exit. Each action is a small
 * class derived from Boo.Lang.GenericGenerator whose GetEnumerator builds a fresh enumerator. The
 * enumerator keeps its working values in fields, and its MoveNext drives a private C# iterator,
 * RunSteps. Every action reads and writes the shared MainScript state: the Walls grid, aBalls,
 * bAllowTouch and the undo stack aUndoHistorySwitchItems. A forward switch pushes one snapshot
 * onto that stack, and a later undo of the same switch pops it, so the two must stay paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;
using Mono.Data.Sqlite;
using UnityEngine.Analytics;

public partial class MainScript : MonoBehaviour {

    // Unity's Start: the startup, run by StageLoadCoroutine.
    public virtual void Start() {
        // Both fields are set to this instance before any coroutine starts, so code that runs
        // during loading can already reach the script through them.
        mainScript = scriptInstance = this;
        // The stage load runs as a coroutine on this behaviour, so Start returns at once and
        // loading continues across frames.
        StartCoroutine(new StageLoadCoroutine(this).GetEnumerator());
    }

    // The cell actions that Ball starts, and the web post queue's sender.
    public IEnumerator activateSwitch(int x, int y, int ball, bool fromTeleport) {
        // Returns the enumerator without starting it; the caller must pass it to StartCoroutine or
        // step it itself. Each call builds a new SwapBallsCoroutine, so several runs never share
        // state.
        return new SwapBallsCoroutine(x, y, ball, fromTeleport, this).GetEnumerator();
    }

    /// <summary>
    /// Same contract as activateSwitch, for cells whose trigger is "i"; this path has no ball
    /// argument and calls back to no ball.
    /// </summary>
    public IEnumerator activateInvisibleSwitch(int x, int y) {
        return new SwapWallsCoroutine(x, y, this).GetEnumerator();
    }

    /// <summary>
    /// ball is stored as an object and compared against nBallsExited at runtime by
    /// BallExitEnumerator.
    /// </summary>
    public IEnumerator activateExit(int ball) {
        return new BallExitCoroutine(ball, this).GetEnumerator();
    }

    /// <summary>
    /// Every call starts a separate StateRoutine through StartCoroutine, and calls do not wait for
    /// each other, so two quick calls run two senders at once.
    /// </summary>
    public void WebPostSubmit() {
        StartCoroutine(new StateRoutine(this).GetEnumerator());
    }

    internal sealed partial class DemoLevelSwapGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
        internal sealed partial class DemoLevelSwapEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
            [NonSerialized]
            private IEnumerator<UnityEngine.WaitForSeconds> steps;

            /// <summary>
            /// InvokeIndex holds the value of nDemoModeIndex that belonged to this run; when
            /// nDemoModeIndex changes, this loop ends at its next check.
            /// </summary>
            public DemoLevelSwapEnumerator(int nInvokeIndex, MainScript self_) {
                InvokeIndex = nInvokeIndex;
                Script = self_;
            }

            /// <summary>
            /// Builds the iterator on the first call, hands each value it yields to the base class
            /// through Yield, and once the iterator is done calls YieldDefault and returns false so
            /// Unity ends the coroutine.
            /// </summary>
            public override bool MoveNext() {
                if (steps == null) steps = RunSteps();
                if (steps.MoveNext()) return Yield(2, steps.Current);
                YieldDefault(1);
                return false;
            }

            private IEnumerator<UnityEngine.WaitForSeconds> RunSteps() {
                // The loop goes on only while no newer demo run has taken over; giving
                // nDemoModeIndex any other value stops this one within one 10-second wait.
                while (InvokeIndex == Script.nDemoModeIndex) {
                    // Swapping goes on only while the GUI shows the stage list or the home screen;
                    // any other mode ends the loop for good, and the run is not resumed.
                    if (Script.sGUIMode != "stages" && Script.sGUIMode != "home") {
                        // mode not matching: stop swapping
                        break;
                    }
                    // The per-pass values are cleared first, so a pass whose query finds no row
                    // cannot reuse the stage and index from the pass before.
                    Command = null;
                    Reader = null;
                    StageName = null;
                    LevelIndex = default(int);
                    Command = Script.SQLConnexionStages.CreateCommand();
                    // Picks one random level outside stage 0 whose indx differs from the current
                    // level index in any stage; with levelIndex 3, every row with indx 3 is left
                    // out, whatever its stage.
                    Command.CommandText = "SELECT stage,indx FROM levels WHERE stage != 0 AND indx != @levelIndex ORDER BY RANDOM() LIMIT 1;";
                    Command.Parameters.AddWithValue("@levelIndex", Script.oStage.levelIndex);
                    UnityEngine.Debug.Log(Command.CommandText);
                    Reader = Command.ExecuteReader();
                    // When no row matches, nothing is loaded and the loop only waits and tries
                    // again.
                    if (Reader.Read()) {
                        StageName = Reader.GetString(0);
                        LevelIndex = Reader.GetInt32(1);
                        // A last check on the run index right before the load; leaving here skips
                        // the levelLoad call as well as Reader.Close below.
                        if (InvokeIndex != Script.nDemoModeIndex) yield break;
                        Script.levelLoad(StageName, LevelIndex, Script.nSwappingIndex + 1, "slow");
                    }
                    Reader.Close();
                    // One level swap every 10 seconds for as long as the run stays current.
                    yield return new UnityEngine.WaitForSeconds(10);
                }
            }
        }
    }

    /// <summary>
    /// Switch action for a cell whose trigger is "s". A normal run saves a snapshot of every wall
    /// it may flip, flips the walls with an animation, and then lets the ball go on. An undo run
    /// pops the newest snapshot and restores it.
    /// </summary>
    [Serializable]
    internal sealed class SwapBallsCoroutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
        internal int StartX;
        internal int StartY;
        internal int BallIndex;
        internal bool IsFromTeleport;
        internal MainScript Script;

        public SwapBallsCoroutine(int x, int y, int nBallIndex, bool bIsFromTeleport, MainScript self_) {
            StartX = x;
            StartY = y;
            BallIndex = nBallIndex;
            IsFromTeleport = bIsFromTeleport;
            Script = self_;
        }

        /// <summary>
        /// Copies the constructor arguments into a new enumerator, so every enumeration begins from
        /// the start with clean fields.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
            return new SwapBallsEnumerator(StartX, StartY, BallIndex, IsFromTeleport, Script);
        }

        [Serializable]
        internal sealed class SwapBallsEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
            /// <summary>
            /// Working values live in fields rather than locals, so they stay readable and
            /// serializable while the iterator waits between yields.
            /// </summary>
            internal Wall CurrentWall;
            internal Wall SwapWall;
            internal bool CanSwap;
            internal int WallIndex;
            internal int StepIndex;
            internal int TargetX;
            internal int TargetY;
            internal int NextState;
            internal int ListWallIndex;
            internal UndoStepSwapItem SwapItem;
            internal UnityScript.Lang.Array UndoItems;
            internal UnityScript.Lang.Array SwappedWalls;
            internal string SwapMode;
            internal int UndoIndex;
            internal UndoStepSwapItem UndoStep;
            internal bool HasChanges;
            internal bool OutsideViewport;
            internal int StartX;
            internal int StartY;
            internal int BallIndex;
            internal bool IsFromTeleport;
            internal MainScript Script;

            /// <summary>
            /// Kept out of serialization; when it is null, MoveNext builds it again from RunSteps.
            /// </summary>
            [NonSerialized]
            private IEnumerator<UnityEngine.WaitForSeconds> steps;

            public SwapBallsEnumerator(int x, int y, int nBallIndex, bool bIsFromTeleport, MainScript self_)
            {
                StartX = x;
                StartY = y;
                BallIndex = nBallIndex;
                IsFromTeleport = bIsFromTeleport;
                Script = self_;
            }

            /// <summary>
            /// Same driving pattern as the other enumerators: the iterator is built lazily, its
            /// values go through Yield, and the run ends with YieldDefault and false.
            /// </summary>
            public override bool MoveNext()
            {
                if (steps == null) steps = RunSteps();
                if (steps.MoveNext()) return Yield(2, steps.Current);
                YieldDefault(1);
                return false;
            }

            private IEnumerator<UnityEngine.WaitForSeconds> RunSteps()
            {
                // Every field goes back to its starting value before each run; UndoItems and
                // SwappedWalls get new arrays, so nothing is added to an array that an earlier run
                // left behind.
                CurrentWall = null;
                SwapWall = null;
                CanSwap = true;
                WallIndex = 0;
                StepIndex = 0;
                TargetX = 0;
                TargetY = 0;
                NextState = 0;
                ListWallIndex = 0;
                SwapItem = null;
                UndoItems = new UnityScript.Lang.Array();
                SwappedWalls = new UnityScript.Lang.Array();
                SwapMode = null;
                UndoIndex = default(int);
                UndoStep = null;
                HasChanges = false;

                CurrentWall = Script.getItem(StartX, StartY);
                OutsideViewport = false;
                // Only a cell whose trigger is "s" does anything; for any other trigger the
                // iterator ends at once and doActionAfterSwaping is not called.
                if (CurrentWall.trigger == "s")
                {
                    if (Script.bUndoMode == true)
                    {
                        // Takes the newest entry on the undo stack. This relies on the forward
                        // branch below having pushed exactly one entry per switch, in the same
                        // order.
                        UndoIndex = Script.aUndoHistorySwitchItems.length - 1;
                        UndoItems = (UnityScript.Lang.Array)Script.aUndoHistorySwitchItems[UndoIndex];
                        // Writes every saved field back onto the wall at the saved x,y, then keeps
                        // the wall for the animation pass. The stored state is restored directly,
                        // not computed again.
                        for (StepIndex = 0; StepIndex < UndoItems.length; StepIndex++)
                        {
                            UndoStep = (UndoStepSwapItem)UndoItems[StepIndex];
                            SwapWall = Script.getItem(UndoStep.x, UndoStep.y);
                            SwapWall.trigger = UndoStep.trigger;
                            SwapWall.triggerdataX = UndoStep.triggerdataX;
                            SwapWall.triggerdataY = UndoStep.triggerdataY;
                            SwapWall.nSwapMode = UndoStep.nSwapMode;
                            SwapWall.nSwapPhase = UndoStep.nSwapPhase;
                            SwapWall.nActualState = UndoStep.nActualState;
                            SwapWall.state = UndoStep.state;
                            SwapWall.stateTarget = UndoStep.stateTarget;
                            SwapWall.nNextState = UndoStep.nNextState;
                            SwappedWalls.Add(SwapWall);
                        }
                        // Pops the entry it just replayed, so a second undo reaches the switch
                        // before this one.
                        Script.aUndoHistorySwitchItems.RemoveAt(UndoIndex);
                        // An entry holding no walls, made by a switch that could flip nothing,
                        // skips the animation, but the ball action below still runs.
                        if (SwappedWalls.length > 0)
                        {
                            for (WallIndex = 0; WallIndex < SwappedWalls.length; WallIndex++)
                            {
                                SwapWall = (SwappedWalls[WallIndex] as Wall);
                                if (Script.isInsideViewport(SwapWall.gameObject) == false)
                                {
                                    OutsideViewport = true;
                                    break;
                                }
                            }
                            // One AutoZoom call is enough once any restored wall lies outside the
                            // viewport; the search stops at the first such wall.
                            if (OutsideViewport == true) Script.AutoZoom();
                            // Touch stays off while the walls animate, so no new move can begin
                            // halfway through the restore.
                            Script.bAllowTouch = false;
                            for (WallIndex = 0; WallIndex < SwappedWalls.length; WallIndex++)
                            {
                                SwapWall = (SwappedWalls[WallIndex] as Wall);
                                // The wall returns to the nActualState it had when the snapshot
                                // was saved, rather than stepping forward with moveToNextState.
                                NextState = SwapWall.nActualState;
                                SwapMode = "switch";
                                // Past five walls the faster "switchmany" style is used: 5 walls
                                // animate as "switch", 6 as "switchmany".
                                if (SwappedWalls.length > 5) SwapMode = "switchmany";
                                SwapWall.moveToState(NextState, SwapMode);
                                // Undo staggers the walls by 0.01 s each, half the forward delay
                                // of 0.02 s.
                                yield return new UnityEngine.WaitForSeconds(0.01f);
                            }
                            Script.bAllowTouch = true;
                        }
                        // delayed ball action at exit after undoing the switch
                        Script.aBalls[BallIndex].doActionAfterSwaping(IsFromTeleport);
                    }
                    else
                    {
                        // First pass: snapshot only. No wall changes here, so the saved values are
                        // the state from before this switch.
                        for (StepIndex = 0; StepIndex < CurrentWall.triggerdataX.length; StepIndex++)
                        {
                            CanSwap = true;
                            // Each trigger entry is turned into its string form and parsed as an
                            // int; an entry that is not numeric throws FormatException and ends
                            // the coroutine.
                            TargetX = int.Parse(CurrentWall.triggerdataX[StepIndex] + "");
                            TargetY = int.Parse(CurrentWall.triggerdataY[StepIndex] + "");
                            SwapWall = Script.getItem(TargetX, TargetY);
                            NextState = SwapWall.computeNextState();
                            // Only a move into state 2 is checked against the balls: a wall whose
                            // next state is 2 is refused while any ball stands on its cell, and
                            // every other next state is allowed.
                            if (NextState == 2)
                            {
                                for (WallIndex = 0; WallIndex < Script.nBallsCount; WallIndex++)
                                {
                                    if (Script.aBalls[WallIndex].gridx == TargetX && Script.aBalls[WallIndex].gridy == TargetY)
                                    {
                                        CanSwap = false;
                                        break;
                                    }
                                }
                            }
                            if (CanSwap == true)
                            {
                                // The snapshot copies the wall's fields one by one together with
                                // its grid position; the undo branch above writes the same fields
                                // back.
                                SwapItem = new UndoStepSwapItem();
                                SwapItem.trigger = SwapWall.trigger;
                                SwapItem.triggerdataX = SwapWall.triggerdataX;
                                SwapItem.triggerdataY = SwapWall.triggerdataY;
                                SwapItem.nSwapMode = SwapWall.nSwapMode;
                                SwapItem.nSwapPhase = SwapWall.nSwapPhase;
                                SwapItem.nActualState = SwapWall.nActualState;
                                SwapItem.state = SwapWall.state;
                                SwapItem.stateTarget = SwapWall.stateTarget;
                                SwapItem.nNextState = SwapWall.nNextState;
                                SwapItem.x = TargetX;
                                SwapItem.y = TargetY;
                                SwappedWalls.Add(SwapItem);
                            }
                        }
                        // Pushed even when empty, so each forward switch adds exactly one entry
                        // and the next undo pops the matching one.
                        Script.aUndoHistorySwitchItems.Add(SwappedWalls);
                        // A new array is needed here, because the old one now belongs to the undo
                        // stack; the second pass fills this one with the Wall objects to animate.
                        SwappedWalls = new UnityScript.Lang.Array();
                        // Second pass: runs the same target and ball check again and this time
                        // applies the change.
                        for (StepIndex = 0; StepIndex < CurrentWall.triggerdataX.length; StepIndex++)
                        {
                            CanSwap = true;
                            TargetX = int.Parse(CurrentWall.triggerdataX[StepIndex] + "");
                            TargetY = int.Parse(CurrentWall.triggerdataY[StepIndex] + "");
                            SwapWall = Script.getItem(TargetX, TargetY);
                            NextState = SwapWall.computeNextState();
                            if (NextState == 2)
                            {
                                for (WallIndex = 0; WallIndex < Script.nBallsCount; WallIndex++)
                                {
                                    if (Script.aBalls[WallIndex].gridx == TargetX && Script.aBalls[WallIndex].gridy == TargetY)
                                    {
                                        CanSwap = false;
                                        UnityEngine.Debug.Log("BLOCK CAN't BE SWAPPED : " + TargetX + " " + TargetY);
                                        break;
                                    }
                                }
                            }
                            if (CanSwap == true)
                            {
                                ListWallIndex = SwapWall.index;
                                // A wall whose computed state equals its current state is skipped,
                                // so it neither animates nor counts toward the switchmany limit of
                                // five.
                                if (NextState != Script.Walls[ListWallIndex].state)
                                {
                                    // state and stateTarget are set in the Walls list before the
                                    // animation starts, so game logic sees the new layout at once
                                    // while moveToNextState plays it out.
                                    Script.Walls[ListWallIndex].state = NextState;
                                    Script.Walls[ListWallIndex].stateTarget = NextState;
                                    SwappedWalls.Add(SwapWall);
                                }
                            }
                        }
                        // With no changed walls, touch is never switched off and the ball action
                        // follows immediately.
                        if (SwappedWalls.length > 0)
                        {
                            // If any changed wall lies off screen, AutoZoom runs once before the
                            // animation starts.
                            for (WallIndex = 0; WallIndex < SwappedWalls.length; WallIndex++)
                            {
                                SwapWall = (SwappedWalls[WallIndex] as Wall);
                                if (Script.isInsideViewport(SwapWall.gameObject) == false)
                                {
                                    Script.AutoZoom();
                                    break;
                                }
                            }
                            // bIsSwapping is true only during the forward animation; the undo
                            // branch leaves it unchanged.
                            Script.bAllowTouch = false;
                            Script.bIsSwapping = true;
                            for (WallIndex = 0; WallIndex < SwappedWalls.length; WallIndex++)
                            {
                                SwapWall = (SwappedWalls[WallIndex] as Wall);
                                SwapMode = "switch";
                                if (SwappedWalls.length > 5) SwapMode = "switchmany";
                                SwapWall.moveToNextState(SwapMode);
                                // A 0.02 s step between walls; with 6 walls the last one starts
                                // about 0.1 s after the first.
                                yield return new UnityEngine.WaitForSeconds(0.02f);
                            }
                            // Both flags are cleared only after the last wall has started, before
                            // the ball action below.
                            Script.bAllowTouch = true;
                            Script.bIsSwapping = false;
                        }
                        // delayed ball action at exit after the switch
                        Script.aBalls[BallIndex].doActionAfterSwaping(IsFromTeleport);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flip action for a cell whose trigger is "i", with the same two passes and the same undo
    /// stack as SwapBallsCoroutine. This path calls AutoZoom nowhere, leaves bIsSwapping alone,
    /// does not read or write stateTarget, and calls no ball action.
    /// </summary>
    [Serializable]
    internal sealed class SwapWallsCoroutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
        internal int StartX;
        internal int StartY;
        internal MainScript Script;

        public SwapWallsCoroutine(int x, int y, MainScript self_) {
            StartX = x;
            StartY = y;
            Script = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
            // A fresh enumerator per call, as in SwapBallsCoroutine.
            return new SwapWallsEnumerator(StartX, StartY, Script);
        }

        [Serializable]
        internal sealed class SwapWallsEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
            internal Wall CurrentWall;
            internal Wall SwapWall;
            internal bool CanSwap;
            internal int WallIndex;
            internal int StepIndex;
            internal int TargetX;
            internal int TargetY;
            internal int NextState;
            internal int ListWallIndex;
            internal UndoStepSwapItem SwapItem;
            internal UnityScript.Lang.Array UndoItems;
            internal UnityScript.Lang.Array SwappedWalls;
            internal string SwapMode;
            internal int UndoIndex;
            internal UndoStepSwapItem UndoStep;
            internal int StartX;
            internal int StartY;
            internal MainScript Script;

            [NonSerialized]
            private IEnumerator<UnityEngine.WaitForSeconds> steps;

            public SwapWallsEnumerator(int x, int y, MainScript self_)
            {
                StartX = x;
                StartY = y;
                Script = self_;
            }

            /// <summary>
            /// The same lazy driver as the other enumerators.
            /// </summary>
            public override bool MoveNext()
            {
                if (steps == null) steps = RunSteps();
                if (steps.MoveNext()) return Yield(2, steps.Current);
                YieldDefault(1);
                return false;
            }

            private IEnumerator<UnityEngine.WaitForSeconds> RunSteps()
            {
                CurrentWall = null;
                SwapWall = null;
                CanSwap = true;
                WallIndex = 0;
                StepIndex = 0;
                TargetX = 0;
                TargetY = 0;
                NextState = 0;
                ListWallIndex = 0;
                SwapItem = null;
                UndoItems = new UnityScript.Lang.Array();
                SwappedWalls = new UnityScript.Lang.Array();
                SwapMode = null;
                UndoIndex = default(int);
                UndoStep = null;
                CurrentWall = Script.getItem(StartX, StartY);
                // Any trigger other than "i" ends the run with no change and no entry on the undo
                // stack.
                if (CurrentWall.trigger == "i")
                {
                    if (Script.bUndoMode == true)
                    {
                        // Pops the newest snapshot, which the forward branch of either switch
                        // action may have pushed, since both use the same stack.
                        UndoIndex = Script.aUndoHistorySwitchItems.length - 1;
                        UndoItems = (UnityScript.Lang.Array)Script.aUndoHistorySwitchItems[UndoIndex];
                        for (StepIndex = 0; StepIndex < UndoItems.length; StepIndex++)
                        {
                            UndoStep = (UndoStepSwapItem)UndoItems[StepIndex];
                            SwapWall = Script.getItem(UndoStep.x, UndoStep.y);
                            SwapWall.trigger = UndoStep.trigger;
                            SwapWall.triggerdataX = UndoStep.triggerdataX;
                            SwapWall.triggerdataY = UndoStep.triggerdataY;
                            SwapWall.nSwapMode = UndoStep.nSwapMode;
                            SwapWall.nSwapPhase = UndoStep.nSwapPhase;
                            SwapWall.nActualState = UndoStep.nActualState;
                            SwapWall.state = UndoStep.state;
                            SwapWall.nNextState = UndoStep.nNextState;
                            SwappedWalls.Add(SwapWall);
                        }
                        Script.aUndoHistorySwitchItems.RemoveAt(UndoIndex);
                        // Touch stays off while the restored walls animate, each 0.01 s after the
                        // one before.
                        if (SwappedWalls.length > 0)
                        {
                            Script.bAllowTouch = false;
                            for (WallIndex = 0; WallIndex < SwappedWalls.length; WallIndex++)
                            {
                                SwapWall = (SwappedWalls[WallIndex] as Wall);
                                NextState = SwapWall.nActualState;
                                SwapMode = "switch";
                                if (SwappedWalls.length > 5) SwapMode = "switchmany";
                                SwapWall.moveToState(NextState, SwapMode);
                                yield return new UnityEngine.WaitForSeconds(0.01f);
                            }
                            Script.bAllowTouch = true;
                        }
                    }
                    else
                    {
                        // First pass: snapshot of every wall the switch may flip, taken before any
                        // change is made.
                        for (StepIndex = 0; StepIndex < CurrentWall.triggerdataX.length; StepIndex++)
                        {
                            CanSwap = true;
                            TargetX = int.Parse(CurrentWall.triggerdataX[StepIndex] + "");
                            TargetY = int.Parse(CurrentWall.triggerdataY[StepIndex] + "");
                            SwapWall = Script.getItem(TargetX, TargetY);
                            NextState = SwapWall.computeNextState();
                            // As in SwapBallsCoroutine, only a move into state 2 is refused while
                            // any ball stands on the target cell.
                            if (NextState == 2)
                            {
                                for (WallIndex = 0; WallIndex < Script.nBallsCount; WallIndex++)
                                {
                                    if (Script.aBalls[WallIndex].gridx == TargetX && Script.aBalls[WallIndex].gridy == TargetY)
                                    {
                                        CanSwap = false;
                                        break;
                                    }
                                }
                            }
                            if (CanSwap == true)
                            {
                                SwapItem = new UndoStepSwapItem();
                                SwapItem.trigger = SwapWall.trigger;
                                SwapItem.triggerdataX = SwapWall.triggerdataX;
                                SwapItem.triggerdataY = SwapWall.triggerdataY;
                                SwapItem.nSwapMode = SwapWall.nSwapMode;
                                SwapItem.nSwapPhase = SwapWall.nSwapPhase;
                                SwapItem.nActualState = SwapWall.nActualState;
                                SwapItem.state = SwapWall.state;
                                SwapItem.nNextState = SwapWall.nNextState;
                                SwapItem.x = TargetX;
                                SwapItem.y = TargetY;
                                SwappedWalls.Add(SwapItem);
                            }
                        }
                        // One entry per forward flip, even when empty, keeps undo and redo paired.
                        Script.aUndoHistorySwitchItems.Add(SwappedWalls);
                        SwappedWalls = new UnityScript.Lang.Array();
                        // Second pass: only walls whose computed state differs from their current
                        // state are changed and queued for animation.
                        for (StepIndex = 0; StepIndex < CurrentWall.triggerdataX.length; StepIndex++)
                        {
                            CanSwap = true;
                            TargetX = int.Parse(CurrentWall.triggerdataX[StepIndex] + "");
                            TargetY = int.Parse(CurrentWall.triggerdataY[StepIndex] + "");
                            SwapWall = Script.getItem(TargetX, TargetY);
                            NextState = SwapWall.computeNextState();
                            if (NextState == 2)
                            {
                                for (WallIndex = 0; WallIndex < Script.nBallsCount; WallIndex++)
                                {
                                    if (Script.aBalls[WallIndex].gridx == TargetX && Script.aBalls[WallIndex].gridy == TargetY)
                                    {
                                        CanSwap = false;
                                        UnityEngine.Debug.Log("BLOCK CAN't BE SWAPPED : " + TargetX + " " + TargetY);
                                        break;
                                    }
                                }
                            }
                            if (CanSwap == true)
                            {
                                ListWallIndex = SwapWall.index;
                                if (NextState != Script.Walls[ListWallIndex].state)
                                {
                                    Script.Walls[ListWallIndex].state = NextState;
                                    SwappedWalls.Add(SwapWall);
                                }
                            }
                        }
                        // Animates the changed walls 0.01 s apart; past five walls the style is
                        // "switchmany".
                        if (SwappedWalls.length > 0)
                        {
                            Script.bAllowTouch = false;
                            for (WallIndex = 0; WallIndex < SwappedWalls.length; WallIndex++)
                            {
                                SwapWall = (SwappedWalls[WallIndex] as Wall);
                                SwapMode = "switch";
                                if (SwappedWalls.length > 5) SwapMode = "switchmany";
                                SwapWall.moveToNextState(SwapMode);
                                yield return new UnityEngine.WaitForSeconds(0.01f);
                            }
                            Script.bAllowTouch = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Exit action for a ball that reaches an exit. Balls must exit in index order; a ball that
    /// exits out of turn starts undo mode. When the last ball is out, the run scores the level,
    /// updates the stored stats and rewards, unlocks the next level, and opens the win panel.
    /// </summary>
    [Serializable]
    internal sealed class BallExitCoroutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
        /// <summary>
        /// Kept as an object, not an int, so comparisons and array lookups go through Boo runtime
        /// equality and unboxing.
        /// </summary>
        internal object BallIndex;
        internal MainScript Script;
        public BallExitCoroutine(object nBallIndex, MainScript self_)
        {
            BallIndex = nBallIndex;
            Script = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
            // Every enumeration starts a new exit run from the stored ball index.
            return new BallExitEnumerator(BallIndex, Script);
        }

        [Serializable]
        internal sealed class BallExitEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
            internal SqliteCommand Command;
            internal SqliteDataReader Reader;
            internal int NextLevelIndex;
            internal string LevelId;
            internal int NextLevelCandidate;
            internal string Text;
            internal jsExit Exit;
            internal UnityEngine.GameObject Ball;
            internal int Stars;
            internal int PreviousStars;
            internal int StarDelta;
            internal string Label;
            internal int OverShots;
            internal int Bonus;
            internal int Counter;
            internal int BlueberriesToAward;
            internal int StockToAward;
            internal int Points;
            internal int Score;
            internal int PreviousScore;
            internal bool IsStatsChanged;
            internal bool IsNewHighScore;
            internal string Payload;
            internal string GuiMode;
            internal int StarsGained;
            internal Boomlagoon.JSON.JSONObject StatsJson;
            internal Dictionary<string, object> AnalyticsData;
            internal object BallIndexObject;
            internal MainScript Script;

            [NonSerialized]
            private IEnumerator<UnityEngine.WaitForSeconds> steps;

            public BallExitEnumerator(object nBallIndex, MainScript self_) {
                BallIndexObject = nBallIndex;
                Script = self_;
            }

            /// <summary>
            /// The lazy driver: RunSteps is built on the first call and its end reports false.
            /// </summary>
            public override bool MoveNext() {
                if (steps == null) steps = RunSteps();
                if (steps.MoveNext()) return Yield(2, steps.Current);
                YieldDefault(1);
                return false;
            }

            private IEnumerator<UnityEngine.WaitForSeconds> RunSteps() {
                // Every score and reward field goes back to zero or empty, so nothing is carried
                // over from an earlier exit.
                Command = null;
                Reader = null;
                NextLevelIndex = 0;
                LevelId = string.Empty;
                NextLevelCandidate = default(int);
                Text = string.Empty;
                Exit = null;
                Ball = null;
                Stars = 0;
                PreviousStars = 0;
                StarDelta = 0;
                Label = string.Empty;
                OverShots = default(int);
                Bonus = default(int);
                Counter = default(int);
                BlueberriesToAward = 0;
                StockToAward = 0;
                Points = default(int);
                Score = default(int);
                PreviousScore = default(int);
                IsStatsChanged = false;
                IsNewHighScore = false;
                Payload = null;
                // A ball may exit only when its index equals the number of balls already out: with
                // none out, only ball 0 may exit; with two out, only ball 2.
                if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(BallIndexObject, Script.nBallsExited)) {
                    Script.SoundError.Play();
                    UnityEngine.GameObject ballObject = Script.aBalls[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(BallIndexObject)].gameObject;
                    Boo.Lang.Hash shakeArgs = new Boo.Lang.Hash();
                    shakeArgs.Add("amount", new UnityEngine.Vector3(0.4f, 0.4f, 0.4f));
                    iTween.ShakeScale(ballObject, shakeArgs);
                    // The one-second wait lets the error sound and shake play before undo mode
                    // takes over.
                    yield return new UnityEngine.WaitForSeconds(1);
                    // The run ends here, so the success path below never runs, bBallIsMoving at
                    // the end included.
                    Script.UndoModeStart(true);
                    yield break;
                }
                // The undo step is saved before any ball field changes, so undoing restores the
                // ball from before it climbed out.
                Script.UndoSaveStep(BallIndexObject, string.Empty, false, false);
                Script.selector.hide();
                Script.aBalls[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(BallIndexObject)].climb();
                // The counter goes up before the completion test below, so the last ball makes
                // nBallsExited equal nBallsCount.
                Script.nBallsExited = Script.nBallsExited + 1;
                // Grid -1,-1 takes the ball off the board, so the ball-on-cell checks in the
                // switch actions no longer find it.
                Script.aBalls[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(BallIndexObject)].gridx = -1;
                Script.aBalls[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(BallIndexObject)].gridy = -1;
                Script.aBalls[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(BallIndexObject)].isOut = true;
                Script.swapExits();
                Script.SoundExit.Play();
                // Scoring and saving run only when this exit was the last ball's.
                if (Script.nBallsExited == Script.nBallsCount) {
                    // The player's move list is written as the level's solution only when saving
                    // is on and the level has no solution yet.
                    if (Script.SAVESOLUTION == true && Script.oLevel.solutionDef.length == 0) {
                        Command = Script.SQLConnexionStages.CreateCommand();
                        Command.CommandText = "UPDATE levels SET solution = @solution WHERE id = @id;";
                        Command.Parameters.AddWithValue("@solution", Script.helpGamerSolution);
                        Command.Parameters.AddWithValue("@id", Script.oLevel.id);
                        Command.ExecuteNonQuery();
                        UnityEngine.Debug.Log("SAVE SOLUTION : " + Script.helpGamerSolution);
                    }
                    // Undo mode stops and both undo stacks are replaced with empty arrays, so a
                    // finished level cannot be undone.
                    Script.UndoModeStop();
                    Script.aUndoHistory = new UnityScript.Lang.Array();
                    Script.aUndoHistorySwitchItems = new UnityScript.Lang.Array();
                    GuiMode = Script.sGUIMode;
                    // Only game mode scores; editor mode just logs the solution, and any other
                    // mode skips to the end.
                    if (GuiMode == "game") {
                        // A level finished with help earns no stars, score or stats, yet the
                        // unlock, analytics and win panel below still run with Stars at 0.
                        if (!Script.wasHelping) {
                            // The thresholds are tested in order and a later match overwrites an
                            // earlier one: with star1 10, star2 8, star3 6 and 7 shots, Stars ends
                            // at 2.
                            if (Script.nShotsCount <= Script.aLevels[Script.oStage.levelIndex].star1) Stars = 1;
                            if (Script.nShotsCount <= Script.aLevels[Script.oStage.levelIndex].star2) Stars = 2;
                            if (Script.nShotsCount <= Script.aLevels[Script.oStage.levelIndex].star3) Stars = 3;
                            // Without stars the score falls as shots rise: par 8 with 12 shots
                            // gives 50 × 96 = 4800. With any stars the base is fixed: par 8 gives
                            // 250 × 108 = 27000.
                            if (Stars == 0) Score = 50 * (Script.aLevels[Script.oStage.levelIndex].par + 100 - Script.nShotsCount); else Score = 250 * (Script.aLevels[Script.oStage.levelIndex].par + 100);
                            // Only the no-star formula can go negative, once shots exceed par +
                            // 100; the clamp holds it at 0.
                            if (Score < 0) Score = 0;
                            // The star bonuses add up: one star adds 1200, two add 3600, three add
                            // 8600.
                            if (Stars >= 1) Score += 1200;
                            if (Stars >= 2) Score += 2400;
                            if (Stars >= 3) Score += 5000;
                            // OverShots equals shots minus star3, never more than zero here; each
                            // shot under star3 adds 3500. Par 8, star3 6, 5 shots: 27000 + 8600 +
                            // 3500 = 39100.
                            if (Stars == 3) {
                                OverShots = (Script.aLevels[Script.oStage.levelIndex].star3 - Script.nShotsCount) * -1;
                                if (OverShots < 0) Score += 3500 * UnityEngine.Mathf.Abs(OverShots);
                            }
                            // The old values are kept for the win panel, which shows the old and
                            // new results.
                            PreviousScore = Script.aLevels[Script.oStage.levelIndex].myStatScore;
                            PreviousStars = Script.aLevels[Script.oStage.levelIndex].myStatStars;
                            // A higher score than the stored one is kept in memory and flagged as
                            // a high score; this check alone writes nothing to the database.
                            if (Score > Script.aLevels[Script.oStage.levelIndex].myStatScore) {
                                IsNewHighScore = true;
                                Script.aLevels[Script.oStage.levelIndex].myStatScore = Score;
                                IsStatsChanged = true;
                            }
                            // Only an improvement in stars updates the stored stars and gives
                            // rewards; repeating a star count gives nothing.
                            if (Stars > PreviousStars) {
                                IsStatsChanged = true;
                                // The database row is updated only when the stage id is shorter
                                // than 6 characters; the in-memory stats below are updated either
                                // way.
                                if (Script.oStage.id.Length < 6) {
                                    Command = Script.SQLConnexionStats.CreateCommand();
                                    Command.CommandText = "UPDATE mystatlevels SET mystars = @stars,myscore = @score WHERE id = @id;";
                                    Command.Parameters.AddWithValue("@stars", Stars);
                                    Command.Parameters.AddWithValue("@score", Score);
                                    Command.Parameters.AddWithValue("@id", Script.aLevels[Script.oStage.levelIndex].myStatId);
                                    Command.ExecuteNonQuery();
                                }
                                // Rewards follow the gain, not the total: moving from 1 star to 3
                                // gives 2 blueberries and 2 stock, while a first 3-star finish
                                // gives 3 and 5.
                                StarDelta = Stars - PreviousStars;
                                if (StarDelta > 0) {
                                    BlueberriesToAward = StarDelta;
                                    StarsGained = StarDelta;
                                    if (StarsGained == 3) StockToAward = 5; else
                                        if (StarsGained == 2) StockToAward = 2; else
                                            if (StarsGained == 1) StockToAward = 1;
                                    if (BlueberriesToAward > 0) Script.BlueberriesUpdate(BlueberriesToAward, false);
                                    if (StockToAward > 0) Script.StockUndoUpdate(StockToAward, false);
                                }
                                // The in-memory record and the level button both show the new star
                                // count.
                                Script.aLevels[Script.oStage.levelIndex].myStatStars = Stars;
                                Script.oStage.selectedLevel.SetStars(Stars);
                            }
                            // A stored shot count of 0 means no record yet, so the first finish
                            // always saves its shots; after that, only a lower count does.
                            if (Script.nShotsCount < Script.aLevels[Script.oStage.levelIndex].myStatShots || Script.aLevels[Script.oStage.levelIndex].myStatShots == 0) {
                                IsStatsChanged = true;
                                if (Script.oStage.id.Length < 6) {
                                    Command = Script.SQLConnexionStats.CreateCommand();
                                    Command.CommandText = "UPDATE mystatlevels SET myshots = @shots,myscore = @score WHERE id = @id;";
                                    Command.Parameters.AddWithValue("@shots", Script.nShotsCount);
                                    Command.Parameters.AddWithValue("@score", Score);
                                    Command.Parameters.AddWithValue("@id", Script.aLevels[Script.oStage.levelIndex].myStatId);
                                    Command.ExecuteNonQuery();
                                }
                                Script.aLevels[Script.oStage.levelIndex].myStatShots = Script.nShotsCount;
                            }
                            // Finishing at par or under marks the level button as perfect.
                            if (Script.nShotsCount <= Script.aLevels[Script.oStage.levelIndex].par) Script.oStage.selectedLevel.isPerfect = true;
                            Script.oStage.selectedLevel.Enable();
                            // The local log gets an entry only when some stat changed, keyed t
                            // stars, s score, h shots, si stage id, li level index.
                            if (IsStatsChanged == true) {
                                StatsJson = new Boomlagoon.JSON.JSONObject();
                                StatsJson.Add("t", new Boomlagoon.JSON.JSONValue(Stars.ToString()));
                                StatsJson.Add("s", new Boomlagoon.JSON.JSONValue(Score.ToString()));
                                StatsJson.Add("h", new Boomlagoon.JSON.JSONValue(Script.nShotsCount.ToString()));
                                StatsJson.Add("si", new Boomlagoon.JSON.JSONValue(Script.oStage.id));
                                StatsJson.Add("li", new Boomlagoon.JSON.JSONValue(Script.oStage.levelIndex.ToString()));
                                Script.LocalLogScoreUpdate(StatsJson);
                                Script.localLog.submit();
                            }
                        }
                        // When this is not the last level, the loop moves past levels that already
                        // have a shot record, but never beyond the last index. With count 10,
                        // current 2, and levels 3 and 4 solved, level 5 is the one unlocked.
                        if (Script.oStage.levelIndex < Script.oStage.count - 1) {
                            NextLevelCandidate = Script.oStage.levelIndex + 1;
                            while (NextLevelCandidate < Script.oStage.count - 1 && Script.aLevels[NextLevelCandidate].myStatShots > 0) NextLevelCandidate++;
                            Script.oStage.levelbuttons[NextLevelCandidate].Enable();
                        } else {
                            // On the last level a popup is shown for 5 seconds and touch stays
                            // off.
                            NextLevelIndex = -1;
                            Script.PopinMessageSmall.Display("OK", string.Empty, string.Empty, "Congratulations\nStage finished!", 5);
                            Script.bAllowTouch = false;
                        }
                        // The analytics event goes out for every game-mode finish, helped finishes
                        // included.
                        AnalyticsData = new Dictionary<string, object>();
                        AnalyticsData.Add("stage", Script.oStage.id);
                        AnalyticsData.Add("level", Script.oStage.levelIndex);
                        AnalyticsData.Add("shots", Script.nShotsCount);
                        AnalyticsData.Add("stars", Stars);
                        AnalyticsData.Add("perfect", Script.oStage.selectedLevel.isPerfect);
                        Analytics.CustomEvent("level_complete", AnalyticsData);
                        // Speed-run mode skips the win panel and goes to the next level at once
                        // through the panel's own callback.
                        if (!Script.IsSpeedRunMode) Script.StartCoroutine(Script.GUIWinPanel.Open(IsNewHighScore, PreviousStars, PreviousScore, Stars)); else Script.GUIWinPanel.NextLevelClick_Callback();
                    } else
                        if (GuiMode == "editor") UnityEngine.Debug.Log("GAMER SOLUTION : " + Script.helpGamerSolution);
                }
                // Reached on the success path, whether or not this was the last ball; it clears
                // the ball-moving flag for the next move.
                Script.bBallIsMoving = false;
            }
        }
    }

    [Serializable]
    internal sealed partial class StageLoadCoroutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
        /// <summary>
        /// The MainScript instance the stage loader works on.
        /// </summary>
        internal MainScript Script;
        public StageLoadCoroutine(MainScript self_)
        {
            Script = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
            // Each enumeration starts loading anew with its own field values.
            return new StageLoadEnumerator(Script);
        }

        [Serializable]
        internal sealed partial class StageLoadEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
            /// <summary>
            /// The loader's working values, kept in fields so they persist across the frames in
            /// which loading pauses.
            /// </summary>
            internal int Level;
            internal int Count;
            internal string GamerFile;
            internal string LogFile;
            internal string LogText;
            internal float Progress;
            internal float Timeout;
            internal SqliteCommand Command;
            internal SqliteDataReader Reader;
            internal UnityEngine.GameObject WallCube;
            internal string AppPath;
            internal string DocPath;
            internal string StreamPath;
            internal UnityEngine.WWW Download;
            internal bool HasColumn;
            internal int WallIndex;
            internal int Retries;
            internal int Index;
            internal UnityEngine.Vector3 WallAngles;
            internal UnityEngine.Quaternion Rotation;
            internal UnityEngine.Vector3 WallPosition;
            internal int Width;
            internal int Height;
            internal int Depth;
            internal int Columns;
            internal int Rows;
            internal UnityEngine.GameObject Marker;
            internal int WallRotation;
            internal MainScript Script;
            public StageLoadEnumerator(MainScript self_)
            {
                Script = self_;
            }
        }
    }
}
