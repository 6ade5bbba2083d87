// Stands in for iTween (MoveTo, RotateTo, PunchScale, ShakeScale, ValueTo, Stop) and iTweenPath: Hashtable-driven tweens in game time, callbacks sent by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var a = Keys(args);
        var t = target.transform;
        var points = new List<Vector3>();
        if (a["path"] is Vector3[] path)
        {
            if (!(a["movetopath"] is false)) points.Add(t.position);
            points.AddRange(path);
        }
        else
        {
            var to = a["position"] is Vector3 p ? p : t.position;
            points.Add(t.position);
            points.Add(new Vector3(Float(a, "x", to.x), Float(a, "y", to.y), Float(a, "z", to.z)));
        }
        float length = 0;
        for (int i = 1; i < points.Count; i++) length += Vector3.Distance(points[i - 1], points[i]);
        // Path points are joined by straight segments here, where iTween curves through them, and
        // orienttopath is not read.
        Start(target, "move", a, length, k =>
        {
            float d = k * length;
            int i = 1;
            while (i < points.Count - 1 && d > Vector3.Distance(points[i - 1], points[i])) d -= Vector3.Distance(points[i - 1], points[i++]);
            float seg = points.Count > 1 ? Vector3.Distance(points[i - 1], points[i]) : 0;
            t.position = points.Count > 1 ? Vector3.Lerp(points[i - 1], points[i], seg > 0 ? d / seg : 1) : points[0];
            if (a["looktarget"] is Vector3 look) t.LookAt(look);
        });
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        var a = Keys(args);
        var t = target.transform;
        var from = t.rotation.EulerAngles;
        var to = a["rotation"] is Vector3 r ? r : from;
        to = new Vector3(Float(a, "x", to.x), Float(a, "y", to.y), Float(a, "z", to.z));
        Start(target, "rotate", a, (to - from).magnitude, k => { var e = Vector3.Lerp(from, to, k); t.rotation = Quaternion.Euler(e.x, e.y, e.z); });
    }

    public static void PunchScale(GameObject target, Hashtable args) => Shake(target, args, "punch", k => (float)Math.Sin(k * Math.PI * 6));

    public static void ShakeScale(GameObject target, Hashtable args) => Shake(target, args, "shake", k => UnityEngine.Random.Range(-1f, 1f));

    public static void ValueTo(GameObject target, Hashtable args)
    {
        var a = Keys(args);
        float from = Float(a, "from", 0), to = Float(a, "to", 0);
        Start(target, "value", a, 0, k => target.transform.SendMessage((string)a["onupdate"], from + (to - from) * k));
    }

    public static void Stop() => Tween.Stop(t => t.kind?.StartsWith("iTween.") == true);

    public static void Stop(GameObject target) => Tween.Stop(t => t.kind?.StartsWith("iTween.") == true && t.target == target);

    public static void Stop(GameObject target, string type) => Tween.Stop(t => t.kind == "iTween." + type && t.target == target);

    static void Shake(GameObject target, Hashtable args, string type, Func<float, float> wave)
    {
        var a = Keys(args);
        var t = target.transform;
        var origin = t.localScale;
        var amount = (Vector3)a["amount"];
        Start(target, type, a, 0, k => t.localScale = k >= 1 ? origin : Vector3.Add(origin, amount * (wave(k) * (1 - k))));
    }

    // A new tween of a type replaces the running one of that type on the object, as iTween does.
    static void Start(GameObject target, string type, Hashtable a, float distance, Action<float> apply)
    {
        Tween.Stop(t => t.kind == "iTween." + type && t.target == target);
        float time = a.ContainsKey("time") ? Float(a, "time", 1) : a.ContainsKey("speed") ? distance / Float(a, "speed", 1) : 1;
        var tween = Tween.Run(target, time, apply, "iTween." + type);
        tween.delay = Float(a, "delay", 0);
        // Without an easetype the motion is linear, unlike iTween, which defaults to easeOutExpo;
        // enum values and names Eval lacks, such as easeInOutQuad, also run linearly.
        tween.ease = a["easetype"] is string ease ? ease.Replace("ease", "") : "linear";
        // Only the string pingPong repeats; loop and enum looptypes play once, unlike iTween.
        tween.pingPong = a["looptype"] as string == "pingPong";
        if (a["oncomplete"] is string name)
        {
            var receiver = (a["oncompletetarget"] as GameObject ?? target).transform;
            tween.done = () => { if (a.ContainsKey("oncompleteparams")) receiver.SendMessage(name, a["oncompleteparams"]); else receiver.SendMessage(name); };
        }
    }

    static Hashtable Keys(Hashtable args) => new Hashtable(args, StringComparer.OrdinalIgnoreCase);

    static float Float(Hashtable a, string key, float otherwise) => a[key] == null ? otherwise : Convert.ToSingle(a[key]);
}

public class iTweenPath : MonoBehaviour
{
    static readonly List<iTweenPath> live = new List<iTweenPath>();

    // host: the path's name and its points, set when the scene is built
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    void OnEnable() => live.Add(this);

    void OnDisable() => live.Remove(this);

    /// <summary>
    /// A name with no live path gives an empty array here, where iTweenPath returns null.
    /// </summary>
    public static Vector3[] GetPath(string requestedName) =>
        live.FirstOrDefault(p => p.pathName == requestedName)?.nodes.ToArray() ?? new Vector3[0];
}
