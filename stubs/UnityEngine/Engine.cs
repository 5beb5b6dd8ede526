// Stand-in for the Unity engine's player loop. The public members here are host-facing: Unity has
// no such API. A host (example/, tests/) registers scene builders, starts, feeds input, steps
// frames, marks prefabs, reads the quit flag and the log of what happened.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static readonly List<string> log = new List<string>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool building;
        internal static string pendingLevel;
        internal static string pressedButton;
        internal static int frameCount;

        /// <summary>The scene now running.</summary>
        public static string Scene { get; private set; }
        /// <summary>Set once the game called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Seconds of game time a frame lasts.</summary>
        public const float FrameTime = 1f / 30;

        /// <summary>Registers the builder that creates a scene's objects.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>
        /// Starts the engine afresh on the calling thread: settings are read from the environment
        /// (PLAYERPREFS_FILE, PARSE_FILE, FB_USER_ID, FB_FIRST_NAME, DEVICE_ID) and the scene is built.
        /// </summary>
        public static void Start(string scene)
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            ClearScene();
            lock (log) log.Clear();
            lock (posted) posted.Clear();
            Time.Reset();
            Input.Clear();
            Input.acceleration = Vector3.zero;
            QuitRequested = false;
            pendingLevel = null;
            PlayerPrefs.Load(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"));
            Parse.ParseStore.Load(Environment.GetEnvironmentVariable("PARSE_FILE"));
            FB.Reset();
            Load(scene);
        }

        /// <summary>Ends the run as the engine does on quit: PlayerPrefs are written.</summary>
        public static void Shutdown() { PlayerPrefs.Save(); }

        /// <summary>Makes an object and everything below it a prefab: an asset that never runs.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        /// <summary>Input for the next frame: a key goes down or up.</summary>
        public static void Key(KeyCode key, bool down) { (down ? Input.keysDown : Input.keysUp).Add(key); }
        /// <summary>Input for the next frame: the mouse button goes down or up at a screen point.</summary>
        public static void Mouse(float x, float y, bool down)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            if (down) Input.mouseDown = true; else Input.mouseUp = true;
        }
        /// <summary>Input from now on: the device's sideways tilt.</summary>
        public static void Tilt(float x) { Input.acceleration = new Vector3(x, 0, 0); }
        /// <summary>Input for the next frame: the OnGUI button with this label is pressed.</summary>
        public static void PressButton(string label) { pressedButton = label; }

        /// <summary>Lines for scene loads, sounds, animations, logs and script errors since the last call.</summary>
        public static List<string> TakeLog()
        {
            lock (log)
            {
                List<string> lines = new List<string>(log);
                log.Clear();
                return lines;
            }
        }

        internal static void Log(string line) { lock (log) log.Add(line); }

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, triggers, OnGUI, end-of-frame coroutines, destroys, level load.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            frameCount++;
            RunPosted();
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Each("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.endOfFrame && frameCount >= c.resumeFrame && Time.time >= c.resumeAt) Step(c);
            Each("LateUpdate");
            Triggers();
            Each("OnGUI");
            pressedButton = null;
            foreach (Coroutine c in coroutines.ToArray())
                if (c.endOfFrame) { c.endOfFrame = false; Step(c); }
            Input.Clear();
            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                ClearScene();
                Load(level);
            }
        }

        static void Load(string scene)
        {
            Scene = scene;
            Log("scene: " + scene);
            building = true;
            try { scenes[scene](); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.activeInHierarchy) Activate(go);
        }

        static void ClearScene()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            coroutines.Clear();
            touching.Clear();
            pendingDestroy.Clear();
            pendingLevel = null;
        }

        static bool Live(MonoBehaviour b) { return b.enabled && b.awoken && !b.destroyed && b.gameObject.activeInHierarchy; }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Live(b)) Call(b, message);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            if (c is Collider) colliders.Add((Collider)c);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        /// <summary>Awake (once) and OnEnable for the behaviours of an object that has just become active, and below it.</summary>
        internal static void Activate(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) Wake((MonoBehaviour)c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || !b.awoken) continue;
                coroutines.RemoveAll(r => r.owner == b);
                if (b.enabled) Call(b, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                Component c = (Component)o;
                c.gameObject.components.Remove(c);
                Forget(c);
                return;
            }
            if (go.activeInHierarchy) Deactivate(go);
            DestroyTree(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy");
                Forget(c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour)
            {
                behaviours.Remove((MonoBehaviour)c);
                coroutines.RemoveAll(r => r.owner == c);
            }
            if (c is Collider) colliders.Remove((Collider)c);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            lock (methods)
            {
                MethodInfo found;
                if (methods.TryGetValue(key, out found)) return found;
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name) { found = m; break; }
                methods[key] = found;
                return found;
            }
        }

        /// <summary>Sends a message to a behaviour that has such a method; errors are logged and the frame goes on, as in Unity.</summary>
        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null || m.GetParameters().Length != args.Length) return;
            try
            {
                m.Invoke(b, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Log("exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + b.GetType().Name + "." + name);
            }
        }

        /// <summary>Runs a coroutine up to its next yield and notes what it waits for.</summary>
        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Log("exception: " + e.GetType().Name + ": " + e.Message + " in " + c.owner.GetType().Name + " coroutine");
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            object y = c.routine.Current;
            c.resumeFrame = frameCount + 1;
            c.resumeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0;
            c.endOfFrame = y is WaitForEndOfFrame;
        }

        /// <summary>Unity's main-thread context: a task continuation posted to it runs at the next frame.</summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { lock (posted) posted.Enqueue(() => d(state)); }
        }

        static void RunPosted()
        {
            while (true)
            {
                Action a;
                lock (posted)
                {
                    if (posted.Count == 0) return;
                    a = posted.Dequeue();
                }
                a();
            }
        }

        /// <summary>OnTriggerEnter to the behaviours of both objects when two colliders start to overlap, one of them a trigger.</summary>
        static void Triggers()
        {
            List<Collider> live = colliders.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
            Bounds[] boxes = live.ConvertAll(c => c.WorldBounds()).ToArray();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            List<Tuple<Collider, Collider>> entered = new List<Tuple<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (!(live[i].isTrigger || live[j].isTrigger) || live[i].gameObject == live[j].gameObject) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    Tuple<Collider, Collider> pair = Tuple.Create(live[i], live[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair)) entered.Add(pair);
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (Tuple<Collider, Collider> pair in entered)
            {
                Send(pair.Item1, pair.Item2);
                Send(pair.Item2, pair.Item1);
            }
        }

        static void Send(Collider to, Collider other)
        {
            if (to.destroyed || other.destroyed) return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour && Live((MonoBehaviour)c)) Call((MonoBehaviour)c, "OnTriggerEnter", other);
        }

        /// <summary>The nearest enabled collider on an active object that the ray passes through.</summary>
        internal static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in colliders)
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                float d;
                if (c.WorldBounds().IntersectRay(ray, out d) && d < best)
                {
                    best = d;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }
    }
}
