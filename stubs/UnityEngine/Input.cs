// Stand-in for UnityEngine.Input, fed by the host: keys, mouse, axes and one finger. Edges (key down/up, button down/up), axes and touches last one frame.
// Host feed: Input.PressKey(KeyCode) = key down (and held) this frame, up the next frame;
// Input.SetMouse(x, y, down) = pointer position and button 0 state (edges from the change);
// Input.SetAxis(name, value) = an axis value this frame; Input.SetTouch(x, y, phase) = finger 0 there in that phase this frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Keypad1 = 257,
        Joystick1Button16 = 366, Joystick1Button17 = 367, Joystick1Button18 = 368, Joystick1Button19 = 369
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<Touch> touches = new List<Touch>();
        static bool button, buttonDown, buttonUp;

        // host: presses a key: down and held this frame, released (GetKeyUp) the next frame
        public static void PressKey(KeyCode key) { down.Add(key); held.Add(key); }
        // host: moves the pointer to (x, y) in pixels and sets button 0 down or up
        public static void SetMouse(float x, float y, bool isDown)
        {
            mousePosition = new Vector3(x, y, 0f);
            if (isDown && !button) buttonDown = true;
            if (!isDown && button) buttonUp = true;
            button = isDown;
        }
        // host: the named axis reads that value this frame
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        // host: one finger (id 0) at (x, y) in pixels, in that phase this frame
        public static void SetTouch(float x, float y, TouchPhase phase) => touches.Add(new Touch { position = new Vector2(x, y), phase = phase });

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetMouseButton(int b) => b == 0 && button;
        public static bool GetMouseButtonDown(int b) => b == 0 && buttonDown;
        public static bool GetMouseButtonUp(int b) => b == 0 && buttonUp;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void EndFrame()
        {
            up.Clear();
            up.UnionWith(held);
            held.Clear();
            down.Clear();
            buttonDown = buttonUp = false;
            axes.Clear();
            touches.Clear();
        }
    }
}
