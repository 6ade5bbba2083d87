// Stands in for LeanTween: LeanTween.move over time in game time.
using DG.Tweening;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        var from = t.position;
        Tween.Run(t, time, k => t.position = Vector3.Lerp(from, to, k), "LeanTween");
        return new LTDescr();
    }
}

public class LTDescr { }
