// Stand-in for the Unity player's core loop: the objects of the scenes, the messages it sends to scripts
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, ...), Instantiate and Destroy, coroutines, Invoke,
// the frame order and scene loading. Written from shared/STANDIN.md and Unity's documented behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, double>> s_Timed = new List<KeyValuePair<Object, double>>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        private static long s_Order;
        internal static string s_PendingScene;
        internal static string s_ActiveScene = "";
        internal static int s_Frame;
        internal static bool s_InFrame;

        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Repeat;
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return s_Objects.ToArray().Where(go => !go.m_Destroyed && !go.IsPrefab);
        }

        // ---- lifecycle ----

        internal static void Added(Component c)
        {
            if (c is Behaviour b)
            {
                b.m_Order = ++s_Order;
                s_Behaviours.Add(b);
                RefreshBehaviour(b);
            }
        }

        internal static void RefreshActive(GameObject go)
        {
            foreach (Transform t in Subtree(go.m_TransformRaw))
            {
                GameObject g = t.m_GameObject;
                if (g.m_Destroyed)
                    continue;
                foreach (Component c in g.m_Components.ToArray())
                    if (c is Behaviour b && !b.m_Destroyed)
                        RefreshBehaviour(b);
                bool active = g.activeInHierarchy;
                if (g.m_WasActive && !active)
                    StopCoroutines(null, co => co.m_Owner.m_GameObject == g);
                g.m_WasActive = active;
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            GameObject g = b.m_GameObject;
            if (g.m_Destroyed || b.m_Destroyed)
                return;
            bool active = g.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (b.m_Destroyed || g.m_Destroyed)
                return;
            bool on = g.activeInHierarchy && b.enabled;
            if (on && !b.m_EnableSent)
            {
                b.m_EnableSent = true;
                Send(b, "OnEnable");
            }
            else if (!on && b.m_EnableSent)
            {
                b.m_EnableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static List<Transform> Subtree(Transform root)
        {
            List<Transform> list = new List<Transform>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t);
                for (int i = t.m_Children.Count - 1; i >= 0; i--)
                    stack.Push(t.m_Children[i]);
            }
            return list;
        }

        internal static RectTransform MakeRectTransform(GameObject go)
        {
            Transform old = go.m_TransformRaw;
            if (old is RectTransform rt0)
                return rt0;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            rt.m_Children = old.m_Children;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            foreach (Transform c in rt.m_Children)
                c.m_Parent = rt;
            if (rt.m_Parent != null)
                rt.m_Parent.m_Children[rt.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_TransformRaw = rt;
            old.m_Destroyed = true;
            return rt;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + argc;
            if (s_Methods.TryGetValue(key, out MethodInfo found))
                return found;
            MethodInfo result = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethod)
                        continue;
                    int n = m.GetParameters().Length;
                    if (n == argc || (n == 0 && argc > 0 && result == null))
                        result = m;
                    if (n == argc)
                        break;
                }
                if (result != null)
                    break;
            }
            s_Methods[key] = result;
            return result;
        }

        internal static bool Send(Component target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null)
                return false;
            try
            {
                object ret = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
                if (ret is IEnumerator routine && target is MonoBehaviour mb)
                    StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        internal static bool Runs(Behaviour b)
        {
            return !b.m_Destroyed && b.enabled && b.m_GameObject.activeInHierarchy;
        }

        // ---- instantiate and destroy ----

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Any other Object, such as a ScriptableObject, is copied shallowly here, so its
                // reference fields still point at the same lists and objects as the original.
                // Unity instead copies the serialized data into a new instance.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Transform> sources = Subtree(source.transform);
            foreach (Transform t in sources)
            {
                GameObject g = t.m_GameObject;
                GameObject ng = new GameObject(g.name, false);
                ng.m_ActiveSelf = g.m_ActiveSelf;
                ng.tag = g.tag;
                ng.layer = g.layer;
                map[g] = ng;
                if (t is RectTransform)
                    MakeRectTransform(ng);
                map[t] = ng.m_TransformRaw;
                foreach (Component c in g.m_Components)
                {
                    if (c is Transform || c.m_Destroyed)
                        continue;
                    Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.m_GameObject = ng;
                    ng.m_Components.Add(nc);
                    map[c] = nc;
                }
            }
            foreach (Transform t in sources)
            {
                Transform nt = (Transform)map[t];
                nt.m_LocalPosition = t.m_LocalPosition;
                nt.m_LocalRotation = t.m_LocalRotation;
                nt.m_LocalScale = t.m_LocalScale;
                if (t is RectTransform rt)
                    ((RectTransform)nt).sizeDelta = rt.sizeDelta;
                if (t != source.transform)
                {
                    nt.m_Parent = (Transform)map[t.m_Parent];
                    nt.m_Parent.m_Children.Add(nt);
                }
                foreach (Component c in t.m_GameObject.m_Components)
                    if (!(c is Transform) && map.TryGetValue(c, out object nc))
                        CopyFields(c, nc, typeof(Component), map);
            }
            GameObject root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.m_TransformRaw.m_Parent = parent;
                parent.m_Children.Add(root.m_TransformRaw);
            }
            root.m_Prefab = false;
            foreach (Transform t in sources)
                foreach (Component c in ((Transform)map[t]).m_GameObject.m_Components)
                    if (c is Behaviour b)
                    {
                        b.m_Order = ++s_Order;
                        s_Behaviours.Add(b);
                    }
            RefreshActive(root);
            return original is Component ? (Object)map[original] : root;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static void CopyFields(object from, object to, Type stopAt, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f))
                        f.SetValue(to, CloneValue(f.GetValue(from), f.FieldType, map));
        }

        private static object CloneValue(object v, Type declared, Dictionary<object, object> map)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            // A public or [SerializeField] delegate field is carried over to the clone by
            // reference here. Unity does not serialize delegates, so such a field starts out empty
            // on an instantiated copy.
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Delegate)
                return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    copy.SetValue(CloneValue(arr.GetValue(i), t.GetElementType(), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                    list.Add(CloneValue(item, t.GetGenericArguments()[0], map));
                return list;
            }
            if (t.IsValueType)
                return v;
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, typeof(object), map);
                return copy;
            }
            return v;
        }

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_Destroyed)
                return;
            if (t > 0)
                s_Timed.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
            else if (!s_DestroyQueue.Contains(obj))
                s_DestroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
                return;
            // Destroying an Object that is neither a GameObject nor a Component only sets its
            // destroyed flag in this stub. Unity also sends OnDisable and OnDestroy to a
            // ScriptableObject that is destroyed.
            if (obj is GameObject go)
            {
                if (go.m_TransformRaw.m_Parent != null)
                    go.m_TransformRaw.m_Parent.m_Children.Remove(go.m_TransformRaw);
                List<Transform> all = Subtree(go.m_TransformRaw);
                foreach (Transform t in all)
                    foreach (Component c in t.m_GameObject.m_Components.ToArray())
                        if (c is Behaviour b && b.m_EnableSent && !b.m_Destroyed)
                        {
                            b.m_EnableSent = false;
                            Send(b, "OnDisable");
                        }
                foreach (Transform t in all)
                    foreach (Component c in t.m_GameObject.m_Components.ToArray())
                        if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed)
                            Send(b, "OnDestroy");
                foreach (Transform t in all)
                {
                    t.m_GameObject.m_Destroyed = true;
                    foreach (Component c in t.m_GameObject.m_Components)
                        c.m_Destroyed = true;
                    s_Objects.Remove(t.m_GameObject);
                }
                StopCoroutines(null, co => co.m_Owner.m_Destroyed);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is ignored here without any message. Unity logs an error
                // that destroying the transform component is not allowed.
                if (c is Transform)
                    return;
                if (c is Behaviour b)
                {
                    if (b.m_EnableSent)
                    {
                        b.m_EnableSent = false;
                        Send(b, "OnDisable");
                    }
                    if (b.m_Awoken)
                        Send(b, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                StopCoroutines(null, co => co.m_Owner == c);
            }
            else
                obj.m_Destroyed = true;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
            // Starting a coroutine on an inactive GameObject quietly returns a Coroutine that is
            // already finished. Unity logs an error saying the coroutine couldn't be started
            // because the game object is inactive.
            if (routine == null || !owner.m_GameObject.activeInHierarchy)
            {
                co.m_Done = true;
                return co;
            }
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                co.m_Done = true;
                s_Coroutines.Remove(co);
                return;
            }
            object y = co.m_Routine.Current;
            co.m_WakeFrame = s_Frame + 1;
            co.m_WakeTime = 0;
            co.m_WaitFor = null;
            // Only WaitForSeconds, a Coroutine and a nested IEnumerator are waited on. Any other
            // yielded value resumes the coroutine in the next frame's coroutine pass after Update.
            // In Unity, WaitForEndOfFrame resumes at the end of the current frame and
            // WaitForFixedUpdate resumes after the physics step.
            if (y is WaitForSeconds w)
                co.m_WakeTime = Time.s_Time + w.m_Seconds;
            else if (y is Coroutine other)
                co.m_WaitFor = other;
            else if (y is IEnumerator nested)
                co.m_WaitFor = StartCoroutine(co.m_Owner, nested);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if ((owner == null || ReferenceEquals(co.m_Owner, owner)) && match(co))
                {
                    co.m_Done = true;
                    s_Coroutines.Remove(co);
                }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || s_Frame < co.m_WakeFrame || Time.s_Time + 1e-5 < co.m_WakeTime)
                    continue;
                if (co.m_WaitFor != null && !co.m_WaitFor.m_Done)
                    continue;
                Step(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.s_Time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
        }

        private static void RunTimers()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e) || Time.s_Time + 1e-5 < e.Time)
                    continue;
                if (e.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (e.Repeat > 0)
                    e.Time += e.Repeat;
                else
                    s_Invokes.Remove(e);
                if (e.Owner.m_GameObject.activeInHierarchy)
                    Send(e.Owner, e.Method);
            }
            foreach (KeyValuePair<Object, double> p in s_Timed.ToArray())
                if (Time.s_Time + 1e-5 >= p.Value)
                {
                    s_Timed.Remove(p);
                    DestroyNow(p.Key);
                }
        }

        // ---- the frame ----

        internal static void Frame(float seconds)
        {
            // The frame sends Start, Update and LateUpdate, but never FixedUpdate, and runs no
            // physics step. Unity calls FixedUpdate on its fixed timestep, before Update.
            s_InFrame = true;
            s_Frame++;
            Time.Advance(seconds);
            Input.BeginFrame();
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (!b.m_Started && Runs(b) && b is MonoBehaviour)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
            Input.SendMouseMessages();
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (b.m_Started && Runs(b))
                    Send(b, "Update");
            RunCoroutines();
            RunTimers();
            Host.RaiseTweenPhase();
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (b.m_Started && Runs(b))
                    Send(b, "LateUpdate");
            EndOfFrame();
            s_InFrame = false;
        }

        private static void EndOfFrame()
        {
            DestroyQueued();
            LoadPendingScene();
        }

        internal static void LoadPendingScene()
        {
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                foreach (GameObject go in s_Objects.ToArray())
                    if (!go.m_Destroyed && go.m_TransformRaw.m_Parent == null && !go.m_Prefab && !go.m_DontDestroy)
                        DestroyNow(go);
                s_ActiveScene = scene;
                SceneManager.RaiseLoaded(scene);
                // Destroys asked for while the scene loads (a duplicate singleton's Awake) are done before any Start.
                DestroyQueued();
            }
        }

        private static void DestroyQueued()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Timed.Clear();
            s_DestroyQueue.Clear();
            s_PendingScene = null;
            s_ActiveScene = "";
            s_Frame = 0;
        }
    }
}
