// Stand-in for the Unity engine: the host API (EngineHost: scenes, frame loop, messages, coroutines), Time, Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The part the Unity player does: the host builds scenes, runs frames and presses keys.</summary>
    public static class EngineHost
    {
        /// <summary>Unscaled seconds per frame; Time.deltaTime = FrameStep * Time.timeScale.</summary>
        public static float FrameStep { get; set; } = 1f / 30;
        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>All live root objects, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects => objects.Where(g => g.transform.parent == null).ToList();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int? pendingLoad;
        static double fixedTime;

        public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);
        public static int SceneIndex(string name) => scenes.Where(s => s.Value.name == name).Select(s => (int?)s.Key).FirstOrDefault() ?? -1;

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, builds the scene (no messages while
        /// building), then sends Awake and OnEnable to the new components on active objects, in creation order.</summary>
        public static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out var scene)) throw new ArgumentException("no scene registered with index " + index);
            pendingLoad = null;
            foreach (var g in RootObjects) if (!g.keep) DestroyNow(g);
            building = true;
            try { scene.build(); }
            finally { building = false; }
            foreach (var c in objects.ToList().SelectMany(g => g.components.ToList()))
                if (!c.awoken && !c.destroyed && c.go.activeInHierarchy) Wake(c);
        }

        /// <summary>One frame: keys, FixedUpdate, Start, Update, coroutines and Invokes, LateUpdate,
        /// destroys, a requested scene load, then time advances.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            keysUp.Clear(); keysUp.UnionWith(keysDown);
            keysDown.Clear(); keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            float dt = Time.deltaTime = FrameStep * Time.timeScale;
            Time.deltaTime = Time.fixedDeltaTime;
            while (Time.fixedDeltaTime > 0 && fixedTime + Time.fixedDeltaTime <= Time._time + dt + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
            }
            Time.deltaTime = dt;
            foreach (var b in Behaviours())
                if (!b.started && b.awoken && b.enabled && b.go.activeInHierarchy && !b.destroyed)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator e) StartCoroutine(b, e);
                }
            Each("Update");
            foreach (var co in coroutines.ToList())
                if (co.done) continue;
                else if (co.owner.destroyed || !co.owner.go.activeInHierarchy) co.done = true;
                else if (co.waitFor != null ? co.waitFor.done && Time.frameCount >= co.frame : Time.frameCount >= co.frame && Time._time >= co.time - 1e-5) Step(co);
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToList())
                if (Time._time >= inv.due - 1e-5)
                {
                    invokes.Remove(inv);
                    if (!inv.target.destroyed) Call(inv.target, inv.method);
                }
            Each("LateUpdate");
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                list.ForEach(DestroyNow);
            }
            if (pendingLoad is int load) LoadScene(load);
            Time._time += dt;
            // Both clocks advance by the fixed FrameStep each frame, not by measured wall-clock
            // time as in Unity, so every frame has the same length.
            Time.unscaledTime += FrameStep;
        }

        /// <summary>Frame() for ceil(seconds / FrameStep) frames.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameStep - 1e-4); i > 0; i--) Frame();
        }

        /// <summary>GetKeyDown is true in the next frame, GetKeyUp in the frame after.</summary>
        public static void PressKey(KeyCode key) => keysPressed.Add(key);

        /// <summary>Destroys every object, clears pending work and input, and puts Time, platform and reachability back.</summary>
        public static void Reset()
        {
            for (int i = 0; i < 5 && objects.Count > 0; i++) foreach (var g in RootObjects) DestroyNow(g);
            objects.Clear();
            pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            keysPressed.Clear(); keysDown.Clear(); keysUp.Clear();
            pendingLoad = null; QuitRequested = false; building = false; fixedTime = 0;
            Time._time = Time.unscaledTime = 0; Time.timeScale = 1; Time.frameCount = 0; Time.deltaTime = FrameStep;
            Application.platform = RuntimePlatform.WindowsEditor;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Resources.cache.Clear();
        }

        internal static void RequestLoad(int index) => pendingLoad = index;

        #region Messages
        /// <summary>
        /// Messages go to objects in creation order, then to each object's components in the order
        /// they were added. Unity fixes no order across objects unless a script execution order is
        /// set.
        /// </summary>
        static IEnumerable<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static void Each(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && b.enabled && !b.destroyed && b.go.activeInHierarchy) Send(b, message);
        }

        /// <summary>The most derived parameterless method of that name, at any access level.</summary>
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        /// <summary>Sends a message; an exception in it is logged and the frame goes on, as in Unity.</summary>
        internal static object Send(Component c, string message)
        {
            var m = c is MonoBehaviour ? Method(c.GetType(), message) : null;
            if (m == null) return null;
            try { return m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static void Call(MonoBehaviour target, string method)
        {
            if (Method(target.GetType(), method) == null) Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
            else Send(target, method);
        }

        internal static void Wake(Component c)
        {
            if (building) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.go.activeInHierarchy) Send(c, "OnEnable");
        }

        /// <summary>g just became active in hierarchy: Awake (first time) and OnEnable down its active subtree.</summary>
        internal static void Activated(GameObject g)
        {
            if (building || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToList()) if (!c.destroyed) Wake(c);
            foreach (var ch in g.transform.children.ToList()) if (ch.gameObject.active) Activated(ch.gameObject);
        }

        /// <summary>g just became inactive in hierarchy: OnDisable down its subtree; its coroutines stop.</summary>
        internal static void Deactivated(GameObject g)
        {
            if (building) return;
            foreach (var c in g.components.ToList())
            {
                if (c is Behaviour b && b.awoken && b.enabled) Send(c, "OnDisable");
                StopCoroutines(c);
            }
            foreach (var ch in g.transform.children.ToList()) if (ch.gameObject.active) Deactivated(ch.gameObject);
        }
        #endregion

        #region Destroy
        internal static void MarkDestroy(Object o)
        {
            if (o is GameObject || o is Component) { if (o && !pendingDestroy.Contains(o)) pendingDestroy.Add(o); }
            else if (o is not null) o.destroyed = true;
        }

        static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var ch in g.transform.children.ToList()) DestroyNow(ch.gameObject);
                bool act = g.activeInHierarchy;
                foreach (var c in g.components.ToList()) Gone(c, act);
                g.transform._parent?.children.Remove(g.transform);
                objects.Remove(g);
                g.destroyed = true;
            }
            else if (o is Component c && c is not Transform)
            {
                Gone(c, c.go.activeInHierarchy);
                c.go.components.Remove(c);
            }
        }

        static void Gone(Component c, bool active)
        {
            if (c.awoken && active && c is Behaviour b && b.enabled) Send(c, "OnDisable");
            if (c.awoken) Send(c, "OnDestroy");
            StopCoroutines(c);
            c.destroyed = true;
        }
        #endregion

        #region Coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine co)
        {
            object y;
            try
            {
                if (!co.routine.MoveNext()) { Finish(co); return; }
                y = co.routine.Current;
            }
            catch (Exception e) { Debug.LogException(e); Finish(co); return; }
            co.frame = Time.frameCount + 1;
            co.time = y is WaitForSeconds w ? Time._time + w.seconds : 0;
            co.waitFor = y as Coroutine ?? (y is IEnumerator nested ? StartCoroutine(co.owner, nested) : null);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (var waiter in coroutines.Where(w => w.waitFor == co && !w.done).ToList()) Step(waiter);
        }

        static void StopCoroutines(Component owner)
        {
            foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, Time._time + delay));
        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal double time;
        internal Coroutine waitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        internal static double _time;
        public static float time => (float)_time;
        public static float deltaTime { get; internal set; } = 1f / 30;
        public static float unscaledTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// The numbers match Unity's KeyCode, but only these keys are declared here.
        /// </summary>
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>Keys come from EngineHost.PressKey; there are no axes and no touches.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => EngineHost.keysUp.Contains(key);
        public static float GetAxis(string axisName) => 0;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new IndexOutOfRangeException("Index out of bounds: no touches here");
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load happens at the end of the current frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestLoad(sceneBuildIndex);
    }
}
