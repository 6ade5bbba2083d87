// Stand-in for the Unity player's frame loop: messages, coroutines, Invoke timers, physics step, end-of-frame Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        internal class Timer { internal MonoBehaviour target; internal string name; internal float at, repeat; }

        // Raised once per frame after Update and the coroutines (tween libraries drive themselves from it).
        internal static event Action Tick;

        // host: runs one frame of Time.deltaTime (0.02 s)
        public static void Step()
        {
            Time.time += Time.deltaTime;
            MonoBehaviour[] live = Live();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && Runs(mb)) { mb.started = true; Call(mb, "Start"); }
            live = Live();
            // FixedUpdate and the physics step run exactly once per frame here, where Unity runs
            // them zero or more times per frame depending on elapsed time.
            foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.started) Call(mb, "FixedUpdate");
            Rigidbody.Simulate(Time.deltaTime);
            foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.started) Call(mb, "Update");
            foreach (MonoBehaviour mb in live)
                if (mb.coroutines.Count > 0)
                    foreach (Coroutine co in mb.coroutines.ToArray()) co.Advance();
            foreach (Timer t in invokes.ToArray())
            {
                if (t.at > Time.time + 1e-4f || !invokes.Contains(t)) continue;
                if (t.target.destroyed) { invokes.Remove(t); continue; }
                if (t.repeat > 0f) t.at += t.repeat; else invokes.Remove(t);
                Call(t.target, t.name);
            }
            Tick?.Invoke();
            foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.started) Call(mb, "LateUpdate");
            // OnGUI is called once per frame here, whereas Unity calls it once per GUI event, so
            // several times per frame.
            foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.started) Call(mb, "OnGUI");
            DestroyQueued();
            Input.EndFrame();
        }

        // host: runs frames for that many simulated seconds
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--) Step();
        }

        static MonoBehaviour[] Live() { behaviours.RemoveAll(b => b.destroyed); return behaviours.ToArray(); }
        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabledFlag && mb.gameObjectF.activeInHierarchy;

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject g) DestroyObject(g, true);
                else if (o is Component c && !(c is Transform)) { DestroyComponent(c); c.gameObjectF.components.Remove(c); }
                else o.destroyed = true;
            }
        }

        static void DestroyObject(GameObject g, bool root)
        {
            if (root && g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
            foreach (Transform child in g.transform.children.ToArray()) DestroyObject(child.gameObject, false);
            foreach (Component c in g.components.ToArray()) DestroyComponent(c);
            g.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (Runs(mb) && mb.awoken) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                invokes.RemoveAll(t => t.target == (object)mb);
            }
            c.destroyed = true;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // A method by name with that many parameters, of any access level, declared on the type or a base type.
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
            return methods[key] = found;
        }

        // Calls a Unity message (or a listener with its arguments) if the behaviour has it; a returned IEnumerator runs as a coroutine.
        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args.Length);
            if (m != null) Invoke(mb, m, args);
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(mb, args);
                if (r is System.Collections.IEnumerator e && mb.gameObjectF.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException.ToString()); }
        }

        internal static void Send(GameObject g, string name, object value, bool withValue)
        {
            bool received = false;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = withValue ? Find(mb.GetType(), name, 1) : null;
                if (m != null) { received = true; Invoke(mb, m, new[] { value }); continue; }
                m = Find(mb.GetType(), name, 0);
                if (m != null) { received = true; Invoke(mb, m, null); }
            }
            if (!received) Debug.Log("SendMessage " + name + " has no receiver!");
        }
    }
}
