// Stand-in for the Unity engine's player services: Time, Application, Screen, Input, PlayerPrefs,
// Resources, Debug and SceneManagement. The host (EngineHost) sets what a device would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static void Advance()
        {
            frameCount++;
            deltaTime = EngineHost.FrameTime * timeScale;
            time += deltaTime;
            // Real time grows by one fixed frame of 1/60 s per step whatever timeScale is, never
            // by the wall clock as in Unity.
            realtimeSinceStartup += EngineHost.FrameTime;
        }

        static void HostReset()
        {
            frameCount = 0;
            time = deltaTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        static string _dataPath;

        /// <summary>The app's data folder; like a device's, it is there from the start.</summary>
        public static string persistentDataPath
        {
            // With no path set by the host, the folder is made under the system temp folder on
            // first read; Unity's path is fixed by the platform and the app.
            get => _dataPath ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "ArcadeMachineData"));
            internal set => _dataPath = Directory.CreateDirectory(value).FullName;
        }
        public static int targetFrameRate = -1;
        public static string loadedLevelName => SceneManager.GetActiveScene().name;

        public static void OpenURL(string url) => EngineHost.Record("OpenURL", url);
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);

        public static void Quit()
        {
            Runtime.Broadcast("OnApplicationQuit");
            EngineHost.QuitRequested = true;
        }

        static void HostReset() => targetFrameRate = -1;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Vector3 _mouse;
        internal static bool _held, _down, _up;
        /// <summary>The fingers on the screen, by touch index.</summary>
        internal static readonly List<Touch> _touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => _mouse;
        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports the right (1) and middle (2)
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButton(int button) => button == 0 && _held;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;
        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);
        public static int touchCount => _touches.Count;

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= _touches.Count) throw new ArgumentException("Index out of bounds.");
            return _touches[index];
        }

        /// <summary>Clears the edges of this frame: a held button or finger stays down until released.</summary>
        internal static void EndFrame()
        {
            _down = _up = false;
            _keys.Clear();
            _touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < _touches.Count; i++) _touches[i] = new Touch { position = _touches[i].position, phase = TouchPhase.Stationary };
        }

        static void HostReset()
        {
            _mouse = Vector3.zero;
            _held = _down = _up = false;
            _touches.Clear();
            _keys.Clear();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                {
                    foreach (KeyValuePair<string, JToken> p in JObject.Parse(System.IO.File.ReadAllText(File)))
                    {
                        _values[p.Key] = p.Value.Type == JTokenType.Integer ? p.Value.ToObject<int>()
                            : p.Value.Type == JTokenType.Float ? p.Value.ToObject<float>() : (object)p.Value.ToObject<string>();
                    }
                }
                return _values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each change is written to PlayerPrefs.json at once; Unity keeps changes in memory
            // until Save is called or the app quits.
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values));
        }

        static void HostReset() => _values = null;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>Reads src/Resources beside the build: a prefab as path.prefab.json, a texture as path.png.</summary>
        public static Object Load(string path, Type type)
        {
            // Reads loose files from a Resources folder beside the running assembly; Unity loads
            // assets packed into the build.
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (_loaded.TryGetValue(path, out Object cached) && cached && type.IsInstanceOfType(cached)) return cached;
            string prefab = Path.Combine(root, path + ".prefab.json");
            string png = Path.Combine(root, path + ".png");
            Object result = null;
            if (System.IO.File.Exists(prefab) && type.IsAssignableFrom(typeof(GameObject)))
            {
                Runtime.BuildingAsset = true;
                try { result = BuildPrefab(JObject.Parse(System.IO.File.ReadAllText(prefab)), null); }
                finally { Runtime.BuildingAsset = false; }
            }
            else if (System.IO.File.Exists(png) && type.IsAssignableFrom(typeof(Texture2D)))
            {
                byte[] b = System.IO.File.ReadAllBytes(png);
                int w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                int h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                result = new Texture2D(w, h) { name = Path.GetFileName(path) };
            }
            if (result != null) _loaded[path] = result;
            return result;
        }

        public static void UnloadAsset(Object asset)
        {
            foreach (string key in _loaded.Where(p => p.Value == asset).Select(p => p.Key).ToList()) _loaded.Remove(key);
        }

        static GameObject BuildPrefab(JObject node, Transform parent)
        {
            var g = new GameObject((string)node["name"] ?? "GameObject") { tag = (string)node["tag"] ?? "Untagged" };
            g._activeSelf = (bool?)node["active"] ?? true;
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (JObject c in (node["components"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)c["type"])).FirstOrDefault(t => t != null)
                    ?? throw new InvalidOperationException("Unknown component type " + c["type"]);
                Component component = g.AddComponent(type);
                foreach (JProperty p in (c["fields"] as JObject ?? new JObject()).Properties())
                {
                    System.Reflection.FieldInfo f = null;
                    for (Type t = type; t != null && f == null; t = t.BaseType)
                    {
                        f = t.GetField(p.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    }
                    if (f == null) throw new InvalidOperationException("Unknown field " + p.Name + " of " + type.Name);
                    f.SetValue(component, p.Value.ToObject(f.FieldType));
                }
            }
            foreach (JObject child in (node["children"] as JArray ?? new JArray()).Cast<JObject>()) BuildPrefab(child, g.transform);
            return g;
        }

        static void HostReset() => _loaded.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Write(EngineHost.Logs, message?.ToString() ?? "Null");
        public static void LogError(object message) => EngineHost.Write(EngineHost.Errors, "Error: " + message);

        public static void LogException(Exception exception)
        {
            EngineHost.Exceptions.Add(exception);
            EngineHost.Write(EngineHost.Errors, "Exception: " + exception);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }

        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Runtime.ActiveScene;
        public static void LoadScene(string name) => Runtime.RequestScene(name);
        public static void LoadScene(int index) => Runtime.RequestScene(Runtime.SceneName(index) ?? "#" + index);

        public static AsyncOperation LoadSceneAsync(int index)
        {
            var op = new AsyncOperation();
            Runtime.RequestScene(Runtime.SceneName(index) ?? "#" + index, op);
            return op;
        }
    }
}
