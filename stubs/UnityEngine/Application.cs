// Stand-in for Unity's engine: Application, Screen, Input, PlayerPrefs, JsonUtility, Debug, ScreenCapture and Social.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Only two platforms exist, numbered 0 and 1; in Unity IPhonePlayer is 8 and Android 11.
    /// </summary>
    public enum RuntimePlatform { IPhonePlayer, Android }
    /// <summary>
    /// ReachableViaCarrierDataNetwork is missing, so ReachableViaLocalAreaNetwork is 1 here, not 2
    /// as in Unity.
    /// </summary>
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // Unset (null) settings give their defaults, so a reset of static fields cannot break them.
        static string persistent, data, ver;
        static RuntimePlatform? plat;
        static NetworkReachability? reach;
        /// <summary>Default: a folder under the system temp dir.</summary>
        public static string persistentDataPath { get { return persistent ?? Path.Combine(Path.GetTempPath(), "GameStandIn", "persistent"); } set { persistent = value; } }
        public static string dataPath { get { return data ?? Path.Combine(Path.GetTempPath(), "GameStandIn", "data"); } set { data = value; } }
        public static string version { get { return ver ?? "1.2.2"; } set { ver = value; } }
        /// <summary>
        /// Read-only in Unity; here it can be set, and it is IPhonePlayer until set, whatever
        /// machine runs it.
        /// </summary>
        public static RuntimePlatform platform { get { return plat ?? RuntimePlatform.IPhonePlayer; } set { plat = value; } }
        /// <summary>ReachableViaLocalAreaNetwork unless the environment sets GAME_NETWORK=off.</summary>
        public static NetworkReachability internetReachability
        {
            get { return reach ?? (Environment.GetEnvironmentVariable("GAME_NETWORK") == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork); }
            set { reach = value; }
        }

        /// <summary>Logs `OpenURL url`.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        static int? w, h;
        /// <summary>
        /// Unity's Screen sizes are read-only and come from the display; here they can be set and
        /// stay 1080 by 1920 until then.
        /// </summary>
        public static int width { get { return w ?? 1080; } set { w = value; } }
        public static int height { get { return h ?? 1920; } set { h = value; } }
    }

    public enum KeyCode { Escape }

    /// <summary>Keys the host lets go of: a released key reads as up during the next frame only.</summary>
    public static class Input
    {
        static KeyCode? released;
        static int upFrame;

        /// <summary>Lets go of a key: GetKeyUp answers true for it during the next frame.</summary>
        public static void Release(KeyCode key) { released = key; upFrame = Time.frameCount + 1; }

        /// <summary>
        /// Only a key passed to Release is seen, and only one at a time: a second Release before
        /// that frame replaces the first. Unity reads the real keyboard.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return released == key && Time.frameCount == upFrame; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
        /// <summary>
        /// Unity logs these as errors; here they print as plain log lines.
        /// </summary>
        public static void LogError(object message) { Log(message); }
        public static void LogException(Exception exception) { Log("exception " + exception); }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Only logs the name; unlike Unity, no image file is written.
        /// </summary>
        public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot " + filename); }
    }

    public static class Social
    {
        public static void ShowLeaderboardUI() { Debug.Log("ShowLeaderboardUI"); }
    }

    /// <summary>Saved settings, persisted to persistentDataPath/playerprefs.json on every change.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Store Current
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                }
                return store;
            }
        }
        internal static void Forget() { store = null; }

        public static int GetInt(string key, int defaultValue = 0) { return Current.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Current.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        /// <summary>
        /// Each set rewrites the whole file at once, whereas Unity writes its prefs on Save or on
        /// quit.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Current.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Current.strings[key] = value; Save(); }
        static void Remove(string key) { Current.ints.Remove(key); Current.strings.Remove(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
        }
    }

    /// <summary>Maps public and [SerializeField] fields (nested serializable types, lists, arrays; enums as ints).</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return Read(JsonNode.Parse(json), type);
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var list = new List<FieldInfo>();
            for (; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly));
            return list;
        }

        static JsonNode Write(object v)
        {
            // A null string or list is written as JSON null here; Unity writes "" or [] instead.
            if (v == null) return null;
            Type t = v.GetType();
            if (v is string s) return JsonValue.Create(s);
            if (v is bool b) return JsonValue.Create(b);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (v is float f) return JsonValue.Create(f);
            if (v is double d) return JsonValue.Create(d);
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
            // References to engine objects are written as null and skipped by Fill on read; Unity
            // writes them as an instanceID.
            if (v is Object) return null;
            if (v is IList list)
            {
                var a = new JsonArray();
                foreach (var x in list) a.Add(Write(x));
                return a;
            }
            var o = new JsonObject();
            foreach (var fi in Fields(t)) o[fi.Name] = Write(fi.GetValue(v));
            return o;
        }

        static object Read(JsonNode n, Type t)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
            if (t == typeof(bool)) return n.GetValueKind() == JsonValueKind.True || (n.GetValueKind() == JsonValueKind.Number && n.GetValue<double>() != 0);
            if (t.IsEnum) return Enum.ToObject(t, (long)n.GetValue<double>());
            if (t.IsPrimitive) return Convert.ChangeType(n.GetValue<double>(), t);
            if (t.IsArray)
            {
                var items = n.AsArray();
                var a = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(Read(items[i], t.GetElementType()), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in n.AsArray()) l.Add(Read(x, t.GetGenericArguments()[0]));
                return l;
            }
            object o = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            Fill(n.AsObject(), o);
            return o;
        }

        static void Fill(JsonObject jo, object o)
        {
            foreach (var fi in Fields(o.GetType()))
                if (jo.TryGetPropertyValue(fi.Name, out var n) && !typeof(Object).IsAssignableFrom(fi.FieldType))
                    fi.SetValue(o, Read(n, fi.FieldType));
        }
    }
}
