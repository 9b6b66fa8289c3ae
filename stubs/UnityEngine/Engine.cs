// Stand-in for the Unity engine (UnityEngine): the player loop. Not an engine API: the host (play/)
// builds scenes between BeginLoad and EndLoad, and steps frames with Step(). Messages (Awake,
// OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter2D) are
// found by name on the most derived class, coroutines and Invoke are resumed once a frame, and time
// advances only by FrameStep a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The length of a frame in unscaled seconds.</summary>
        public const float FrameStep = 0.02f;

        internal static bool assetMode;
        static bool loading;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> live = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixedAccumulator;
        static int pendingScene = -1;
        static AsyncOperation pendingOperation;

        /// <summary>Builds scene i into the (emptied) hierarchy; set by the host.</summary>
        public static Action<int> SceneBuilder;
        /// <summary>Runs once a frame after the Update messages (tweens use it).</summary>
        public static event Action Updating;
        /// <summary>Runs once a frame after the LateUpdate messages.</summary>
        public static event Action LateUpdating;
        /// <summary>Runs on Reset, for the stand-ins that keep state of their own.</summary>
        public static event Action Resetting;
        /// <summary>Exceptions thrown by the scripts' messages, logged and kept as the engine does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>The scene built last.</summary>
        public static int ActiveScene { get; private set; } = -1;

        struct InvokeCall { public MonoBehaviour target; public string method; public float due, repeat; }

        /// <summary>Everything goes: objects, time, input, saved-prefs cache, physics.</summary>
        public static void Reset()
        {
            roots.Clear(); live.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            Errors.Clear();
            fixedAccumulator = 0; pendingScene = -1; pendingOperation = null; loading = false; assetMode = false; ActiveScene = -1;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Physics2D.Reset();
            // A fixed seed makes each run after Reset draw the same numbers, unlike Unity, whose
            // generator starts from an arbitrary seed.
            Random.InitState(1);
            Resetting?.Invoke();
        }

        /// <summary>While an asset scope is open, new GameObjects are prefabs: never live, never awoken.</summary>
        public static IDisposable Assets() { assetMode = true; return new Scope(() => assetMode = false); }
        sealed class Scope : IDisposable { readonly Action a; public Scope(Action a) { this.a = a; } public void Dispose() => a(); }

        public static void BeginLoad() { loading = true; }

        /// <summary>Ends a scene build: fills the serialized fields the engine never leaves null, then awakes and enables the active objects.</summary>
        public static void EndLoad()
        {
            loading = false;
            foreach (var c in live.ToArray()) if (!c.awoken) Serialization.FillNulls(c);
            foreach (var r in roots.ToArray()) if (r.activeInHierarchy) Activate(r);
        }

        /// <summary>Builds scene i now, as at the end of a frame that asked for it.</summary>
        public static void LoadScene(int index)
        {
            foreach (var r in roots.ToArray()) if (!r.dontDestroy) DestroyNow(r);
            ActiveScene = index;
            BeginLoad();
            try { SceneBuilder?.Invoke(index); }
            finally { EndLoad(); }
        }

        internal static AsyncOperation RequestScene(int index)
        {
            pendingScene = index;
            return pendingOperation = new AsyncOperation();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            // Each frame adds exactly FrameStep, so 50 calls of Step make one unscaled second,
            // unlike Unity, where the frame time follows the real time the frame took.
            Time.Advance(FrameStep);
            fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                SendAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            RunInvokes();
            SendAll("Update");
            Guard(Updating);
            RunStarts();
            RunCoroutines();
            SendAll("LateUpdate");
            Guard(LateUpdating);
            RunDestroys();
            Input.EndFrame();
            if (pendingScene >= 0)
            {
                int s = pendingScene; var op = pendingOperation;
                pendingScene = -1; pendingOperation = null;
                LoadScene(s);
                op.isDone = true;
            }
        }

        /// <summary>Runs frames for the given unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < n; i++) Step();
        }

        static void Guard(Action a)
        {
            if (a == null) return;
            foreach (Action h in a.GetInvocationList())
            {
                try { h(); } catch (Exception e) { Report(e); }
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Errors.Add(e);
            Debug.LogException(e);
        }

        // ---------------------------------------------------------------- hierarchy

        internal static void AddRoot(GameObject g) { if (!g.isAsset && !roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) { roots.Remove(g); }
        internal static int RootIndex(GameObject g) => roots.IndexOf(g);

        /// <summary>The live root objects, in order.</summary>
        public static IReadOnlyList<GameObject> Roots => roots;

        public static IEnumerable<GameObject> AllLive()
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        /// <summary>Finds a live object by its path from a root ("Canvas/Home/Play").</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            foreach (var r in roots)
            {
                if (r.name != parts[0]) continue;
                if (parts.Length == 1) return r.gameObject;
                var t = r.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            // The whole root of the given object is kept across loads, even for a child, unlike
            // Unity, which honours DontDestroyOnLoad only for root objects and warns otherwise.
            if (g != null) g.transform.root.gameObject.dontDestroy = true;
        }

        internal static void Attached(Component c)
        {
            if (!c.owner.isAsset) live.Add(c);
            c.OnAttach();
        }

        internal static void Added(Component c)
        {
            if (!loading && c.owner.activeInHierarchy) Wake(c);
        }

        // ---------------------------------------------------------------- lifecycle

        static void Wake(Component c)
        {
            var g = c.owner;
            if (c.destroyed || !g.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c.IsEnabled && !c.enabledCalled && !c.destroyed && g.activeInHierarchy)
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
                if (!c.started && c is MonoBehaviour && !pendingStart.Contains(c)) pendingStart.Add(c);
            }
        }

        internal static void Activate(GameObject g)
        {
            if (loading || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray()) Wake(c);
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.activeFlag) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!c.enabledCalled) continue;
                c.enabledCalled = false;
                Send(c, "OnDisable");
            }
            coroutines.RemoveAll(co => co.owner.owner == g);
            foreach (var child in g.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.IsEnabled) Wake(b);
            else if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
        }

        /// <summary>Runs the Start messages still due; the host's input calls it before a tap, as the engine runs them
        /// before any Update of the frame in which the event system hands on a touch.</summary>
        public static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var c in batch)
                {
                    if (c.destroyed || c.started || !c.IsEnabled || !c.owner.activeInHierarchy) continue;
                    c.started = true;
                    var m = FindMethod(c.GetType(), "Start", 0);
                    if (m == null) continue;
                    try
                    {
                        var r = m.Invoke(c, null);
                        if (r is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, null);
                    }
                    catch (Exception e) { Report(e); }
                }
            }
        }

        static void SendAll(string message)
        {
            foreach (var c in live.ToArray())
            {
                if (!c.started || c.destroyed || !c.IsEnabled || !c.owner.activeInHierarchy) continue;
                var m = FindMethod(c.GetType(), message, 0);
                if (m == null) continue;
                try { m.Invoke(c, null); } catch (Exception e) { Report(e); }
            }
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args.Length == 0 ? null : args); } catch (Exception e) { Report(e); }
        }

        /// <summary>Sends a message to every script on a GameObject, disabled ones included (as trigger messages are).</summary>
        internal static void SendToObject(GameObject g, string message, object arg)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Send(c, message, arg);
        }

        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            string key = t.FullName + "::" + name + "/" + argc;
            if (methods.TryGetValue(key, out var found)) return found;
            for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object); x = x.BaseType)
            {
                foreach (var m in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
                }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            if (pendingDestroy.Count == 0) return;
            foreach (var p in pendingDestroy.ToArray())
            {
                if (p.Value > Time.time + 1e-6f) continue;
                pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                DestroyTree(g, true);
                var p = g.transform.parent;
                if (p != null) p.children.Remove(g.transform); else roots.Remove(g);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                Kill(c);
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject g, bool messages)
        {
            if (messages) foreach (var c in g.components.ToArray()) if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
            foreach (var child in g.transform.children.ToArray()) DestroyTree(child.gameObject, messages);
            foreach (var c in g.components) Kill(c);
            g.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            c.enabledCalled = false;
            live.Remove(c);
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(i => i.target == c);
            c.OnDetach();
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == owner && which(co)) { co.done = true; coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.waiting = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static bool Ready(Coroutine co)
        {
            switch (co.waiting)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                // Any other yield, such as null, WaitForEndOfFrame or WaitForFixedUpdate, resumes
                // in the coroutine pass of a later frame, after that frame's Update. In Unity,
                // WaitForEndOfFrame resumes at the end of the same frame, and WaitForFixedUpdate
                // resumes after the next fixed step.
                default: return Time.frameCount > co.yieldFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                bool ready;
                try { ready = Ready(co); } catch (Exception e) { Report(e); Finish(co); continue; }
                if (ready) Advance(co);
            }
        }

        // ---------------------------------------------------------------- Invoke

        internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeCall { target = target, method = method, due = Time.time + Math.Max(0, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));

        static void RunInvokes()
        {
            if (invokes.Count == 0) return;
            var due = invokes.FindAll(i => i.due <= Time.time + 1e-5f);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var call in due)
            {
                int idx = invokes.IndexOf(call);
                if (idx < 0) continue;
                if (call.repeat > 0) invokes[idx] = new InvokeCall { target = call.target, method = call.method, due = call.due + call.repeat, repeat = call.repeat };
                else invokes.RemoveAt(idx);
                if (!call.target.destroyed) Send(call.target, call.method);
            }
        }
    }
}
