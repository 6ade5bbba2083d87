// Stand-in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), tags.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        readonly Transform transformC;

        // host: builds a scene object (active, at the root, with its Transform)
        public GameObject(string name)
        {
            this.name = name;
            transformC = new Transform();
            Attach(transformC);
        }

        public Transform transform => transformC;
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transformC.parentT == null || transformC.parentT.gameObject.activeInHierarchy);

        // host: the tag (Camera.main is the active camera on an object tagged "MainCamera")
        public string tag { get; set; } = "Untagged";

        public void SetActive(bool value)
        {
            if (value == active || destroyed) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Activated(value);
        }

        // Runs the activation messages down the hierarchy (Awake the first time, then OnEnable), or OnDisable.
        internal void Activated(bool on)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (on)
                    {
                        if (!mb.awoken) { mb.awoken = true; Player.Call(mb, "Awake"); }
                        if (mb.enabledFlag && active) Player.Call(mb, "OnEnable");
                    }
                    else
                    {
                        if (mb.enabledFlag && mb.awoken) Player.Call(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            foreach (Transform child in transformC.children.ToArray())
                if (child.gameObject.active) child.gameObject.Activated(on);
        }

        internal void Attach(Component c)
        {
            c.gameObjectF = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Player.behaviours.Add(mb);
        }

        // host: adds a component (Main, then Awake/OnEnable if the object is active; Start before its first Update)
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        // host: the same by Type
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour mb)
            {
                Player.Call(mb, "Main");
                if (activeInHierarchy) { mb.awoken = true; Player.Call(mb, "Awake"); if (mb.enabledFlag) Player.Call(mb, "OnEnable"); }
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        // By class name: the component's class or one of its base classes.
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed)
                    for (Type t = c.GetType(); t != null; t = t.BaseType)
                        if (t.Name == type) return c;
            return null;
        }
    }
}
