/*
 * Runs a story cutscene in three steps. Init resets the monolith cube and ship and switches the
 * camera to story mode. Play animates the cube, camera and ship, and Stop clears the balls,
 * restores camera and sky and returns to game mode. currentInvokeIndex acts as a shared token:
 * Init and Stop both raise it, and Play checks the value it was given, so a later Init or Stop
 * cancels a pending Play. Stop runs when the ship's move completes or when Skip_Click is pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class StoryPanel : MonoBehaviour
{
    private MainScript MainScript;
    private Fading Fading;
    private float fadeTime;
    public GameObject monolithe;
    public GameObject monolitheCube;
    public GameObject monolitheShip;
    private int currentInvokeIndex;
    public Level story;
    public bool hasBeenFinished;

    public virtual void Awake()
    {
        // MainScript and Fading are looked up only when unset, so references assigned before Awake
        // are kept.
        if (MainScript == null) MainScript = (MainScript)UnityEngine.Camera.main.GetComponent<Camera>().GetComponent("MainScript");
        if (Fading == null) Fading = MainScript.Fading;
    }
    /// <summary>
    /// Show and Hide do nothing here and are virtual, so Init, componentsIn and Stop call them as
    /// hooks.
    /// </summary>
    public virtual void Show() { }
    public virtual void Hide() { }
    public virtual int GetInvokeIndex()
    {
        return currentInvokeIndex;
    }
    /// <summary>
    /// Brings the story's monolith and ship in. The story is the level being started, taken
    /// before the first yield so the caller can read it right after StartCoroutine.
    /// </summary>
    public virtual IEnumerator componentsIn()
    {
        story = MainScript.oLevel;
        Show();
        monolithe.SetActive(true);
        monolitheShip.SetActive(true);
        yield return null;
    }
    public virtual void Skip_Click()
    {
        // Stop is an IEnumerator, so it must run as a coroutine for its waits to take effect.
        StartCoroutine(Stop());
    }
    public virtual void Init()
    {
        UnityEngine.Debug.Log("**** STORY INIT ******************************************************************* ");
        MainScript.WallsContainer.SetActive(false);
        monolitheShip.SetActive(true);
        monolithe.SetActive(true);
        Show();
        // Each Init bumps the index, as Stop does, so a Play started by an earlier Init sees a stale
        // index and does nothing.
        currentInvokeIndex++;
        // Stopping every running tween first keeps old animations from fighting the zero-time
        // resets that follow, which snap the cube and ship into place at once.
        iTween.Stop();
        iTween.RotateTo(monolitheCube, new Hash { { "y", 0 }, { "time", 0 } });
        iTween.MoveTo(monolitheShip, new Hash { { "position", new Vector3(-678, -20, 2) }, { "time", 0 } });
        StartCoroutine(MainScript.CameraModeTo("story", null, true));
    }
    public virtual IEnumerator Play(int invokeIndex)
    {
        UnityEngine.Debug.Log("**** STORY PLAY ******************************************************************* ");
        UnityEngine.Debug.Log((invokeIndex + " ") + currentInvokeIndex);
        // Play runs only for the index it was started with, before and after its wait; Init must
        // have been called first, and the caller passes the value from GetInvokeIndex.
        if (invokeIndex == currentInvokeIndex)
        {
            MainScript.SkyBoxTo("space");
            // The duration Fade returns is kept in fadeTime, but Play waits a fixed two seconds
            // rather than using it.
            fadeTime = Fading.Fade(-1);
            yield return new WaitForSeconds(2);
            // A skip or a fresh Init during the wait has raised the index, so the animations are
            // not started.
            if (invokeIndex != currentInvokeIndex) yield break;
            MainScript.GUIModalPanel.SetActive(false);
            // Linear 720 degrees over 40 seconds turns the cube twice at 18 degrees per second.
            iTween.RotateTo(monolitheCube, new Hash { { "easetype", "linear" }, { "y", 720 }, { "time", 40 } });
            // The camera tweens use speed rather than time, so their duration depends on distance,
            // and they start after a 3-second delay.
            iTween.MoveTo(UnityEngine.Camera.main.transform.gameObject,
                new Hash { 
                { "position", new Vector3(-39, 0, -21) }, 
                { "delay", 3 },  { "easetype", "easeInOutSine" }, { "speed", 19 } 
            });
            iTween.RotateTo(UnityEngine.Camera.main.transform.gameObject,
                new Hash { 
                { "easetype", "easeInOutSine" },
                { "rotation", new Vector3(360, 70, 3) }, 
                { "delay", 3 }, { "speed", 26 }
            });
            // When the ship arrives, iTween calls Stop on this object, ending the story without a
            // skip.
            iTween.MoveTo(monolitheShip,
                new Hash { 
                    { "easetype", "easeOutSine" },
                    { "position", new Vector3(0, 0, -8) }, 
                    { "speed", 22 },
                    { "oncomplete", "Stop" },
                    { "oncompletetarget", gameObject }
                }
            );
        }
    }
    public virtual IEnumerator Stop()
    {
        UnityEngine.Debug.Log("**** STORY END ******************************************************************* ");
        // Raising the index first cancels a Play that is still in its wait.
        currentInvokeIndex++;
        this.Hide();
        fadeTime = Fading.Fade(1);
        yield return new WaitForSeconds(fadeTime);
        for (int i = 0; i < MainScript.aBalls.Length; i++) this.MainScript.aBalls[i].zapFromGame(false);
        // With its balls gone no stage is shown, so stageLoadAfter below loads the stage afresh.
        MainScript.oStage.id = string.Empty;
        UnityEngine.Camera.main.fieldOfView = MainScript.FOVDefault;
        monolithe.SetActive(false);
        monolitheShip.SetActive(false);
        MainScript.SkyBoxTo("normal");
        MainScript.SkyboxCustom.SetActive(false);
        iTween.Stop();
        // These zero-time tweens snap the camera to a fixed pose before CameraModeTo takes over in
        // above mode.
        iTween.MoveTo(UnityEngine.Camera.main.transform.gameObject, new Hash { { "position", new Vector3(-8, 23, -27) }, { "easetype", "easeOutSine" }, { "time", 0 } });
        iTween.RotateTo(UnityEngine.Camera.main.transform.gameObject, new Hash { { "easetype", "easeOutCubic" }, { "rotation", new Vector3(45, 45, 0) }, { "looktime", 0 }, { "time", 0 } });
        StartCoroutine(MainScript.CameraModeTo("above", 45, false));
        fadeTime = Fading.Fade(-1);
        yield return new WaitForSeconds(2);
        MainScript.GUIModalPanel.SetActive(false);
        MainScript.Weather.SetActive(true);
        // stageLoadAfter is called by name 0.7 seconds later, after the walls and the game GUI are
        // back.
        MainScript.Invoke("stageLoadAfter", 0.7F);
        MainScript.WallsContainer.SetActive(true);
        StartCoroutine(MainScript.GUISwapMode("game"));
    }
    public virtual void Main()
    {
    }
}
