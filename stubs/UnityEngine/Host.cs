// Stand-in for the Unity engine: the player loop that the start program and the tests drive
// (life-cycle messages, coroutines, Invoke, deferred Destroy, scene loads) and the input they feed.
// Host is not a Unity type: it is the handle by which code plays Unity's own part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each frame moves the clock by this fixed length, so game time and real time depend only
        /// on how many frames are run. In Unity, frame lengths vary with the machine.
        /// </summary>
        public static float frameLength = 1f / 60f;
        /// <summary>Exceptions thrown by the game's code during messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static bool quitRequested;

        internal static int building;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<(Object obj, float at)> timedDestroys = new List<(Object, float)>();
        internal enum Phase { Start, Fixed, Update, Late, EndOfFrame }
        internal static Phase phase;

        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        /// <summary>Forgets every object, scene, coroutine and input state, for a fresh run.</summary>
        public static void Reset()
        {
            foreach (var g in AllGameObjects().ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            behaviours.Clear(); routines.Clear(); invokes.Clear(); pendingDestroys.Clear(); timedDestroys.Clear();
            exceptions.Clear(); quitRequested = false; building = 0;
            SceneManager.ResetAll();
            Time.ResetClock();
            Input.ResetState();
            PlayerPrefs.Unload();
            Resources.UnloadAll();
            Analytics.Analytics.events.Clear();
            Application.openedURLs.Clear();
            EventSystems.EventSystem.current = null;
            Physics2D.contacts.Clear(); Physics.contacts.Clear();
            Random.InitState(12345);
        }

        /// <summary>Registers how a scene is built: the builder makes the objects the scene holds.</summary>
        public static void RegisterScene(string name, Action builder) => SceneManager.builders[name] = builder;

        /// <summary>Makes a prefab: an object outside every scene that never runs and is only copied.</summary>
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            SceneManager.RemoveRoot(g);
            g.isAsset = true;
            return g;
        }

        /// <summary>Runs code as scene loading does: objects made inside wake only when it ends.</summary>
        public static void Build(Action make)
        {
            building++;
            try { make(); } finally { building--; }
            foreach (var g in SceneManager.AllRoots().ToList()) Refresh(g);
        }

        public static void Frame()
        {
            Time.Advance(frameLength);
            SceneManager.Step();
            phase = Phase.Start; RunStarts();
            phase = Phase.Fixed;
            // FixedUpdate runs exactly once per frame here, whatever the frame length. Unity runs
            // it zero or more times per frame, depending on how much time has built up against its
            // fixed time step.
            ForEachRunning("FixedUpdate");
            ResumeRoutines();
            Physics2D.Step(); Physics.Step();
            phase = Phase.Update; RunStarts();
            ForEachRunning("Update");
            ResumeRoutines();
            foreach (var inv in invokes.Where(i => Time.time >= i.at).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner && inv.owner.gameObject.activeInHierarchy) Send(inv.owner, inv.method, null);
            }
            foreach (var (obj, at) in timedDestroys.Where(d => Time.time >= d.at).ToList()) { timedDestroys.Remove((obj, at)); Object.Destroy(obj); }
            phase = Phase.Late;
            ForEachRunning("LateUpdate");
            phase = Phase.EndOfFrame;
            ResumeRoutines();
            while (pendingDestroys.Count > 0)
            {
                var list = pendingDestroys.ToList();
                pendingDestroys.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            Input.EndFrame();
        }

        public static void Frames(int n) { for (int i = 0; i < n && !quitRequested; i++) Frame(); }

        /// <summary>Runs frames until the condition holds; false if it still fails after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (quitRequested) return false;
                Frame();
            }
            return condition();
        }

        /// <summary>Sends OnApplicationPause to every running script, as the device does on pause and resume.</summary>
        public static void Pause(bool paused) { foreach (var mb in behaviours.ToList()) if (mb.running) Send(mb, "OnApplicationPause", new object[] { paused }); }

        public static void Quit()
        {
            foreach (var mb in behaviours.ToList()) if (mb.awoken && mb.Alive) Send(mb, "OnApplicationQuit", null);
            quitRequested = true;
        }

        // ---- input the start and the tests feed ----
        public static void MouseDown(Vector2 pos) { Input.mousePos = pos; Input.held[0] = true; Input.down[0] = true; Input.SetTouch(TouchPhase.Began, pos); }
        public static void MouseMove(Vector2 pos) { Input.SetTouch(TouchPhase.Moved, pos); Input.mousePos = pos; }
        public static void MouseUp(Vector2 pos) { Input.mousePos = pos; Input.held[0] = false; Input.up[0] = true; Input.SetTouch(TouchPhase.Ended, pos); }
        public static void KeyDown(KeyCode key) { Input.keysDown.Add(key); }

        /// <summary>Presses at a screen point for one frame and lets go on the next.</summary>
        public static void Tap(Vector2 screenPos)
        {
            MouseDown(screenPos); Frame();
            MouseUp(screenPos); Frame();
        }

        /// <summary>Presses at one point, drags over some frames and lets go at another.</summary>
        public static void Drag(Vector2 from, Vector2 to, int steps = 10)
        {
            MouseDown(from); Frame();
            for (int i = 1; i <= steps; i++) { MouseMove(Vector2.Lerp(from, to, i / (float)steps)); Frame(); }
            MouseUp(to); Frame();
        }

        /// <summary>Where an object stands on the screen, seen through a camera (the main one by default).</summary>
        public static Vector2 ScreenPoint(GameObject go, Camera cam = null) => (cam ?? Camera.main).WorldToScreenPoint(go.transform.position);

        /// <summary>Taps a UI button through the pointer (its onClick), or a world object at its screen point.</summary>
        public static void Tap(GameObject go, Camera cam = null)
        {
            var button = go.GetComponent<UI.Button>();
            if (button != null)
            {
                EventSystems.EventSystem.pointerTarget = go;
                MouseDown(Input.mousePos); Frame();
                MouseUp(Input.mousePos);
                if (button.interactable && button.isActiveAndEnabled) button.onClick.Invoke();
                Frame();
                EventSystems.EventSystem.pointerTarget = null;
                return;
            }
            Tap(ScreenPoint(go, cam));
        }

        // ---- objects ----
        public static IEnumerable<GameObject> AllGameObjects() => SceneManager.AllRoots().SelectMany(Tree);
        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        /// <summary>The first object of that name in the loaded scenes, active or not.</summary>
        public static GameObject FindAny(string name) => AllGameObjects().FirstOrDefault(g => g.name == name);
        /// <summary>The first active object of that name in the loaded scenes.</summary>
        public static GameObject FindActive(string name) => AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        // Brings each script of the hierarchy in line with its active state: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject root, Component only = null)
        {
            if (building > 0 || root.destroyed || !root.InWorld) return;
            foreach (var g in Tree(root).ToList())
                foreach (var c in g.components.ToList())
                {
                    if (only != null && c != (object)only) continue;
                    if (c is not MonoBehaviour mb || mb.destroyed) continue;
                    if (mb.fromScene) { mb.fromScene = false; Cloner.FillNulls(mb); }
                    bool act = g.activeInHierarchy;
                    if (act && !mb.awoken) { mb.awoken = true; Send(mb, "Awake", null); act = g.activeInHierarchy; }
                    bool run = act && mb.enabled && !mb.destroyed;
                    if (run && !mb.running) { mb.running = true; Send(mb, "OnEnable", null); }
                    else if (!run && mb.running) { mb.running = false; Send(mb, "OnDisable", null); }
                    if (!act) StopRoutines(mb, r => true);
                }
        }

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToList())
                if (mb.running && !mb.started && mb.Alive) { mb.started = true; Send(mb, "Start", null); }
        }

        static void ForEachRunning(string message)
        {
            foreach (var mb in behaviours.ToList())
                if (mb.running && mb.started && mb.Alive) Send(mb, message, null);
        }

        internal static void DestroyLater(Object obj, float t) => timedDestroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var ch in g.transform.children.ToList()) DestroyNow(ch.gameObject);
                foreach (var c in g.components.ToList()) Retire(c);
                g.destroyed = true;
                if (g.transform.parentTr != null) g.transform.parentTr.children.Remove(g.transform);
                else SceneManager.RemoveRoot(g);
            }
            else if (obj is Component c)
            {
                Retire(c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Retire(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.running) { mb.running = false; Send(mb, "OnDisable", null); }
                if (mb.awoken) Send(mb, "OnDestroy", null);
                StopRoutines(mb, r => true);
                invokes.RemoveAll(i => i.owner == (object)mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal static object Send(MonoBehaviour mb, string name, object[] args)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            if (ps.Length != (args?.Length ?? 0)) args = ps.Length == 0 ? null : ps.Select((p, i) => args != null && i < args.Length ? args[i] : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in routines.Where(c => c.owner == (object)owner && which(c)).ToList()) { co.done = true; routines.Remove(co); }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); moved = false; co.stack.Clear(); }
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; routines.Remove(co); }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && cur is not CustomYieldInstruction) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.yieldFrame = Time.frameCount;
                co.yieldPhase = phase;
                co.until = cur is WaitForSeconds w ? Time.time + w.seconds : cur is WaitForSecondsRealtime r ? Time.realtimeSinceStartup + r.waitTime : 0;
                return;
            }
        }

        static void ResumeRoutines()
        {
            foreach (var co in routines.ToList())
                if (!co.done && Ready(co)) Step(co);
        }

        static bool Ready(Coroutine co)
        {
            bool later = Time.frameCount > co.yieldFrame;
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame && (later || co.yieldPhase < Phase.EndOfFrame);
                case WaitForFixedUpdate _: return phase == Phase.Fixed && later;
                case Coroutine other: return phase == Phase.Update && other.done;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
            }
            if (phase != Phase.Update || !later) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.until - 1e-5f;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.until - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                default: return true;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame;
        internal Host.Phase yieldPhase;
        internal float until;
        internal bool done;
        internal bool Holds(IEnumerator e) => stack.Contains(e);
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// In this stub, keepWaiting is false from the start. In Unity it stays true until the real
        /// time has passed. Here the wait is timed by Host instead, which checks the stored end
        /// time against realtimeSinceStartup before resuming the coroutine. Code that polls
        /// keepWaiting directly will therefore see the wait as already over.
        /// </summary>
        public override bool keepWaiting => false;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal LoadSceneMode mode;
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { progress = 1f; isDone = true; completed?.Invoke(this); }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is not a wall clock: it only advances by frameLength on each Frame and stands still
        /// between frames. Unlike Time.time, it ignores timeScale. In Unity it reads real elapsed
        /// time.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        static float levelLoadTime;

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame; unscaledTime += frame;
            deltaTime = frame * timeScale; time += deltaTime;
        }
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void ResetClock() { frameCount = 0; time = unscaledTime = deltaTime = unscaledDeltaTime = levelLoadTime = 0; timeScale = 1f; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static Vector2 mousePos;
        internal static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Touch? touch;

        public static Vector3 mousePosition => new Vector3(mousePos.x, mousePos.y, 0);
        public static bool GetMouseButton(int b) => held[b];
        public static bool GetMouseButtonDown(int b) => down[b];
        public static bool GetMouseButtonUp(int b) => up[b];
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        // No axis is fed: every axis stands at rest.
        public static float GetAxis(string name) => 0f;
        public static float GetAxisRaw(string name) => 0f;
        /// <summary>
        /// At most one touch exists: the one fed through the mouse calls. A second finger is never
        /// reported, whereas Unity reports every finger on the screen.
        /// </summary>
        public static int touchCount => touch == null ? 0 : 1;
        public static Touch GetTouch(int index) => touch ?? throw new ArgumentException("Index out of bounds.");

        internal static void SetTouch(TouchPhase phase, Vector2 pos)
        {
            touch = new Touch { position = pos, phase = phase };
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) down[i] = up[i] = false;
            keysDown.Clear();
            if (touch is Touch t)
                touch = t.phase == TouchPhase.Ended ? null : new Touch { position = t.position, phase = TouchPhase.Stationary };
        }

        internal static void ResetState()
        {
            EndFrame(); touch = null; mousePos = Vector2.zero;
            for (int i = 0; i < 3; i++) held[i] = false;
        }
    }
}
