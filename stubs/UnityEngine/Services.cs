// The plain stand-in of Unity's engine (part Services): Resources, PlayerPrefs, JsonUtility, scenes,
// Application, Input, Camera, Debug, WWW.
//
// Resources.Load(path, type) looks, in this order, for:
//  1. a prefab the host registered under that name (Host.RegisterPrefab): the GameObject, or its component
//     of the asked type;
//  2. an asset file Resources/<path>.asset beside the game's assembly (AppContext.BaseDirectory): ONE JSON
//     object whose field "m_Script" names the ScriptableObject class (its Name or FullName, searched in the
//     loaded assemblies); the other fields are that object's serialized fields, read as JsonUtility reads
//     them (public or [SerializeField], not [NonSerialized]; numbers, strings, true/false, enums as ints,
//     arrays and Lists as JSON arrays, [Serializable] classes as objects; references to Unity objects are
//     not read). The object's name is the file's name. Example, Resources/Achievement/kill10.asset:
//       {"m_Script": "KillEnemyArchievement", "targetCount": 10, "initValue": 0, "rewardCoin": 50, "id_name": "kill10"}
//  3. a text asset Resources/<path>.txt (or .json, .bytes, .csv, .xml): TextAsset.text is the file's text;
//  4. for Sprite, AudioClip, AnimationClip, Texture, Texture2D, Material and Mesh, a blank placeholder named
//     after the path's last part;
// else null. Paths are matched ignoring case, as Unity does; each asset is loaded once and kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Type> scripts = new Dictionary<string, Type>();
        static readonly Type[] art = { typeof(Sprite), typeof(AudioClip), typeof(AnimationClip), typeof(Texture), typeof(Texture2D), typeof(Material), typeof(Mesh) };

        internal static void Reset() { prefabs.Clear(); loaded.Clear(); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (path == null) return null;
            if (prefabs.TryGetValue(path, out var prefab) && prefab)
                return type.IsInstanceOfType(prefab) ? prefab : prefab.GetComponent(type);
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ScriptableObject)))
            {
                var asset = Cached("asset:" + path, () => File(path, ".asset") is string f ? ReadAsset(f, path) : null);
                if (type.IsInstanceOfType(asset)) return asset;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var text = Cached("text:" + path, () => File(path, ".txt", ".json", ".bytes", ".csv", ".xml") is string f
                    ? new TextAsset { text_ = System.IO.File.ReadAllText(f), m_name = Path.GetFileName(path) } : null);
                if (text) return text;
            }
            if (art.Contains(type))
                return Cached(type.Name + ":" + path, () => { var o = (Object)Activator.CreateInstance(type, true); o.m_name = Path.GetFileName(path); return o; });
            return null;
        }

        static Object Cached(string key, Func<Object> load)
        {
            if (loaded.TryGetValue(key, out var o) && !Object.IsNull(o)) return o;
            return loaded[key] = load();
        }

        // The file Resources/<path><ext> beside the game's assembly, matched ignoring case.
        static string File(string path, params string[] exts)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string ext in exts)
            {
                string f = Path.Combine(dir, path + ext);
                if (System.IO.File.Exists(f)) return f;
            }
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
                foreach (string ext in exts)
                    if (string.Equals(rel, path + ext, StringComparison.OrdinalIgnoreCase)) return f;
            }
            return null;
        }

        static Object ReadAsset(string file, string path)
        {
            var json = JsonUtility.Parse(System.IO.File.ReadAllText(file));
            string script = json["m_Script"]?.GetValue<string>();
            if (script == null || !scripts.TryGetValue(script, out Type t))
                scripts[script ?? ""] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .FirstOrDefault(x => (x.Name == script || x.FullName == script) && typeof(ScriptableObject).IsAssignableFrom(x) && !x.IsAbstract);
            if (t == null) { Debug.LogError($"The referenced script ({script}) on asset {path} is missing!"); return null; }
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            so.m_name = Path.GetFileName(path);
            JsonUtility.Fill(so, json, 0);
            return so;
        }

        // Live objects, the host's prefabs and the loaded assets of that type.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var all = new List<Object>();
            foreach (var g in Engine.gameObjects.Concat(Engine.assets))
            {
                if (g.destroyed) continue;
                all.Add(g);
                all.AddRange(g.components.Where(c => !c.destroyed));
            }
            all.AddRange(loaded.Values.Where(o => !Object.IsNull(o)));
            return all.Where(type.IsInstanceOfType).Distinct().ToArray();
        }

        /// <summary>
        /// Nothing is unloaded here: loaded assets stay cached until Host.Reset. Unity frees the
        /// assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    // Kept in the JSON file named by the environment variable PLAYERPREFS_FILE (default PlayerPrefs.json):
    // {"int": {"key": 1}, "float": {"key": 0.5}, "string": {"key": "text"}}. Every Set and Save write it.
    public class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string file;
        static readonly string[] kinds = { "int", "float", "string" };

        internal static void Reload() => data = null;
        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(file)) file = "PlayerPrefs.json";
                try
                {
                    string text = System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file) : "";
                    if (text.Trim().Length > 0 && JsonNode.Parse(text) is JsonObject root)
                        foreach (string kind in kinds)
                            if (root[kind] is JsonObject o)
                                foreach (var kv in o)
                                    data[kv.Key] = kind == "int" ? kv.Value.GetValue<int>() : kind == "float" ? kv.Value.GetValue<float>() : (object)kv.Value.GetValue<string>();
                }
                catch (Exception e) { Debug.LogError("PlayerPrefs: " + e.Message); }
                return data;
            }
        }

        public static void Save()
        {
            var root = new JsonObject();
            foreach (string kind in kinds) root[kind] = new JsonObject();
            foreach (var kv in Data)
                switch (kv.Value)
                {
                    case int i: root["int"][kv.Key] = i; break;
                    case float f: root["float"][kv.Key] = f; break;
                    case string s: root["string"][kv.Key] = s; break;
                }
            System.IO.File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        static void Set(string key, object value) { Data[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue ?? "";
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    // Unity's conventions: the serialized fields of the object (base class first), compact; enums as ints;
    // a null string as "", a null array or List as [], a null [Serializable] class as its defaults;
    // references to Unity objects and UnityEvents are left out. FromJson of empty text gives null.
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            var node = Parse(json);
            object o = Engine.CreateInstance(type);
            Fill(o, node, 0);
            return o;
        }

        internal static JsonObject Parse(string json)
        {
            JsonNode n;
            try { n = JsonNode.Parse(json, null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            return n as JsonObject ?? throw new ArgumentException("JSON must represent an object type.");
        }

        static bool Skipped(Type t) => typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t);

        static void WriteObject(StringBuilder sb, object o, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Engine.Fields(o.GetType()))
            {
                if (Skipped(f.FieldType) || depth > 10 && !f.FieldType.IsPrimitive) continue;
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(o), f.FieldType, depth + 1);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, int depth)
        {
            if (t == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture));
            else if (t == typeof(float) || t == typeof(double))
            {
                string n = Convert.ToString(v, CultureInfo.InvariantCulture);
                sb.Append(n).Append(n.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? ".0" : "");
            }
            else if (t.IsPrimitive) sb.Append(Convert.ToString(t == typeof(char) ? (int)(char)v : v, CultureInfo.InvariantCulture));
            else if (t.IsArray || Engine.IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                int i = 0;
                if (v != null && !Skipped(e))
                    foreach (object x in (System.Collections.IList)v) { if (i++ > 0) sb.Append(','); WriteValue(sb, x, e, depth); }
                sb.Append(']');
            }
            else WriteObject(sb, v ?? Engine.CreateInstance(t), depth);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default: if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
                }
            sb.Append('"');
        }

        // Overwrites the serialized fields of `target` that the JSON object names.
        internal static void Fill(object target, JsonObject json, int depth)
        {
            foreach (var f in Engine.Fields(target.GetType()))
                if (!Skipped(f.FieldType) && json.TryGetPropertyValue(f.Name, out var n))
                    f.SetValue(target, Read(n, f.FieldType, depth + 1));
        }

        // A value the JSON does not give, or gives in a shape the type cannot take, reads as the type's default.
        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        static object Read(JsonNode n, Type t, int depth)
        {
            if (n == null) return Default(t);
            if (n is JsonArray arr)
            {
                if (!t.IsArray && !Engine.IsList(t)) return Default(t);
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = arr.Select(x => Read(x, e, depth + 1)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(e, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            if (n is JsonObject obj)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || Engine.IsList(t) || depth > 10) return Default(t);
                object o = Engine.CreateInstance(t);
                Fill(o, obj, depth);
                return o;
            }
            var el = n.GetValue<JsonElement>();
            if (t == typeof(string)) return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            if (t == typeof(bool)) return el.ValueKind == JsonValueKind.True || el.ValueKind == JsonValueKind.Number && el.GetDouble() != 0;
            double d = el.ValueKind == JsonValueKind.Number ? el.GetDouble()
                : el.ValueKind == JsonValueKind.String && double.TryParse(el.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var p) ? p : 0;
            if (t.IsEnum) return Enum.ToObject(t, el.ValueKind == JsonValueKind.Number && el.TryGetInt64(out long e) ? e : (long)d);
            if (t == typeof(float)) return (float)d;
            if (t == typeof(double)) return d;
            if (t == typeof(char)) return (char)(int)d;
            if (t.IsPrimitive) return el.ValueKind == JsonValueKind.Number && el.TryGetInt64(out long i) ? Convert.ChangeType(i, t) : Convert.ChangeType(Math.Truncate(d), t);
            return Default(t);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public sealed class Application
    {
        const string codes = "af ar eu be bg ca zh cs da nl en et fo fi fr de el he hu is id it ja ko lv lt no pl pt ro ru sr sk sl es sv th tr uk vi";

        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// A fixed string; Unity gives the version of the engine actually running the player.
        /// </summary>
        public static string unityVersion => "2019.4.40f1";
        public static void OpenURL(string url) => Host.output("open: " + url);
        /// <summary>
        /// Only writes "quit" to the host's output, and the program goes on running. Unity closes a
        /// running player.
        /// </summary>
        public static void Quit() => Host.output("quit");

        // From the environment's UI culture; English when it names no language.
        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                string code = c.TwoLetterISOLanguageName;
                if (code == "nb" || code == "nn") code = "no";
                if (code == "hr" || code == "bs") code = "sr";
                if (code == "zh") return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") || c.Name.EndsWith("MO") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (code == "iv" || code.Length == 0) return SystemLanguage.English;
                int i = Array.IndexOf(codes.Split(' '), code);
                return i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
            }
        }
    }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    // Set by the host (Host.mousePosition, mouseDown, mouseUp, escapeDown, touches) for one frame.
    public sealed class Input
    {
        public static Vector3 mousePosition => Host.mousePosition;
        public static Touch[] touches => Host.touches ?? new Touch[0];
        /// <summary>
        /// Only button 0 is ever reported, so buttons 1 and 2 always give false here. Unity reports
        /// the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && Host.mouseUp;
        /// <summary>
        /// Only Escape can ever read as pressed in this stub, unlike Unity, which reports every
        /// key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && Host.escapeDown;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first enabled camera of any tag. Unity's Camera.main gives the first enabled
        /// camera tagged "MainCamera", or null when none has that tag.
        /// </summary>
        public static Camera main => Engine.Find(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled);
        // Screen and world coordinates are the same here.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Debug
    {
        public static void Log(object message) => Host.output("log: " + message);
        /// <summary>
        /// Errors go out with the same "log: " prefix as Log, so the output cannot tell them apart.
        /// Unity logs them with their own error type.
        /// </summary>
        public static void LogError(object message) => Host.output("log: " + message);
        /// <summary>
        /// Draws nothing here, whereas Unity draws the line in the Scene view for the given
        /// duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    // A local path or file:// URL reads that file (a relative path from the player's folder, beside the
    // game, whatever the shell's current folder); anything else has no network. Done at once.
    public class WWW : IDisposable
    {
        public string text { get; } = "";
        public string error { get; }
        public WWW(string url)
        {
            if (url == null || url.Contains("://") && !url.StartsWith("file://")) { error = url != null && Host.online ? null : "no network"; return; }
            try { text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, url.StartsWith("file://") ? new Uri(url).LocalPath : url)); }
            catch (Exception e) { error = e.Message; }
        }
        /// <summary>
        /// Leaves the texture untouched in this stub; Unity fills it with the downloaded image
        /// data.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D texture) { }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;
        internal int m_index;
        public string name => m_name;
        public int buildIndex => m_index;
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex)
        {
            if (Host.sceneNames != null && sceneBuildIndex >= 0 && sceneBuildIndex < Host.sceneNames.Length) Engine.LoadScene(Host.sceneNames[sceneBuildIndex]);
            else Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded.");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // The scripts only name this namespace in a using line.
    internal static class Namespace { }
}
