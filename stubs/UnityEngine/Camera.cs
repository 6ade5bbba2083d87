// Stand-in for UnityEngine.Camera: Camera.main and a perspective projection from Screen's size and the camera transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This stub has no Depth or Nothing members, which Unity defines as 3 and 4.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2 }
    public enum RenderingPath { VertexLit = 0, Forward = 1 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        internal Camera() { all.Add(this); }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.Find(c => c.enabledFlag && c.gameObjectF != null && c.gameObjectF.tag == "MainCamera" && c.gameObjectF.activeInHierarchy);
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// In this stub, clearFlags, depth and renderingPath are only stored and nothing reads
        /// them, while Unity uses them when it renders the camera.
        /// </summary>
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float depth { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.Forward;

        float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        static float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 local = new Vector3((2f * pos.x / Screen.width - 1f) * TanHalf * Aspect, (2f * pos.y / Screen.height - 1f) * TanHalf, 1f);
            Vector3 dir = transform.rotation * local;
            return new Ray(Vector3.Add(transform.position, dir * nearClipPlane), dir);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            Vector3 local = new Vector3((2f * position.x - 1f) * TanHalf * Aspect * z, (2f * position.y - 1f) * TanHalf * z, z);
            return Vector3.Add(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (l.z == 0f) return new Vector3(0.5f, 0.5f, 0f);
            return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1f) / 2f, (l.y / (l.z * TanHalf) + 1f) / 2f, l.z);
        }
    }
}
