// Stand-in for the Unity player (not Unity's code): the start. It does the host's part: sets up
// the application, creates the persistent objects the first scene would hold, loads the scene,
// runs frames and takes typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>The objects the first scene holds for the whole run, each named after its component.</summary>
        static readonly string[] persistent = { "EventSystem", "TransitionHelper", "AndroidAdBridge", "AppStartBridge", "GiftCodeMonitor", "CountDownCenter", "StoryAssetsManager", "TipController" };
        const float SettleSeconds = 1f;
        /// <summary>Kept through a new start (Engine.Reset leaves the player alone).</summary>
        static bool started;

        /// <summary>What game code threw during frames since the start (Unity logs it and goes on).</summary>
        public static IReadOnlyList<Exception> Errors => Engine.errors;

        public static int Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "Home");
            string line;
            while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Execute(line);
            }
            Quit();
            return 0;
        }

        /// <summary>A new start: what a new process of the game would begin with, then the scene.</summary>
        public static void Start(string scene = "Home")
        {
            // A process's first start begins with fresh statics; a later one makes them fresh.
            if (started) Engine.Reset();
            started = true;
            foreach (var name in persistent)
            {
                var type = Wiring.FindType(name);
                if (type == null) continue;
                var go = Wiring.Build(name, type, "Persistent/" + name, false);
                go.keepOnLoad = true;
                Engine.AddRoot(go);
                if (go.GetComponent(type) is EventSystem es) EventSystem.current = es;
                Engine.Activate(go);
            }
            Engine.LoadSceneNow(scene);
            Wait(SettleSeconds);
        }

        public static void Quit()
        {
            Engine.Quit();
            Engine.quitRequested = true;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Engine.quitRequested; i++) Engine.Frame();
        }

        public static void Wait(float seconds) => Frames(Mathf.CeilToInt(seconds / Engine.FrameTime));

        /// <summary>Runs one typed command; false when it is not understood. Each action is followed by a second of frames.</summary>
        public static bool Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return false;
            var rest = parts.Skip(1).ToArray();
            try
            {
                switch (parts[0])
                {
                    case "show": Console.Write(Show()); return true;
                    case "quit": Quit(); return true;
                    case "wait": Wait(float.Parse(rest[0], CultureInfo.InvariantCulture)); return true;
                    case "back": Back(); break;
                    case "call": Call(rest[0], rest.Skip(1).ToArray()); break;
                    case "click":
                        Click(rest[0], rest.Length > 2 ? F(rest[1]) : 0, rest.Length > 2 ? F(rest[2]) : 0);
                        break;
                    case "drag": Drag(rest[0], F(rest[1]), F(rest[2]), F(rest[3]), F(rest[4]), rest.Skip(5).Select(F).ToArray()); break;
                    default: Console.WriteLine("Unknown command: " + parts[0]); return false;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is InvalidOperationException)
            {
                Console.WriteLine("Error: " + e.Message);
                return false;
            }
            return true;
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        public static void Back()
        {
            Input.PressKey(KeyCode.Escape);
            Wait(SettleSeconds);
        }

        /// <summary>
        /// A public method on the active component of that type, as a button's persistent onClick calls it;
        /// `path/Type.Method` as the button at that name or path would: the component on it or the nearest of its parents.
        /// </summary>
        public static object Call(string typeAndMethod, params string[] args)
        {
            int dot = typeAndMethod.LastIndexOf('.');
            if (dot < 0) throw new ArgumentException("call takes Type.Method");
            string typeName = typeAndMethod.Substring(0, dot), methodName = typeAndMethod.Substring(dot + 1);
            int slash = typeName.LastIndexOf('/');
            var on = slash < 0 ? null : Find(typeName.Substring(0, slash)) ?? throw new ArgumentException($"no active object '{typeName.Substring(0, slash)}'");
            typeName = typeName.Substring(slash + 1);
            var target = (on != null ? Up(on.transform).Reverse().SelectMany(t => t.gameObject.GetComponents<MonoBehaviour>())
                : Engine.SceneObjects().Reverse().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>()))
                .LastOrDefault(c => c.GetType().Name == typeName || BaseNames(c.GetType()).Contains(typeName))
                ?? throw new ArgumentException($"no active {typeName}");
            var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
                ?? throw new ArgumentException($"no public {methodName} on {target.GetType().Name} taking {args.Length} arguments");
            var ps = method.GetParameters();
            var values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            object result = null;
            try { result = method.Invoke(target, values); }
            catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
            Wait(SettleSeconds);
            return result;
        }

        static IEnumerable<Transform> Up(Transform t) { for (; t != null; t = t.parent) yield return t; }

        static IEnumerable<string> BaseNames(Type t) { for (var b = t.BaseType; b != null; b = b.BaseType) yield return b.Name; }

        static object Parse(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The active object of that name, or path a/b/c; the newest root (top dialog) first, then in
        /// the order `show` lists them. A part `name#2` takes the second of those that match so far.
        /// </summary>
        public static GameObject Find(string nameOrPath)
        {
            IEnumerable<Transform> found = null;
            foreach (var part in nameOrPath.Split('/'))
            {
                int hash = part.LastIndexOf('#');
                var name = Plain(hash < 0 ? part : part.Substring(0, hash));
                found = (found == null ? Engine.SceneObjects().Reverse().Where(g => g.activeInHierarchy).SelectMany(r => r.GetComponentsInChildren<Transform>())
                    : found.SelectMany(t => t.children.Where(c => c.gameObject.activeInHierarchy))).Where(t => Plain(t.name) == name).ToList();
                if (hash >= 0) found = found.Skip(int.Parse(part.Substring(hash + 1)) - 1).Take(1).ToList();
            }
            return found.FirstOrDefault()?.gameObject;
        }

        static string Plain(string name) => name.Replace("(Clone)", "");

        /// <summary>A pointer click on the object, at a position local to it.</summary>
        public static void Click(string nameOrPath, float x = 0, float y = 0)
        {
            var go = Find(nameOrPath) ?? throw new ArgumentException($"no active object '{nameOrPath}'");
            if (!UnderDialog(go)) EventSystem.Click(go, Camera.main.WorldToScreenPoint(go.transform.TransformPoint(new Vector3(x, y))));
            Wait(SettleSeconds);
        }

        /// <summary>A drag on the object from one local point to another, and on through any further x, y pairs.</summary>
        public static void Drag(string nameOrPath, float x1, float y1, float x2, float y2, params float[] more)
        {
            var go = Find(nameOrPath) ?? throw new ArgumentException($"no active object '{nameOrPath}'");
            var local = new[] { x1, y1, x2, y2 }.Concat(more).ToArray();
            var points = Enumerable.Range(0, local.Length / 2).Select(i => (Vector2)Camera.main.WorldToScreenPoint(go.transform.TransformPoint(new Vector3(local[2 * i], local[2 * i + 1])))).ToList();
            if (!UnderDialog(go)) EventSystem.Drag(go, points, 5);
            Wait(SettleSeconds);
        }

        /// <summary>
        /// Whether the object lies outside the topmost open dialog (a root carrying a Dialog, as
        /// DialogUtil makes them), whose full-screen background takes the pointer there; but for
        /// one whose own canvas is sorted onto the dialogs' layer, drawn over them.
        /// </summary>
        static bool UnderDialog(GameObject go)
        {
            var dialog = Wiring.FindType("Dialog");
            var top = Engine.SceneObjects().LastOrDefault(r => r.activeInHierarchy && r.components.Any(c => !c.destroyed && dialog?.IsInstanceOfType(c) == true));
            if (top == null || go.transform.root == top.transform) return false;
            if (go.GetComponentInParent<Canvas>() is Canvas own && own.overrideSorting && own.sortingLayerName == "Dialog") return false;
            Debug.Log($"[Player] {go.name} is under {Plain(top.name)}, whose background takes the pointer");
            return true;
        }

        /// <summary>The screen: the scene's active objects and the open dialogs, with their texts.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Scene {SceneManagement.SceneManager.GetActiveScene().name}");
            // A persistent object is on the screen while it shows a text (TipController's tip).
            foreach (var root in Engine.SceneObjects().Where(g => g.activeInHierarchy
                && (!g.keepOnLoad || g.GetComponentsInChildren<Text>().Any(tx => tx.enabled && tx.text.Length > 0))))
                Describe(root.transform, 0, sb);
            return sb.ToString();
        }

        static bool Describe(Transform t, int depth, StringBuilder sb)
        {
            var go = t.gameObject;
            var line = new StringBuilder();
            var own = go.components.OfType<MonoBehaviour>().Where(c => c.enabled && !Wiring.IsEngineType(c.GetType()) && c.GetType().Name != Plain(go.name))
                .Select(c => c.GetType().Name).ToList();
            if (own.Count > 0) line.Append(" (" + string.Join(", ", own) + ")");
            foreach (var c in go.components)
            {
                if (c is Behaviour b && !b.enabled) continue;
                switch (c)
                {
                    case Button btn: line.Append(btn.IsInteractable() ? " [button]" : " [button, off]"); break;
                    case Toggle tg: line.Append(tg.isOn ? " [x]" : " [ ]"); break;
                    case InputField f: line.Append($" [input \"{f.text}\"]"); break;
                    case Text tx when tx.text.Length > 0: line.Append($" \"{tx.text.Replace("\n", "\\n")}\""); break;
                    case Image im when im.type == Image.Type.Filled && im.fillAmount < 1: line.Append($" [fill {im.fillAmount:0.##}]"); break;
                    case RawImage ri when Mathf.Abs(Mathf.Abs(ri.transform.localScale.x) - 1) > 0.005f: line.Append($" [zoom {Mathf.Abs(ri.transform.localScale.x):0.##}]"); break;
                    case IPointerClickHandler _: line.Append(" [click]"); break;
                }
            }
            // A bare object stands for a picture of the prefab that is shown or hidden (an "on" mark, say).
            if (go.components.Count == 1 && t.childCount == 0) line.Append(" [shown]");
            var sub = new StringBuilder();
            bool any = false;
            foreach (var child in t.children.ToList())
                if (child.gameObject.activeInHierarchy) any |= Describe(child, depth + 1, sub);
            // A picture that nothing else here tells of (a mark, a lit star, a highlight): shown or
            // off (disabled or clear), with its sprite's name when it has one.
            var image = go.components.OfType<Image>().FirstOrDefault();
            if (line.Length == 0 && !any && image != null)
                line.Append(image.enabled && image.color.a > 0 ? " [shown" : " [off").Append(image.sprite != null ? ", " + image.sprite.name : "").Append(']');
            if (line.Length == 0 && !any && depth > 0) return false;
            sb.Append(new string(' ', depth * 2)).Append(go.name).Append(line).AppendLine();
            sb.Append(sub);
            return true;
        }
    }
}
