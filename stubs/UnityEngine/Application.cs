// Stand-in for UnityEngine's Application, Time, Debug, Screen, QualitySettings, RenderSettings, Resources and HideInInspector.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // Env PERSISTENT_DATA_PATH, read on each access; else a folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".swapgame");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        // Env STREAMING_ASSETS_PATH; else the "StreamingAssets" folder beside the running assembly.
        public static string streamingAssetsPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("STREAMING_ASSETS_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets") : p;
            }
        }

        public static string dataPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        public static bool isEditor => false;

        // host: true once the game has called Quit (the process is not ended)
        public static bool quitCalled { get; private set; }

        public static void Quit() { quitCalled = true; Debug.Log("Application.Quit"); }
        public static void ExternalCall(string functionName, params object[] args) => Debug.Log("Application.ExternalCall " + functionName);
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static bool fullScreen { get; set; }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
    }

    public static class Resources
    {
        static readonly System.Collections.Generic.Dictionary<string, Object> loaded = new System.Collections.Generic.Dictionary<string, Object>();

        // A blank placeholder, the same for the same path: a Material for a skybox, a GameObject for a prop prefab, else a Texture2D.
        public static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out Object o) || o == null)
                loaded[path] = o = path.Contains("skybox") ? new Material { name = path } : path.Contains("/props/") ? new GameObject(path) : (Object)new Texture2D { name = path };
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
