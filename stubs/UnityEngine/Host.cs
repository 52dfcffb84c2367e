// Stand-in only: the host's part of the Unity player. The example and the tests build scenes in code and drive
// them through this class: prefabs, frames, a finger on the screen, taps on UI, keys, contacts, and a reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum ContactPhase
    {
        Enter,
        Stay,
        Exit
    }

    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        // Raised once a frame after Update, coroutines and timers: the tween library moves its values here.
        public static event Action TweenPhase;
        // Raised by Reset: libraries beside the engine drop their state.
        public static event Action Resetting;

        internal static void RaiseTweenPhase()
        {
            TweenPhase?.Invoke();
        }

        /// Everything back to a fresh start of the app: objects, time, input, scenes, logs, the scripts'
        /// static fields (as a new run of the player has them), and PlayerPrefs read from persistentDataPath.
        public static void Reset(string persistentDataPath)
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Screen.width = 1920;
            Screen.height = 1080;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            SceneManager.Reset();
            Application.Reset(persistentDataPath);
            PlayerPrefs.Reload();
            Resources.Reset();
            Random.InitState(12345);
            Resetting?.Invoke();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (IsScriptAssembly(a))
                    foreach (Type t in a.GetTypes())
                        if (!t.ContainsGenericParameters)
                            RerunTypeInitializer(t);
        }

        private static readonly Dictionary<Type, Action> s_TypeInitializers = new Dictionary<Type, Action>();

        // ConstructorInfo.Invoke does not run a type initializer that has already run (.NET 7 on), so it is
        // called through IL, after the runtime has run it once.
        private static void RerunTypeInitializer(Type t)
        {
            // Fields without an initializer are not set by the type initializer: back to their defaults first.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly && (f.Attributes & FieldAttributes.HasFieldRVA) == 0 && !t.Name.StartsWith("<"))
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer == null)
                return;
            if (!s_TypeInitializers.TryGetValue(t, out Action run))
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                var dm = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
                System.Reflection.Emit.ILGenerator il = dm.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                s_TypeInitializers[t] = run = (Action)dm.CreateDelegate(typeof(Action));
            }
            run();
        }

        private static bool IsScriptAssembly(Assembly a)
        {
            string n = a.GetName().Name;
            if (a.IsDynamic || n == "UnityEngine" || n == "DOTween" || n == "DragonBones" || n == "Umeng")
                return false;
            if (!a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                return false;
            try
            {
                return a.GetTypes().Any(t => typeof(MonoBehaviour).IsAssignableFrom(t));
            }
            catch (ReflectionTypeLoadException)
            {
                return false;
            }
        }

        /// A GameObject outside every scene: it gets no messages, Find does not see it, scene loads keep it.
        public static GameObject Prefab(string name, params Type[] components)
        {
            return new GameObject(name, true, components);
        }

        public static void Frame(float seconds = FrameTime)
        {
            Engine.Frame(seconds);
        }

        public static void Run(float seconds, float step = FrameTime)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / step));
            for (int i = 0; i < frames; i++)
                Engine.Frame(step);
        }

        // Each input event takes effect in a frame of its own, in the order given.
        public static void Press(Vector2 screenPoint)
        {
            Input.Enqueue(Input.PointerEvent.Down, screenPoint);
        }

        public static void Move(Vector2 screenPoint)
        {
            Input.Enqueue(Input.PointerEvent.Move, screenPoint);
        }

        public static void Release()
        {
            Input.Enqueue(Input.PointerEvent.Up, Vector2.zero);
        }

        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        /// A tap on a UI element: its IPointerClickHandler components are called, as the event system does.
        public static void Tap(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
                return;
            PointerEventData data = new PointerEventData(EventSystem.current);
            // The event system handles a tap inside a frame: a scene load it asks for waits until its handlers are done.
            bool inFrame = Engine.s_InFrame;
            Engine.s_InFrame = true;
            foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>())
            {
                try
                {
                    h.OnPointerClick(data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Engine.s_InFrame = inFrame;
            if (!inFrame)
                Engine.LoadPendingScene();
        }

        /// Two objects touching: triggers when either collider is a trigger, else collisions.
        public static void Contact(GameObject a, GameObject b, ContactPhase phase)
        {
            Collider2D ca = a.GetComponent<Collider2D>();
            Collider2D cb = b.GetComponent<Collider2D>();
            if (ca == null || cb == null || !ca.isActiveAndEnabled || !cb.isActiveAndEnabled)
                return;
            if (ca.isTrigger || cb.isTrigger)
            {
                string message = "OnTrigger" + phase + "2D";
                SendAll(a, message, cb);
                SendAll(b, message, ca);
            }
            else
            {
                string message = "OnCollision" + phase + "2D";
                SendAll(a, message, new Collision2D(cb));
                SendAll(b, message, new Collision2D(ca));
            }
        }

        private static void SendAll(GameObject go, string message, object arg)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    Engine.Send(mb, message, arg);
        }
    }
}
