using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Friends panel. Unlike FBPanel, it keeps no open state, so calling Show twice plays the slide-in
/// twice.
/// </summary>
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
        MainScript = (MainScript)((Component)((Component)Camera.main).GetComponent<Camera>()).GetComponent("MainScript");
        GUIAnim = (((Component)this).GetComponent("GUIAnim") as GUIAnim);
        ScrollToSelected = (((Component)LevelsScrollRect).GetComponent("ScrollToSelected") as ScrollToSelected);
    }

    /// <summary>
    /// The object is activated before MoveIn, because an inactive object cannot animate.
    /// </summary>
    public virtual void Show()
    {
        if (GUIAnim == null)
        {
            GUIAnim = (((Component)this).GetComponent("GUIAnim") as GUIAnim);
        }
        ((Component)this).gameObject.SetActive(value: true);
        GUIAnim.MoveIn();
    }

    public virtual void Hide()
    {
        if (GUIAnim == null)
        {
            GUIAnim = (((Component)this).GetComponent("GUIAnim") as GUIAnim);
        }
        GUIAnim.MoveOut();
    }

    public virtual void BtQuit_Click()
    {
        Hide();
    }
}
