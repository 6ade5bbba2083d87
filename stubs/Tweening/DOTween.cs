// Stands in for DOTween (DG.Tweening): tweens of position, rotation, scale and fade run in game time from Player.Tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, OutBack, OutBounce, OutElastic }

    public enum RotateMode { Fast }

    // The running tweens of every tween library here (DOTween, iTween, LeanTween, GUIAnim), stepped once per frame.
    public abstract class Tween
    {
        internal object target;
        internal string kind;
        internal float duration, delay, elapsed;
        internal string ease = "OutQuad";
        internal bool pingPong;
        internal Action<float> apply;
        internal Action done;

        internal static readonly List<Tween> Running = new List<Tween>();
        static bool hooked;

        internal static Tweener Run(object target, float duration, Action<float> apply, string kind = null)
        {
            if (!hooked) { Player.Tick += Step; hooked = true; }
            var t = new Motion { target = target, duration = duration, apply = apply, kind = kind };
            Running.Add(t);
            return t;
        }

        static void Step()
        {
            foreach (var t in Running.ToArray())
            {
                if (!Running.Contains(t)) continue;
                try
                {
                    if (t.target is UnityEngine.Object o && o == null) { Running.Remove(t); continue; }
                    t.elapsed += Time.deltaTime;
                    if (t.elapsed < t.delay) continue;
                    float k = t.duration > 0 ? (t.elapsed - t.delay) / t.duration : 1;
                    bool finished = k >= 1 && (!t.pingPong || t.duration <= 0);
                    if (finished) { k = 1; Running.Remove(t); }
                    else if (t.pingPong) { k %= 2; if (k > 1) k = 2 - k; }
                    t.apply?.Invoke(Eval(t.ease, k));
                    if (finished) t.done?.Invoke();
                }
                catch (Exception e) { Debug.Log(e.ToString()); }
            }
        }

        /// <summary>
        /// Only these curve names are shaped here, so OutBack, OutBounce and OutElastic set through
        /// SetEase run linearly, unlike DOTween, which applies each named ease.
        /// </summary>
        internal static float Eval(string ease, float k)
        {
            switch (ease)
            {
                case "InSine": return 1 - (float)Math.Cos(k * Math.PI / 2);
                case "OutSine": return (float)Math.Sin(k * Math.PI / 2);
                case "InOutSine": return (1 - (float)Math.Cos(k * Math.PI)) / 2;
                case "OutQuad": return 1 - (1 - k) * (1 - k);
                case "OutCubic": return 1 - (1 - k) * (1 - k) * (1 - k);
                default: return k;
            }
        }

        internal static int Stop(Predicate<Tween> match) => Running.RemoveAll(match);
    }

    public abstract class Tweener : Tween { }

    sealed class Motion : Tweener { }

    public static class DOTween
    {
        // Pauses the DOTween tweens of that target; they are not resumed.
        public static int Pause(object targetOrId) => Tween.Stop(t => t.kind == null && t.target == targetOrId);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var from = target.position;
            return Tween.Run(target, duration, k => target.position = Vector3.Lerp(from, endValue, k));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var from = target.position;
            return Tween.Run(target, duration, k => target.position = new Vector3(target.position.x, from.y + (endValue - from.y) * k, target.position.z));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = target.rotation, to = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
            return Tween.Run(target, duration, k => target.rotation = Quaternion.Slerp(from, to, k));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.localScale;
            return Tween.Run(target, duration, k => target.localScale = Vector3.Lerp(from, endValue, k));
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            var from = target.localScale;
            return Tween.Run(target, duration, k => target.localScale = new Vector3(from.x + (endValue - from.x) * k, target.localScale.y, target.localScale.z));
        }

        // Materials carry no colour here: the fade only takes its time and completes.
        public static Tweener DOFade(this Material target, float endValue, float duration) => Tween.Run(target, duration, null);

        /// <summary>
        /// Removes the component's DOTween tweens instead of pausing them, so unlike DOTween's
        /// DOPause they cannot be resumed with DOPlay.
        /// </summary>
        public static int DOPause(this Component target) => Tween.Stop(t => t.kind == null && t.target == target);
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.done = () => action?.Invoke();
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease.ToString();
            return t;
        }
    }
}
