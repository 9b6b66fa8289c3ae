// The start: the engine's part and no more. Builds scene 0 (the menu), steps frames at the engine's
// fixed step, builds scene 1 (the level) or 0 again when a script asks, and feeds the player's
// input, one command a line on standard input:
//   tap PATH            taps the button (or toggle) at PATH in the hierarchy (NAME#k: the k-th
//                       child named NAME, from 1)
//   hold NAME SECONDS   holds an on-screen control (MoveLeft, MoveRight, Attack, Dash, Skill1..5)
//                       or a key (A, D, Escape) for that long
//   type PATH TEXT      types TEXT into the input field at PATH
//   swipe PATH left|right  drags a finger sideways over the object at PATH
//   wait SECONDS        lets the game run
//   show                prints the active screen: the active objects that hold text, the buttons,
//                       and the fighters in sight (where they stand, their HP) with the level's
//                       main camera (where it stands)
//   quit                ends
// Debug.Log goes to standard output. The save folder is the setting GAME_DATA_DIR.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    public static class Host
    {
        static Dictionary<FieldInfo, object> statics;

        public static int Main(string[] args)
        {
            Boot();
            Engine.LoadScene(0);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                try { Console.Write(Command(line)); }
                catch (Exception e) { Console.WriteLine("? " + e.Message); }
            }
            return 0;
        }

        /// <summary>A fresh start of the program: engine, the scripts' static state, scene builders.</summary>
        public static void Boot(string dataDir = null)
        {
            Engine.Reset();
            ResetStatics();
            Kit.Forget();
            if (dataDir != null) Application.persistentDataPath = dataDir;
            Engine.SceneBuilder = Scenes.Build;
        }

        /// <summary>Puts every static field of the game's scripts back to its value at the first boot.</summary>
        static void ResetStatics()
        {
            var fields = typeof(GameManager).Assembly.GetTypes()
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            if (statics == null)
            {
                statics = new Dictionary<FieldInfo, object>();
                foreach (var f in fields)
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(f.DeclaringType.TypeHandle);
                    statics[f] = f.GetValue(null);
                }
            }
            else foreach (var kv in statics) kv.Key.SetValue(null, kv.Value);
        }

        /// <summary>Runs one input command; returns what it prints.</summary>
        public static string Command(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "tap": Tap(rest); return "";
                case "hold":
                    {
                        int sp = rest.LastIndexOf(' ');
                        Hold(rest.Substring(0, sp), float.Parse(rest.Substring(sp + 1), System.Globalization.CultureInfo.InvariantCulture));
                        return "";
                    }
                case "type":
                    {
                        int sp = rest.IndexOf(' ');
                        Type(sp < 0 ? rest : rest.Substring(0, sp), sp < 0 ? "" : rest.Substring(sp + 1));
                        return "";
                    }
                case "swipe":
                    {
                        int sp = rest.LastIndexOf(' ');
                        Swipe(rest.Substring(0, sp), rest.Substring(sp + 1) == "right" ? 300 : -300);
                        return "";
                    }
                case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return "";
                case "show": return Show();
                default: throw new ArgumentException("unknown command: " + parts[0]);
            }
        }

        /// <summary>The live object at path from a root ("Canvas/Home/btnPlay"); NAME#k is the k-th child named NAME, from 1.</summary>
        public static GameObject At(string path)
        {
            var parts = path.Split('/');
            foreach (var r in Engine.Roots)
            {
                var t = r.name == parts[0] ? r.transform : null;
                for (int i = 1; t != null && i < parts.Length; i++) t = Child(t, parts[i]);
                if (t != null) return t.gameObject;
            }
            throw new ArgumentException("nothing at " + path);
        }

        static Transform Child(Transform t, string name)
        {
            int hash = name.LastIndexOf('#'), k;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
            else k = 1;
            for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).name == name && --k == 0) return t.GetChild(i);
            return null;
        }

        /// <summary>Taps the button or toggle at path, then runs a frame.</summary>
        public static void Tap(string path)
        {
            var g = At(path);
            if (!g.activeInHierarchy) throw new ArgumentException(path + " is not on screen");
            Engine.RunStarts();
            var b = g.GetComponent<Button>();
            var t = g.GetComponent<Toggle>();
            bool done = b != null ? b.Press() : t != null ? t.Press() : throw new ArgumentException(path + " is not a button");
            if (!done) throw new ArgumentException(path + " is not interactable");
            Engine.Step();
        }

        /// <summary>Holds a control or key for the given seconds, then lets go.</summary>
        public static void Hold(string name, float seconds)
        {
            bool key = Enum.TryParse<KeyCode>(name, out var code);
            if (key) Input.SetKey(code, true); else ETCInput.SetButton(name, true);
            Engine.Run(Math.Max(seconds, Engine.FrameStep));
            if (key) Input.SetKey(code, false); else ETCInput.SetButton(name, false);
            Engine.Step();
        }

        public static void Type(string path, string text)
        {
            var field = At(path).GetComponent<InputField>() ?? throw new ArgumentException(path + " is not an input field");
            Engine.RunStarts();
            field.text = text;
            Engine.Step();
        }

        /// <summary>A finger pressed on the object at path (over it and the objects under it), dragged dx pixels sideways, lifted.</summary>
        public static void Swipe(string path, float dx)
        {
            for (var t = At(path).transform; t != null; t = t.parent) UnityEngine.EventSystems.EventSystem.PointerOver.Add(t.gameObject);
            Input.SetMouse(true, new Vector3(500, 300, 0));
            Engine.Step();
            Input.SetMouse(true, new Vector3(500 + dx, 300, 0));
            Engine.Run(0.04f);
            Input.SetMouse(false, new Vector3(500 + dx, 300, 0));
            Engine.Step();
            UnityEngine.EventSystems.EventSystem.PointerOver.Clear();
        }

        public static void Wait(float seconds) => Engine.Run(seconds);

        /// <summary>The active objects that hold text, with their text; the buttons that can be tapped; the fighters and the level's camera.</summary>
        public static string Show()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var g in Engine.AllLive())
            {
                if (!g.activeInHierarchy) continue;
                string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TMPro.TextMeshPro>()?.text ?? g.GetComponent<TextMesh>()?.text;
                var b = g.GetComponent<Button>();
                if (!string.IsNullOrEmpty(text)) sb.AppendLine(Path(g) + ": " + text);
                if (b != null && b.IsInteractable() && b.enabled) sb.AppendLine(Path(g) + " [button]");
                var fighter = g.GetComponent<BaseCharacterController>();
                if (fighter != null && fighter.hp > 0)
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} at x {1:F1} HP {2:F0}/{3:F0}", Path(g), g.transform.position.x, fighter.currentHP, fighter.hp));
                if (g.CompareTag("MainCamera") && g.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>() != null)   // the level's camera, which follows the hero
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} at x {1:F1}", Path(g), g.transform.position.x));
            }
            return sb.ToString();
        }

        /// <summary>The path At finds g by: a child after others of its name gets #k.</summary>
        public static string Path(GameObject g)
        {
            var p = g.transform.parent;
            if (p == null) return g.name;
            int k = 1;
            for (int i = 0; p.GetChild(i) != g.transform; i++) if (p.GetChild(i).name == g.name) k++;
            return Path(p.gameObject) + "/" + g.name + (k > 1 ? "#" + k : "");
        }
    }
}
