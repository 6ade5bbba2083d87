// Stand-in for UnityEngine.Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero, localSc = new Vector3(1f, 1f, 1f);
        Quaternion localRot = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localSc; set => localSc = value; }

        internal Vector3 lossyScale => parentT == null ? localSc : Vector3.Mul(parentT.lossyScale, localSc);
        internal Vector3 TransformPoint(Vector3 p) => Vector3.Add(position, rotation * Vector3.Mul(lossyScale, p));
        internal Vector3 InverseTransformPoint(Vector3 p) => Vector3.Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : Quaternion.Mul(parentT.rotation, localRot);
            set => localRot = parentT == null ? value : Quaternion.Mul(Quaternion.Inverse(parentT.rotation), value);
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentT) return;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            parentT = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localSc = parent == null ? s : Vector3.Div(s, parent.lossyScale);
            }
            if (wasActive != gameObject.activeInHierarchy) gameObject.Activated(!wasActive);
        }

        public void SetAsLastSibling()
        {
            // A root object keeps its place here, whereas Unity moves it to the end of the scene's
            // root objects.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        // Child by name ("a/b" walks down).
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.FindAll(c => !c.destroyed).GetEnumerator();

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = Vector3.Add(point, q * (position - point));
            rotation = Quaternion.Mul(q, rotation);
        }

        public void Translate(Vector3 translation, Space relativeTo) => position = Vector3.Add(position, translation);
    }
}
