/*
 * A friends panel that looks up MainScript, its GUIAnim and the ScrollToSelected component of the
 * levels scroll view in Awake. It shows or hides itself through GUIAnim animations, and the quit
 * button simply hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class FriendsPanel : MonoBehaviour
{
    private MainScript MainScript;

    private GUIAnim GUIAnim;

    public bool isOpened;

    public ScrollRect LevelsScrollRect;

    private ScrollToSelected ScrollToSelected;

    public virtual void Awake()
    {
        MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
        GUIAnim = (GetComponent("GUIAnim") as GUIAnim);
        ScrollToSelected = (LevelsScrollRect.GetComponent("ScrollToSelected") as ScrollToSelected);
    }

    public virtual void Show()
    {
        if (GUIAnim == null)
        {
            GUIAnim = (GetComponent("GUIAnim") as GUIAnim);
        }
        // The object is activated before MoveIn. Hide only plays MoveOut and does not deactivate
        // it.
        gameObject.SetActive(value: true);
        GUIAnim.MoveIn();
    }

    public virtual void Hide()
    {
        if (GUIAnim == null)
        {
            GUIAnim = (GetComponent("GUIAnim") as GUIAnim);
        }
        GUIAnim.MoveOut();
    }

    public virtual void BtQuit_Click()
    {
        Hide();
    }
}
