// Stand-in for UnityEngine.UI, EventSystems, Audio, Analytics, SocialPlatforms, SceneManagement and Events (state only, no drawing).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentF;
        // The scene's event system; made on first use.
        public static EventSystem current => currentF ?? (currentF = new GameObject("EventSystem").AddComponent<EventSystem>());
        public bool IsPointerOverGameObject() => false;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour { }

    public class MaskableGraphic : Graphic { }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        // The scene's wiring of a Toggle or Slider (a persistent listener, set by the host): the method called on the target when its value changes.
        public MonoBehaviour onValueChangedTarget;
        public string onValueChangedMethod;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        static readonly List<Toggle> all = new List<Toggle>();
        bool isOnF;
        internal Toggle() { all.Add(this); }

        public ToggleGroup group { get; set; }

        // Turning one on calls its listener and turns the others of its group off; a grouped toggle turned off, by the code or
        // by its group, calls none.
        public bool isOn
        {
            get => isOnF;
            set
            {
                if (isOnF == value) return;
                isOnF = value;
                if (value && group != null)
                {
                    all.RemoveAll(t => t.destroyed);
                    foreach (Toggle t in all)
                        if (t != this && t.group == group) t.isOnF = false;
                }
                if ((value || group == null) && onValueChangedTarget != null) Player.Call(onValueChangedTarget, onValueChangedMethod);
            }
        }
    }

    public class ToggleGroup : UIBehaviour { }

    public class Slider : Selectable
    {
        float valueF;

        public float value
        {
            get => valueF;
            set
            {
                bool changed = valueF != value;
                valueF = value;
                if (changed && onValueChangedTarget != null) Player.Call(onValueChangedTarget, onValueChangedMethod, value);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class ScrollRect : UIBehaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool underage { get; }
    }
}

// Only `using`'d by the game: a namespace needs a type to exist in the assembly.
namespace UnityEngine.SceneManagement { internal static class Placeholder { } }

namespace UnityEngine.Events { internal static class Placeholder { } }
