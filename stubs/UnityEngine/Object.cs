// Stand-in for UnityEngine.Object: names, Unity's "fake null" after Destroy, Instantiate (deep copy with remapped references), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // host: the object's name (Transform.Find looks children up by it)
        public string name
        {
            get => this is Component c && c.gameObjectF != null ? c.gameObjectF.name : nameF;
            set { if (this is Component c && c.gameObjectF != null) c.gameObjectF.name = value; else nameF = value; }
        }
        string nameF = "";

        public static bool operator ==(Object x, Object y)
        {
            bool xn = (object)x == null || x.destroyed, yn = (object)y == null || y.destroyed;
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => exists != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        // Destroyed at the end of the frame (Player.Step).
        public static void Destroy(Object obj) { if ((object)obj != null) Player.destroyQueue.Add(obj); }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original, null);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static T Instantiate<T>(T original, Transform unused) where T : Object
        {
            GameObject source = original is GameObject go ? go : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            root.transform.localPosition = source.transform.localPosition;
            root.transform.localRotation = source.transform.localRotation;
            root.transform.localScale = source.transform.localScale;
            foreach (var pair in map)
                if (pair.Value is MonoBehaviour mb) Player.Call(mb, "Main");
            if (root.activeSelf) root.Activated(true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name);
            dst.tag = src.tag;
            dst.active = src.active;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) { dst.transform.parentT = parent; parent.children.Add(dst.transform); }
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray())
                if (!child.gameObject.destroyed) CopyTree(child.gameObject, dst.transform, map);
            return dst;
        }

        // Unity copies the serialized fields: public, not [NonSerialized], of a type it serializes; others keep the constructor's value.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).enabledFlag = b.enabledFlag;
            for (Type t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                    // Private fields of game scripts are skipped here even when marked
                    // [SerializeField], so the copy keeps its constructor's value for them,
                    // whereas Unity's Instantiate copies such fields.
                    if (!engine && !f.IsPublic) continue;
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || !Serialized(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        /// <summary>
        /// Any struct passes here, and so does an array of arrays or a list of lists, whereas Unity
        /// serializes only structs marked [Serializable] and no nested arrays or lists.
        /// </summary>
        static bool Serialized(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? Serialized(t.GetElementType())
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Serialized(t.GetGenericArguments()[0])
            : t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (value is System.Array a)
            {
                var copy = (System.Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // An instance of a [Serializable] class is returned as is, so original and copy share
            // it, whereas Unity's Instantiate gives the copy its own instance.
            return value;
        }
    }
}
