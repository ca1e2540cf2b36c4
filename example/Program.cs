/*
 * Serves as the entry point and plays the engine's part. Main reads the options, resets EngineHost
 * to the data folder, sets platform and reachability, registers the scenes and loads Splash. It
 * then feeds each line from standard input to Run, which turns one command into host input,
 * messages or a frame step. Find and Balls resolve names for Run and Show, and Click falls back to
 * IMGUI captions. An argument, format or index error is printed with "?" and the loop continues;
 * any other exception escapes Main.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The start: plays the engine's part. Loads the splash scene, then reads commands from standard
    /// input, one a line, steps frames and prints what the screen would show.
    /// Options: --platform desktop|android, --data FOLDER (where PlayerPrefs and pictures are kept),
    /// --offline (the device has no connection).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string platform = Option(args, "--platform") ?? "desktop";
            string data = Option(args, "--data") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
            EngineHost.Reset(Path.GetFullPath(data));
            EngineHost.Platform = platform == "android" ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
            // Being offline is a flag with no value, so it is tested for presence only.
            if (Array.IndexOf(args, "--offline") >= 0) EngineHost.Reachability = NetworkReachability.NotReachable;
            EngineHost.Echo = true;
            Scenes.RegisterAll();
            EngineHost.LoadScene("Splash");

            string line;
            // The loop ends on end of input, on "quit", or once the host reports that a quit was
            // requested.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with "#" are skipped without being echoed.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                Console.WriteLine("> " + line);
                try { Run(line); }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("? " + e.Message);
                }
            }
        }

        static string Option(string[] args, string name)
        {
            int i = Array.IndexOf(args, name);
            // If the option is the last argument, it has no value and null is returned, so the
            // caller's default is used.
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
        }

        /// <summary>Runs one command; any command but a wait runs one frame after it.</summary>
        public static void Run(string line)
        {
            // A missing word, as in "wait" with nothing after it, raises IndexOutOfRangeException
            // on w[1], which Main catches and prints.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                // wait and show return before the Step at the end, so neither adds an extra frame.
                case "wait":
                    EngineHost.Wait(Number(w[1]));
                    return;
                case "click":
                    // Taking the rest of the line keeps spaces inside a caption. A bare "click"
                    // makes Substring throw ArgumentOutOfRangeException, which Main catches as an
                    // ArgumentException.
                    Click(line.Substring(6).Trim());
                    break;
                case "key":
                    // Parsing ignores case; an unknown key name throws ArgumentException.
                    EngineHost.PressKey(Enum.Parse<KeyCode>(w[1], true));
                    break;
                case "mouse":
                    // Any word other than down or drag is treated as a release.
                    if (w[1] == "down") EngineHost.MouseDown(Number(w[2]), Number(w[3]));
                    else if (w[1] == "drag") EngineHost.MouseDrag(Number(w[2]), Number(w[3]));
                    else EngineHost.MouseUp(Number(w[2]), Number(w[3]));
                    break;
                case "touch":
                    // The optional fifth word is the finger id, truncated to an int; without it
                    // the id is 0.
                    EngineHost.Touch(Enum.Parse<TouchPhase>(w[1], true), Number(w[2]), Number(w[3]), w.Length > 4 ? (int)Number(w[4]) : 0);
                    break;
                case "enter":
                case "exit":
                    // The physics engine tells both objects of a contact.
                    string message = w[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                    GameObject trigger = Find(w[1]), other = Find(w[2]);
                    // DontRequireReceiver lets either object lack the handler without Unity
                    // raising an error.
                    trigger.SendMessage(message, other.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                    other.SendMessage(message, trigger.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                    break;
                case "hit":
                    // The velocity points down with the given speed, defaulting to 10, and the
                    // second object gets the opposite. For example, "hit Rim ball#1 4" gives Rim
                    // (0, -4, 0) and the ball (0, 4, 0).
                    var velocity = new Vector3(0, -(w.Length > 3 ? Number(w[3]) : 10f), 0);
                    GameObject hit = Find(w[1]), by = Find(w[2]);
                    hit.SendMessage("OnCollisionEnter", new Collision(by, velocity), SendMessageOptions.DontRequireReceiver);
                    by.SendMessage("OnCollisionEnter", new Collision(hit, -velocity), SendMessageOptions.DontRequireReceiver);
                    break;
                case "type":
                    // Everything after "type " is kept, including any inner spaces.
                    EngineHost.TypedText = line.Substring(5);
                    break;
                case "message":
                    // Words after the method name are rejoined with single spaces into one string
                    // argument; when there are none, null is sent.
                    EngineHost.Send(Find(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                    break;
                case "pause":
                case "resume":
                    EngineHost.Pause(w[0] == "pause");
                    break;
                case "load":
                    UnityEngine.SceneManagement.SceneManager.LoadScene(w[1]);
                    break;
                case "show":
                    Show();
                    return;
                default:
                    throw new ArgumentException("unknown command " + w[0]);
            }
            EngineHost.Step();
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>An active object by name; "ball#N" is the N-th ball in play.</summary>
        public static GameObject Find(string name)
        {
            if (name.StartsWith("ball#"))
            {
                // N counts from 1. "ball#0" asks for element -1, which ElementAtOrDefault answers
                // with null, so it ends in the ArgumentException. A non-number after # raises
                // FormatException.
                int n = int.Parse(name.Substring(5));
                return Balls().ElementAtOrDefault(n - 1) ?? throw new ArgumentException("no " + name);
            }
            // When several active objects share the name, the first in EngineHost.Objects order is
            // used.
            return EngineHost.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy)
                ?? throw new ArgumentException("no active object " + name);
        }

        static GameObject[] Balls() =>
            EngineHost.Objects.Where(g => g.activeInHierarchy && (g.GetComponent<Ball>() || g.GetComponent<Telrolin.ArcadeMachine.Game.BallController>())).ToArray();

        /// <summary>Taps the active UI button of that name, or else the IMGUI button with that caption.</summary>
        static void Click(string name)
        {
            // The predicate b => b skips objects with no Button, using Unity's object-to-bool
            // test.
            Button button = EngineHost.Objects.Where(g => g.name == name && g.activeInHierarchy)
                .Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b);
            if (button == null)
            {
                // With no active Button by that name, the name is handed to the host as a caption,
                // and Run's following Step runs the frame.
                EngineHost.ClickCaption = name;
                return;
            }
            // A disabled button is reported and not pressed, but Run still steps one frame.
            if (!button.interactable)
            {
                Console.WriteLine("? " + name + " is not interactable");
                return;
            }
            button.onClick.Invoke();
        }

        /// <summary>Prints what the screen would show.</summary>
        public static void Show()
        {
            Console.WriteLine("scene: " + EngineHost.ActiveScene);
            // Only active objects holding a PanelView or DialogController are listed as panels.
            var panels = EngineHost.Objects.Where(g => g.activeInHierarchy && (g.GetComponent<PanelView>() || g.GetComponent<DialogController>()))
                .Select(g => g.name);
            Console.WriteLine("panels: " + string.Join(", ", panels));
            foreach (GameObject g in EngineHost.Objects.Where(g => g.activeInHierarchy))
            {
                Text text = g.GetComponent<Text>();
                if (text && text.enabled && !string.IsNullOrEmpty(text.text)) Console.WriteLine("text " + g.name + ": " + text.text);
                TextMesh mesh = g.GetComponent<TextMesh>();
                if (mesh && !string.IsNullOrEmpty(mesh.text)) Console.WriteLine("lcd " + g.name + ": " + mesh.text);
            }
            foreach (string drawn in EngineHost.Drawn) Console.WriteLine("gui " + drawn);
            Camera camera = Camera.main;
            GameObject[] balls = Balls();
            for (int i = 0; i < balls.Length; i++)
            {
                // Without a main camera, positions print as 0 0.
                Vector3 p = camera ? camera.WorldToScreenPoint(balls[i].transform.position) : Vector3.zero;
                Ball ball = balls[i].GetComponent<Ball>();
                // The state flags come only from Ball; BallController balls print a position and
                // nothing more.
                string state = ball ? (ball.CanPickUp ? " pickable" : "") + (ball.Thrown ? " thrown" : "") + (ball.Scored ? " scored" : "") : "";
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "ball#{0} at {1:F0} {2:F0}{3}", i + 1, p.x, p.y, state));
            }
            AppData data = UnityEngine.Object.FindObjectOfType<AppData>();
            // The totals line is printed only in scenes where an AppData exists.
            if (data)
            {
                Console.WriteLine($"points {data.Points}, score {data.Score}, high score {data.Highscore}, bonus {data.BonusPercentage}%");
            }
        }
    }
}
