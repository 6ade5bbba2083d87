// Stand-in for UnityEngine's Rigidbody, Collider and Physics: gravity and velocity integration, raycasts against spheres.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0 }

    public class Rigidbody : Component
    {
        static readonly List<Rigidbody> all = new List<Rigidbody>();
        internal Rigidbody() { all.Add(this); }

        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        bool kinematic;
        // A body made kinematic keeps no velocity.
        public bool isKinematic { get => kinematic; set { kinematic = value; if (value) velocity = Vector3.zero; } }
        public RigidbodyConstraints constraints { get; set; }

        // ForceMode.Force, applied for one fixed step: velocity += force / mass x step, mass 1.
        public void AddForce(Vector3 force) => velocity = Vector3.Add(velocity, force * Time.deltaTime);

        /// <summary>
        /// Bodies here only fall and move; they never collide with colliders, as they do in Unity's
        /// physics.
        /// </summary>
        internal static void Simulate(float dt)
        {
            all.RemoveAll(r => r.destroyed);
            foreach (Rigidbody r in all.ToArray())
            {
                if (r.isKinematic || r.gameObjectF == null || !r.gameObjectF.activeInHierarchy) continue;
                if (r.useGravity) r.velocity = new Vector3(r.velocity.x, r.velocity.y - 9.81f * dt, r.velocity.z);
                r.transform.position = Vector3.Add(r.transform.position, r.velocity * dt);
            }
        }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        internal Collider() { all.Add(this); }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

        // Each active collider is a sphere at its object's world position, radius 0.5 x its largest world scale.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            Collider.all.RemoveAll(c => c.destroyed);
            foreach (Collider c in Collider.all)
            {
                if (c.gameObjectF == null || !c.gameObjectF.activeInHierarchy) continue;
                Vector3 s = c.transform.lossyScale;
                float r = 0.5f * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                Vector3 oc = ray.origin - c.transform.position;
                float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r, disc = b * b - q;
                if (disc < 0f) continue;
                float sq = (float)Math.Sqrt(disc), t = -b - sq;
                // A ray starting inside the sphere hits it at its exit point, whereas Unity's
                // Raycast does not detect a collider that contains the ray's origin.
                if (t < 0f) t = -b + sq;
                if (t < 0f || t > best) continue;
                best = t;
                hitInfo.collider = c;
            }
            return hitInfo.collider != null;
        }
    }
}
