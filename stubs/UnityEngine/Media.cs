// Stand-in for UnityEngine's rendering, sound and old-GUI types and Social: blank art, sounds that only keep their state, a GUI button pressed by the pointer, a local user.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal Texture() { }
        public int width { get; set; } = 2;
        public int height { get; set; } = 2;
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }
        internal Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        internal Material() { }
        public Texture mainTexture { get; set; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        /// <summary>
        /// This returns an empty Sprite that ignores the texture, rect and pivot, while Unity
        /// builds the sprite from that area of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public sealed class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Renderer : Component
    {
        Material materialF;
        [NonSerialized] bool own;
        public bool enabled { get; set; } = true;
        // Like Unity, the first read gives this renderer its own copy of the material (copies share it until then).
        public Material material
        {
            get { if (!own) { materialF = new Material { mainTexture = materialF?.mainTexture }; own = true; } return materialF; }
            set { materialF = value; own = true; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        internal bool playing;
        public Color startColor { get; set; } = Color.white;
        public void Play() => playing = true;
        public void Play(bool withChildren) => playing = true;
        public void Stop() => playing = false;
        public void Clear() { }
    }

    public enum LightShadows { None, Hard }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public sealed class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void SetTrigger(int id) { }
        /// <summary>
        /// string.GetHashCode can differ between runs on .NET Core, while Unity's StringToHash
        /// gives the same id every time, so a stored id may not match in a later run here.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
    }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        // Pressed in the frame the left button goes down inside the rect (GUI y counts from the top of the screen).
        public static bool Button(Rect position, string text)
        {
            // Unity's GUI.Button returns true when the button is released over it, not in the
            // frame it goes down.
            float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
            return Input.GetMouseButtonDown(0) && x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
        }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUIElement : Behaviour { }

    public sealed class GUIText : GUIElement
    {
        public string text { get; set; }
    }

    public sealed class GUITexture : GUIElement
    {
        public Rect pixelInset { get; set; }
        public Texture texture { get; set; }
    }

    public sealed class Social
    {
        Social() { }
        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

        // A plain local user: not authenticated, empty id.
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public string id => "";
            public string userName => "";
            public bool underage => false;
        }
    }
}
