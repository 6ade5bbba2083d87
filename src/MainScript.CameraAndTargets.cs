/*
 * Drives the main camera and the grid logic that decides where a moving ball stops. Drag input
 * sets pan or rotation speeds. AutoZoom fits the camera to the bounding box of target walls and
 * balls, stores the FOV fields and calls CameraPanningRectangleResize, which derives the pan
 * corners that LateUpdate clamps the camera to every frame. CameraModeTo moves and rotates the
 * camera through iTween for each mode; demo mode chains CameraModeDemoFollowPath and
 * CameraModeDemoLevelSwap, which stop once nDemoModeIndex no longer matches their token.
 * getTargetPoint walks the 25-wide wall grid through getItem and checkTargetPoint, and the shot
 * and undo counters update the GUI and, for undos, the SQLite accounts table.
 */
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityScript.Lang;
public partial class MainScript : MonoBehaviour
{
    /// <summary>
    /// Returns false only when the inspector panel is open and the pointer is over a UI object;
    /// every other path returns true. In game mode it sets CameraMoveSpeed only while no ball is
    /// touched (touchBallIndex == -1); in cloud mode it sets CameraRotationSpeed from horizontal
    /// drag.
    /// </summary>
    public virtual bool OnDragging(DragInfo dragInfo)
    {
        if (bAllowTouch == true && !bIsModal)
        {
            if (sGUIMode == "game")
            {
                if (touchBallIndex == -1 && !bIsModal)
                {
                    if (GUIInspectorPanel.isOpened == true)
                    {
                        // A drag that starts over UI while the inspector is open is not turned
                        // into camera movement; otherwise the panel's Slide() is called and
                        // panning goes ahead in the same call.
                        if (EventSystem.current.IsPointerOverGameObject())
                        {
                            return false;
                        }
                        GUIInspectorPanel.Slide();
                    }
                    // The modifier is set by CameraModeTo: 0.5 for the 45-degree view and 0.45 for
                    // the top-down 90-degree view.
                    CameraMoveSpeed = dragInfo.delta * fCameraMoveSpeedModifier;
                    if ((nCameraModeAngle != 90))
                    {
                        // For any angle other than 90, the screen-space delta is rotated by
                        // Euler(-45, 0, -45) and cast back to Vector2, which drops the z part.
                        // This makes the drag direction follow the tilted view.
                        CameraMoveSpeed = (Vector2)((Quaternion.Euler(-45, 0, -45) * (Vector3)CameraMoveSpeed));
                    }
                }
            }
            else if (sGUIMode == "cloud")
            {
                Debug.Log("Dragging during cloud : " + dragInfo.delta.x);
                // The horizontal delta is divided by 20 and negated, so a drag of delta.x = 40
                // gives a rotation speed of -2.
                CameraRotationSpeed = -(dragInfo.delta.x / 20);
                Debug.Log("CameraRotationSpeed : " + CameraRotationSpeed);
            }
        }
        return true;
    }
    /// <summary>
    /// Computes a camera position and FOV that frame every target wall and ball, then eases the
    /// camera there over one second. It does nothing while the editor panel is active.
    /// </summary>
    public virtual void AutoZoom()
    {
        int i;
        float xMin;
        float xMax;
        float yMin;
        float yMax;
        Vector3 vPosition;
        // xMin = -1 marks that no target wall has been seen yet. The first wall seeds all four
        // bounds, so a wall whose x is exactly -1 also re-seeds them.
        xMin = -1;
        xMax = 0;
        yMin = 0;
        yMax = 0;
        if (!GUIEditor.IsActive())
        {
            for (i = 0; i < Walls.Length; i++)
            {
                // Only walls with a non-zero stateTarget widen the box.
                if (Walls[i].stateTarget != 0)
                {
                    vPosition = Walls[i].transform.position;
                    if ((xMin == -1))
                    {
                        xMin = vPosition.x;
                        xMax = vPosition.x;
                        yMin = vPosition.z;
                        yMax = vPosition.z;
                    }
                    else
                    {
                        if (vPosition.x < xMin)
                            xMin = vPosition.x;
                        if (vPosition.x > xMax)
                            xMax = vPosition.x;
                        if (vPosition.z < yMin)
                            yMin = vPosition.z;
                        if (vPosition.z > yMax)
                            yMax = vPosition.z;
                    }
                }
            }
            // Balls are folded in without the seed check. If no target wall was found, the box
            // starts from the corner (-1, 0)-(0, 0), and that corner stays inside the bounds.
            for (i = 0; i < nBallsCount; i++)
            {
                vPosition = aBalls[i].transform.position;
                if (vPosition.x < xMin)
                    xMin = vPosition.x;
                if (vPosition.x > xMax)
                    xMax = vPosition.x;
                if (vPosition.z < yMin)
                    yMin = vPosition.z;
                if (vPosition.z > yMax)
                    yMax = vPosition.z;
            }
            // The grid's z axis serves as the level's y. The +1 on the sizes counts cells
            // inclusively: xMin 2 and xMax 6 give xCenter 4 and xSize 5.
            float xCenter = xMin + ((xMax - xMin) / 2);
            float yCenter = yMin + ((yMax - yMin) / 2);
            float xSize = xMax - xMin + 1;
            float ySize = yMax - yMin + 1;
            int sizePercent = default(int);
            Vector3 pos = default(Vector3);
            switch (nCameraModeAngle)
            {
                case 45:
                    pos = new Vector3(-8, 23, -27);
                    // Simplifies to xCenter - 20, so xCenter 4 puts the camera at x = -16.
                    pos.x = -1 * xCenter - (17 - (xCenter * 2 - 2)) - 1;
                    // Levels wider than tall use xSize + 8, all others ySize + 12, and both
                    // results are then clamped to FOVMin..FOVMax.
                    if (!(xSize <= ySize))
                    {
                        FOVAuto = xSize + 8;
                    }
                    else
                    {
                        FOVAuto = ySize + 12;
                    }
                    FOVAuto = Mathf.Clamp(FOVAuto, FOVMin, FOVMax);
                    // sizePercent is how far FOVAuto sits below FOVMax, in whole percent, and it
                    // raises the camera height by up to 7. Example: FOVAuto 30, FOVMax 60 gives
                    // 50, and 50 * 7 / 100 is integer 3, so pos.y = 26.5.
                    sizePercent = (int)(100 - (FOVAuto * 100 / FOVMax));
                    pos.y = 23 + (sizePercent * 7 / 100) + 0.5f;
                    pos.z = yCenter - 19;
                    break;
                case 90:
                    // Mobile top-down view. Example with ySize 6 and xSize 9: 6 * 2 = 12; ySize is
                    // above 5, so no +5; xSize > ySize adds 1.5 * 2.5 = 3.75, giving 15.75 before
                    // the clamp.
                    if (platformIsMobile == true)
                    {
                        pos = new Vector3(12, 31, -8.2f);
                        pos.x = xCenter;
                        pos.z = yCenter - 0.2f;
                        FOVAuto = UnityBuiltins.parseInt(ySize * 2);
                        if (!(ySize > 5))
                            FOVAuto += 5;
                        if (!(xSize <= ySize))
                            FOVAuto += (xSize / ySize) * 2.5f;
                        FOVAuto = Mathf.Clamp(FOVAuto, FOVMin, FOVMax);
                        // The mobile branch clamps and leaves the case here, so the ad and desktop
                        // branches below run only on non-mobile platforms.
                        break;
                    }
                    // On desktop with an ad showing (outside the editor), the FOV gets a larger
                    // margin. When the level is wider than tall and at least 15 tall, it also
                    // pushes the camera half a unit further back in z.
                    if (AdIsActive == true && sGUIMode != "editor")
                    {
                        pos = new Vector3(12, 31, -9);
                        pos.x = xCenter;
                        pos.z = yCenter - 1;
                        if (!(xSize <= ySize))
                        {
                            if (!(ySize < 15))
                            {
                                FOVAuto = xSize + 15;
                                pos.z = yCenter - 1.5f;
                            }
                            else
                            {
                                FOVAuto = xSize + 11;
                            }
                        }
                        else
                        {
                            FOVAuto = ySize + 18;
                        }
                    }
                    else
                    {
                        // Desktop without an ad. Example with ySize 4 and xSize 3: 4 * 2.5 = 10,
                        // plus 5 because ySize is at most 5, giving 15.
                        pos = new Vector3(12, 31, -9);
                        pos.x = xCenter;
                        pos.z = yCenter - 0.7f;
                        FOVAuto = UnityBuiltins.parseInt(ySize * 2.5f);
                        if (!(ySize > 5))
                            FOVAuto += 5;
                        if (!(xSize <= ySize))
                            FOVAuto += (xSize / ySize) * 2;
                    }
                    FOVAuto = Mathf.Clamp(FOVAuto, FOVMin, FOVMax);
                    break;
                // For any other angle, pos stays the zero vector and FOVAuto keeps its previous
                // value, yet both are still stored and the camera is still moved below.
                default:
                    break;
            }
            // FOVDelta, the span from FOVMin up to the fitted FOV, is the divisor
            // CameraPanningRectangleResize uses to turn the current zoom into a percentage.
            FOVTarget = FOVAuto;
            FOVLevelSize = new Vector2(xSize, ySize);
            FOVDelta = FOVAuto - FOVMin;
            FOVCenter = pos;
            // The pan corners are rebuilt from the new FOV fields before the move starts, so
            // LateUpdate clamps against the new level rather than the previous one.
            CameraPanningRectangleResize();
            GameObject gameObject = base.transform.gameObject;
            Hashtable hashtable = new Hashtable();
            hashtable.Add("x", pos.x);
            hashtable.Add("y", pos.y);
            hashtable.Add("z", pos.z);
            hashtable.Add("easetype", "easeOutSine");
            hashtable.Add("time", 1);
            // The camera is moved by iTween over 1 second with easeOutSine; LateUpdate keeps
            // clamping x and z while panning is allowed.
            iTween.MoveTo(gameObject, hashtable);
        }
    }
    /// <summary>
    /// Builds the rectangle, in world x/z, that LateUpdate keeps the camera inside. The rectangle
    /// grows with how far the current FOV is zoomed in from FOVAuto and is centred on FOVCenter.
    /// </summary>
    public virtual void CameraPanningRectangleResize()
    {
        int FOVMaxPercent;
        float deltaRatio;
        Vector2 screenCornersXY;
        Vector2 diffXY = default(Vector2);
        Vector2 move = default(Vector2);
        // When zoomed out beyond the fitted FOV the percentage is 0, which collapses the rectangle
        // to FOVCenter and pins the camera there.
        if (FOV > FOVAuto)
        {
            FOVMaxPercent = 0;
        }
        else
        {
            // Example: FOVAuto 40, FOV 30 and FOVDelta 20 give (10 * 100 / 20) = 50 percent.
            FOVMaxPercent = (int)((FOVAuto - FOV) * 100 / FOVDelta);
        }
        //Panning corners
        screenCornersXY = CalculateScreenSizeInWorldCoords();
        // deltaRatio is the short side divided by the long side, so it is at most 1 for positive
        // sizes. A 10 x 5 level gives 0.5.
        if (FOVLevelSize.x <= FOVLevelSize.y)
        {
            deltaRatio = FOVLevelSize.x/FOVLevelSize.y;
        }
        else
        {
            deltaRatio = FOVLevelSize.y/FOVLevelSize.x;
        }
        // Continuing the example at 50 percent with a 10 x 5 level and ratio 0.5: diffXY = (50 * 5
        // / 100, 50 * 2.5 / 100) = (2.5, 1.25).
        diffXY.x = FOVMaxPercent * (FOVLevelSize.x * deltaRatio)/100;
        diffXY.y = FOVMaxPercent * (FOVLevelSize.y * deltaRatio)/100;
        // move scales the on-screen size in world units, so the visible width at the current zoom
        // also affects the pan range.
        move.x = (FOVMaxPercent * screenCornersXY.x / 100) * 5;
        move.y = (FOVMaxPercent * screenCornersXY.y / 100) * (deltaRatio * 30);
        //Swap if angle = 90
        if ((nCameraModeAngle == 90))
        {
            // In the top-down view, move.x pulls both x edges inward. This can make left exceed
            // right, a case LateUpdate resolves before clamping.
            CameraPanLeftBottomCorner = new Vector2(FOVCenter.x - (diffXY.x / 2) + move.x, FOVCenter.z - (diffXY.y / 2));
            CameraPanRightTopCorner = new Vector2(FOVCenter.x + (diffXY.x / 2) - move.x, FOVCenter.z + (diffXY.y / 2));
        }
        else
        {

            // In the tilted view the rectangle is asymmetric: it reaches half of diffXY below and
            // left of the centre and 0.7 of it above and right.
            CameraPanLeftBottomCorner = new Vector2(FOVCenter.x - (diffXY.x / 2), FOVCenter.z - (diffXY.y / 2));
            
            CameraPanRightTopCorner = new Vector2(FOVCenter.x + (diffXY.x * 0.7f), FOVCenter.z + (diffXY.y * 0.7f));
        }
    }
    /// <summary>
    /// Measures the visible area at the near clip plane by converting three viewport corners to
    /// world space. Width runs lower-left to lower-right and height runs lower-right to
    /// upper-right.
    /// </summary>
    public virtual Vector2 CalculateScreenSizeInWorldCoords()
    {
        Camera thecamera = Camera.main;
        Vector3 v3LowerL = thecamera.ViewportToWorldPoint(new Vector3(0, 0, thecamera.nearClipPlane));
        Vector3 v3LowerR = thecamera.ViewportToWorldPoint(new Vector3(1, 0, thecamera.nearClipPlane));
        Vector3 v3UpperR = thecamera.ViewportToWorldPoint(new Vector3(1, 1, thecamera.nearClipPlane));
        float width = (v3LowerR - v3LowerL).magnitude;
        float height = (v3UpperR - v3LowerR).magnitude;
        return new Vector2(width, height);
    }
    /// <summary>
    /// Returns true when the object's position falls strictly inside the viewport after trimming a
    /// left and bottom margin. The right and top edges stay at 1, and the depth (z) is not tested.
    /// </summary>
    public virtual bool isInsideViewport(GameObject @object)
    {
        Vector3 v3viewpoint = Camera.main.WorldToViewportPoint(@object.transform.position);
        bool bInside;
        bInside = default(bool);
        Vector2 getBorder = default(Vector2);
        // Margin table as (left, bottom): mobile with ad (0.1, 0.1), mobile without (0.1, 0),
        // desktop with ad (0, 0.2), desktop without (0, 0.1). For example, a point at viewport
        // (0.05, 0.5) counts as outside on mobile and inside on desktop.
        if (platformIsMobile == true)
        {
            if (AdIsActive == true)
            {
                //To account for the gui panel. We need the the viewport to be little bit extended.
                getBorder = new Vector2(0.1f, 0.1f);
            }
            else
            {
                getBorder = new Vector2(0.1f, 0);
            }
        }
        else
        {
            if (AdIsActive == true)
            {
                getBorder = new Vector2(0, 0.2f);
            }
            else
            {
                getBorder = new Vector2(0, 0.1f);
            }
        }
        if ((v3viewpoint.x > getBorder.x && v3viewpoint.x < 1 && v3viewpoint.y > getBorder.y && v3viewpoint.y < 1))
        {
            bInside = true;
        }
        return bInside;
    }
    /// <summary>
    /// Runs after every Update each frame, so the clamp applies to the camera position after any
    /// drag or tween movement in that frame.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (PanningIsAllowed == true)
        {
            if (sGUIMode == "game" || (sGUIMode == "editor" && !GUIEditor.IsActive()))
            {//to disable the panning in the Editor when panel is open
                // If a corner pair is inverted, the min edge is moved onto the max edge so
                // Mathf.Clamp gets min <= max. The camera is then pinned to that single
                // coordinate.
                if (!(CameraPanLeftBottomCorner.x < CameraPanRightTopCorner.x))
                    CameraPanLeftBottomCorner.x = CameraPanRightTopCorner.x;
                if (!(CameraPanLeftBottomCorner.y < CameraPanRightTopCorner.y))
                    CameraPanLeftBottomCorner.y = CameraPanRightTopCorner.y;
                // The corners store world z in their y component, so transform x is clamped to the
                // corner x values and transform z to the corner y values.
                float clampedValue = Mathf.Clamp(transform.position.x, CameraPanLeftBottomCorner.x, CameraPanRightTopCorner.x);
                Vector3 pos = transform.position;
                pos.x = clampedValue;
                transform.position = pos;
                clampedValue = Mathf.Clamp(transform.position.z, CameraPanLeftBottomCorner.y, CameraPanRightTopCorner.y);
                pos = transform.position;
                pos.z = clampedValue;
                transform.position = pos;
            }
        }
    }
    /// <summary>
    /// Adds nCpt to the shot count (negative values subtract), and nCpt = 0 resets it to zero. The
    /// star gauge is refreshed only in game mode with levels loaded, using the star thresholds of
    /// the current level index.
    /// </summary>
    public virtual void ShotsUpdate(int nCpt)
    {
        int stars1;
        int stars2;
        int stars3;
        if (nCpt != 0)
        {
            nShotsCount += nCpt;
        }
        else
        {
            nShotsCount = 0;
        }
        GUIGamePanel.GaugePanel.ShotsCounterUpdate(nShotsCount);
        Debug.Log("ShotsUPdate : oStage.levelIndex = " + oStage.levelIndex);
        if (aLevels.Length > 0 && sGUIMode == "game")
        {
            stars1 = aLevels[oStage.levelIndex].star1;
            stars2 = aLevels[oStage.levelIndex].star2;
            stars3 = aLevels[oStage.levelIndex].star3;
            GUIGamePanel.GaugePanel.GaugeUpdate(nShotsCount, stars1, stars2, stars3);
        }
    }
    /// <summary>
    /// Positive changes are capped at 99: a stock already at 99 or a sum above 99 (for example 95 +
    /// 5) is rejected with no change. Negative changes are applied without a lower bound. Every
    /// path returns false, and nCpt = 0 changes nothing.
    /// </summary>
    public virtual bool StockUndoUpdate(int nCpt, bool submit)
    {
        print("**** StockUndoUpdate *************************************************************");
        int _total;
        if (nCpt != 0)
        {
            if (nCpt > 0)
            {
                if (oGamer.nStockUndo >= 99)
                {
                    return false;
                }
                _total = oGamer.nStockUndo + nCpt;
                if (_total > 99)
                {
                    return false;
                }
                oGamer.nStockUndo = _total;
                //Sets the text 
                GUIGamePanel.SetUndo(oGamer.nStockUndo);
            }
            else
            {
                oGamer.nStockUndo += nCpt;
                //Sets the text 
                GUIGamePanel.SetUndo(oGamer.nStockUndo);
            }
            // The new total is written to the accounts row matching the local id through bound
            // parameters, and the command is disposed once it has run.
            SqliteCommand SQLCommand = null;
            SQLCommand = SQLConnexionStats.CreateCommand();
            //Run the SQ Command
            SQLCommand.CommandText = "UPDATE accounts SET stockundo = @stockundo WHERE localid = @localid;";
            SQLCommand.Parameters.AddWithValue("@stockundo", oGamer.nStockUndo);
            SQLCommand.Parameters.AddWithValue("@localid", oGamer.id);
            SQLCommand.ExecuteNonQuery();
            SQLCommand.Dispose();
            // The log records the change nCpt, not the new total. It is submitted only when submit
            // is true and the gamer has a non-empty FBid.
            LocalLogStockUpdate("undos", nCpt.ToString());
            if (oGamer.FBid != string.Empty && submit == true)
            {
                localLog.submit();
            }
        }
        return false;
    }
    /// <summary>
    /// Moves and rotates the camera for the named mode with iTween and sets the touch and panning
    /// flags. Only the demo branch ever yields, so every other mode finishes on the first step of
    /// the coroutine. nAngle may be null or a boxed int.
    /// </summary>
    public virtual IEnumerator CameraModeTo(string sMode, object nAngle, bool bAnimate)
    {
        float tm = 1.5f;
        int nDemoInvokeIndex = 0;
        // tm 1.5 truncates to 1, so animated tweens in the below/above/edit branches last one
        // second.
        int nTime = (int)tm;
        Vector3 vPosition = default(Vector3);
        Vector3 vRotation = default(Vector3);
        // Each demo start increments nDemoModeIndex and passes the new value as a token. Callbacks
        // and coroutines from an earlier demo see a different value and stop.
        if (sMode == "demo")
        {
            bAllowTouch = false;
            PanningIsAllowed = false;
            nDemoModeIndex++;
            nDemoInvokeIndex = nDemoModeIndex;
            FOVTarget = 35;
            GameObject cameraObject = transform.gameObject;
            Hashtable moveArgs = new Hashtable();
            moveArgs.Add("name", "moveanimation");
            moveArgs.Add("position", new Vector3(0.5f, 31, 8.5f));
            moveArgs.Add("easetype", "easeOutSine");
            moveArgs.Add("looktime", 1);
            moveArgs.Add("speed", 5);
            moveArgs.Add("looktarget", new Vector3(14, -1, -8));
            moveArgs.Add("onComplete", "CameraModeDemoFollowPath");
            moveArgs.Add("onCompleteParams", nDemoInvokeIndex);
            iTween.MoveTo(cameraObject, moveArgs);
            // With no stage loaded, the level swapping starts at once; otherwise the current level
            // stays on screen for 10 seconds first.
            if (oStage.id == string.Empty)
            {
                StartCoroutine(CameraModeDemoLevelSwap(nDemoInvokeIndex));
            }
            else
            {
                yield return new WaitForSeconds(10.0f);
                StartCoroutine(CameraModeDemoLevelSwap(nDemoInvokeIndex));
            }
        }
        else if (sMode == "story")
        {
            // Story mode jumps instantly (time 0) and, when the move completes, calls Play on the
            // story panel with the panel's invoke index.
            FOVTarget = 60;
            bAllowTouch = false;
            nDemoInvokeIndex = GUIStoryPanel.GetInvokeIndex();
            vPosition = new Vector3(-487, -15, -10);
            vRotation = new Vector3(2, 272, 3);
            GameObject rotateObject = transform.gameObject;
            Hashtable rotateArgs = new Hashtable();
            rotateArgs.Add("easetype", "easeInOutSine");
            rotateArgs.Add("rotation", vRotation);
            rotateArgs.Add("time", 0);
            iTween.RotateTo(rotateObject, rotateArgs);
            GameObject moveObject = transform.gameObject;
            Hashtable moveArgs = new Hashtable();
            moveArgs.Add("position", vPosition);
            moveArgs.Add("easetype", "easeOutSine");
            moveArgs.Add("looktime", 0);
            moveArgs.Add("looktarget", new Vector3(14, -1, -8));
            moveArgs.Add("time", 0);
            moveArgs.Add("oncompletetarget", GUIStoryPanel.gameObject);
            moveArgs.Add("oncomplete", "Play");
            moveArgs.Add("oncompleteparams", nDemoInvokeIndex);
            iTween.MoveTo(moveObject, moveArgs);
        }
        else if (sMode == "cloud")
        {
            // Touch is enabled here so that OnDragging's cloud branch can turn horizontal drags
            // into camera rotation.
            FOVTarget = 70;
            bAllowTouch = true;
            vPosition = new Vector3(-156, 73, -93);
            vRotation = new Vector3(32, 38, 0);
            GameObject rotateObject = transform.gameObject;
            Hashtable rotateArgs = new Hashtable();
            rotateArgs.Add("easetype", "easeInOutSine");
            rotateArgs.Add("rotation", vRotation);
            rotateArgs.Add("time", 1);
            iTween.RotateTo(rotateObject, rotateArgs);
            GameObject moveObject = transform.gameObject;
            Hashtable moveArgs = new Hashtable();
            moveArgs.Add("position", vPosition);
            moveArgs.Add("easetype", "easeOutSine");
            moveArgs.Add("looktime", 1);
            moveArgs.Add("looktarget", new Vector3(14, -1, -8));
            moveArgs.Add("time", 1);
            moveArgs.Add("oncompletetarget", GUIStoryPanel.gameObject);
            iTween.MoveTo(moveObject, moveArgs);
        }
        else if (sMode == "below")
        {
            // Drops the camera to y = -8 while keeping its x and z. The completion callback
            // re-enables panning only when the mode is game.
            if (bAnimate == false)
                nTime = 0;
            else
                nTime = 1;
            bAllowTouch = true;
            PanningIsAllowed = false;
            GameObject moveObject = transform.gameObject;
            Hashtable moveArgs = new Hashtable();
            moveArgs.Add("position", new Vector3(transform.position.x, -8, transform.position.z));
            moveArgs.Add("easetype", "easeOutSine");
            moveArgs.Add("looktime", 0.5f);
            moveArgs.Add("time", nTime);
            moveArgs.Add("looktarget", new Vector3(14, -1, -8));
            moveArgs.Add("onComplete", "CameraSwapAngle_Callback");
            iTween.MoveTo(moveObject, moveArgs);
        }
        else if (sMode == "above")
        {
            // A null angle keeps the current one. Stopping existing tweens first prevents an older
            // move or rotation from fighting the new one, and UnboxInt32 expects nAngle to be an
            // int.
            if (RuntimeServices.EqualityOperator(nAngle, null))
                nAngle = nCameraModeAngle;
            iTween.Stop(gameObject);
            nCameraModeAngle = RuntimeServices.UnboxInt32(nAngle);
            if (bAnimate == false) nTime = 0;
            bAllowTouch = true;
            PanningIsAllowed = false;
            object angle = nAngle;
            // Any angle other than 45 or 90 leaves the position and rotation as zero vectors while
            // still applying them.
            if (RuntimeServices.EqualityOperator(angle, 45))
            {
                vPosition = new Vector3(-8, 23, -27);
                vRotation = new Vector3(45, 45, 0);
                fCameraMoveSpeedModifier = 0.5f;
            }
            else if (RuntimeServices.EqualityOperator(angle, 90))
            {
                vPosition = new Vector3(12, 31, -9);
                vRotation = new Vector3(90, 0, 0);
                fCameraMoveSpeedModifier = 0.45f;
            }
            // Outside the editor, AutoZoom starts its own fitted move, so the preset vPosition is
            // used only while the editor panel is active.
            if (GUIEditor.IsActive() == false)
            {
                AutoZoom();
            }
            else
            {
                GameObject moveObject = transform.gameObject;
                Hashtable moveArgs = new Hashtable();
                moveArgs.Add("position", vPosition);
                moveArgs.Add("easetype", "easeOutSine");
                moveArgs.Add("time", nTime);
                iTween.MoveTo(moveObject, moveArgs);
            }
            GameObject rotateObject = transform.gameObject;
            Hashtable rotateArgs = new Hashtable();
            rotateArgs.Add("easetype", "easeOutCubic");
            rotateArgs.Add("rotation", vRotation);
            rotateArgs.Add("looktime", nTime);
            rotateArgs.Add("time", nTime);
            // Panning is turned back on (in game mode) only once the rotation finishes, so
            // LateUpdate does not clamp against corners while the view is still turning.
            rotateArgs.Add("onComplete", "CameraSwapAngle_Callback");
            iTween.RotateTo(rotateObject, rotateArgs);
        }
        else if (sMode == "edit")
        {
            // Edit mode defaults to the top-down 90 angle. It does not touch PanningIsAllowed,
            // registers no callback and resets the FOV target to FOVDefault.
            if (RuntimeServices.EqualityOperator(nAngle, null))
                nAngle = 90;
            iTween.Stop(gameObject);
            nCameraModeAngle = RuntimeServices.UnboxInt32(nAngle);
            if (bAnimate == false) nTime = 0;
            bAllowTouch = true;
            object angle = nAngle;
            if (RuntimeServices.EqualityOperator(angle, 45))
            {
                vPosition = new Vector3(-8, 23, -27);
                vRotation = new Vector3(45, 45, 0);
                fCameraMoveSpeedModifier = 0.5f;
            }
            else if (RuntimeServices.EqualityOperator(angle, 90))
            {
                vPosition = new Vector3(12, 31, -9);
                vRotation = new Vector3(90, 0, 0);
                fCameraMoveSpeedModifier = 0.45f;
            }
            GameObject moveObject = transform.gameObject;
            Hashtable moveArgs = new Hashtable();
            moveArgs.Add("position", vPosition);
            moveArgs.Add("easetype", "easeOutSine");
            moveArgs.Add("time", nTime);
            iTween.MoveTo(moveObject, moveArgs);
            GameObject rotateObject = transform.gameObject;
            Hashtable rotateArgs = new Hashtable();
            rotateArgs.Add("easetype", "easeOutCubic");
            rotateArgs.Add("rotation", vRotation);
            rotateArgs.Add("looktime", nTime);
            rotateArgs.Add("time", nTime);
            iTween.RotateTo(rotateObject, rotateArgs);
            FOVTarget = FOVDefault;
        }
    }
    /// <summary>
    /// Both stop methods cancel every iTween tween of type "value" on this object, not just one
    /// named animation.
    /// </summary>
    public virtual void GUIHueAnimationStop() => iTween.Stop(gameObject, "value");
    public virtual void GUIAmplifyBlendAnimationStop() => iTween.Stop(gameObject, "value");
    public virtual void GUIOnAmplifyBlendUpdateCallBack(float newValue) => AmplifyColorScript.BlendAmount = newValue;
    /// <summary>
    /// iTween calls this when the demo's opening move completes. It runs only if no newer demo has
    /// started, and then loops the camera along "camPath" in ping-pong until a later iTween.Stop on
    /// this object ends it.
    /// </summary>
    public virtual void CameraModeDemoFollowPath(int nDemoInvokeIndex)
    {
        if (nDemoInvokeIndex == nDemoModeIndex)
        {
            GameObject gameObject = transform.gameObject;
            Hashtable hashtable = new Hashtable();
            hashtable.Add("name", "movepath");
            hashtable.Add("movetopath", true);
            hashtable.Add("path", iTweenPath.GetPath("camPath"));
            hashtable.Add("easetype", "easeInOutSine");
            hashtable.Add("looktime", 0);
            hashtable.Add("speed", 5);
            hashtable.Add("looptype", "pingPong");
            hashtable.Add("looktarget", new Vector3(14, -1, -8));
            iTween.MoveTo(gameObject, hashtable);
        }
    }
    /// <summary>
    /// Toggles between the two views: at 45 it goes to 90, and at any other angle it goes to 45.
    /// </summary>
    public virtual void CameraSwapAngle()
    {
        if (nCameraModeAngle == 45)
        {
            StartCoroutine(CameraModeTo("above", 90, true));
        }
        else
        {
            StartCoroutine(CameraModeTo("above", 45, true));
        }
    }
    public virtual void CameraSwapAngle_Callback()
    {
        if (sGUIMode == "game")
            PanningIsAllowed = true;
    }
    /// <summary>
    /// While its token is current and the GUI shows stages or home, this loads a random level every
    /// 10 seconds. Any other mode, or a newer demo, ends the loop.
    /// </summary>
    public virtual IEnumerator CameraModeDemoLevelSwap(int nInvokeIndex)
    {
        while (nInvokeIndex == nDemoModeIndex)
        {
            if (sGUIMode == "stages" || sGUIMode == "home")
            {
                SqliteCommand SQLCommand = null;
                SqliteDataReader reader = null;
                string stageId = null;
                int levelIndex;
                if (nInvokeIndex != nDemoModeIndex)
                {
                    yield break;
                }
                SQLCommand = SQLConnexionStages.CreateCommand();
                // Picks one random level from a non-zero stage whose index differs from the
                // current level index, so the same index is not shown twice in a row.
                SQLCommand.CommandText = "SELECT stage,indx FROM levels WHERE stage != 0 AND indx != @levelIndex ORDER BY RANDOM() LIMIT 1;";
                SQLCommand.Parameters.AddWithValue("@levelIndex", oStage.levelIndex);
                Debug.Log(SQLCommand.CommandText);
                reader = SQLCommand.ExecuteReader();
                if (reader.Read())
                {
                    stageId = reader.GetString(0);
                    levelIndex = reader.GetInt32(1);
                    if (nInvokeIndex != nDemoModeIndex)
                    {
                        yield break;
                    }
                    // The swap counter passed is one past nSwappingIndex, and "slow" is passed for
                    // the transition.
                    levelLoad(stageId, levelIndex, nSwappingIndex + 1, "slow");
                }
                reader.Close();
                SQLCommand.Dispose();
                yield return new WaitForSeconds(10.0f);
            }
            else
            {
                yield break;
            }
        }
    }
    /// <summary>
    /// Walks from the ball's grid cell toward sDirection on a 25 x 17 grid ("up" lowers y).
    /// _posX/_posY probe the next cell and posX/posY hold the last cell the ball may occupy. It
    /// returns (x, y, code): leaving the grid returns the outside probe cell with code 1, a ball
    /// that moved gets checkTargetPoint's code, and a ball that did not move gets -1.
    /// </summary>
    public virtual Vector3 getTargetPoint(object ballIndex, object sDirection)
    {
        Vector3 returnValue = default(Vector3);
        Ball ball = aBalls[RuntimeServices.UnboxInt32(ballIndex)];
        bool sortie = false;
        bool borderOver = false;
        bool ballOnTarget = false;
        Wall oTarget = null;
        int nWidthMax = 25;
        int nHeightMax = 17;
        int posX = ball.gridx;
        int posY = ball.gridy;
        int _posX = ball.gridx;
        int _posY = ball.gridy;
        while (!(sortie))
        {
            object direction = sDirection;
            if (RuntimeServices.EqualityOperator(direction, "right"))
            {
                _posX++;
                if (_posX >= nWidthMax)
                    borderOver = true;
            }
            else if (RuntimeServices.EqualityOperator(direction, "left"))
            {
                _posX--;
                if (_posX < 0)
                    borderOver = true;
            }
            else if (RuntimeServices.EqualityOperator(direction, "up"))
            {
                _posY--;
                if (_posY < 0)
                    borderOver = true;
            }
            else if (RuntimeServices.EqualityOperator(direction, "down"))
            {
                _posY++;
                if (_posY >= nHeightMax)
                    borderOver = true;
            }
            if (borderOver == true)
            {
                returnValue = new Vector3(_posX, _posY, 1);
                return returnValue;
            }
            // The probe blocks the ball when the cell has no wall, has state 2, or holds another
            // ball. The ball then stops on its current cell.
            oTarget = getItem(_posX, _posY);
            if (oTarget == null)
            {
                sortie = true;
            }
            else if (oTarget.state == 2)
            {
                sortie = true;
            }
            for (int i = 0; i < nBallsCount; i++)
            {
                if (!RuntimeServices.EqualityOperator(i, ballIndex) && aBalls[i].gridx == _posX && aBalls[i].gridy == _posY)
                {
                    sortie = true;
                }
            }
            // While not blocked, posX/posY advance in step with the probe, so the cell read here
            // is the same non-null probe cell. Landing on a state 0 cell or a b, s, i, d or e
            // trigger stops the ball on that cell.
            if (sortie == false)
            {
                object stepDirection = sDirection;
                if (RuntimeServices.EqualityOperator(stepDirection, "right"))
                {
                    posX++;
                }
                else if (RuntimeServices.EqualityOperator(stepDirection, "left"))
                {
                    posX--;
                }
                else if (RuntimeServices.EqualityOperator(stepDirection, "up"))
                {
                    posY--;
                }
                else if (RuntimeServices.EqualityOperator(stepDirection, "down"))
                {
                    posY++;
                }
                oTarget = getItem(posX, posY);
                if (oTarget.state == 0)
                    sortie = true;
                string trigger;
                if ((trigger = oTarget.trigger) != null)
                {
                    if (trigger == "b" || trigger == "s" || trigger == "i" || trigger == "d" || trigger == "e")
                    {
                        sortie = true;
                    }
                }
            }
            // Example: a ball at (3,5) moving right, with cells 4 and 5 passable and cell 6 at
            // state 2, advances twice and stops on (5,5), which is then classified.
            if (sortie == true)
            {
                if (aBalls[RuntimeServices.UnboxInt32(ballIndex)].gridx != posX || aBalls[RuntimeServices.UnboxInt32(ballIndex)].gridy != posY)
                    ballOnTarget = true;
                returnValue = new Vector3(posX, posY, 0);
            }
        }
        if (ballOnTarget == true)
        {
            returnValue.z = checkTargetPoint(posX, posY);
        }
        else
        {
            returnValue.z = -1;
        }
        return returnValue;
    }
    /// <summary>
    /// Maps a stop cell to a code. A missing wall or state 0 gives 1; trigger b gives its numeric
    /// triggerdatastr plus 3 (a value of "2" gives 5); s gives 8, i 12, d 3 and e 9; any other
    /// trigger gives 0. int.Parse throws if the b data is not a number.
    /// </summary>
    public virtual int checkTargetPoint(int x, int y)
    {
        Wall w = null;
        int returnvalue = 0;
        // y is made non-negative before the lookup.
        y = Mathf.Abs(y);
        w = getItem(x, y);
        if (w != null)
        {
            if (w.state == 0)
            {
                returnvalue = 1;
            }
            else
            {
                string trigger = w.trigger;
                if (trigger == "b")
                {
                    returnvalue = int.Parse(w.triggerdatastr) + 3;
                }
                else if (trigger == "s")
                {
                    returnvalue = 8;
                }
                else if (trigger == "i")
                {
                    returnvalue = 12;
                }
                else if (trigger == "d")
                {
                    returnvalue = 3;
                }
                else if (trigger == "e")
                {
                    returnvalue = 9;
                }
            }
        }
        else
        {
            returnvalue = 1;
        }
        return returnvalue;
    }
    /// <summary>
    /// Looks up a wall in the row-major grid at index 25 * y + x, so (3, 2) reads Walls[53]. An x
    /// of 25 or more spills into the next row, and index Walls.Length or higher returns null.
    /// Arguments go through ToString and int.Parse, so boxed ints and numeric strings both work.
    /// </summary>
    public virtual Wall getItem(object x, object y)
    {
        int n = 0;
        int nx;
        int ny;
        nx = default(int);
        ny = default(int);
        nx = int.Parse(x.ToString());
        ny = int.Parse(y.ToString());
        n = 25 * ny + nx;
        return n < Walls.Length ? Walls[n] : null;
    }
}
