// Stand-in for the Unity engine: scenes built by registered builders, Application, PlayerPrefs kept
// in a file, Resources read from the shipped Resources folder, Debug to standard output, JsonUtility
// handing on to Newtonsoft.Json, Screen, Analytics that records its events, and the social platform
// (Social, SocialPlatforms) that a sign-in plug-in activates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData d) { data = d; }
        public string name => data?.name;
        public GameObject[] GetRootGameObjects() => data == null ? new GameObject[0] : data.roots.Where(g => !g.destroyed).ToArray();
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
        static SceneData active, building;
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        internal static SceneData TargetScene => building ?? active ?? (active = AddScene("Untitled"));
        static SceneData AddScene(string name) { var d = new SceneData { name = name }; loaded.Add(d); return d; }

        internal static void AddRoot(GameObject g, SceneData scene) { g.scene = scene; scene?.roots.Add(g); }
        internal static void RemoveRoot(GameObject g) { g.scene?.roots.Remove(g); g.scene = null; }
        internal static void MoveRoot(GameObject g, SceneData to) { if (g.transform.parent != null || g.isAsset) return; RemoveRoot(g); AddRoot(g, to); }
        internal static IEnumerable<GameObject> AllRoots() => loaded.Concat(new[] { dontDestroy }).SelectMany(s => s.roots.ToList());

        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) =>
            pending.Add(new AsyncOperation { sceneName = name, mode = mode, progress = 0.9f });

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation { sceneName = name, mode = mode };
            pending.Add(op);
            return op;
        }

        // Once a frame: an asynchronous load advances a step (to 0.9 at most) and activates when allowed.
        internal static void Step()
        {
            foreach (var op in pending.ToList())
            {
                if (op.progress < 0.9f) { op.progress = Mathf.Min(0.9f, op.progress + 0.3f); continue; }
                if (!op.allowSceneActivation) continue;
                pending.Remove(op);
                Load(op.sceneName, op.mode);
                op.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToList()) Unload(s);
                active = null;
            }
            var scene = AddScene(name);
            if (mode == LoadSceneMode.Single) { active = scene; Time.LevelLoaded(); }
            Debug.Log("[scene] loaded " + name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            building = scene;
            Host.building++;
            try { if (builders.TryGetValue(name, out var b)) b(); }
            catch (Exception e) { Host.Report(e); }
            finally { Host.building--; building = null; }
            foreach (var g in scene.roots.ToList()) Host.Refresh(g);
        }

        static void Unload(SceneData s)
        {
            foreach (var g in s.roots.ToList()) Host.DestroyNow(g);
            loaded.Remove(s);
        }

        internal static void ResetAll()
        {
            loaded.Clear(); pending.Clear(); builders.Clear();
            dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
            active = null; building = null;
        }
    }
}

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }
    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        /// <summary>The data folder: GAME_DATA_PATH when set, else "data" beside the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// These can be set here. In Unity, systemLanguage and platform are read-only and report
        /// the device that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string identifier => "com.example.escapegame";
        /// <summary>
        /// This is only stored and has no effect on how often frames run. Unity caps the frame rate
        /// to it.
        /// </summary>
        public static int targetFrameRate { get; set; }
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>
        /// Nothing is opened: the link is only recorded and logged. Unity hands it to the system
        /// browser or app.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("[open url] " + url); }
        public static void Quit() { Debug.Log("[quit]"); Host.Quit(); }
    }

    public static class Screen
    {
        /// <summary>
        /// These can be set here and start at 1280 by 720. Unity's width and height are read-only
        /// and give the real window or display size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> prefs;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JToken> Prefs
        {
            get
            {
                if (prefs == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, JToken>();
                }
                return prefs;
            }
        }
        internal static void Unload() { prefs = null; }

        /// <summary>
        /// Every set or delete writes the whole file at once. Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, JToken v) { Prefs[key] = v; Save(); }
        public static void SetInt(string key, int v) => Set(key, v);
        public static void SetString(string key, string v) => Set(key, v);
        public static int GetInt(string key, int d = 0) => Prefs.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : d;
        public static string GetString(string key, string d = "") => Prefs.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : d;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text => content;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The Resources folder shipped beside the program.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static void UnloadAll() => cache.Clear();

        static readonly Dictionary<Type, string[]> kinds = new Dictionary<Type, string[]>
        {
            { typeof(TextAsset), new[] { ".json", ".txt", ".bytes", ".csv", ".xml" } },
            { typeof(Sprite), new[] { ".png", ".jpg" } },
            { typeof(AudioClip), new[] { ".wav", ".mp3", ".ogg" } },
            { typeof(Audio.AudioMixer), new[] { ".mixer" } },
        };

        static Object Make(string file, Type type)
        {
            string key = file + "|" + type.Name;
            if (cache.TryGetValue(key, out var o)) return o;
            string name = Path.GetFileNameWithoutExtension(file);
            // Sprites and audio clips get only their file name here, with no image or sound read
            // from the file. A clip's length stays at the default of 1 second, whatever the file
            // holds.
            if (type == typeof(TextAsset)) o = new TextAsset(File.ReadAllText(file));
            else if (type == typeof(Sprite)) o = new Sprite();
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(Audio.AudioMixer)) o = new Audio.AudioMixer(File.ReadAllLines(file));
            else return null;
            o.name = name;
            return cache[key] = o;
        }

        static IEnumerable<(string file, Type type)> Files(string dir, string pattern, Type t)
        {
            if (!Directory.Exists(dir)) return Enumerable.Empty<(string, Type)>();
            var types = kinds.Where(k => t.IsAssignableFrom(k.Key)).ToList();
            return Directory.GetFiles(dir, pattern, pattern == "*" ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).OrderBy(f => f, StringComparer.Ordinal)
                .SelectMany(f => types.Where(k => k.Value.Contains(Path.GetExtension(f).ToLowerInvariant())).Take(1).Select(k => (f, k.Key)));
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(root, path);
            var f = Files(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*", type).FirstOrDefault();
            return f.file == null ? null : Make(f.file, f.type);
        }
        public static T[] LoadAll<T>(string path) where T : Object =>
            Files(Path.Combine(root, path), "*", typeof(T)).Select(f => Make(f.file, f.type)).OfType<T>().ToArray();
    }

    public static class Debug
    {
        /// <summary>Everything logged, in order, for the start and the tests to read.</summary>
        public static readonly List<string> lines = new List<string>();
        public static bool echo = true;
        static void Write(string kind, object m)
        {
            string line = kind + (m?.ToString() ?? "Null");
            lines.Add(line);
            if (lines.Count > 10000) lines.RemoveRange(0, 5000);
            if (echo) Console.WriteLine(line);
        }
        public static void Log(object m) => Write("", m);
        public static void LogWarning(object m) => Write("Warning: ", m);
        public static void LogError(object m) => Write("Error: ", m);
        public static void LogException(Exception e) => Write("Exception: ", e);
        /// <summary>
        /// These have empty bodies. Unity draws these lines in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color? color = null, float duration = 0) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color? color = null, float duration = 0) { }
    }

    // Public fields and [SerializeField] fields, no properties, as Unity's own serializer does. It
    // writes a null string as "" and a null [Serializable] object, array entries included, as a
    // default instance.
    public static class JsonUtility
    {
        class UnityNulls : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;
            public UnityNulls(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);
            public object GetValue(object target) => Fill(inner.GetValue(target), type);

            static object Fill(object value, Type t)
            {
                if (t == typeof(string)) return value ?? "";
                if (value is Array a && t.GetElementType().IsDefined(typeof(SerializableAttribute)))
                {
                    var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Fill(a.GetValue(i), t.GetElementType()), i);
                    return copy;
                }
                if (value == null && t.IsClass && t.IsDefined(typeof(SerializableAttribute)) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(t))
                    return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                return value;
            }
        }

        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                p.ValueProvider = new UnityNulls(p.ValueProvider, p.PropertyType);
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (!t.IsValueType && t.GetConstructor(Type.EmptyTypes) == null)
                {
                    c.OverrideCreator = null;
                    c.CreatorParameters.Clear();
                    c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly(), ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor, ObjectCreationHandling = ObjectCreationHandling.Replace };

        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public class WWW
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }
    public class GUIStyleState { public Color textColor; }
    /// <summary>
    /// This draws nothing. Unity draws the label when called from OnGUI.
    /// </summary>
    public static class GUI { public static void Label(Rect r, string text, GUIStyle style) { } }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    public static class Analytics
    {
        /// <summary>The events sent, in order: the stand-in records them instead of sending them.</summary>
        public static readonly List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data = null)
        {
            events.Add((name, data));
            Debug.Log("[analytics] " + name);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(System.Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine
{
    // The social platform that a sign-in plug-in activates; none is active until one is.
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; }
        public static SocialPlatforms.ILocalUser localUser => Active?.localUser;
    }
}
