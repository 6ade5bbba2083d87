/*
 * Saves and deletes the player's own levels, resets a level in play, and handles stage choice,
 * music and a few file helpers for MainScript. levelStringify turns Walls, WallsOriginStates and
 * aBallsOrigin into a balls string and a walls string. LevelSave stores both in the local mylevels
 * table and in aLevels, and levelTrash deletes that row and reloads stage "0". levelRefresh puts
 * balls, walls and exit doors back to their origin states without reloading the level. The stage
 * buttons go through stageClick, which can fade out and pause the music first, then defers
 * stageLoad by 0.7 s and swaps the GUI to game mode. Starting menu music pauses game music and the
 * other way round, and each start caps the volume at defaultMusicVolume.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using Mono.Data.Sqlite;
using HTTP;
using Boomlagoon.JSON;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

public partial class MainScript : MonoBehaviour
{
    #region level CREATOR

    /// <summary>
    /// Returns an Array of two strings: index 0 holds the ball start positions and index 1 holds
    /// the wall records. LevelSave reads them in that order, so the order must not change. The loop
    /// runs over Walls but reads WallsOriginStates by the same index, so both arrays must be at
    /// least as long as Walls.
    /// </summary>
    public virtual Array levelStringify()
    {
        int i = 0;
        int j = 0;
        string sLevelWalls = string.Empty;
        string sLevelBallsStartPos = string.Empty;
        Array fullString = new Array();
        string sWallString = string.Empty;
        string sWallStatesTemp = null;

        Vector2 vecTemp;

        #region stringify walls
        // Each wall record is its origin state, then sPropType, nSwapMode, the decimal value of
        // its states, the trigger letter and the trigger data, ended by ";". None of these parts
        // has a separator of its own, so the reader depends on this exact order.
        for (i = 0; i < Walls.Length; i++)
        {
            // Origin State (start from state during level edition)
            sWallString = WallsOriginStates[i].ToString();
            // Type
            sWallString = sWallString + Walls[i].sPropType;
            // SWITCH MODE
            sWallString = sWallString + Walls[i].nSwapMode;
            // States
            try
            {
                // Walls[i].states is read as a base-2 string and written in decimal, so "101" is
                // stored as "5".
                sWallStatesTemp = System.Convert.ToInt32(Walls[i].states, 2).ToString();
            }
            catch (System.Exception err)
            {
                // Any parse failure writes "0", so one bad wall does not stop the whole level from
                // being serialized.
                sWallStatesTemp = "0";
            }
            sWallString = sWallString + sWallStatesTemp;
            // Trigger type and data
            if (Walls[i].trigger != null)
            {
                // The trigger letter is written before its data. When a wall has no trigger, "0"
                // is written in its place.
                sWallString = sWallString + Walls[i].trigger;
                string triggerType = Walls[i].trigger;
                switch (triggerType)
                {
                    // A "b" trigger writes triggerdatastr after the letter, with no padding.
                    case "b":
                        sWallString = sWallString + Walls[i].triggerdatastr;
                        break;
                    case "s":
                        // Each target cell is written as a two-digit x and a two-digit y, and
                        // cells are separated by ",". For example, the cells (3,12) and (10,5)
                        // become "0312,1005".
                        for (j = 0; j < Walls[i].triggerdataX.length; j++)
                        {
                            // Values under 10 get a leading "0". This keeps every coordinate two
                            // characters wide, because x and y sit side by side with no separator
                            // between them.
                            if (int.Parse("" + Walls[i].triggerdataX[j]) < 10)
                            {
                                sWallString = sWallString + "0" + Walls[i].triggerdataX[j];
                            }
                            else
                            {
                                sWallString = sWallString + Walls[i].triggerdataX[j];
                            }
                            if (int.Parse("" + Walls[i].triggerdataY[j]) < 10)
                            {
                                sWallString = sWallString + "0" + Walls[i].triggerdataY[j];
                            }
                            else
                            {
                                sWallString = sWallString + Walls[i].triggerdataY[j];
                            }
                            // The comma goes only between cells, so the list never ends with a
                            // trailing comma.
                            if (j < Walls[i].triggerdataX.length - 1)
                            {
                                sWallString = sWallString + ",";
                            }
                        }
                        break;
                    // An "i" trigger writes triggerdatastr first, then the same padded cell list
                    // as an "s" trigger.
                    case "i":
                        Debug.Log ("ISWITCH HERE");
                        sWallString = sWallString + Walls[i].triggerdatastr;
                        for (j = 0; j < Walls[i].triggerdataX.length; j++)
                        {
                            if (int.Parse("" + Walls[i].triggerdataX[j]) < 10)
                            {
                                sWallString = sWallString + "0" + Walls[i].triggerdataX[j];
                            }
                            else
                            {
                                sWallString = sWallString + Walls[i].triggerdataX[j];
                            }
                            if (int.Parse("" + Walls[i].triggerdataY[j]) < 10)
                            {
                                sWallString = sWallString + "0" + Walls[i].triggerdataY[j];
                            }
                            else
                            {
                                sWallString = sWallString + Walls[i].triggerdataY[j];
                            }
                            if (j < Walls[i].triggerdataX.length - 1)
                            {
                                sWallString = sWallString + ",";
                            }
                        }
                        break;
                    // A "d" trigger writes only its first cell, padded the same way. For x=3 and
                    // y=12 it writes "0312".
                    case "d":
                        if (int.Parse("" + Walls[i].triggerdataX[0]) < 10)
                        {
                            sWallString = sWallString + "0" + Walls[i].triggerdataX[0];
                        }
                        else
                        {
                            sWallString = sWallString + Walls[i].triggerdataX[0];
                        }
                        if (int.Parse("" + Walls[i].triggerdataY[0]) < 10)
                        {
                            sWallString = sWallString + "0" + Walls[i].triggerdataY[0];
                        }
                        else
                        {
                            sWallString = sWallString + Walls[i].triggerdataY[0];
                        }
                        break;
                    // An "e" trigger writes nothing after its letter.
                    case "e":
                        break;
                }
            }
            else
            {
                sWallString = sWallString + "0";
            }
            // Concat for one Layer Wall
            sLevelWalls = sLevelWalls + sWallString + ";";
        }
        #endregion
        #region stringify balls
        // Ball positions are written as "x,y" and joined by ":". For example, two balls at (3,4)
        // and (5,6) give "3,4:5,6".
        for (i = 0; i < aBallsOrigin.Length; i++)
        {
            sLevelBallsStartPos = sLevelBallsStartPos + aBallsOrigin[i].x + "," + aBallsOrigin[i].y;
            if (i < aBallsOrigin.Length - 1)
            {
                sLevelBallsStartPos = sLevelBallsStartPos + ":";
            }
        }
        fullString.Add(sLevelBallsStartPos);
        fullString.Add(sLevelWalls);
        return fullString;
        #endregion
    }

    /// <summary>
    /// Refuses when oStage.count is already 24 or more. Otherwise, if aLevels has more than one
    /// entry, it asks through a YESNO popup tagged "leveladd" whether to copy the current level. If
    /// not, it starts levelAdd("empty", false) directly.
    /// </summary>
    public virtual void levelAddClick()
    {
        if (oStage.count >= 24)
        {
            PopinMessageSmall.Display("OK", "leveladd", String.Empty, "You can't edit more than 24 levels", 3);
            SoundBuzz.Play();
            return;
        }

        GUIInspectorPanel.HelpArrowHide();

        // With at most one level in aLevels, the copy question is skipped and an empty level is
        // created.
        if (aLevels.Length > 1)
        {
            PopinMessageSmall.Display("YESNO", "leveladd", String.Empty, "You are about to create a new level.\nDo you want to make a copy of the current one?", 0);
        }
        else
        {
            StartCoroutine(levelAdd("empty", false));
        }
    }

    public virtual void levelTrashClick()
    {
        // Only shows the confirmation popup tagged "leveltrash". The delete itself is done by
        // levelTrash.
        PopinMessageSmall.Display("YESNO", "leveltrash", String.Empty, "You are about to destroy the current level.\nAre you sure you want to do that?", 0);
    }

    /// <summary>
    /// Deletes the current level's row from mylevels, then reloads stage "0" and plays the win
    /// sound after half a second.
    /// </summary>
    public virtual IEnumerator levelTrash()
    {
        Debug.Log ("levelTrash");
        SqliteCommand SQLCommand = null;
        SQLCommand = SQLConnexionStats.CreateCommand();
        // The delete matches both the level id and oGamer.id, so it only removes a row that
        // belongs to the current account.
        SQLCommand.CommandText = "DELETE FROM mylevels where id = @id AND accountid = @accountid;";
        SQLCommand.Parameters.Add(new SqliteParameter("@id", aLevels[oStage.levelIndex].id));
        SQLCommand.Parameters.Add(new SqliteParameter("@accountid", oGamer.id));
        Debug.Log (SQLCommand.CommandText);
        SQLCommand.ExecuteNonQuery();

        // The reload happens right after the delete, so the current aLevels entry is not used
        // again after its row is gone.
        stageLoad("0", -1, true);
        yield return new WaitForSeconds(0.5f);
        SoundWin.Play();
    }

    public virtual void levelTrash_Callback(string jsonString)
    {
    }

    /// <summary>
    /// Parses the reply as JSON. An empty "e" means success: the number under "l" is passed to
    /// stageLoad as the level to open in stage "0". A non-empty "e" is logged. A parse or read
    /// exception is caught and logged, and no level is loaded.
    /// </summary>
    public virtual void levelAdd_CallBack (string jsonString) {
        Debug.Log("levelAdd_CallBack : " + jsonString);
            // Setting internal vars
            string errorstr = null;
            int levelnumber = 0 ;
            // Reading Json Object
            JSONObject o = null;
            try{
                o = JSONObject.Parse(jsonString);
                errorstr = o.GetString("e");
                if(errorstr==string.Empty){
                    levelnumber = (int)o.GetNumber("l");
                    stageLoad("0", levelnumber, true);
                } else {
                    Debug.Log("levelAdd_CallBack ERROR : " + errorstr);
                }
            }catch (Exception ex){
             Debug.Log("********** Error BBB : " + ex.ToString());
            }
        }
    public virtual void LevelSave()
    {
        Debug.Log("Save !");
        // levelStringify returns the ball string at index 0 and the wall string at index 1. The
        // casts below depend on that order.
        Array LevelStringified = levelStringify();
        string stringLevelBallsStartPos = string.Empty;
        string stringLevelWalls = string.Empty;
        string sStageTheme = string.Empty;
        string sCurrentLevelID = null;
        stringLevelBallsStartPos = (string)LevelStringified[0];
        stringLevelWalls = (string)LevelStringified[1];
        sStageTheme = oTheme.codeName;
        // Reads the current level's id and records the theme on both oLevel and the entry in
        // aLevels, with the saved grid and balls.
        sCurrentLevelID = aLevels[oStage.levelIndex].id;
        oLevel.theme = oTheme.codeName;
        aLevels[oStage.levelIndex].theme = oTheme.codeName;
        aLevels[oStage.levelIndex].itemsDef = stringLevelWalls;
        // ballsDef receives the ball string split on ":", the same separator levelStringify puts
        // between balls.
        aLevels[oStage.levelIndex].ballsDef = stageDefSplit(stringLevelBallsStartPos, ':');
        // The player's level is kept in the local mylevels table, as levelAdd made it.
        SqliteCommand SQLCommand = SQLConnexionStats.CreateCommand();
        // The update matches both id and accountid, so it only changes a row of the current
        // account.
        SQLCommand.CommandText = "UPDATE mylevels SET balls = @balls, grid = @grid, theme = @theme WHERE id = @id AND accountid = @accountid;";
        SQLCommand.Parameters.AddWithValue("@balls", stringLevelBallsStartPos);
        SQLCommand.Parameters.AddWithValue("@grid", stringLevelWalls);
        SQLCommand.Parameters.AddWithValue("@theme", sStageTheme);
        SQLCommand.Parameters.AddWithValue("@id", sCurrentLevelID);
        SQLCommand.Parameters.AddWithValue("@accountid", oGamer.id);
        SQLCommand.ExecuteNonQuery();
        // The editor is marked as saved and the sound plays only after ExecuteNonQuery returns. If
        // the query throws, neither of them happens.
        GUIEditor.WasSaved();
        SoundWin.Play();
    }

    /// <summary>
    /// Parses the reply as JSON. An empty "e" counts as success: it shows a confirmation, marks the
    /// editor as saved, removes the "l" number (as a string) from aLevelsCache and plays the win
    /// sound. A non-empty "e" is only logged. Any exception shows an error popup and logs the
    /// exception.
    /// </summary>
    public virtual void LevelSave_CallBack(string jsonString)
    {
        Debug.Log("levelSave_CallBack : " + jsonString);
        string errorstr = null;
        string gameOrigin = null;
        string y = null;
        string z = null;
        string levelData = null;
        int levelnumber = 0;
        string levelID = null;
        string stageID = null;
        // Reading Json Object
        JSONObject o = null;
        try
        {
            o = JSONObject.Parse(jsonString);
            errorstr = o.GetString("e");
            if (errorstr == string.Empty)
            {
                levelnumber = (int)o.GetNumber("l");
                stageID = levelnumber.ToString();
                PopinMessageSmall.Display("OK", string.Empty, string.Empty, "Level saved successfully", 3);

                GUIEditor.WasSaved();
                // Invalid cache on previous stage-level.json
                aLevelsCache.Remove(stageID);
                SoundWin.Play();

            }
            else
            {
                Debug.Log("levelSave_CallBack ERROR : " + errorstr);
            }
        }
        catch (Exception ex)
        {
            PopinMessageSmall.Display("OK", string.Empty, string.Empty, "There was an error when trying to load a level from the cloud. Please try again later.", 3);
            Debug.Log(ex.ToString());
        }

    }

    #endregion

    /// <summary>
    /// Sets the level back to its starting layout without reloading it. It clears help, shot and
    /// undo state, stops moving balls, returns walls to their origin states and balls to
    /// aBallsOrigin, and sends the exit doors back to node 0.
    /// </summary>
    public virtual void levelRefresh()
    {
        Debug.Log ("REFRESH");

        int i = 0;
        int nWallsToMove = 0;
        GameObject goExitDoor = null;
        jsExit jsExitDoor = null;
        int nOriginState;
        bool bSomethingIsOutOfView = false;

        // A reset is refused with the error sound while walls are swapping.
        if(bIsSwapping == true){
            SoundError.Play();
            return;
        }

        helpGamerSolution = string.Empty;
        isHelping = false;
        wasHelping = false;
        bNextShotUseMyrtille = false;
        bLevelIsLost = false;
        nBallsExited = 0;

        Debug.Log ("MODE : " + sGUIMode);

        ShotsUpdate(0);
        selector.hide();

        UndoModeStop();
        aUndoHistory = new Array();
        aUndoHistorySwitchItems = new Array();

        if (GUIEditor.IsActive() == true) {
            GUIEditor.TriggerUnselect();
            GUIEditor.ShowAllTriggers();
        }


        // Balls caught mid-move are made kinematic and stopped, and any running action is
        // cancelled. Balls that are out are unparented before they come back.
        if (bBallIsMoving == true) {
            Debug.Log ("BALL IS MOVING");
            bBallIsMoving = false;
            for (i = 0; i < nBallsCount; i++) {
                aBalls[i].GetComponent<Rigidbody>().isKinematic = true;
                aBalls[i].bMove = false;
                if (aBalls[i].bIsDoingAnAction == true) {
                    aBalls[i].cancelAction();
                }
                if (aBalls[i].isOut == true) {
                    aBalls[i].transform.parent = null;
                }
            }
        }

        for (i = 0; i < nBallsCount; i++) {
            aBalls[i].comeBack();
        }

        if(GUIWinPanel.IsOpened()) GUIWinPanel.Close();

        nWallsToMove = 0;
        // nSwapPhase is set to 1 on every wall. Only walls whose state differs from the origin are
        // moved, unless the level crashed, in which case every wall is moved.
        for (i = 0; i < WallsOriginStates.Length; i++) {
            nOriginState = WallsOriginStates[i];
            Walls[i].nSwapPhase=1;
            if ((nOriginState != Walls[i].state) || (bLevelIsCrashed == true)) {
                nWallsToMove = nWallsToMove + 1;
                Walls[i].stateTarget = nOriginState;
                // A crashed level uses the "quick" move and a normal reset uses "fast".
                if (bLevelIsCrashed == true) {
                    Walls[i].moveToState(nOriginState, "quick");
                } else {
                    Walls[i].moveToState(nOriginState, "fast");
                }
                // Only a wall moving to a non-zero origin state that is outside the viewport sets
                // the auto-zoom flag.
                if ((nOriginState != 0) && (isInsideViewport(Walls[i].gameObject) == false)) {
                    bSomethingIsOutOfView = true;
                }
            }
        }
        // This must stay after the wall loop, because the loop reads bLevelIsCrashed to choose
        // which walls to move and how.
        bLevelIsCrashed = false;
        
        // Auto-zoom is skipped while the editor is active.
        if ( (!GUIEditor.IsActive()) && (bSomethingIsOutOfView == true) ) {
            AutoZoom();
        }


        // Grid y maps to world -z at height 1: origin (3,4) is placed at (3,1,-4).
        for (i = 0; i < nBallsCount; i++) {
            Debug.Log ("Refresh Position of BAll : " + i);
            aBalls[i].bMove = false;
            aBalls[i].gridx = (int)aBallsOrigin[i].x;
            aBalls[i].gridy = (int)aBallsOrigin[i].y;
            aBalls[i].transform.position = new Vector3(aBallsOrigin[i].x, 1, -aBallsOrigin[i].y);
            aBalls[i].vTargetPosition = aBalls[i].transform.position;
            aBalls[i].transform.rotation = Quaternion.Euler(0, 0, 0);
            aBalls[i].sDirection = string.Empty;
            aBalls[i].nextAction = 0;
            aBalls[i].bCancelAction = false;
            aBalls[i].bIsDoingAnAction = false;
            if (aBalls[i].transform.gameObject.activeSelf == false) {
                aBalls[i].transform.gameObject.SetActive(true);
            }
            aBalls[i].isOut = false;
            // A push particle is played at each ball's reset position.
            ParticlePushEmit(i);
        }
        bBallIsMoving = false;
        //coroutine disabled when level's winned. we use true on bAllowTouch when its done
        bAllowTouch = true;

        // Disable Doors and re-move them to Node 0 !

        if (aLevelExits.Count > 0) {
            // Null entries in aLevelExits are skipped.
            for (i = 0; i < aLevelExits.Count; i++) {
                goExitDoor = aLevelExits[i];
                if (goExitDoor != null) {
                    jsExitDoor = goExitDoor.GetComponent("jsExit") as jsExit;
                    jsExitDoor.moveTo(0);
                }
            }
        }
        selector.hide();
    }

    /// <summary>
    /// nBallIndex must hold a boxed int. It is unboxed to index aBalls, and the push effect is
    /// moved to that ball and played.
    /// </summary>
    public virtual void ParticlePushEmit(object nBallIndex)
    {
        goPush.transform.position = aBalls[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(nBallIndex)].transform.position;
        psPush.Play(true);
    }

    /// <summary>
    /// Works the same way as ParticlePushEmit, but plays the teleport effect at the ball.
    /// </summary>
    public virtual void ParticleTeleportEmit(object nBallIndex)
    {
        goParticleTeleport.transform.position = aBalls[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(nBallIndex)].transform.position;
        psParticleTeleport.Play(true);
    }

    /// <summary>
    /// start picks between the start and end column effects. The chosen one is moved to v3Position,
    /// activated and played.
    /// </summary>
    public virtual void ParticleTeleportColumnEmit(Vector3 v3Position, bool start)
    {
        if (start == true) {
            goParticleTeleportColumnStart.transform.position = v3Position;
            goParticleTeleportColumnStart.SetActive(true);
            psParticleTeleportColumnStart.Play(true);
        } else {
            goParticleTeleportColumnEnd.transform.position = v3Position;
            goParticleTeleportColumnEnd.SetActive(true);
            psParticleTeleportColumnEnd.Play(true);
        }
    }

    #region --- TOOLS ---

    /// <summary>
    /// Does nothing when the source file is missing or the destination already exists, so an
    /// existing file is never overwritten.
    /// </summary>
    void  CopyFile (string sourceFile  , string destFile)
    {
            if(IsFileExists(sourceFile)==false){
                return;
            }

            if(IsFileExists(destFile)){
            return;
            }
            System.IO.File.Copy(sourceFile,destFile);
    }

    bool IsFileExists(string file)
    {
        return File.Exists(file);
    }

    bool IsFolderExists(string folder)
    {
        return Directory.Exists(folder);
    }

    DirectoryInfo CreateFolder(string folder)
    {
        return Directory.CreateDirectory(folder);
    }

     void DeleteFolder(string folder)
    {
        // The delete is recursive, so everything inside the folder is removed as well.
        Directory.Delete(folder, true);
    }

     /// <summary>
     /// Returns the whole file text, or logs the path and returns an empty string when the file is
     /// missing.
     /// </summary>
     string ReadFile(string file)
    {
            //read a file
            string pwd = Application.dataPath;
            if(IsFileExists(file)){
                return System.IO.File.ReadAllText(file);
            } else {
                Debug.Log("Error opening: " + file + " for reading.");
                return string.Empty;
            }
    }

    void WriteFile(string file, string text)
    {
            // File.WriteAllText creates the file or replaces its contents.
            System.IO.File.WriteAllText(file, text);
    }
    #endregion



    #region  SOUNDS
    //Sounds
    public virtual void AudioPlay(AudioClip sound) {
        // PlayOneShot plays the clip on this object's AudioSource without stopping sounds that are
        // already playing.
        GetComponent<AudioSource>().PlayOneShot(sound);
    }
    #endregion

    /// <summary>
    /// Toggles music and stores the choice in the accounts row whose localid is oGamer.id. Off sets
    /// the volume and the stored value to 0 and pauses the menu music. On restores
    /// defaultMusicVolume in both places and starts the menu music.
    /// </summary>
    public virtual void GUIMusicSwap()
    {
        SqliteCommand SQLCommand = null;
        Debug.Log ("OK");

        if (bMusicIsOn == true) {
            bMusicIsOn = false;
            oGamer.musicVolume = 0;
            musicMenuStop(true);

            SQLCommand = SQLConnexionStats.CreateCommand();
            SQLCommand.CommandText = "UPDATE accounts SET music = 0 WHERE localid = @localid;";
            SQLCommand.Parameters.Add(new SqliteParameter("@localid", oGamer.id));
            SQLCommand.ExecuteNonQuery();
        } else {

            bMusicIsOn = true;

            oGamer.musicVolume = defaultMusicVolume;
            musicMenuPlay();

            SQLCommand = SQLConnexionStats.CreateCommand();
            SQLCommand.CommandText = "UPDATE accounts SET music = @music WHERE localid = @localid;";
            SQLCommand.Parameters.Add(new SqliteParameter("@music", defaultMusicVolume));
            SQLCommand.Parameters.Add(new SqliteParameter("@localid", oGamer.id));
            SQLCommand.ExecuteNonQuery();
        }
    }
    #region MUSIQUE
    /// <summary>
    /// Does nothing if the menu music is already playing. Otherwise it pauses game music and caps
    /// oGamer.musicVolume at defaultMusicVolume before starting the menu music.
    /// </summary>
    public virtual void musicMenuPlay()
    {
        Debug.Log ("musicMenuPlay");
        Debug.Log ("Music Menu is Playing : " + musicMenu.isPlaying());
        if (musicMenu.isPlaying() == false) {
            if (musicGame.isPlaying() == true) {
                StartCoroutine(musicGame.Pause());
            }
            if (oGamer.musicVolume > defaultMusicVolume) {
                oGamer.musicVolume = defaultMusicVolume;
            }
            StartCoroutine(musicMenu.Play(1));
        }
    }

    /// <summary>
    /// bPause chooses between pause and stop. The call does nothing unless the menu music is
    /// playing.
    /// </summary>
    public virtual void musicMenuStop(bool bPause)
    {
        Debug.Log ("musicMenuStop");
        if (musicMenu.isPlaying() == true) {
            if (bPause == true) {
                StartCoroutine(musicMenu.Pause());
            } else {
                StartCoroutine(musicMenu.Stop());
            }
        }
    }

    /// <summary>
    /// Works like musicMenuPlay with the roles swapped: it pauses the menu music and starts the
    /// game music only if that is not already playing, after the same volume cap.
    /// </summary>
    public virtual void musicGamePlay()
    {
        if (musicMenu.isPlaying() == true) {
            StartCoroutine(musicMenu.Pause());
        }
        if (musicGame.isPlaying() == false) {

            if (oGamer.musicVolume > defaultMusicVolume) {
                oGamer.musicVolume = defaultMusicVolume;
            }
            StartCoroutine(musicGame.Play(1));
        }
    }



    /// <summary>
    /// bPause chooses between pause and stop. The call does nothing unless the game music is
    /// playing.
    /// </summary>
    public virtual void musicGameStop(bool bPause)
    {
        if (musicGame.isPlaying() == true) {
            if (bPause == true) {
                StartCoroutine(musicGame.Pause());
            } else {
                StartCoroutine(musicGame.Stop());
            }
        }
    }

    #endregion






    /// <summary>
    /// Called through Invoke from stageClick. It reads sSTAGEID when it runs, so a change to
    /// sSTAGEID during the delay changes which stage is loaded.
    /// </summary>
    public virtual void stageLoadAfter()
    {
        // Load this level
        stageLoad(sSTAGEID, -1, false);
    }


    #region Stages
    /// <summary>
    /// Returns the stage's video value only when it is non-empty and the player has at least one
    /// mystatlevels row for that stage. Otherwise it returns an empty string. The two queries use
    /// different connections: stages for the video and stats for the player's rows.
    /// </summary>
    public virtual string stagePlayVideo(string sStageId) {
        SqliteCommand SQLCommand = null;
        SqliteDataReader SQLReader = null;
        bool bPlayerHasAlreadyWin = false;
        string sVideo = string.Empty;
        SQLCommand = SQLConnexionStages.CreateCommand();

        SQLCommand.CommandText = "SELECT video FROM stages WHERE num = @num;";
        SQLCommand.Parameters.Add(new SqliteParameter("@num", sStageId));

        SQLReader = SQLCommand.ExecuteReader();
        if (SQLReader.Read()) {
            sVideo = SQLReader.GetString(0);
        }

        SQLReader.Close();
        Debug.Log ("Video : " + sVideo);
        if (sVideo != string.Empty)
        {
            SQLCommand = SQLConnexionStats.CreateCommand();
            SQLCommand.CommandText = "SELECT count(id) FROM mystatlevels WHERE stage = @stage AND accountid = @accountid;";
            SQLCommand.Parameters.Add(new SqliteParameter("@stage", sStageId));
            SQLCommand.Parameters.Add(new SqliteParameter("@accountid", oGamer.id));

            SQLReader = SQLCommand.ExecuteReader();
            // count(...) always returns one row: the flag is set only when the count is above 0.
            while (SQLReader.Read()) {
                bPlayerHasAlreadyWin = SQLReader.GetInt32(0) > 0;
            }
            SQLReader.Close();

            if (bPlayerHasAlreadyWin == true) {
                return sVideo;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Stores stageId in sSTAGEID. When the quality level is above 0, the game is not running in
    /// the editor and stagePlayVideo returns a non-empty value, it fades out, pauses the music for
    /// 3 s, fades back in, hides the modal panel and starts game music. In every case it then
    /// schedules stageLoadAfter in 0.7 s and swaps the GUI to game mode.
    /// </summary>
    public virtual IEnumerator stageClick(string stageId)
    {
        float t = 0;
        string sVideoFilePath;
        bool bMusicGameIsPlaying;

        float fadeTime;

        sSTAGEID = stageId;

        if (GUIQualityLevel > 0) {
            sVideoFilePath = stagePlayVideo(sSTAGEID);
            if ((sVideoFilePath != string.Empty) && (UnityEngine.Application.isEditor==false)) {

                musicMenuStop(true);
                fadeTime = this.Fading.Fade(1);
                yield return new WaitForSeconds(fadeTime);

                // The game-music state is recorded before pausing, so that only music which was
                // playing is resumed after the wait.
                bMusicGameIsPlaying = musicGame.isPlaying();
                if (musicMenu.isPlaying()) {
                    musicMenuStop(true);
                }
                if (bMusicGameIsPlaying) {
                    musicGameStop(true);
                }
                yield return new WaitForSeconds (3);


                if (bMusicGameIsPlaying) {
                    musicGamePlay();
                }
                fadeTime = this.Fading.Fade(-1);
                yield return new WaitForSeconds(fadeTime);

                GUIModalPanel.SetActive(false);

                musicGamePlay();
            }
        }
        // The load is deferred by name, so it runs 0.7 s later even though the GUI swap starts
        // right away.
        Invoke("stageLoadAfter", 0.7f);

        StartCoroutine(GUISwapMode("game"));
    }

    public virtual void stage01Click()
    {
        // The four stage buttons differ only in the stage id string they pass, "1" to "4".
        StartCoroutine(stageClick("1"));
    }

    public virtual void stage02Click()
    {
        StartCoroutine(stageClick("2"));
    }

    public virtual void stage03Click()
    {
        StartCoroutine(stageClick("3"));
    }

    public virtual void stage04Click()
    {
        StartCoroutine(stageClick("4"));
    }

    /// <summary>
    /// Uses stage id "0", the same id that levelTrash and levelAdd_CallBack load. It switches to
    /// cloud mode and shows the modal panel without loading anything.
    /// </summary>
    public virtual void stageCloudClick() {
        sSTAGEID = "0";

        StartCoroutine(GUISwapMode("cloud"));


        GUIModalPanel.SetActive(true);
    }
    #endregion

    #region angle
    /// <summary>
    /// Returns the direction from pos1 to pos2 in degrees, in the range 0 to under 360. The z part
    /// of the offset is ignored, 0 points along +Y and angles grow toward +X. For an offset of
    /// (1,0): atan2(-1,0) is -90, negated to 90. For (-1,0): the result is -90, which becomes 270.
    /// </summary>
    public virtual float computeAngle (Vector3 pos1, Vector3 pos2) {
            float angle = 0;
            pos2 -= pos1;
            angle = -(Mathf.Atan2(
                        Vector3.Dot(Vector3.forward,Vector3.Cross(Vector3.up,pos2 - Vector3.forward * pos2.z)),
                        Vector3.Dot(Vector3.up,(pos2 - Vector3.forward * pos2.z)))
                        * Mathf.Rad2Deg
                        );
            if (angle >= 0) {
                return angle;
            } else {
                return angle + 360;
            }
        }
    #endregion
    #region GUISWAPLEVEL

    public virtual void GUIEditorModeClick()
    {
        // Only starts the GUI swap to editor mode. Any work done on entering the editor happens in
        // GUISwapMode.
        StartCoroutine(GUISwapMode("editor"));
    }


    public virtual void btAppQuit_click () {
    Application.Quit ();
}


    #endregion
}
