// Stands in for the UnityScript runtime library (UnityScript.Lang: Array, Extensions, UnityBuiltins, UnityRuntimeServices).
using System;
using System.Collections;
using System.Reflection;

namespace UnityScript.Lang
{
    public class Array : CollectionBase
    {
        public int length
        {
            get => Count;
            set
            {
                while (Count > value) RemoveAt(Count - 1);
                while (Count < value) InnerList.Add(null);
            }
        }

        public object this[int index]
        {
            get => InnerList[index];
            set
            {
                if (index >= Count) length = index + 1;
                InnerList[index] = value;
            }
        }

        public void Add(object value) => InnerList.Add(value);
    }

    public static class Extensions
    {
        public static int get_length(this System.Array a) => a.Length;
    }

    public static class UnityBuiltins
    {
        public static int parseInt(float value) => (int)value;

        public static int parseInt(string value) => int.Parse(value);
    }

    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object obj)
        {
            var items = new ArrayList();
            foreach (var item in (IEnumerable)obj) items.Add(item);
            return items.GetEnumerator();
        }

        public static void Update(IEnumerator e, object newValue) { }

        // A member of that name on the target, else on its components or its parents' components; a method comes back as a delegate.
        public static object GetProperty(object target, string name)
        {
            if (Member(target, name, out var value)) return value;
            for (var t = (target as UnityEngine.GameObject)?.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (Member(c, name, out value)) return value;
            throw new MissingMemberException(target.GetType().Name, name);
        }

        static bool Member(object o, string name, out object value)
        {
            var type = o.GetType();
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var f = type.GetField(name, flags);
            var p = type.GetProperty(name, flags);
            var m = type.GetMethod(name, flags, null, Type.EmptyTypes, null);
            value = f != null ? f.GetValue(o) : p != null ? p.GetValue(o) : m != null ? (object)(Action)Delegate.CreateDelegate(typeof(Action), o, m) : null;
            return f != null || p != null || m != null;
        }
    }
}
