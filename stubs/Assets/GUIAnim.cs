// Stands in for the GUI animation asset's GUIAnim: MoveIn shows the object, MoveOut hides it after its exit time.
using DG.Tweening;
using UnityEngine;

public class GUIAnim : MonoBehaviour
{
    public void MoveIn()
    {
        Tween.Stop(t => t.kind == "GUIAnim" && t.target == this);
        gameObject.SetActive(true);
    }

    public void MoveOut()
    {
        Tween.Stop(t => t.kind == "GUIAnim" && t.target == this);
        Tween.Run(this, 0.3f, null, "GUIAnim").done = () => gameObject.SetActive(false);
    }
}
