// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke, SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectF;
        public GameObject gameObject => gameObjectF;
        public Transform transform => gameObjectF.transform;
        public string tag { get => gameObjectF.tag; set => gameObjectF.tag = value; }
        public T GetComponent<T>() => gameObjectF.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectF.GetComponent(type);
        public Component GetComponent(string type) => gameObjectF.GetComponent(type);
        public void SendMessage(string methodName) => Player.Send(gameObjectF, methodName, null, false);
        public void SendMessage(string methodName, object value) => Player.Send(gameObjectF, methodName, value, true);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObjectF != null && gameObjectF.activeInHierarchy)
                    Player.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObjectF.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + gameObjectF.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        /// <summary>
        /// This method is internal here, while Unity's StopAllCoroutines is public; it marks each
        /// routine done, so a later Advance returns at once.
        /// </summary>
        internal void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time) => Player.invokes.Add(new Player.Timer { target = this, name = methodName, at = Time.time + time, repeat = -1f });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.invokes.Add(new Player.Timer { target = this, name = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke(string methodName) => Player.invokes.RemoveAll(t => t.target == (object)this && t.name == methodName);
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => keepWaiting;
        void IEnumerator.Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run first) and what it waits on.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitOn;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        bool Waiting()
        {
            switch (waitOn)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < resumeAt - 1e-4f;
                case CustomYieldInstruction c: return c.keepWaiting;
                case Coroutine c: return !c.done;
                default:
                    // Any other yielded object with a bool isDone property is waited on until that
                    // property reads true. Unity waits this way only for its own types, such as
                    // AsyncOperation, and treats any other object as a one-frame wait.
                    PropertyInfo p = waitOn.GetType().GetProperty("isDone");
                    return p != null && p.PropertyType == typeof(bool) && !(bool)p.GetValue(waitOn);
            }
        }

        // Runs the coroutine until it yields something to wait on (or ends); once per frame.
        internal void Advance()
        {
            if (done || Waiting()) return;
            waitOn = null;
            while (!done)
            {
                if (owner.destroyed) { done = true; break; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.Log(e.ToString()); more = false; stack.Clear(); }
                if (!more)
                {
                    if (stack.Count > 0) stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitOn = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                else if (y is Coroutine || y is CustomYieldInstruction || (y != null && y.GetType().GetProperty("isDone") != null)) { if (Waiting()) return; waitOn = null; continue; }
                return;
            }
            owner.coroutines.Remove(this);
        }
    }
}
