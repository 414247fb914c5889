// Stand-in for the Unity engine (not Unity's code): time, input, application, screen, log,
// PlayerPrefs, Resources and scene management.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is unscaled game time, not wall-clock time as in Unity, so it grows by
        /// Engine.FrameTime each frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = Engine.FrameTime * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }
    }

    public enum KeyCode { Space = 32, Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseDown, mouseHeld;
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && (mouseHeld || mouseDown);
        internal static void PressKey(KeyCode key) => keysDown.Add(key);
        internal static void Press(Vector2 screen) { mousePosition = screen; mouseDown = true; }
        internal static void Hold(bool held) => mouseHeld = held;
        internal static void EndFrame() { keysDown.Clear(); mouseDown = false; }
    }

    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        /// <summary>
        /// This is always Android, so platform checks in game code take the Android path.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.example.findthedifferences";
        public static string persistentDataPath
        {
            get
            {
                var dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string s && s != "" ? s : "userdata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(persistentDataPath, "cache")).FullName;
        public static void OpenURL(string url) => Debug.Log($"[Application] OpenURL {url}");
        public static void Quit() { Debug.Log("[Application] Quit"); Engine.quitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 pixels, whereas Unity reports the device's screen.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("[Handheld] Vibrate");
    }

    public static class Debug
    {
        /// <summary>Where Debug.Log writes: stdout, as the player echoes (tests may redirect it).</summary>
        public static TextWriter Out { get; set; } = Console.Out;
        public static void Log(object message) => Out.WriteLine(message);
        public static void LogWarning(object message) => Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Out.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Out.WriteLine("Exception: " + e);
    }

    /// <summary>Kept in a file in persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        static void Set(string key, object v) => Values[key] = JsonSerializer.SerializeToElement(v);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (v.TryGetInt32(out var i) ? i : (int)v.GetDouble()) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save()
        {
            if (values == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json fills public fields and public properties but not private
        /// [SerializeField] fields, whereas Unity's JsonUtility fills serialized fields only.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>Text and art from src/Resources (copied beside the binary), prefabs built.</summary>
    public static class Resources
    {
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExt = { ".json", ".txt", ".bytes" };
        static readonly string[] artExt = { ".png", ".jpg", ".jpeg", ".wav", ".mp3", ".ogg", ".mat", ".ttf" };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
            var obj = LoadUncached(path, type);
            if (obj != null) cache[(path, type)] = obj;
            return obj;
        }

        static string Find(string path, string[] exts) =>
            exts.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);

        static Object LoadUncached(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var file = Find(path, textExt);
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var named = Wiring.FindType(name);
                var comp = named != null && (type == typeof(GameObject) || type.IsAssignableFrom(named)) ? named : type;
                var go = Wiring.Build(name, comp, path, true);
                return type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
            }
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
            {
                var file = Find(path, artExt);
                if (file != null)
                {
                    var tex = new Texture2D(2, 2) { name = name };
                    tex.LoadImage(File.ReadAllBytes(file));
                    return type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : (Object)tex;
                }
            }
            // A missing texture, sprite, audio clip, material, font or video clip comes back as a
            // blank asset of that name, whereas Unity's Resources.Load gives null.
            return Placeholder(type, name);
        }

        /// <summary>A blank asset of the asked kind, named as asked.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(64, 64);
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type == typeof(Font)) o = new Font();
            else if (type == typeof(Video.VideoClip)) o = new Video.VideoClip();
            else return null;
            o.name = name;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct().OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load<T>(path + "/" + n)).Where(o => o != null).ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
        public GameObject[] GetRootGameObjects() => Engine.SceneObjects().Where(g => !g.keepOnLoad).ToArray();
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        /// <summary>Loads on the frame's end, as Unity loads a scene on the next frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
    }
}
