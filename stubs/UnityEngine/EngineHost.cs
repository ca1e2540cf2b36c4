// The host side of the engine stand-in: what the Unity player itself would do (register scenes,
// step frames, deliver input and platform settings) and what it shows (the log, errors, records).
// Only example/ and tests/ use it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Echo the log and errors to standard output as they are written.</summary>
        public static bool Echo;

        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>What scripts asked of the outside world, as "kind: text" (OpenURL, Analytics, Android...).</summary>
        public static readonly List<string> Records = new List<string>();
        /// <summary>What IMGUI drew in the last frame.</summary>
        public static readonly List<string> Drawn = new List<string>();

        /// <summary>The caption of the IMGUI button the host clicks in the next frame.</summary>
        public static string ClickCaption;
        /// <summary>The text in the IMGUI text field.</summary>
        public static string TypedText = "";
        public static bool QuitRequested;

        internal static void Write(List<string> list, string line)
        {
            list.Add(line);
            if (list == Errors) Logs.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        public static void Record(string kind, string text)
        {
            Records.Add(kind + ": " + text);
            Debug.Log("[" + kind + "] " + text);
        }

        /// <summary>Starts a new run: no objects, no scenes, time at zero, and every stand-in's static state
        /// cleared (each class's static HostReset). PlayerPrefs are read again from the data folder.</summary>
        public static void Reset(string dataPath = null)
        {
            Runtime.Reset();
            Logs.Clear();
            Errors.Clear();
            Exceptions.Clear();
            Records.Clear();
            Drawn.Clear();
            ClickCaption = null;
            TypedText = "";
            QuitRequested = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            if (dataPath != null) Application.persistentDataPath = dataPath;
            Screen.width = 1080;
            Screen.height = 1920;
            foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
            {
                t.GetMethod("HostReset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(null, null);
            }
        }

        public static RuntimePlatform Platform { get => Application.platform; set => Application.platform = value; }
        public static NetworkReachability Reachability { get => Application.internetReachability; set => Application.internetReachability = value; }
        public static string DataPath { get => Application.persistentDataPath; set => Application.persistentDataPath = value; }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void RegisterScene(string name, int buildIndex, Action build) => Runtime.Scenes[name] = (buildIndex, build);

        /// <summary>Loads a scene as the engine does: at the end of the next frame.</summary>
        public static void LoadScene(string name)
        {
            Runtime.RequestScene(name);
            Step();
        }

        public static string ActiveScene => Runtime.ActiveScene.name;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Runtime.Frame();
        }

        public static void Wait(float seconds) => Step((int)Math.Round(seconds / FrameTime));

        /// <summary>Every live object of the scene (and the kept ones), in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects => Runtime.Objects.ToList();

        // ---- input: each sets the state of the next frame ----

        public static void MouseDown(float x, float y) => Mouse(x, y, true, true, false);
        public static void MouseDrag(float x, float y) => Mouse(x, y, false, true, false);
        public static void MouseUp(float x, float y) => Mouse(x, y, false, false, true);

        static void Mouse(float x, float y, bool down, bool held, bool up)
        {
            Input._mouse = new Vector3(x, y, 0);
            Input._down = down;
            Input._held = held;
            Input._up = up;
        }

        /// <summary>Finger N (its touch index, 0 for the first) at pixel x y; a finger beyond the last one begins a new touch.</summary>
        public static void Touch(TouchPhase phase, float x, float y, int finger = 0)
        {
            var position = new Vector2(x, y);
            bool known = finger < Input._touches.Count;
            Vector2 delta = known && phase != TouchPhase.Began ? position - Input._touches[finger].position : Vector2.zero;
            var touch = new Touch { position = position, deltaPosition = delta, phase = phase };
            if (known) Input._touches[finger] = touch;
            else Input._touches.Add(touch);
        }

        public static void PressKey(KeyCode key) => Input._keys.Add(key);

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused) => Runtime.Broadcast("OnApplicationPause", paused);

        /// <summary>What the physics engine or a native plugin sends to an object's scripts.</summary>
        public static void Send(GameObject target, string message, object value = null) =>
            Runtime.SendMessage(new[] { target }, message, value, SendMessageOptions.RequireReceiver);
    }
}
