/*
 * A panel that fetches MainScript and its own GUIAnim through Init, then opens and closes with
 * GUIAnim move-in and move-out animations. isOpened stops a second open or close from replaying an
 * animation. It can also turn a texture into its picture sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class FBPanel : MonoBehaviour
{
    private MainScript MainScript;

    private GUIAnim GUIAnim;

    public bool isOpened;

    public Image picture;

    /// <summary>
    /// Each reference is looked up only while it is still null, so Awake and Show can both call
    /// Init without repeating a lookup.
    /// </summary>
    public virtual void Init()
    {
        if (MainScript == null)
        {
            MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
        }
        if (GUIAnim == null)
        {
            GUIAnim = (GetComponent("GUIAnim") as GUIAnim);
        }
    }

    public virtual void Awake()
    {
        Init();
    }

    public virtual void Show()
    {
        Init();
        if (!isOpened)
        {
            // Opening this panel first deactivates MainScript.GUIModalPanel.
            MainScript.GUIModalPanel.SetActive(value: false);
            if (GUIAnim == null)
            {
                GUIAnim = (GetComponent("GUIAnim") as GUIAnim);
            }
            gameObject.SetActive(value: true);
            GUIAnim.MoveIn();
            isOpened = true;
        }
    }

    public virtual void Hide()
    {
        if (isOpened == true)
        {
            if (GUIAnim == null)
            {
                GUIAnim = (GetComponent("GUIAnim") as GUIAnim);
            }
            GUIAnim.MoveOut();
            // Only plays the move-out animation; the game object is not deactivated here.
            isOpened = false;
        }
    }

    public virtual void BtQuit_Click()
    {
    }

    public virtual void SetPicture(Texture texture)
    {
        // The texture must be a Texture2D or the cast throws. The sprite takes a fixed 90×90 pixel
        // area from the bottom-left corner, with its pivot at (0, 0).
        picture.sprite = Sprite.Create((Texture2D)texture, new Rect(0f, 0f, 90f, 90f), default(Vector2));
    }

    public virtual void SetName(string name)
    {
    }
}
