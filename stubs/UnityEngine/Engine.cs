// Stand-in for the Unity engine (not Unity's code): the frame loop and the life cycle of
// behaviours, coroutines, destruction and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const float FrameTime = 1f / 30f;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly List<Action> nextFrame = new List<Action>();
        static string pendingScene;
        internal static bool quitRequested;
        /// <summary>Exceptions thrown by game code during frames, as Unity logs and goes on.</summary>
        internal static readonly List<Exception> errors = new List<Exception>();

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        internal static IEnumerable<GameObject> SceneObjects() => roots.Where(r => !r.destroyed).ToList();
        internal static void Register(MonoBehaviour mb) => behaviours.Add(mb);
        /// <summary>Runs an action at the start of the next frame (web responses, Java-side callbacks).</summary>
        internal static void Post(Action a) { lock (nextFrame) nextFrame.Add(a); }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                if (m != null) break;
            }
            return methodCache[key] = m;
        }

        internal static object Call(Object target, MethodInfo m, params object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
            return null;
        }

        internal static void LogException(Exception e)
        {
            errors.Add(e);
            Debug.LogException(e);
        }

        static void Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            var r = Call(mb, m);
            if (r is IEnumerator e && name == "Start") StartCoroutine(mb, e);
        }

        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            var m = arg == null ? FindMethod(mb.GetType(), name, 0) ?? FindMethod(mb.GetType(), name, 1) : FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            var args = m.GetParameters().Length == 0 ? null : new[] { arg };
            var r = Call(mb, m, args);
            if (r is IEnumerator e) StartCoroutine(mb, e);
            return true;
        }

        // ---- life cycle ----
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                ActivateComponent(c);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active && !child.destroyed) Activate(child.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || mb.gameObject.isAsset) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Message(mb, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active) Deactivate(child.gameObject);
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(mb);
                Disable(mb);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Message(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (enabled) ActivateComponent(mb);
            else Disable(mb);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float delay) => toDestroy.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                Disable(mb);
                if (mb.awoken) Message(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner?.name}' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && (c == co || (routine != null && c.stack.Count > 0 && c.stack.First() == routine))).ToList())
                c.Stop();
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && c.methodName == methodName).ToList()) c.Stop();
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) c.Stop();
        }

        /// <summary>Advances a coroutine until it yields something to wait for, or ends.</summary>
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.Stop(); return; }
                // Its own step may have stopped it (its object deactivated or destroyed).
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.Stop(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                else if (y is CustomYieldInstruction c) _ = c.keepWaiting;
                co.waitFrame = Time.frameCount;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var y = co.wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (y)
            {
                case WaitForSeconds _: return Time.time >= co.until;
                case Coroutine c: return c.done;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation a: return a.isDone;
                default: return co.waitFrame < Time.frameCount;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- the frame ----
        internal static void Frame()
        {
            Time.Advance();
            List<Action> posted;
            lock (nextFrame) { posted = nextFrame.ToList(); nextFrame.Clear(); }
            foreach (var a in posted)
            {
                try { a(); } catch (Exception e) { LogException(e); }
            }

            foreach (var mb in behaviours.ToList())
            {
                if (mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Message(mb, "Start");
            }
            // One physics step a frame while game time runs: FixedUpdate before Update, as Unity orders them.
            if (Time.timeScale > 0)
                foreach (var mb in behaviours.ToList())
                    if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "FixedUpdate");
            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "Update");
            // The canvas's layout pass; here before the coroutines, which resume in this frame (a
            // WaitForSeconds(0) too), so they read the laid-out places as Unity's do in the next.
            foreach (var g in behaviours.OfType<UI.GridLayoutGroup>().ToList())
                if (!g.destroyed && g.enabled && g.gameObject.activeInHierarchy) g.Layout();
            RunCoroutines(false);
            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "LateUpdate");
            RunCoroutines(true);
            Input.EndFrame();

            foreach (var d in toDestroy.Where(d => Time.time >= d.at).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
        }

        // ---- scenes ----
        internal static void RequestScene(string name) => pendingScene = name;

        internal static void LoadSceneNow(string name)
        {
            foreach (var r in roots.Where(r => !r.keepOnLoad).ToList()) DestroyNow(r);
            toDestroy.RemoveAll(d => d.obj is null || d.obj.destroyed);
            SceneManagement.SceneManager.active = new SceneManagement.Scene(name);
            // A scene here is built from a type named after it with "Controller" appended, through
            // Wiring, rather than loaded from a scene asset as Unity does. A name with no such
            // type logs an error and leaves the old scene's objects already destroyed.
            var type = Wiring.FindType(name + "Controller");
            if (type == null)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded: no {name}Controller");
                return;
            }
            var root = Wiring.Build(type.Name, type, "Scenes/" + name, false);
            AddRoot(root);
            Activate(root);
            SceneManagement.SceneManager.RaiseLoaded();
        }

        /// <summary>A new start in this process: every object gone, every static field as at a fresh start.</summary>
        internal static void Reset()
        {
            foreach (var r in roots) MarkDestroyed(r);
            var types = typeof(Engine).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && t != typeof(Debug) && t != typeof(Player)).ToList();
            foreach (var t in types.ToList())
                for (var b = t.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && !b.ContainsGenericParameters && !types.Contains(b)) types.Add(b);
            var rerun = new List<Type>();
            foreach (var t in types)
            {
                var fields = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                foreach (var f in fields)
                {
                    if (f.IsLiteral) continue;
                    if (!f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    else if (f.GetValue(null) is ICollection c && c.GetType().IsGenericType)
                        c.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(c, null);
                }
                // A type with read-only statics keeps them (cleared above when collections); running its
                // initializer again would replace them under code that has already read them.
                if (t.TypeInitializer != null && !fields.Any(f => f.IsInitOnly)) rerun.Add(t);
            }
            var done = new HashSet<Type>();
            foreach (var t in rerun) RunInitializer(t, rerun, done);
        }

        /// <summary>
        /// Runs the type's static initializer body again (reflection's Invoke of a .cctor does nothing once
        /// the type is initialized), after those of the types whose statics it reads, as the runtime would.
        /// </summary>
        static void RunInitializer(Type t, List<Type> rerun, HashSet<Type> done)
        {
            if (!done.Add(t)) return;
            var init = t.TypeInitializer;
            var il = init.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
            for (int i = 0; i + 4 < il.Length; i++)
            {
                if (il[i] != 0x7E && il[i] != 0x7F) continue; // ldsfld, ldsflda
                try
                {
                    var f = t.Module.ResolveField(BitConverter.ToInt32(il, i + 1));
                    if (f.DeclaringType != t && rerun.Contains(f.DeclaringType)) RunInitializer(f.DeclaringType, rerun, done);
                }
                catch (ArgumentException) { }
            }
            try
            {
                var dm = new System.Reflection.Emit.DynamicMethod("reinit_" + t.Name, null, Type.EmptyTypes, t.Module, true);
                var gen = dm.GetILGenerator();
                gen.Emit(System.Reflection.Emit.OpCodes.Call, init);
                gen.Emit(System.Reflection.Emit.OpCodes.Ret);
                ((Action)dm.CreateDelegate(typeof(Action)))();
            }
            catch (Exception e) { Debug.LogError($"reset of {t.Name}: {e.InnerException?.Message ?? e.Message}"); }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var c in go.transform.children) MarkDestroyed(c.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        internal static void Quit()
        {
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.awoken) Message(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal string methodName;
        internal float until;
        internal int waitFrame;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal void Stop() { done = true; stack.Clear(); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        float until = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + seconds;
                return Time.realtimeSinceStartup < until;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    /// <summary>
    /// This stub's operation has only isDone and completed, and they change only when Complete is
    /// called. Unity's AsyncOperation also reports progress and has allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
