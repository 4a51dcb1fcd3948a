// The start: does the Unity player's part and no more. It opens the first scene the way Unity
// would (a "Game" object with the game's own launcher component) and runs frames until the game
// quits or the frame count given as the first argument is reached. A second argument names an
// editor scene of the author's tools (EditorScenes), staged once the game has loaded its first
// scene (the title's) and kept beside the scenes the game loads later. It stands in for keyboard,
// mouse and screen too: each line on redirected standard input is one command applied between
// frames (wait N, key KeyCode, hold KeyCode N, click path, type path text, look, seed N: the
// random source's seed, so a battle plays the same each run; menu path item: the [ContextMenu]
// item of a component on the object at that path, run as the editor's context menu runs it); when
// the input ends, frames just run. Each state the main state machine enters is printed.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        static string state;
        static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();

        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            System.Threading.SynchronizationContext.SetSynchronizationContext(EngineLoop.MainThreadContext);
            TextReader input = Console.IsInputRedirected ? Console.In : null;

            var game = new GameObject(Fenratro.GameConfig.MainGameObjectName);
            game.AddComponent<Fenratro.GameLauncher>();
            PrintState();
            string scene = args.Length > 1 ? args[1] : null;

            int wait = 0;
            while (EngineLoop.FrameCount < frames && !EngineLoop.QuitRequested)
            {
                while (wait == 0 && input != null)
                {
                    string line = input.ReadLine();
                    if (line == null)
                        input = null;
                    else
                        wait = Apply(line.Trim());
                    PrintState();
                }
                foreach (KeyCode key in new List<KeyCode>(held.Keys))
                {
                    Input.SetKeyDown(key);
                    if (--held[key] == 0)
                        held.Remove(key);
                }
                EngineLoop.Frame();
                // A frame takes at least a millisecond, so the work the game hands to other threads
                // (saving, loading) moves on between frames as it does on a device.
                System.Threading.Thread.Sleep(1);
                PrintState();
                if (scene != null && state == "Title")
                {
                    EditorScenes.Stage(scene);
                    Console.WriteLine($"[scene] {scene}");
                    scene = null;
                }
                if (wait > 0)
                    wait--;
            }
            return 0;
        }

        /// <summary>Applies one command; returns the number of frames it asks to run.</summary>
        static int Apply(string line)
        {
            string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
                return 0;
            switch (parts[0])
            {
                case "wait":
                    return parts.Length > 1 ? int.Parse(parts[1]) : 1;
                case "key":
                    Input.SetKeyDown(Enum.Parse<KeyCode>(parts[1], true));
                    return 0;
                case "hold":
                    held[Enum.Parse<KeyCode>(parts[1], true)] = parts.Length > 2 ? int.Parse(parts[2]) : 1;
                    return 0;
                case "click":
                    GameObject target = Find(line.Substring(line.IndexOf(' ') + 1).Trim());
                    Console.WriteLine(target == null ? $"> click: no active object at {parts[1]}" : $"> click {Path(target.transform)}: {EventSystem.Click(target)}");
                    return 0;
                case "type":
                    InputField field = parts.Length > 1 ? Find(parts[1])?.GetComponent<InputField>() : null;
                    Console.WriteLine(field == null ? $"> type: no input field at {(parts.Length > 1 ? parts[1] : "")}" : $"> type {parts[1]}: {field.SimulateType(parts.Length > 2 ? parts[2] : "")}");
                    return 0;
                case "seed":
                    UnityEngine.Random.InitState(int.Parse(parts[1]));
                    return 0;
                case "menu":
                    GameObject holder = parts.Length > 2 ? Find(parts[1]) : null;
                    string run = holder != null ? EditorScenes.RunMenuItem(holder, parts[2]) : null;
                    Console.WriteLine(run == null ? $"> menu: no item {(parts.Length > 2 ? parts[2] : "")} at {(parts.Length > 1 ? parts[1] : "")}" : $"> menu {parts[1]}: {run}");
                    return 0;
                case "look":
                    Console.WriteLine("> look");
                    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                        if (text.enabled && text.GetComponentInParent<Canvas>() != null)
                            Console.WriteLine($"  {Path(text.transform)}: {text.text}");
                    return 0;
                default:
                    Console.WriteLine($"> unknown command: {line}");
                    return 0;
            }
        }

        /// <summary>The active object at a hierarchy path whose first name is a root object's. An opened dropdown's
        /// item may be named by its index alone ("Dropdown List/Item 1"), as an item's text can hold '/', and a child
        /// by its place alone ("Track/2"), where children share one name.</summary>
        static GameObject Find(string path)
        {
            string[] names = path.Split('/', 2);
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (root.parent != null || root.name != names[0])
                    continue;
                Transform found = names.Length > 1 ? root.Find(names[1]) ?? Item(root, names[1]) : root;
                if (found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            return null;
        }

        static Transform Item(Transform root, string path)
        {
            int cut = path.LastIndexOf('/');
            Transform list = cut < 0 ? root : root.Find(path.Substring(0, cut));
            string last = path.Substring(cut + 1);
            if (list == null)
                return null;
            foreach (Transform item in list)
                if (item.name.StartsWith(last + ":"))
                    return item;
            return int.TryParse(last, out int place) && place < list.childCount ? list.GetChild(place) : null;
        }

        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        static void PrintState()
        {
            string name = Fenratro.Game.FSM?.enabledState?.stateName;
            if (name == null || name == state)
                return;
            state = name;
            Console.WriteLine($"[state] {name}");
        }
    }
}
