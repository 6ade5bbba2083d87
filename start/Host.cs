using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The host's part of the Unity player: builds the objects the game's scene holds, wired as the
    /// scripts expect them, runs the frames and turns typed commands into input and UI calls.
    /// </summary>
    public class Host
    {
        public MainScript Main;

        static readonly List<GameObject> roots = new List<GameObject>();
        readonly List<Component> slotted = new List<Component>();
        GameObject scene, prefabs;

        /// <summary>
        /// Builds the scene (under an inactive root, so each Awake finds the others in place), then
        /// runs MainScript's startup for 3 s of game time, through to the home menu.
        /// </summary>
        public static Host Boot()
        {
            foreach (GameObject root in roots) UnityEngine.Object.Destroy(root);
            roots.Clear();
            Player.Step();
            var host = new Host();
            host.Build();
            Player.Run(3f);
            return host;
        }

        void Build()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            Camera cam = camera.AddComponent<Camera>();
            camera.AddComponent<AudioSource>();
            camera.AddComponent<CC_FastVignette>();
            camera.AddComponent<CC_Grayscale>();
            camera.AddComponent<CC_HueSaturationValue>();
            camera.AddComponent<AmplifyColorEffect>();
            MainScript m = Main = camera.AddComponent<MainScript>();
            m.fUndoMoveSpeed = 30f; // the scene's value, the one UndoModeStop restores (the script's -20 would push balls away)
            camera.AddComponent<Controls>();
            scene = new GameObject("Scene");
            scene.SetActive(false);
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            roots.AddRange(new[] { camera, scene, prefabs });
            slotted.Add(m);

            m.cam = cam;
            m.UI = New<UI>("UI");
            m.UI.Home = New<Home>("Home", m.UI.gameObject);
            m.UI.InspectorPanel = m.GUIInspectorPanel = Panel<InspectorPanel>("InspectorPanel");
            m.GUIInspectorPanel.btLevelTemplate = LevelButton();
            m.GUIInspectorPanel.LevelsContainer = New<ToggleGroup>("LevelsContainer", m.GUIInspectorPanel.gameObject).gameObject;
            m.GUIInspectorPanel.LevelsScrollRect = Scroll(m.GUIInspectorPanel.gameObject);
            m.UI.WinPanel = m.GUIWinPanel = Panel<WinPanel>("WinPanel");
            m.GUIWinPanel.Balls1Star = new GameObject[4];
            m.GUIWinPanel.Balls2Stars = new GameObject[4];
            m.GUIWinPanel.Balls3Stars = new GameObject[4];
            m.UI.SettingsPanel = Panel<SettingsPanel>("SettingsPanel");
            m.GUIShopPanelB = Panel<ShopPanel>("ShopPanel");
            m.GUIShopPanelB.LevelsScrollRect = Scroll(m.GUIShopPanelB.gameObject);
            m.GUIFriendsPanel = Panel<FriendsPanel>("FriendsPanel");
            m.GUIFriendsPanel.LevelsScrollRect = Scroll(m.GUIFriendsPanel.gameObject);
            m.GUIFBPanel = Panel<FBPanel>("FBPanel");
            m.GUICloudPanel = New<CloudPanel>("CloudPanel");
            m.GUIBlueberriePanel = New<BlueberriePanel>("BlueberriePanel");
            m.GUIBlueberriePanel.aMyrtilles = m.aMyrtilles = new jsMyrtille[6];
            for (int i = 0; i < 6; i++) m.aMyrtilles[i] = New<jsMyrtille>("Myrtille" + i);
            m.GUIGamePanel = New<GamePanel>("GamePanel");
            m.GUIGamePanel.BlueberriePanel = m.GUIBlueberriePanel;
            m.GUIGamePanel.GaugePanel = Panel<GaugePanel>("GaugePanel", m.GUIGamePanel.gameObject);
            m.GUIHomeEditorButton = New<GUIAnim>("GUIHomeEditorButton").gameObject;
            for (int i = 0; i < 4; i++) m.aAccountsButtons[i] = New<jsAccount>("Account" + i);
            m.GUIStoryPanel = New<StoryPanel>("StoryPanel");
            m.PopinMessageSmall = New<PopinMessageSmall>("PopinMessageSmall");
            m.Fading = New<Fading>("Fading");
            m.Facebook = New<jsFacebook>("Facebook");
            m.GUIUndoIcon = New<jsUndoIcon>("UndoIcon");
            New<SocialAPI>("SocialAPI");
            New<FBPHPSDKWebCommunication>("FBPHPSDKWebCommunication");
            m.GUIEditor = New<EditorPanel>("EditorPanel");
            m.GUIEditor.Grid = New<EditorGridPanel>("Grid", m.GUIEditor.gameObject);
            m.GUIEditor.Grid.btGridTemplate = New<BtGrid>("BtGrid", prefabs);
            m.GUIEditor.Bar = Panel<EditorBarPanel>("Bar", m.GUIEditor.gameObject);
            m.musicMenu = MusicSource("musicMenu");
            m.musicGame = MusicSource("musicGame");
            m.selector = New<Selector>("Selector");
            m.selector.gameObject.AddComponent<ParticleSystem>();

            iTweenPath camPath = Bare<iTweenPath>("camPath", scene);
            camPath.pathName = "camPath";
            camPath.nodes.AddRange(new[] { new Vector3(2, 14, 4), new Vector3(26, 14, 4), new Vector3(26, 14, -20), new Vector3(2, 14, -20) });
            m.pfbWall = WallPrefab();
            m.oBumper = Obj("oBumper");
            m.oSwitch = Obj("oSwitch");
            m.oTeleporter = Obj("oTeleporter");
            m.oExit = Obj("oExit");
            jsExit exit = m.oExit.AddComponent<jsExit>();
            exit.door = Obj("door", m.oExit).transform;
            exit.nodes = new Transform[5];
            for (int i = 0; i < 5; i++) exit.nodes[i] = Obj("node" + i, m.oExit).transform;
            for (int i = 0; i < 4; i++)
            {
                m.aBalls[i] = MakeBall(i, m);
                m.aDrones[i] = Bare<Drone>("Drone" + i, scene);
                m.aDrones[i].oBall = m.aBalls[i].gameObject;
                m.aDrones[i].cage = Obj("cage", m.aDrones[i].gameObject);
                m.aDrones[i].Sounds = Sounds(m.aDrones[i].gameObject, 4);
            }

            foreach (Component c in slotted) Slots(c, c == m ? scene : c.gameObject);
            foreach (Component c in slotted) Wire(c);
            // The bar's toggles stand in three groups: the modes, the draw tools, the trigger tools.
            foreach (string kind in new[] { "BtMode", "BtDrawMode_", "BtTriggersMode_" })
            {
                ToggleGroup g = Bare<ToggleGroup>(kind, m.GUIEditor.Bar.gameObject);
                foreach (FieldInfo f in typeof(EditorBarPanel).GetFields())
                    if (f.Name.StartsWith(kind)) ((Toggle)f.GetValue(m.GUIEditor.Bar)).group = g;
            }
            scene.SetActive(true);
        }

        // A plain object under the scene root (or the given parent).
        GameObject Obj(string name, GameObject parent = null)
        {
            var g = new GameObject(name);
            g.transform.SetParent((parent ?? scene).transform, false);
            return g;
        }

        // An object with the component, its plain slots filled at the end of the build.
        T New<T>(string name, GameObject parent = null) where T : Component
        {
            T c = Bare<T>(name, parent);
            slotted.Add(c);
            return c;
        }

        T Bare<T>(string name, GameObject parent) where T : Component => Obj(name, parent).AddComponent<T>();

        // A panel that looks up its own GUIAnim.
        T Panel<T>(string name, GameObject parent = null) where T : Component
        {
            T c = New<T>(name, parent);
            c.gameObject.AddComponent<GUIAnim>();
            return c;
        }

        ScrollRect Scroll(GameObject parent)
        {
            ScrollRect s = New<ScrollRect>("LevelsScrollRect", parent);
            s.gameObject.AddComponent<ScrollToSelected>();
            return s;
        }

        // The level button prefab: a toggle carrying BtLevel.
        Toggle LevelButton()
        {
            Toggle t = New<Toggle>("BtLevel", prefabs);
            slotted.Add(t.onValueChangedTarget = t.gameObject.AddComponent<BtLevel>());
            t.onValueChangedMethod = "ChangeState";
            return t;
        }

        Music MusicSource(string name)
        {
            GameObject g = Obj(name);
            g.AddComponent<AudioSource>();
            return g.AddComponent<Music>();
        }

        AudioSource[] Sounds(GameObject parent, int count)
        {
            var sounds = new AudioSource[count];
            for (int i = 0; i < count; i++) sounds[i] = Obj("sound" + i, parent).AddComponent<AudioSource>();
            return sounds;
        }

        // The wall prefab: its child "Cube" carries the renderer; prop and trigger slots stay empty.
        Wall WallPrefab()
        {
            Wall w = Bare<Wall>("pfbWall", prefabs);
            GameObject g = w.gameObject;
            g.AddComponent<Rigidbody>();
            g.AddComponent<AudioSource>();
            g.AddComponent<Renderer>();
            w.cube = Obj("Cube", g);
            w.cube.AddComponent<Renderer>();
            w.particleContainer = Obj("particleContainer", g);
            w.particleState = w.particleContainer.AddComponent<ParticleSystem>();
            w.soundSwapRumbles = Sounds(g, 3);
            return w;
        }

        Ball MakeBall(int index, MainScript m)
        {
            Ball b = Bare<Ball>("Ball" + index, scene);
            GameObject g = b.gameObject;
            g.tag = "Ball";
            b.nBallIndex = index;
            b.moveSpeedRef = 30f; // the prefab's speed (cells per second); a jump runs 20 slower
            b.MainScript = m;
            g.AddComponent<Rigidbody>().isKinematic = true; // the prefab rests kinematic until a level moves it
            b.collid = g.AddComponent<Collider>();
            b.sphere = Obj("sphere", g);
            b.jellySphere = Obj("jellySphere", g);
            b.jellySphere.AddComponent<JellyMesh>();
            b.cage = Obj("cage", g);
            b.indiecube = Obj("indiecube", g);
            b.SoundsMove = Sounds(g, 5);
            b.SoundsTouch = Sounds(g, 5);
            b.SoundsFall = Sounds(g, 5);
            return b;
        }

        // Fills the component's empty engine-typed slots (and empty array entries) with blank objects
        // or assets of their types, as the scene's plain references would be.
        static void Slots(Component c, GameObject parent)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) == null) f.SetValue(c, Blank(f.FieldType, f.Name, parent));
                else if (f.GetValue(c) is Array a)
                    for (int i = 0; i < a.Length; i++)
                        if (a.GetValue(i) == null) a.SetValue(Blank(a.GetType().GetElementType(), f.Name + i, parent), i);
            }
        }

        // The scene's listeners: a toggle or slider of the editor bar or the settings calls its handler (Field_Click, or as named
        // here) when its value changes. The eraser's and the win panel's ratings' handlers don't read their toggle: a click calls them.
        static readonly Dictionary<string, string> handlers = new Dictionary<string, string> { ["MusicSlider"] = "musicVolumeSet", ["SFXSlider"] = "SFXVolumeSet" };

        static void Wire(Component c)
        {
            if (!(c is EditorBarPanel || c is SettingsPanel)) return;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                string handler = handlers.TryGetValue(f.Name, out string h) ? h : f.Name + "_Click";
                if ((f.GetValue(c) is Toggle || f.GetValue(c) is Slider) && c.GetType().GetMethod(handler) != null)
                {
                    ((Selectable)f.GetValue(c)).onValueChangedTarget = (MonoBehaviour)c;
                    ((Selectable)f.GetValue(c)).onValueChangedMethod = handler;
                }
            }
        }

        static object Blank(Type type, string name, GameObject parent)
        {
            if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.Assembly != typeof(GameObject).Assembly) return null;
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Activator.CreateInstance(type, true);
            var g = new GameObject(name);
            g.transform.SetParent(parent.transform, false);
            return type == typeof(GameObject) ? g : type == typeof(Transform) ? g.transform : (object)g.AddComponent(type);
        }

        /// <summary>
        /// One typed command: wait S, click Type[#N].Method [arg], set Type[#N].Field VALUE, key KeyCode, mouse X Y down|move|up,
        /// axis VALUE NAME, pinch M, touch X Y began|moved|stationary|ended.
        /// </summary>
        public void Command(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            switch (w[0])
            {
                case "wait":
                    Player.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(w[1], w.Length > 2 ? w[2] : null);
                    break;
                case "set":
                    Set(w[1], w[2]);
                    break;
                case "axis":
                    Input.SetAxis(w[2], float.Parse(w[1], CultureInfo.InvariantCulture));
                    Player.Step();
                    break;
                case "pinch":
                    // The gesture asset raises one pinch event per frame of a two-finger pinch.
                    IT_Gesture.Pinch(new PinchInfo { magnitude = float.Parse(w[1], CultureInfo.InvariantCulture) });
                    Player.Step();
                    break;
                case "touch":
                    string[] t = w[2].Split(' ');
                    Input.SetTouch(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(t[0], CultureInfo.InvariantCulture), (TouchPhase)Enum.Parse(typeof(TouchPhase), t[1], true));
                    Player.Step();
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                    Player.Step();
                    break;
                case "mouse":
                    string[] p = w[2].Split(' ');
                    float x = float.Parse(w[1], CultureInfo.InvariantCulture), y = float.Parse(p[0], CultureInfo.InvariantCulture);
                    // The gesture asset turns a move with the button held into a drag.
                    if (p[1] == "move" && Input.GetMouseButton(0)) IT_Gesture.Dragging(new DragInfo { delta = new Vector2(x - Input.mousePosition.x, y - Input.mousePosition.y) });
                    Input.SetMouse(x, y, p[1] != "up");
                    Player.Step();
                    break;
                default:
                    Debug.Log("Unknown command: " + line);
                    break;
            }
        }

        // What a UI control wired to Type.Method does: calls it on the N-th live component of that type; a toggle wired to
        // it is clicked instead (it turns over and its listener calls the method).
        void Click(string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            Component c = Target(target.Substring(0, dot));
            if (c == null) return;
            MethodInfo m = null;
            foreach (MethodInfo candidate in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                if (candidate.Name == target.Substring(dot + 1) && candidate.GetParameters().Length == (arg == null ? 0 : 1)) m = candidate;
            if (m == null) { Debug.Log("click: no method " + target); return; }
            var toggles = new List<Component>();
            if (arg == null) Live(c.transform, typeof(Toggle), toggles, true);
            foreach (Toggle t in toggles)
                if (t.onValueChangedTarget == c && t.onValueChangedMethod == m.Name) { Press(t, !t.isOn); return; }
            try
            {
                object r = m.Invoke(c, arg == null ? null : new[] { m.GetParameters()[0].ParameterType == typeof(object) ? arg : Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
                if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException.ToString()); }
        }

        // What the pointer does to a toggle (on|off) or slider (a number) in the component's field: the value changes and its listener runs.
        void Set(string target, string value)
        {
            int dot = target.LastIndexOf('.');
            Component c = Target(target.Substring(0, dot));
            object field = c?.GetType().GetField(target.Substring(dot + 1))?.GetValue(c);
            if (field is Toggle t) Press(t, value == "on");
            else if (field is Slider s) s.value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (c != null) Debug.Log("set: no toggle or slider " + target);
        }

        // The pointer on a toggle: one that is not interactable, or the one on in its group, takes no click.
        static void Press(Toggle t, bool value)
        {
            if (t.interactable && !(t.isOn && t.group != null)) t.isOn = value;
        }

        // The N-th live component of Type[#N]; when none of that type is live, the scene's inactive ones (as a scene button
        // calls its target whatever that object's state), never the prefabs' templates.
        Component Target(string name)
        {
            int hash = name.IndexOf('#');
            Type type = typeof(MainScript).Assembly.GetType(hash < 0 ? name : name.Substring(0, hash));
            int n = hash < 0 ? 0 : int.Parse(name.Substring(hash + 1));
            var live = new List<Component>();
            if (type != null) foreach (GameObject root in roots) Live(root.transform, type, live);
            if (type != null && live.Count == 0) Live(scene.transform, type, live, true);
            if (n < live.Count) return live[n];
            Debug.Log("no live " + name);
            return null;
        }

        static void Live(Transform t, Type type, List<Component> found, bool inactive = false)
        {
            if (!inactive && !t.gameObject.activeSelf) return;
            Component c = t.GetComponent(type);
            if (c != null) found.Add(c);
            foreach (Transform child in t) Live(child, type, found, inactive);
        }
    }
}
