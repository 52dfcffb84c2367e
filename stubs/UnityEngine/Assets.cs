// Stand-in for Unity's assets and storage: Resources (files under Resources/ beside the program), clips,
// sprites and text assets, PlayerPrefs (a file under persistentDataPath), JsonUtility, Application, Debug,
// and the components that only keep state here (AudioSource, ParticleSystem, Animation, renderers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is ignored and not stored; Unity keeps it on the sprite as its
            // pivot.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        private static string[] Extensions(Type t)
        {
            if (t == typeof(AudioClip))
                return new[] { ".wav" };
            if (t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture))
                return new[] { ".png" };
            if (t == typeof(TextAsset))
                return new[] { ".json", ".txt", ".bytes" };
            return new[] { ".wav", ".png", ".json", ".txt", ".bytes" };
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            // Unity finds an asset by its path whatever its source format. Here only these file
            // extensions are tried, in this order, and the first file that exists is used.
            foreach (string ext in Extensions(type))
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file))
                    return Read(file, type);
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
                return new T[0];
            string[] exts = Extensions(typeof(T));
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Where(f => exts.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)Read(f, typeof(T)))
                .ToArray();
        }

        private static Object Read(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string key = file + "|" + (ext == ".png" ? type.Name : "");
            if (s_Cache.TryGetValue(key, out Object cached))
                return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            byte[] data = File.ReadAllBytes(file);
            Object asset;
            if (ext == ".wav")
                asset = new AudioClip { length = WavLength(data) };
            else if (ext == ".png")
            {
                int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                Texture2D tex = new Texture2D(w, h) { name = name };
                asset = type == typeof(Texture2D) || type == typeof(Texture) ? tex : (Object)Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            }
            else
                asset = new TextAsset { text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF') };
            asset.name = name;
            s_Cache[key] = asset;
            return asset;
        }

        // The seconds of sound a RIFF WAVE file holds: the data chunk's size over the format's byte rate.
        private static float WavLength(byte[] d)
        {
            int byteRate = 0;
            for (int i = 12; i + 8 <= d.Length;)
            {
                string id = Encoding.ASCII.GetString(d, i, 4);
                int size = BitConverter.ToInt32(d, i + 4);
                if (id == "fmt ")
                    byteRate = BitConverter.ToInt32(d, i + 16);
                else if (id == "data" && byteRate > 0)
                    return (float)size / byteRate;
                i += 8 + size + (size & 1);
            }
            return 0;
        }

        internal static void Reset()
        {
            s_Cache.Clear();
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        internal static void Reload()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath))
                return;
            foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Uri.UnescapeDataString(parts[1]);
                if (parts[0] == "i")
                    s_Values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[0] == "f")
                    s_Values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                else
                    s_Values[key] = Uri.UnescapeDataString(parts[2]);
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in s_Values)
            {
                string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string value = p.Value is string s ? Uri.EscapeDataString(s) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t').Append(value).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        private static void Set(string key, object value)
        {
            s_Values[key] = value;
            // Each set rewrites the whole file at once. Unity keeps changes in memory until Save
            // is called or the app quits.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return s_Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            s_Values.Clear();
            Save();
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            using MemoryStream ms = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            // Unity's FromJson needs a serializable class or struct. This also turns a top-level
            // array or primitive into T.
            return (T)Read(doc.RootElement, typeof(T));
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).Where(Engine.IsSerialized);
        }

        private static void Write(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); break;
                case int or long or short or byte: w.WriteNumberValue(Convert.ToInt64(v)); break;
                case float f: w.WriteNumberValue(f); break;
                case double d: w.WriteNumberValue(d); break;
                case IList list:
                    w.WriteStartArray();
                    foreach (object item in list)
                        Write(w, item);
                    w.WriteEndArray();
                    break;
                default:
                    w.WriteStartObject();
                    foreach (FieldInfo f in Fields(v.GetType()))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(v));
                    }
                    w.WriteEndObject();
                    break;
            }
        }

        private static object Read(JsonElement e, Type t)
        {
            if (t == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : null;
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.True;
            if (t.IsEnum)
                return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive)
                return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement x in e.EnumerateArray())
                        list.Add(Read(x, item));
                if (!t.IsArray)
                    return list;
                Array arr = Array.CreateInstance(item, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            object obj = Activator.CreateInstance(t, true);
            if (e.ValueKind == JsonValueKind.Object)
                foreach (FieldInfo f in Fields(t))
                    if (e.TryGetProperty(f.Name, out JsonElement fe))
                        f.SetValue(obj, Read(fe, f.FieldType));
            return obj;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; private set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }

        // The phone's language, from the culture the program runs under.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                {
                    string n = c.Name;
                    if (n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO"))
                        return SystemLanguage.ChineseTraditional;
                    return n == "zh" ? SystemLanguage.Chinese : SystemLanguage.ChineseSimplified;
                }
                // Unity reports many more device languages. This enum has only these, so any
                // culture that is neither Chinese nor English gives Unknown.
                return c.TwoLetterISOLanguageName == "en" ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        // The phone opens the address or closes the app; here both are logged.
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }

        internal static void Raise(string message, string stack, LogType type)
        {
            logMessageReceived?.Invoke(message, stack, type);
        }

        internal static void Reset(string path)
        {
            logMessageReceived = null;
            persistentDataPath = path;
            Directory.CreateDirectory(path);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// This is always true here. In Unity it is true only in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        private static void Write(object message, LogType type, string stack = "")
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, stack, type);
        }

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1;
        [SerializeField]
        private float m_Pitch = 1;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private bool m_Mute;
        [SerializeField]
        private bool m_PlayOnAwake = true;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing is played, and isPlaying stays true until Stop is called. In Unity it turns
        /// false by itself when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = m_Clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called. In Unity a system that does not loop stops
        /// playing by itself when it finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    // Unity's legacy Animation component.
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// This always returns true and sets isPlaying. Unity returns false when there is no clip
        /// to play, and its isPlaying ends with the clip.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material m_SharedMaterial;
        [SerializeField]
        private int m_SortingOrder;
        private Material m_Material;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        // Like Unity, the first use makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_Material == null)
                    m_Material = m_SharedMaterial != null ? Instantiate(m_SharedMaterial) : new Material { name = "Default" };
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private Vector2 m_Size = Vector2.one;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }

    // The Android side of the app (ads, e-mail, QQ) is not here: the activity logs each call it gets.
    public class AndroidJavaObject
    {
        protected readonly string m_Name;

        public AndroidJavaObject(string className, params object[] args)
        {
            // The constructor arguments are ignored. Unity creates the Java object with them.
            m_Name = className;
        }

        public void Call(string methodName, params object[] args)
        {
            // Unity runs the Java method through JNI. Here the call is only logged, and array or
            // list arguments are written out item by item.
            Debug.Log("Android " + m_Name + "." + methodName + "(" + string.Join(", ", args.Select(Describe)) + ")");
        }

        private static string Describe(object a)
        {
            return a is IEnumerable e && !(a is string) ? "[" + string.Join(", ", e.Cast<object>()) + "]" : Convert.ToString(a, CultureInfo.InvariantCulture);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(m_Name + "." + fieldName);
            // Unity reads the Java static field. Here a field of object type gives a new logging
            // object named class.field, and any other type gives its default value.
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.s_ActiveScene };
        }

        // The load happens at the end of the frame; the host builds the scene's objects in sceneLoaded.
        public static void LoadScene(string sceneName)
        {
            Engine.s_PendingScene = sceneName;
            // Outside a frame, the scene is loaded before LoadScene returns. Unity never finishes
            // a LoadScene within the call itself.
            if (!Engine.s_InFrame)
                Engine.LoadPendingScene();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // This loads the same way as LoadScene. The operation it returns has no isDone or
            // progress to poll, unlike Unity's.
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        internal static void RaiseLoaded(string name)
        {
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
        }
    }
}
