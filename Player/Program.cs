using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// Does the Unity player's part: starts the server stand-in (unless UNITY_NETWORK is set),
    /// builds the persistent objects and the first scene, then reads typed commands and runs frames.
    /// </summary>
    public static class Program
    {
        /// <summary>Frames run after a command, so that what it started can settle.</summary>
        const int SettleFrames = 60;
        /// <summary>Where the Player's server keeps its players, for every save folder alike.</summary>
        static readonly string StateFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gradationpuzzle", "server.json");

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture;
            StandInServer server = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_NETWORK")))
            {
                server = new StandInServer(StateFile);
                Environment.SetEnvironmentVariable("UNITY_NETWORK", server.BaseAddress);
                Console.WriteLine("[Player] server state " + StateFile);
            }
            Console.WriteLine("[Player] network " + Environment.GetEnvironmentVariable("UNITY_NETWORK") + ", save folder " + Application.persistentDataPath);
            Scenes.Register();
            Engine.Build(Scenes.Persistent);
            SceneManager.Load("Start");
            Engine.Run(SettleFrames);

            string line;
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (line == "quit") break;
                try { Execute(line); }
                catch (Exception e) { Console.WriteLine("[Player] " + e.Message); }
            }
            Engine.Quit();
            if (server != null) server.Dispose();
            return 0;
        }

        static void Execute(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var rest = words.Length > 2 ? line.Substring(line.IndexOf(words[2], line.IndexOf(words[1]) + words[1].Length)) : "";
            switch (words[0])
            {
                case "show": Console.Write(Show.Text()); return;
                case "tap": Tap(Target(words[1])); break;
                case "drag": Drag(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]), int.Parse(words[4])); break;
                case "key":
                    if (words[1] != "escape") throw new ArgumentException("unknown key " + words[1]);
                    Input.PressKey(KeyCode.Escape);
                    break;
                case "wait": Engine.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
                case "pause": Engine.Broadcast("OnApplicationPause", true); PlayerPrefs.Save(); break;
                case "resume": Engine.Broadcast("OnApplicationPause", false); break;
                case "scene": SceneManager.LoadSceneAsync(words[1]); break;
                case "send": Target(words[1]).SendMessage(words[2], words.Length > 3 ? rest : null, SendMessageOptions.DontRequireReceiver); break;
                case "set": SetField(Target(words[1]), words[2], words.Length > 3 ? line.Substring(line.IndexOf(' ', line.IndexOf(words[2]) ) + 1) : ""); return;
                default: throw new ArgumentException("unknown command " + words[0]);
            }
            Engine.Run(SettleFrames);
        }

        /// <summary>An object by name; NAME[k] is the k-th live object of that name.</summary>
        static GameObject Target(string name)
        {
            GameObject go;
            var open = name.LastIndexOf('[');
            if (open > 0 && name.EndsWith("]"))
                go = Engine.Objects.Where(g => g.name == name.Substring(0, open)).Skip(int.Parse(name.Substring(open + 1, name.Length - open - 2)) - 1).FirstOrDefault();
            else go = Build.Find(name);
            if (go == null) throw new ArgumentException("no object " + name);
            return go;
        }

        /// <summary>A tap as NGUI delivers it: press, click, release.</summary>
        static void Tap(GameObject go)
        {
            if (!go.activeInHierarchy) throw new ArgumentException(go.name + " is not on screen");
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>A finger from the tile in cell (x1, y1) to cell (x2, y2), through Input and the camera.</summary>
        static void Drag(int x1, int y1, int x2, int y2)
        {
            var game = Engine.Objects.Select(g => g.GetComponent<GameManager>()).FirstOrDefault(g => g != null && g.isActiveAndEnabled);
            if (game == null) throw new ArgumentException("no board on screen");
            var from = Camera.main.WorldToScreenPoint(Show.CellPosition(game, x1, y1));
            var to = Camera.main.WorldToScreenPoint(Show.CellPosition(game, x2, y2));
            Input.SetMouse(true, from);
            Engine.Step();
            for (var i = 1; i <= 5; i++)
            {
                Input.SetMouse(true, from + (to - from) * (i / 5f));
                Engine.Step();
            }
            Input.SetMouse(false, to);
        }

        static void SetField(GameObject go, string field, string value)
        {
            foreach (var c in go.GetComponents<Component>())
            {
                var f = Build.Field(c.GetType(), field);
                if (f != null && !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    f.SetValue(c, Build.Convert(f.FieldType.IsArray || f.FieldType.IsGenericType ? (object)value.Split(',') : value, f.FieldType));
                    return;
                }
                var p = c.GetType().GetProperty(field);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(c, Build.Convert(value, p.PropertyType));
                    return;
                }
            }
            throw new ArgumentException(go.name + " has no field " + field);
        }
    }
}
