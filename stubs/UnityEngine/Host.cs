// Stand-in for the Unity player's host side (not Unity API): resets the world, runs frames, injects input, prints the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Builds a scene's root objects by scene name; set by the player.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions thrown by scripts (logged, as Unity does, and kept here for tests).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        /// <summary>A fresh world: no objects, time 0, empty prefab cache, PlayerPrefs read from dataPath.</summary>
        public static void Reset(string dataPath, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
        {
            Directory.CreateDirectory(dataPath);
            World.Clear();
            Resources.Clear();
            Exceptions.Clear();
            pressed = null;
            QuitRequested = false;
            Application.persistentDataPath = Path.GetFullPath(dataPath);
            Application.platform = platform;
            PlayerPrefs.Load();
            Input.keysDown.Clear();
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Input.mouseScrollDelta = Vector2.zero;
            Event.current = null;
        }

        /// <summary>Loads the first scene and runs one frame.</summary>
        public static void LoadScene(string name)
        {
            World.LoadSceneNow(name);
            Step();
        }

        /// <summary>Runs frames; none run after Application.Quit.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                World.Frame();
            }
        }

        /// <summary>Runs seconds / 0.02 frames.</summary>
        public static void Wait(float seconds)
        {
            Step((int)Math.Round(seconds / World.FrameTime));
        }

        /// <summary>GameObject.Find; one part may be "Name[N]", the Nth (from 0) active child of that name, e.g. Content/ItemEneity(Clone)[2]/LeftBtn.</summary>
        public static GameObject Find(string path)
        {
            int open = path.IndexOf('[');
            if (open < 0)
            {
                return GameObject.Find(path);
            }
            int close = path.IndexOf(']', open);
            int slash = path.LastIndexOf('/', open);
            GameObject parent = GameObject.Find(path.Substring(0, slash));
            string name = path.Substring(slash + 1, open - slash - 1);
            int n = int.Parse(path.Substring(open + 1, close - open - 1));
            string rest = path.Substring(close + 1).TrimStart('/');
            foreach (Transform child in parent == null ? new List<Transform>() : parent.transform.children)
            {
                if (child.name == name && child.gameObject.activeSelf && !child.destroyed && n-- == 0)
                {
                    Transform t = rest.Length == 0 ? child : child.Find(rest);
                    return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
                }
            }
            return null;
        }

        private static GameObject Target(string path)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                throw new InvalidOperationException(World.Find(path, true) != null ? "object is inactive: " + path : "no object: " + path);
            }
            return go;
        }

        /// <summary>Sends a pointer event to the nearest object from go upward that handles it, like the EventSystem.</summary>
        private static void Pointer<T>(GameObject go, Action<T> send)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (c is T handler && (!(c is Behaviour b) || b.enabled) && !c.destroyed)
                    {
                        handled = true;
                        try
                        {
                            send(handler);
                        }
                        catch (Exception e)
                        {
                            Report(e);
                        }
                    }
                }
                if (handled)
                {
                    return;
                }
            }
        }

        /// <summary>Pointer down, up and click on the object, then one frame.</summary>
        public static void Click(string path)
        {
            GameObject go = Target(path);
            PointerEventData data = new PointerEventData { pointerPress = go };
            Pointer<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Pointer<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Pointer<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            Step();
        }

        private static GameObject pressed;

        public static void PointerDown(string path)
        {
            GameObject go = Target(path);
            pressed = go;
            Pointer<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData { pointerPress = go }));
            Step();
        }

        /// <summary>As in Unity, the up goes to the object pressed, and to none if it is gone.</summary>
        public static void PointerUp(string path)
        {
            GameObject go = pressed is null ? Target(path) : pressed;
            pressed = null;
            if (go != null)
            {
                Pointer<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData { pointerPress = go }));
            }
            Step();
        }

        /// <summary>GetKeyDown(key) is true during the next frame, which is run.</summary>
        public static void Key(KeyCode key)
        {
            Input.keysDown.Add(key);
            Step();
            Input.keysDown.Clear();
        }

        private static void Mouse(EventType type)
        {
            World.mouseEvents.Add(new Event { type = type });
            Step();
        }

        /// <summary>Mouse down where the mouse is, a move by (dx, dy) in ten steps of a frame each (as a finger moves), mouse up; the mouse stays there.</summary>
        public static void Drag(float dx, float dy)
        {
            Mouse(EventType.MouseDown);
            for (int i = 0; i < 10; i++)
            {
                Input.mousePosition = Input.mousePosition + new Vector3(dx / 10, dy / 10, 0);
                Mouse(EventType.MouseDrag);
            }
            Mouse(EventType.MouseUp);
        }

        /// <summary>A mouse click (down, up) at a screen position, as on the map: two frames.</summary>
        public static void Tap(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Mouse(EventType.MouseDown);
            Mouse(EventType.MouseUp);
        }

        public static void Scroll(float dy)
        {
            Input.mouseScrollDelta = new Vector2(0, dy);
            Mouse(EventType.ScrollWheel);
            Input.mouseScrollDelta = Vector2.zero;
        }

        /// <summary>Sets the InputField's text (firing onValueChanged), then one frame.</summary>
        public static void Type(string path, string text)
        {
            InputField field = Target(path).GetComponent<InputField>();
            if (field == null)
            {
                throw new InvalidOperationException("no InputField on " + path);
            }
            field.text = text;
            Step();
        }

        /// <summary>As the player quits: OnApplicationQuit, then every object is destroyed (OnDisable, OnDestroy).</summary>
        public static void Quit()
        {
            World.Broadcast("OnApplicationQuit");
            World.DestroyAll();
        }

        public static void Focus(bool focus)
        {
            World.Broadcast("OnApplicationFocus", focus);
        }

        public static void Pause(bool pause)
        {
            World.Broadcast("OnApplicationPause", pause);
        }

        /// <summary>The active objects (under path, or all roots), indented, with their visible state.</summary>
        public static string Show(string path = null)
        {
            List<GameObject> tops = new List<GameObject>();
            if (path == null)
            {
                foreach (GameObject root in World.roots)
                {
                    if (root.activeSelf && !root.destroyed)
                    {
                        tops.Add(root);
                    }
                }
            }
            else
            {
                tops.Add(Target(path));
            }
            StringBuilder sb = new StringBuilder();
            Render(tops, 0, sb);
            return sb.ToString();
        }

        /// <summary>Runs of identical sibling lines are printed once with "xN".</summary>
        private static void Render(List<GameObject> objects, int depth, StringBuilder sb)
        {
            string previous = null;
            int count = 0;
            foreach (GameObject go in objects)
            {
                StringBuilder one = new StringBuilder();
                one.Append(' ', depth * 2).Append(go.name).Append(State(go)).Append('\n');
                List<GameObject> children = new List<GameObject>();
                foreach (Transform child in go.transform.children)
                {
                    if (child.gameObject.activeSelf && !child.destroyed)
                    {
                        children.Add(child.gameObject);
                    }
                }
                Render(children, depth + 1, one);
                string text = one.ToString();
                if (text == previous)
                {
                    count++;
                    continue;
                }
                Flush(sb, previous, count);
                previous = text;
                count = 1;
            }
            Flush(sb, previous, count);
        }

        private static void Flush(StringBuilder sb, string text, int count)
        {
            if (text == null)
            {
                return;
            }
            if (count > 1)
            {
                int end = text.IndexOf('\n');
                text = text.Substring(0, end) + " x" + count + text.Substring(end);
            }
            sb.Append(text);
        }

        private static string State(GameObject go)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Component c in go.components)
            {
                if (c is Text text && text.text.Length > 0)
                {
                    sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
                }
                else if (c is Slider slider)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, " [{0:0.##}/{1:0.##}]", slider.value, slider.maxValue));
                }
                else if (c is Toggle toggle)
                {
                    sb.Append(toggle.isOn ? " [on]" : " [off]");
                }
                else if (c is InputField input)
                {
                    sb.Append(" input \"").Append(input.text).Append('"');
                }
                else if (c is Image image && image.fillAmount < 1f)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, " fill {0:0.##}", image.fillAmount));
                }
                else if (c is Camera camera)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, " fov {0:0.#}", camera.fieldOfView));
                }
            }
            if (go.GetComponent<SpriteRenderer>() != null || go.GetComponent<Collider2D>() != null || go.GetComponent<Camera>() != null)
            {
                Vector3 p = go.transform.position;
                sb.Append(string.Format(CultureInfo.InvariantCulture, " @({0:0.##}, {1:0.##})", p.x, p.y));
            }
            return sb.ToString();
        }
    }
}
