// Stand-in for Unity's Time, Input, Camera and Screen. A press is a finger on the screen: touch 0 and mouse
// button 0 together, as Unity reports a touch on a phone. OnMouseDown/Drag/Up go to the collider under it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)s_Time; } }
        public static float unscaledTime { get; private set; }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            s_Time += deltaTime;
            unscaledTime += seconds;
        }

        internal static void Reset()
        {
            s_Time = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            unscaledTime = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, D = 100, S = 115, W = 119
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        internal enum PointerEvent { Down, Move, Up }

        private static readonly Queue<KeyValuePair<PointerEvent, Vector2>> s_Queue = new Queue<KeyValuePair<PointerEvent, Vector2>>();
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysNext = new HashSet<KeyCode>();
        private static Vector2 s_Position;
        private static bool s_Held, s_Down, s_Up, s_Moved;
        private static int s_TapCount;
        private static float s_LastUp = -10;
        private static Collider2D s_MouseTarget;

        /// <summary>
        /// Setting it changes nothing in this stub, which reports at most one finger.
        /// </summary>
        public static bool multiTouchEnabled { get; set; }

        public static Vector3 mousePosition
        {
            get { return new Vector3(s_Position.x, s_Position.y, 0); }
        }

        public static int touchCount
        {
            get { return s_Held || s_Up ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
                throw new ArgumentException("Index out of bounds.");
            TouchPhase phase = s_Down ? TouchPhase.Began : s_Up ? TouchPhase.Ended : s_Moved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = s_Position, phase = phase, tapCount = s_TapCount };
        }

        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
        public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }

        /// <summary>
        /// True only in the frame a key was pressed, as GetKeyDown is, and false for a name no key
        /// has; Unity's GetKey(string) stays true while the key is held and throws
        /// ArgumentException on an unknown name.
        /// </summary>
        public static bool GetKey(string name)
        {
            foreach (KeyCode k in s_Keys)
                if (string.Equals(k.ToString(), name, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        internal static void Enqueue(PointerEvent e, Vector2 position)
        {
            s_Queue.Enqueue(new KeyValuePair<PointerEvent, Vector2>(e, position));
        }

        internal static void PressKey(KeyCode key)
        {
            s_KeysNext.Add(key);
        }

        internal static void BeginFrame()
        {
            s_Down = s_Up = s_Moved = false;
            s_Keys.Clear();
            s_Keys.UnionWith(s_KeysNext);
            s_KeysNext.Clear();
            if (s_Queue.Count == 0)
                return;
            KeyValuePair<PointerEvent, Vector2> e = s_Queue.Dequeue();
            switch (e.Key)
            {
                case PointerEvent.Down:
                    s_Position = e.Value;
                    s_Held = s_Down = true;
                    s_TapCount = Time.unscaledTime - s_LastUp < 0.3f ? s_TapCount + 1 : 1;
                    break;
                case PointerEvent.Move:
                    s_Moved = s_Position != e.Value;
                    s_Position = e.Value;
                    break;
                case PointerEvent.Up:
                    if (s_Held)
                    {
                        s_Held = false;
                        s_Up = true;
                        s_LastUp = Time.unscaledTime;
                    }
                    break;
            }
        }

        internal static void SendMouseMessages()
        {
            if (s_Down)
            {
                s_MouseTarget = null;
                Camera cam = Camera.main;
                if (cam != null)
                    s_MouseTarget = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(mousePosition));
                if (s_MouseTarget != null)
                    Send("OnMouseDown");
            }
            else if (s_Held && s_MouseTarget != null)
                Send("OnMouseDrag");
            else if (s_Up && s_MouseTarget != null)
            {
                Send("OnMouseUp");
                s_MouseTarget = null;
            }
        }

        private static void Send(string message)
        {
            if (s_MouseTarget == null)
                return;
            foreach (Component c in s_MouseTarget.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && Engine.Runs(mb))
                    Engine.Send(mb, message);
        }

        internal static void Reset()
        {
            s_Queue.Clear();
            s_Keys.Clear();
            s_KeysNext.Clear();
            s_Position = Vector2.zero;
            s_Held = s_Down = s_Up = s_Moved = false;
            s_TapCount = 0;
            s_LastUp = -10;
            s_MouseTarget = null;
            multiTouchEnabled = false;
        }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        Landscape = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }

    public class Camera : Behaviour
    {
        [SerializeField]
        private float m_OrthographicSize = 5;
        [SerializeField]
        private float m_FieldOfView = 60;

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                            return c;
                    }
                return null;
            }
        }

        private float UnitsPerPixel
        {
            get { return 2 * m_OrthographicSize / Screen.height; }
        }

        /// <summary>
        /// Always an unrotated orthographic view of half-height m_OrthographicSize, whatever the
        /// camera's projection, rotation or fieldOfView, unlike Unity, which uses the camera's full
        /// transform and projection: with size 5 and height 1080 a pixel is 10/1080 units.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }
}
