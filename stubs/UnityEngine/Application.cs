// Stand-in for the Unity engine: Application, PlayerPrefs (a JSON file), Resources (JSON assets), Debug (console lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataPath;

        /// <summary>Settable by the host; an editor platform by default.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        /// <summary>Settable by the host.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Unity returns the version set in the project's player settings. This stub always gives
        /// this fixed value.
        /// </summary>
        public static string version => "1.0";
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>Settable; by default $GAME_DATA_DIR, else ~/.local/share/wordgame. The folder is created on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR") is { Length: > 0 } env ? env
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "wordgame");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath has no setter and is chosen per platform. Here the host
            // may point it anywhere, and PlayerPrefs then reloads from the new folder on its next
            // use.
            set => dataPath = value;
        }

        /// <summary>
        /// Unity ends the player here and ignores the call in the editor. This stub only sets a
        /// flag, and frames keep running until the host acts on it.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    /// <summary>Kept in playerprefs.json under persistentDataPath; reloaded when that path changes; every Set writes it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    data = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, object>();
                }
                return data;
            }
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int or long ? Convert.ToInt32(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        /// <summary>
        /// Unity keeps PlayerPrefs changes in memory until Save or a normal quit. This stub
        /// rewrites the whole file on every Set.
        /// </summary>
        public static void SetInt(string key, int value) { Data[key] = value; Save(); }
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
    }

    /// <summary>Resources/&lt;path&gt;.json beside the program, read into a new asset; the same asset on later loads.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields(), Converters = { new AssetByName() } };

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var o) && o) return o;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            o = Blank(type, Path.GetFileName(path));
            JsonConvert.PopulateObject(File.ReadAllText(file), o, settings);
            return cache[(path, type)] = o;
        }

        internal static Object Blank(Type type, string name)
        {
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
                throw new NotSupportedException("scene objects cannot be read from a resource file: " + type.Name + " " + name);
            var o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        /// <summary>The fields Unity serializes (public or [SerializeField]), and no properties.</summary>
        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Object.SerializedFields(t).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>An asset reference (Sprite, AudioClip, ...) is written as its name and loads as a blank placeholder.</summary>
        sealed class AssetByName : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override bool CanWrite => false;
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                if (r.TokenType != JsonToken.StartObject) return r.Value is string n ? Blank(t, n) : null;
                var o = Blank(t, "");
                s.Populate(r, o);
                return o;
            }
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
        }
    }

    /// <summary>Every log call writes one line to Console.Out.</summary>
    public static class Debug
    {
        /// <summary>
        /// Unity gives true only in the editor and in development builds. Here it is always true.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        /// <summary>
        /// Unity logs the whole stack trace. This stub prints only the first line of it.
        /// </summary>
        public static void LogException(Exception exception) =>
            Console.Out.WriteLine(("Exception: " + exception.GetType().FullName + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim()).TrimEnd());
    }
}
