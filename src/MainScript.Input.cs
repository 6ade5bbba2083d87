/*
 * Runs the per-frame camera motion and all player input for aiming and launching balls. Each frame
 * it first applies and decays the zoom, pan and rotation momentum held in shared fields. It then
 * stops if a modal is open or a ball is still moving. Touch, mouse, number keys, arrow keys and
 * joystick buttons and axes all write the same selection state (touchBallIndex, sTouchDirection,
 * positionTouchDistance), so one device can pick a ball that another then moves. Every accepted
 * move asks getTargetPoint for a destination, counts a shot, starts the ball, sets bBallIsMoving
 * and appends a code to helpGamerSolution. A nested generator typed over WaitForSeconds carries a
 * mode name and its owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

public partial class MainScript : MonoBehaviour 
{
    /// <summary>
    /// Called by Unity once per frame. The camera blocks come first and the input blocks after, in
    /// that order. Input is read only while bBallIsMoving is false. Any launch sets it to true,
    /// which shuts off input handling until something sets it back to false.
    /// </summary>
    public virtual void Update()
    {
        // i and j are reused as counters by every touch and raycast loop below. hit and ray
        // likewise hold whichever raycast ran last.
        int i = default(int);
        int j = default(int);
        RaycastHit hit = default(RaycastHit);
        Ray ray = default(Ray);
        // On the home screen the camera is turned to face a fixed world point each frame. This
        // LookAt resets the orientation every frame, so rotation momentum from earlier frames does
        // not last there.
        if (scriptInstance.sGUIMode == "home")
        {
            transform.LookAt(new Vector3(14f, -1f, -8f));
        }
        // By operator precedence this reads as game mode, or editor mode while the editor GUI is
        // inactive. Wheel input is added to zoomSpeed instead of to FOV, so one notch becomes
        // momentum that eases out over many frames. For example, a notch reading 0.1 with
        // zoomSpeedModifier 1 adds 50.
        if (scriptInstance.sGUIMode == "game" || scriptInstance.sGUIMode == "editor" && !scriptInstance.GUIEditor.IsActive())
        {
            scriptInstance.zoomSpeed = scriptInstance.zoomSpeed + Input.GetAxis("Mouse ScrollWheel") * 500 * scriptInstance.zoomSpeedModifier;
        }
        if (scriptInstance.zoomSpeed != 0)
        {
            // Positive zoomSpeed narrows the field of view, which zooms in. With zoomSpeed 50 at
            // 60 fps, FOV drops by about 0.0167 × 50 × 0.08 ≈ 0.067 degrees this frame, and is
            // then clamped to FOVMin..FOVMax.
            FOV -= Time.deltaTime * scriptInstance.zoomSpeed * 0.08f;
            FOV = Mathf.Clamp(FOV, FOVMin, FOVMax);
            // The panning rectangle is recomputed whenever FOV changes, here and in the target
            // branch below, so panning bounds follow the zoom level.
            CameraPanningRectangleResize();
            // In story mode FOV still follows the momentum internally, but the value is not pushed
            // to the camera.
            if (scriptInstance.sGUIMode != "story")
            {
                Camera.main.fieldOfView = FOV;
            }
            // Momentum decays by the factor 1 − 8·deltaTime only while FOV is strictly inside the
            // limits. At 60 fps that factor is about 0.867 per frame, so a speed of 50 falls below
            // 1 after roughly 28 frames.
            if (!(FOV <= FOVMin) && !(FOV >= FOVMax))
            {
                scriptInstance.zoomSpeed = scriptInstance.zoomSpeed * (1 - Time.deltaTime * 8);
            }
            // The int cast truncates toward zero, so any speed whose magnitude is under 1 counts
            // as stopped and is zeroed. Without this the decay would shrink toward zero forever
            // without reaching it.
            if ((int)scriptInstance.zoomSpeed == 0)
            {
                scriptInstance.zoomSpeed = 0;
            }
            // Reaching either clamp limit ends the momentum at once, so the next wheel input
            // starts from rest instead of pushing against the limit.
            if (FOV == FOVMin || FOV == FOVMax)
            {
                scriptInstance.zoomSpeed = 0;
            }
        }
        else if (FOVTarget != 0 && Camera.main.fieldOfView != FOVTarget)
        {
            // This runs only when there is no zoom momentum and a target is set; a FOVTarget of 0
            // means no target. SmoothStep with the fixed fraction zoomSpeedWhenTarget moves FOV
            // the same share of the remaining gap each frame. FOV therefore approaches the target
            // geometrically rather than at a fixed rate.
            FOV = Mathf.SmoothStep(FOV, FOVTarget, scriptInstance.zoomSpeedWhenTarget);
            CameraPanningRectangleResize();
            Camera.main.fieldOfView = FOV;
            // A geometric approach never lands exactly, so once FOV is within 0.1 degrees it snaps
            // to the target and FOVTarget is cleared to 0, which ends this branch. Example: FOV
            // 60.05 with a target of 60 snaps to 60.
            if ((FOVTarget > FOV) && FOVTarget - FOV < 0.1f || ((FOVTarget < FOV) && (FOV - FOVTarget < 0.1f)))
            {
                FOV = FOVTarget;
                Camera.main.fieldOfView = FOVTarget;
                FOVTarget = 0;
            }
        }
        if (CameraMoveSpeed.x != 0 || CameraMoveSpeed.y != 0)
        {
            // CameraMoveSpeed.x drives world X and .y drives world Z, both negated and scaled by
            // deltaTime and fCameraMoveSpeedModifier. Space.World keeps the pan level whatever the
            // camera's tilt or turn.
            CameraMoveTranslation = new Vector3(-CameraMoveSpeed.x * Time.deltaTime * fCameraMoveSpeedModifier, 0, -CameraMoveSpeed.y * Time.deltaTime * fCameraMoveSpeedModifier);
            transform.Translate(CameraMoveTranslation, Space.World);
            // Pan momentum decays by 1 − 6·deltaTime, about 0.9 per frame at 60 fps. Each axis is
            // zeroed on its own once its magnitude truncates to 0, that is, drops below 1.
            CameraMoveSpeed *= 1 - Time.deltaTime * 6;
            if ((int)CameraMoveSpeed.x == 0)
            {
                CameraMoveSpeed.x = 0;
            }
            if ((int)CameraMoveSpeed.y == 0)
            {
                CameraMoveSpeed.y = 0;
            }
        }
        if (CameraRotationSpeed != 0)
        {
            // The limits test the quaternion's raw y component, not an Euler angle. Turning with
            // negative speed while y is at or below 0.1 pins y to 0.1 and stops the spin. Turning
            // with positive speed while y is at or above 0.8 pins it to 0.8 and stops it. Turning
            // away from a limit is still allowed.
            if (!(transform.rotation.y > 0.1f) && !(CameraRotationSpeed >= 0))
            {
                Quaternion rotation = transform.rotation;
                rotation.y = 0.1f;
                transform.rotation = rotation;
                CameraRotationSpeed = 0;
            }
            if (!(transform.rotation.y < 0.8f) && !(CameraRotationSpeed <= 0))
            {
                Quaternion rotation = transform.rotation;
                rotation.y = 0.8f;
                transform.rotation = rotation;
                CameraRotationSpeed = 0;
            }
            // Checked again because either limit above may just have zeroed the speed.
            if (CameraRotationSpeed != 0)
            {
                // The speed decays by 1 − deltaTime before it is applied. A spin of 10 at 60 fps
                // therefore turns about 9.83 degrees this frame.
                CameraRotationSpeed *= 1 - Time.deltaTime;
                Debug.Log("Camera Rotation Speed : " + CameraRotationSpeed);
                // The axis (0, |speed|, 0) always points up, so the sign of CameraRotationSpeed
                // alone sets the direction. RotateAround takes the speed as a degree angle, and
                // rotating about the camera's own position spins it in place.
                transform.RotateAround(transform.position, new Vector3(0, Mathf.Abs(CameraRotationSpeed), 0), CameraRotationSpeed);
                if ((int)CameraRotationSpeed == 0)
                {
                    CameraRotationSpeed = 0;
                }
            }
        }
        // With a modal open, everything below is skipped. The camera momentum above still runs, so
        // zoom, pan and spin finish easing out behind the modal.
        if (bIsModal == true)
        {
            return;
        }
        if (!bBallIsMoving)
        {
            // Touch handling has two phases keyed on nFingerId. A value of -1 means no finger owns
            // a ball; any other value is the fingerId that grabbed one. Both phases need exactly
            // one touch, so frames with two or more touches are ignored by both.
            if (bAllowTouch == true)
            {
                if (nFingerId == -1 && Input.touchCount == 1)
                {
                    i = 0;
                    for (; i < Input.touchCount; i++)
                    {
                        // A new touch clears the previous gesture's direction, hold and move flags
                        // and the selected ball. It then casts up to 200 units to find which ball,
                        // if any, lies under the finger.
                        if (Input.GetTouch(i).phase == TouchPhase.Began)
                        {
                            bTouchMoved = false;
                            bTouchHeld = false;
                            sTouchDirection = string.Empty;
                            touchBallIndex = -1;
                            ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                            if (Physics.Raycast(ray, out hit, 200))
                            {
                                j = 0;
                                for (; j < nBallsCount; j++)
                                {
                                    // Balls are matched by collider identity. A hit records the
                                    // start point, plays the ball's touch sound and claims the
                                    // finger in nFingerId. It also shows the selector with no
                                    // direction yet and slides an open inspector panel.
                                    if (hit.collider == aBalls[j].collid)
                                    {
                                        positionTouchBegin = Input.GetTouch(i).position;
                                        touchBallIndex = j;
                                        aBalls[touchBallIndex].soundPlay("touch");
                                        nFingerId = Input.GetTouch(i).fingerId;
                                        selector.display(touchBallIndex, string.Empty);
                                        if (GUIInspectorPanel.isOpened == true)
                                        {
                                            GUIInspectorPanel.Slide();
                                        }
                                    }
                                }
                            }
                            // A tap that hits no ball, in game mode or in editor mode with the
                            // editor GUI inactive, counts toward a double tap. If it comes within
                            // DoubleClickCatchTime seconds of the previous such tap, AutoZoom
                            // runs. The timestamp updates on every miss, so three quick taps give
                            // two zooms.
                            if ((touchBallIndex == -1 && scriptInstance.sGUIMode == "game") || (touchBallIndex == -1 && scriptInstance.sGUIMode == "editor" && !scriptInstance.GUIEditor.IsActive()))
                            {
                                if (!(Time.time - DoubleClickLastTime >= DoubleClickCatchTime))
                                {
                                    if (platformIsMobile == true)
                                    {
                                        AutoZoom();
                                    }
                                    else
                                    {
                                        AutoZoom();
                                    }
                                }
                                DoubleClickLastTime = Time.time;
                            }
                        }
                        // Moved is handled here only while no finger is claimed. A ball can then
                        // be selected only through the mouse, number keys or joystick buttons, and
                        // positionTouchBegin holds whatever the last touch left there.
                        if (Input.GetTouch(i).phase == TouchPhase.Moved)
                        {
                            if (touchBallIndex != -1)
                            {
                                positionTouchEnd = Input.GetTouch(i).position;
                                positionTouchDistance = Vector2.Distance(positionTouchEnd, positionTouchBegin);
                                // A drag of 30 pixels or less counts as no swipe: the direction is
                                // cleared and the arrow hidden. Sliding back near the start point
                                // therefore cancels an aim.
                                if (!(positionTouchDistance > 30))
                                {
                                    sTouchDirection = string.Empty;
                                    if (selector.arrow.activeSelf == true)
                                    {
                                        selector.arrowHide();
                                    }
                                }
                                else
                                {
                                    // The angle from computeAngle is bucketed against degree
                                    // ranges. With nCameraModeAngle 90 the circle splits into four
                                    // 90-degree sectors centred on 0 (up), 90 (right), 180 (down)
                                    // and 270 (left). For example, 100 gives right and 330 gives
                                    // up.
                                    positionTouchAngle = computeAngle(new Vector3(positionTouchBegin.x, positionTouchBegin.y, 0), new Vector3(positionTouchEnd.x, positionTouchEnd.y, 0));
                                    if (nCameraModeAngle == 90)
                                    {
                                        if (positionTouchAngle >= 315 || !(positionTouchAngle >= 45))
                                        {
                                            sTouchDirection = "up";
                                        }
                                        else if (!(positionTouchAngle < 45) && !(positionTouchAngle >= 135))
                                        {
                                            sTouchDirection = "right";
                                        }
                                        else if (!(positionTouchAngle < 135) && !(positionTouchAngle >= 225))
                                        {
                                            sTouchDirection = "down";
                                        }
                                        else if (!(positionTouchAngle < 225) && !(positionTouchAngle >= 315))
                                        {
                                            sTouchDirection = "left";
                                        }
                                    }
                                    else if (!(positionTouchAngle < 260))
                                    {
                                        // Any other camera angle uses uneven sectors: right 0–90,
                                        // down 90–180, left 180–260 and up from 260. So 265 counts
                                        // as up here but as left at angle 90. An angle below 0
                                        // matches no branch, and sTouchDirection keeps its
                                        // previous value.
                                        sTouchDirection = "up";
                                    }
                                    else if (!(positionTouchAngle < 0) && !(positionTouchAngle >= 90))
                                    {
                                        sTouchDirection = "right";
                                    }
                                    else if (!(positionTouchAngle < 90) && !(positionTouchAngle >= 180))
                                    {
                                        sTouchDirection = "down";
                                    }
                                    else if (!(positionTouchAngle < 180) && !(positionTouchAngle >= 260))
                                    {
                                        sTouchDirection = "left";
                                    }
                                    // The ball turns to face the swipe and the arrow shows it, but
                                    // nothing moves until the touch ends.
                                    aBalls[touchBallIndex].look(sTouchDirection);
                                    selector.arrowDisplay(sTouchDirection);
                                }
                                // This runs on every Moved frame, also under the threshold, so the
                                // selector always shows the current direction, which may be empty.
                                selector.display(touchBallIndex, sTouchDirection);
                            }
                        }
                    }
                }
                // The second phase follows only the claimed finger. It runs in the same frame
                // right after a Began claim, but the phase checks below ignore Began, so nothing
                // happens twice.
                if (nFingerId != -1 && Input.touchCount == 1)
                {
                    i = 0;
                    for (; i < Input.touchCount; i++)
                    {
                        if (Input.GetTouch(i).fingerId == nFingerId)
                        {
                            if (Input.GetTouch(i).phase == TouchPhase.Moved)
                            {
                                // If the claimed finger has no ball, the raycast is retried on
                                // each move. The start point is then reset to where the finger
                                // first lands on a ball, so the swipe length is measured from
                                // there.
                                if (touchBallIndex == -1)
                                {
                                    ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                                    if (Physics.Raycast(ray, out hit, 200))
                                    {
                                        j = 0;
                                        for (; j < nBallsCount; j++)
                                        {
                                            if (hit.collider == aBalls[j].collid)
                                            {
                                                positionTouchBegin = Input.GetTouch(i).position;
                                                touchBallIndex = j;
                                            }
                                        }
                                    }
                                }
                                if (touchBallIndex != -1)
                                {
                                    positionTouchEnd = Input.GetTouch(i).position;
                                    positionTouchDistance = Vector2.Distance(positionTouchEnd, positionTouchBegin);
                                    if (!(positionTouchDistance > 30))
                                    {
                                        sTouchDirection = string.Empty;
                                        if (selector.arrow.activeSelf == true)
                                        {
                                            selector.arrowHide();
                                        }
                                    }
                                    else
                                    {
                                        // Same bucketing as in the first phase. A change to the
                                        // sectors must be repeated in all four copies in this
                                        // method: both Moved handlers, touch end and mouse drag.
                                        positionTouchAngle = computeAngle(new Vector3(positionTouchBegin.x, positionTouchBegin.y, 0), new Vector3(positionTouchEnd.x, positionTouchEnd.y, 0));
                                        if (nCameraModeAngle == 90)
                                        {
                                            if (positionTouchAngle >= 315 || !(positionTouchAngle >= 45))
                                            {
                                                sTouchDirection = "up";
                                            }
                                            else if (!(positionTouchAngle < 45) && !(positionTouchAngle >= 135))
                                            {
                                                sTouchDirection = "right";
                                            }
                                            else if (!(positionTouchAngle < 135) && !(positionTouchAngle >= 225))
                                            {
                                                sTouchDirection = "down";
                                            }
                                            else if (!(positionTouchAngle < 225) && !(positionTouchAngle >= 315))
                                            {
                                                sTouchDirection = "left";
                                            }
                                        }
                                        else if (!(positionTouchAngle < 260))
                                        {
                                            sTouchDirection = "up";
                                        }
                                        else if (!(positionTouchAngle < 0) && !(positionTouchAngle >= 90))
                                        {
                                            sTouchDirection = "right";
                                        }
                                        else if (!(positionTouchAngle < 90) && !(positionTouchAngle >= 180))
                                        {
                                            sTouchDirection = "down";
                                        }
                                        else if (!(positionTouchAngle < 180) && !(positionTouchAngle >= 260))
                                        {
                                            sTouchDirection = "left";
                                        }
                                        aBalls[touchBallIndex].look(sTouchDirection);
                                        selector.arrowDisplay(sTouchDirection);
                                    }
                                    // Unlike the first phase, the selector is redrawn only when it
                                    // has been hidden, not refreshed on every frame.
                                    if (selector.gameObject.activeSelf == false)
                                    {
                                        selector.display(touchBallIndex, sTouchDirection);
                                    }
                                }
                            }
                            // Release decides the launch. The selector is hidden, and only a final
                            // distance over 30 pixels produces a direction and a move attempt.
                            if (Input.GetTouch(i).phase == TouchPhase.Ended)
                            {
                                if (touchBallIndex != -1)
                                {
                                    selector.hide();
                                    positionTouchEnd = Input.GetTouch(i).position;
                                    positionTouchDistance = Vector2.Distance(positionTouchEnd, positionTouchBegin);
                                    if (positionTouchDistance > 30)
                                    {
                                        // The direction is recomputed from the release point, so
                                        // it reflects where the finger lifted and not the last
                                        // Moved frame.
                                        positionTouchAngle = computeAngle(new Vector3(positionTouchBegin.x, positionTouchBegin.y, 0), new Vector3(positionTouchEnd.x, positionTouchEnd.y, 0));
                                        if (nCameraModeAngle == 90)
                                        {
                                            if (positionTouchAngle >= 315 || !(positionTouchAngle >= 45))
                                            {
                                                sTouchDirection = "up";
                                            }
                                            else if (!(positionTouchAngle < 45) && !(positionTouchAngle >= 135))
                                            {
                                                sTouchDirection = "right";
                                            }
                                            else if (!(positionTouchAngle < 135) && !(positionTouchAngle >= 225))
                                            {
                                                sTouchDirection = "down";
                                            }
                                            else if (!(positionTouchAngle < 225) && !(positionTouchAngle >= 315))
                                            {
                                                sTouchDirection = "left";
                                            }
                                        }
                                        else if (!(positionTouchAngle < 260))
                                        {
                                            sTouchDirection = "up";
                                        }
                                        else if (!(positionTouchAngle < 0) && !(positionTouchAngle >= 90))
                                        {
                                            sTouchDirection = "right";
                                        }
                                        else if (!(positionTouchAngle < 90) && !(positionTouchAngle >= 180))
                                        {
                                            sTouchDirection = "down";
                                        }
                                        else if (!(positionTouchAngle < 180) && !(positionTouchAngle >= 260))
                                        {
                                            sTouchDirection = "left";
                                        }
                                        aBalls[touchBallIndex].look(sTouchDirection);
                                        string sHelpDirection;
                                        sHelpDirection = sTouchDirection;
                                        // The help code is the ball index followed by a direction
                                        // digit: up 0, right 1, down 2, left 3. Ball 2 swiped left
                                        // gives "23".
                                        if (sHelpDirection == "up")
                                        {
                                            helpCodeTmp = touchBallIndex + "0";
                                        }
                                        else if (sHelpDirection == "down")
                                        {
                                            helpCodeTmp = touchBallIndex + "2";
                                        }
                                        else if (sHelpDirection == "right")
                                        {
                                            helpCodeTmp = touchBallIndex + "1";
                                        }
                                        else if (sHelpDirection == "left")
                                        {
                                            helpCodeTmp = touchBallIndex + "3";
                                        }
                                        // getTargetPoint signals an impossible move with z == -1.
                                        // Such swipes are dropped with no shot counted and no
                                        // sayNo.
                                        targetPoint = getTargetPoint(touchBallIndex, sTouchDirection);
                                        if (targetPoint.z != -1)
                                        {
                                            bBallMoveIsValid = true;
                                            // With bNextShotUseMyrtille set, the result of
                                            // BlueberriesUpdate(-1, true) replaces the default
                                            // true and decides whether the move goes ahead. A
                                            // refused move makes the ball say no, and the flag
                                            // stays set for the next try.
                                            if (bNextShotUseMyrtille == true)
                                            {
                                                bBallMoveIsValid = BlueberriesUpdate(-1, true);
                                            }
                                            if (bBallMoveIsValid == true)
                                            {
                                                // The flag is cleared only once the move is
                                                // accepted. After ShotsUpdate and moveTo,
                                                // bBallIsMoving blocks all further input.
                                                bNextShotUseMyrtille = false;
                                                ShotsUpdate(1);
                                                aBalls[touchBallIndex].soundPlay("move");
                                                aBalls[touchBallIndex].moveTo(targetPoint, sTouchDirection, true, true);
                                                bBallIsMoving = true;
                                                // helpGamerSolution records moves separated by
                                                // semicolons, with no separator before the first
                                                // entry. For example, "01" followed by a move "23"
                                                // becomes "01;23".
                                                if (helpGamerSolution != string.Empty)
                                                {
                                                    helpGamerSolution = helpGamerSolution + ";";
                                                }
                                                helpGamerSolution = helpGamerSolution + helpCodeTmp;
                                            }
                                            else
                                            {
                                                aBalls[touchBallIndex].sayNo();
                                            }
                                        }
                                    }
                                    // Both resets sit inside the selected-ball check. After a
                                    // swipe, whether it moved the ball or not, the finger is freed
                                    // and the next touch starts again in the first phase.
                                    touchBallIndex = -1;
                                    nFingerId = -1;
                                }
                            }
                            // A cancelled touch drops the selection and frees the finger without
                            // moving anything.
                            if (Input.GetTouch(i).phase == TouchPhase.Canceled)
                            {
                                touchBallIndex = -1;
                                nFingerId = -1;
                                selector.hide();
                            }
                        }
                    }
                }
            }
            // In the mouse path, a press selects, a hold aims and a release launches. It keeps its
            // own start point in MousePositionBegin but shares touchBallIndex, sTouchDirection and
            // positionTouchDistance with the touch path.
            if (Input.GetMouseButtonDown(0))
            {
                Debug.Log("bAllowTouch : " + bAllowTouch);
                if (bAllowTouch == true)
                {
                    // Unlike the 200-unit touch cast, the mouse raycast has no distance limit.
                    // touchBallIndex is cleared first, so a click on empty space also drops a ball
                    // chosen by keys or joystick.
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    touchBallIndex = -1;
                    if (Physics.Raycast(ray, out hit))
                    {
                        j = 0;
                        for (; j < nBallsCount; j++)
                        {
                            if (hit.collider == aBalls[j].collid)
                            {
                                touchBallIndex = j;
                                selector.display(touchBallIndex, string.Empty);
                                // bTrackMouse is set only on a ball hit, so the hold branch below
                                // runs only for drags that began on a ball.
                                bTrackMouse = true;
                                MousePositionBegin = Input.mousePosition;
                                aBalls[touchBallIndex].soundPlay("touch");
                                if (GUIInspectorPanel.isOpened == true)
                                {
                                    GUIInspectorPanel.Slide();
                                }
                            }
                        }
                    }
                    // The double-click rule is the same as for touch and shares
                    // DoubleClickLastTime, so a tap followed by a quick click also counts.
                    if ((touchBallIndex == -1 && scriptInstance.sGUIMode == "game") || (touchBallIndex == -1 && scriptInstance.sGUIMode == "editor" && !scriptInstance.GUIEditor.IsActive()))
                    {
                        if (!(Time.time - DoubleClickLastTime >= DoubleClickCatchTime))
                        {
                            if (platformIsMobile == true)
                            {
                                AutoZoom();
                            }
                            else
                            {
                                AutoZoom();
                            }
                        }
                        DoubleClickLastTime = Time.time;
                    }
                }
            }
            if (Input.GetMouseButton(0))
            {
                if (bTrackMouse == true)
                {
                    MousePositionEnd = Input.mousePosition;
                    // mousePosition has z 0, so this magnitude is the plain screen distance in
                    // pixels.
                    positionTouchDistance = (MousePositionEnd - MousePositionBegin).magnitude;
                    // Under the threshold only the arrow is hidden; unlike touch, sTouchDirection
                    // and helpCodeTmp keep their last values. positionTouchDistance still drops,
                    // though, and the release check reads it, so sliding back cancels the launch.
                    if (!(positionTouchDistance > 30))
                    {
                        if (selector.arrow.activeSelf == true)
                        {
                            selector.arrowHide();
                        }
                    }
                    else
                    {
                        positionTouchAngle = computeAngle(new Vector3(MousePositionBegin.x, MousePositionBegin.y, 0), new Vector3(MousePositionEnd.x, MousePositionEnd.y, 0));
                        if (nCameraModeAngle == 90)
                        {
                            if (positionTouchAngle >= 315 || !(positionTouchAngle >= 45))
                            {
                                sTouchDirection = "up";
                            }
                            else if (!(positionTouchAngle < 45) && !(positionTouchAngle >= 135))
                            {
                                sTouchDirection = "right";
                            }
                            else if (!(positionTouchAngle < 135) && !(positionTouchAngle >= 225))
                            {
                                sTouchDirection = "down";
                            }
                            else if (!(positionTouchAngle < 225) && !(positionTouchAngle >= 315))
                            {
                                sTouchDirection = "left";
                            }
                        }
                        else if (!(positionTouchAngle < 260))
                        {
                            sTouchDirection = "up";
                        }
                        else if (!(positionTouchAngle < 0) && !(positionTouchAngle >= 90))
                        {
                            sTouchDirection = "right";
                        }
                        else if (!(positionTouchAngle < 90) && !(positionTouchAngle >= 180))
                        {
                            sTouchDirection = "down";
                        }
                        else if (!(positionTouchAngle < 180) && !(positionTouchAngle >= 260))
                        {
                            sTouchDirection = "left";
                        }
                        aBalls[touchBallIndex].look(sTouchDirection);
                        string sHelpDirection;
                        sHelpDirection = sTouchDirection;
                        // The help code is built while dragging and used on release, since the
                        // release branch computes no direction itself.
                        if (sHelpDirection == "up")
                        {
                            helpCodeTmp = touchBallIndex + "0";
                        }
                        else if (sHelpDirection == "down")
                        {
                            helpCodeTmp = touchBallIndex + "2";
                        }
                        else if (sHelpDirection == "right")
                        {
                            helpCodeTmp = touchBallIndex + "1";
                        }
                        else if (sHelpDirection == "left")
                        {
                            helpCodeTmp = touchBallIndex + "3";
                        }
                        aBalls[touchBallIndex].isLooking = sTouchDirection;
                        selector.arrowDisplay(sTouchDirection);
                    }
                }
            }
            // Release reuses the direction and distance from the last held frame; the release
            // point itself is not measured.
            if (Input.GetMouseButtonUp(0))
            {
                if (bAllowTouch == true)
                {
                    bTrackMouse = false;
                    if (touchBallIndex != -1)
                    {
                        selector.hide();
                        // positionTouchDistance holds whatever the last drag or touch frame stored
                        // in it.
                        if (positionTouchDistance > 30)
                        {
                            targetPoint = getTargetPoint(touchBallIndex, sTouchDirection);
                            if (targetPoint.z != -1)
                            {
                                bBallMoveIsValid = true;
                                if (bNextShotUseMyrtille == true)
                                {
                                    bBallMoveIsValid = BlueberriesUpdate(-1, true);
                                }
                                if (bBallMoveIsValid == true)
                                {
                                    bNextShotUseMyrtille = false;
                                    ShotsUpdate(1);
                                    aBalls[touchBallIndex].soundPlay("move");
                                    aBalls[touchBallIndex].moveTo(targetPoint, sTouchDirection, true, true);
                                    bBallIsMoving = true;
                                    if (helpGamerSolution != string.Empty)
                                    {
                                        helpGamerSolution = helpGamerSolution + ";";
                                    }
                                    helpGamerSolution = helpGamerSolution + helpCodeTmp;
                                }
                                else
                                {
                                    aBalls[touchBallIndex].sayNo();
                                }
                            }
                        }
                        // The selection is cleared after every release on a ball, whether the ball
                        // moved or not.
                        touchBallIndex = -1;
                    }
                }
            }
            // Number keys pick a ball still in play (isOut false) and show the selector with no
            // direction. Only the first ball also answers to a keypad key. These checks index
            // aBalls 0–3 directly, so aBalls needs at least four entries.
            if ((Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1)) && bAllowTouch == true && !aBalls[0].isOut)
            {
                touchBallIndex = 0;
                selector.display(touchBallIndex, string.Empty);
            }
            if (Input.GetKeyDown(KeyCode.Alpha2) && bAllowTouch == true && !aBalls[1].isOut)
            {
                touchBallIndex = 1;
                selector.display(touchBallIndex, string.Empty);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3) && bAllowTouch == true && !aBalls[2].isOut)
            {
                touchBallIndex = 2;
                selector.display(touchBallIndex, string.Empty);
            }
            if (Input.GetKeyDown(KeyCode.Alpha4) && bAllowTouch == true && !aBalls[3].isOut)
            {
                touchBallIndex = 3;
                selector.display(touchBallIndex, string.Empty);
            }
            // Arrow keys move the selected ball at once, one shot per press. Because of the
            // short-circuit on touchBallIndex < 0, aBalls is never indexed with -1 when nothing is
            // selected, and the range check below then skips the move. The inspector panel still
            // slides even with no ball selected.
            if (Input.GetKeyDown(KeyCode.RightArrow) && bAllowTouch == true && (touchBallIndex < 0 || !aBalls[touchBallIndex].isOut))
            {
                if (scriptInstance.sGUIMode == "game" || scriptInstance.sGUIMode == "editor")
                {
                    if (GUIInspectorPanel.isOpened == true)
                    {
                        GUIInspectorPanel.Slide();
                    }
                    if (touchBallIndex >= 0 && touchBallIndex < 4)
                    {
                        // This path does not read bNextShotUseMyrtille and plays no move sound. An
                        // impossible move gives no sayNo. The selection is kept, so the same ball
                        // can be moved again once it stops.
                        targetPoint = getTargetPoint(touchBallIndex, "right");
                        if (targetPoint.z != -1)
                        {
                            selector.hide();
                            ShotsUpdate(1);
                            aBalls[touchBallIndex].moveTo(targetPoint, "right", true, true);
                            bBallIsMoving = true;
                            // Right is digit 1, matching the swipe codes.
                            helpCodeTmp = touchBallIndex + "1";
                            if (helpGamerSolution != string.Empty)
                            {
                                helpGamerSolution = helpGamerSolution + ";";
                            }
                            helpGamerSolution = helpGamerSolution + helpCodeTmp;
                        }
                    }
                }
            }
            // This works like the right arrow, with direction left and help digit 3.
            if (Input.GetKeyDown(KeyCode.LeftArrow) && bAllowTouch == true && (touchBallIndex < 0 || !aBalls[touchBallIndex].isOut))
            {
                if (scriptInstance.sGUIMode == "game" || scriptInstance.sGUIMode == "editor")
                {
                    if (GUIInspectorPanel.isOpened == true)
                    {
                        GUIInspectorPanel.Slide();
                    }
                    if (touchBallIndex >= 0 && touchBallIndex < 4)
                    {
                        targetPoint = getTargetPoint(touchBallIndex, "left");
                        if (targetPoint.z != -1)
                        {
                            selector.hide();
                            ShotsUpdate(1);
                            aBalls[touchBallIndex].moveTo(targetPoint, "left", true, true);
                            bBallIsMoving = true;
                            helpCodeTmp = touchBallIndex + "3";
                            if (helpGamerSolution != string.Empty)
                            {
                                helpGamerSolution = helpGamerSolution + ";";
                            }
                            helpGamerSolution = helpGamerSolution + helpCodeTmp;
                        }
                    }
                }
            }
            // This works like the right arrow, with direction up and help digit 0.
            if (Input.GetKeyDown(KeyCode.UpArrow) && bAllowTouch == true && (touchBallIndex < 0 || !aBalls[touchBallIndex].isOut))
            {
                if (scriptInstance.sGUIMode == "game" || scriptInstance.sGUIMode == "editor")
                {
                    if (GUIInspectorPanel.isOpened == true)
                    {
                        GUIInspectorPanel.Slide();
                    }
                    if (touchBallIndex >= 0 && touchBallIndex < 4)
                    {
                        targetPoint = getTargetPoint(touchBallIndex, "up");
                        if (targetPoint.z != -1)
                        {
                            selector.hide();
                            ShotsUpdate(1);
                            aBalls[touchBallIndex].moveTo(targetPoint, "up", true, true);
                            bBallIsMoving = true;
                            helpCodeTmp = touchBallIndex + "0";
                            if (helpGamerSolution != string.Empty)
                            {
                                helpGamerSolution = helpGamerSolution + ";";
                            }
                            helpGamerSolution = helpGamerSolution + helpCodeTmp;
                        }
                    }
                }
            }
            // This works like the right arrow, with direction down and help digit 2.
            if (Input.GetKeyDown(KeyCode.DownArrow) && bAllowTouch == true && (touchBallIndex < 0 || !aBalls[touchBallIndex].isOut))
            {
                if (scriptInstance.sGUIMode == "game" || scriptInstance.sGUIMode == "editor")
                {
                    if (GUIInspectorPanel.isOpened == true)
                    {
                        GUIInspectorPanel.Slide();
                    }
                    if (touchBallIndex >= 0 && touchBallIndex < 4)
                    {
                        targetPoint = getTargetPoint(touchBallIndex, "down");
                        if (targetPoint.z != -1)
                        {
                            selector.hide();
                            ShotsUpdate(1);
                            aBalls[touchBallIndex].moveTo(targetPoint, "down", true, true);
                            bBallIsMoving = true;
                            helpCodeTmp = touchBallIndex + "2";
                            if (helpGamerSolution != string.Empty)
                            {
                                helpGamerSolution = helpGamerSolution + ";";
                            }
                            helpGamerSolution = helpGamerSolution + helpCodeTmp;
                        }
                    }
                }
            }
            // Joystick controls apply only in game and editor modes.
            if (scriptInstance.sGUIMode == "game" || scriptInstance.sGUIMode == "editor")
            {
                // Holding a button selects a ball. The mapping is button 17 to ball 0, 18 to 1, 16
                // to 2 and 19 to 3. Releasing any of the four clears the selection, so the stick
                // move below only works while a button is held.
                if (Input.GetKeyDown(KeyCode.Joystick1Button17) && bAllowTouch == true && !aBalls[0].isOut)
                {
                    touchBallIndex = 0;
                    selector.display(touchBallIndex, string.Empty);
                }
                if (Input.GetKeyDown(KeyCode.Joystick1Button18) && bAllowTouch == true && !aBalls[1].isOut)
                {
                    touchBallIndex = 1;
                    selector.display(touchBallIndex, string.Empty);
                }
                if (Input.GetKeyDown(KeyCode.Joystick1Button16) && bAllowTouch == true && !aBalls[2].isOut)
                {
                    touchBallIndex = 2;
                    selector.display(touchBallIndex, string.Empty);
                }
                if (Input.GetKeyDown(KeyCode.Joystick1Button19) && bAllowTouch == true && !aBalls[3].isOut)
                {
                    touchBallIndex = 3;
                    selector.display(touchBallIndex, string.Empty);
                }
                // A release clears touchBallIndex even when the selection came from touch, mouse
                // or number keys.
                if (Input.GetKeyUp(KeyCode.Joystick1Button17) && bAllowTouch == true)
                {
                    touchBallIndex = -1;
                    selector.hide();
                }
                if (Input.GetKeyUp(KeyCode.Joystick1Button18) && bAllowTouch == true)
                {
                    touchBallIndex = -1;
                    selector.hide();
                }
                if (Input.GetKeyUp(KeyCode.Joystick1Button16) && bAllowTouch == true)
                {
                    touchBallIndex = -1;
                    selector.hide();
                }
                if (Input.GetKeyUp(KeyCode.Joystick1Button19) && bAllowTouch == true)
                {
                    touchBallIndex = -1;
                    selector.hide();
                }
                if (bAllowTouch == true)
                {
                    // The stick moves the selected ball in the direction it points. The
                    // !bBallIsMoving test repeats the outer one because an arrow key or release
                    // earlier in this same frame may already have started a move.
                    if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
                    {
                        if (touchBallIndex != -1 && !aBalls[touchBallIndex].isOut && !bBallIsMoving)
                        {
                            object sDirection = null;
                            float fClaviatureAngleX;
                            float fClaviatureAngleY;
                            // This stays 0 only when both axes are zero, which the enclosing check
                            // already rules out.
                            float fClaviatureAngle = default;
                            fClaviatureAngleX = Input.GetAxis("Horizontal");
                            fClaviatureAngleY = Input.GetAxis("Vertical");
                            if (fClaviatureAngleX != 0 || fClaviatureAngleY != 0)
                            {
                                // Atan2 gives degrees in -180..180, measured counter-clockwise
                                // from +X: right is 0, up 90, left 180 and down -90. Example: a
                                // full up-right stick (1, 1) gives 45, which falls in the right
                                // sector.
                                fClaviatureAngle = Mathf.Atan2(fClaviatureAngleY, fClaviatureAngleX) * Mathf.Rad2Deg;
                            }
                            // The sectors are left -180 to -100 and 180, right 0 to 80, down -90 to
                            // -10 and up 90 to 170. Later checks win where ranges overlap, so -100
                            // to -90 counts as down. Angles in the gaps (such as 85) give no
                            // direction and no move.
                            if (!(fClaviatureAngle < -180) && !(fClaviatureAngle > -100) || fClaviatureAngle == 180)
                            {
                                sDirection = "left";
                            }
                            if (!(fClaviatureAngle < 0) && !(fClaviatureAngle > 80))
                            {
                                sDirection = "right";
                            }
                            if (!(fClaviatureAngle < -90) && !(fClaviatureAngle > -10))
                            {
                                sDirection = "down";
                            }
                            if (!(fClaviatureAngle < 90) && !(fClaviatureAngle > 170))
                            {
                                sDirection = "up";
                            }
                            // A null sDirection, from a gap angle, leaves the ball in place and
                            // adds nothing to helpGamerSolution.
                            if (sDirection != null)
                            {
                                targetPoint = getTargetPoint(touchBallIndex, sDirection);
                                if (targetPoint.z != -1)
                                {
                                    ShotsUpdate(1);
                                    // The move is counted, started and recorded like an arrow-key
                                    // move. The selection stays, so holding the button and stick
                                    // moves the ball again as soon as bBallIsMoving clears.
                                    aBalls[touchBallIndex].moveTo(targetPoint, (string)sDirection, true, true);
                                    bBallIsMoving = true;
                                    string sHelpDirection;
                                    sHelpDirection = (string)sDirection;
                                    if (sHelpDirection == "up")
                                    {
                                        helpCodeTmp = touchBallIndex + "0";
                                    }
                                    else if (sHelpDirection == "down")
                                    {
                                        helpCodeTmp = touchBallIndex + "2";
                                    }
                                    else if (sHelpDirection == "right")
                                    {
                                        helpCodeTmp = touchBallIndex + "1";
                                    }
                                    else if (sHelpDirection == "left")
                                    {
                                        helpCodeTmp = touchBallIndex + "3";
                                    }
                                    if (helpGamerSolution != string.Empty)
                                    {
                                        helpGamerSolution = helpGamerSolution + ";";
                                    }
                                    helpGamerSolution = helpGamerSolution + helpCodeTmp;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    public virtual void Main()
    {
        // Allocates four slots, one for each ball index 0–3 used by the controls above. Every
        // entry starts as (0, 0).
        aBallsOrigin = new Vector2[4];
    }
    [Serializable]
    internal sealed partial class ModeWaitGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        /// <summary>
        /// These hold the arguments for each new enumeration: the requested mode name and the
        /// MainScript it acts on.
        /// </summary>
        internal string modeName;
        internal MainScript owner;
        public ModeWaitGenerator(string sNewMode, MainScript self_)
        {
            modeName = sNewMode;
            owner = self_;
        }
        /// <summary>
        /// Each call builds a fresh enumerator from the stored arguments, so iterating the
        /// generator twice starts over each time rather than resuming.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new ModeWaitGenerator.ModeWaitEnumerator(modeName, owner);
        }
        [Serializable]
        internal sealed partial class ModeWaitEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// This is per-enumeration state: fields typed for a mode string and a SQLite command,
            /// plus modeName and owner copied from the generator.
            /// </summary>
            internal string currentMode;
            internal SqliteCommand command;
            internal string modeName;
            internal MainScript owner;
            public ModeWaitEnumerator(string sNewMode, MainScript self_)
            {
                // Only modeName and owner are set here; currentMode and command start as null.
                modeName = sNewMode;
                owner = self_;
            }
        }
    }
}
