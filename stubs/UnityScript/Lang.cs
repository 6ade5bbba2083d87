// Stands in for the UnityScript runtime library (UnityScript.Lang: Array, UnityBuiltins, UnityRuntimeServices).
using System;
using System.Collections;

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
    }
}
