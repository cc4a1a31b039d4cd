// Stand-in for the Unity player's loop: what the Player (the start) calls to run the project's scripts.
// Not a Unity API: the one entry point of this engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The repo root: src/Assets is Application.dataPath, web map folders are relative to it.</summary>
        public static string Root;
        /// <summary>Application.persistentDataPath (PlayerPrefs live in a file there).</summary>
        public static string PersistentDataPath;
        /// <summary>The web map file (lines "URL-PREFIX FOLDER"), stubs/web/map.txt unless the Player is given another.</summary>
        public static string WebMapFile;
        /// <summary>The picture WebCamTexture shows (--camera FILE), or null for blank frames.</summary>
        public static string CameraFile;

        /// <summary>Raised once a frame, after the scripts' Updates and coroutines (FairyGUI's tweens and transitions tick here).</summary>
        public static event Action onFrame;

        internal static void RaiseFrame() { onFrame?.Invoke(); }

        // Set by Application.Quit: the Player stops.
        public static bool QuitRequested;
        internal static int FrameCount;
        /// <summary>
        /// Time advances by this fixed step every frame, so Time.time after n frames is exactly n /
        /// 30 seconds; Unity instead advances time by each frame's real duration.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysPressed = new HashSet<KeyCode>();

        internal class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }

        // The scene's root GameObjects, in creation order.
        public static GameObject[] RootObjects { get { return objects.Where(g => g && g.transform.parent == null).ToArray(); } }

        // Resets the engine: no objects, coroutines or invokes, time 0, PlayerPrefs read from persistentDataPath.
        public static void Init(string root, string persistentDataPath, string webMapFile, string cameraFile)
        {
            // Old objects are only marked destroyed here, and none of their OnDisable or OnDestroy
            // methods run, unlike a Unity scene unload, which calls both.
            foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            keysDown.Clear(); keysPressed.Clear();
            Root = root; PersistentDataPath = persistentDataPath; WebMapFile = webMapFile; CameraFile = cameraFile;
            Directory.CreateDirectory(persistentDataPath);
            QuitRequested = false; FrameCount = 0; Time.time = 0;
            Input.mousePosition = Vector3.zero;
            Random.Reset();
            PlayerPrefs.Load();
            // The main thread has a context of its own, as in Unity: nothing waits for the scripts' async void methods.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        }

        // Makes Input.GetKeyDown(key) true during the next frame only.
        public static void PressKey(KeyCode key) { keysPressed.Add(key); }

        // Runs frames for that much simulated time.
        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        // One frame: Starts, Updates, coroutines, Invokes, LateUpdates, onFrame, end of frame, then time advances.
        public static void Frame()
        {
            keysDown.Clear(); keysDown.UnionWith(keysPressed); keysPressed.Clear();
            MonoBehaviour[] bs = behaviours.ToArray();
            foreach (MonoBehaviour b in bs)
                if (b && !b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (CallMagic(b, "Start") is IEnumerator e) StartCoroutine(b, e);
                }
            // A script enabled during this pass gets its first Update next frame, as Unity's behaviour lists do.
            foreach (MonoBehaviour b in bs.Where(b => b && b.started && b.isActiveAndEnabled).ToArray()) if (b && b.isActiveAndEnabled) CallMagic(b, "Update");
            foreach (Coroutine c in coroutines.ToArray()) if (c.frame != FrameCount && !(c.wait is WaitForEndOfFrame) && Ready(c)) Step(c);
            RunInvokes();
            foreach (MonoBehaviour b in bs) if (b && b.started && b.isActiveAndEnabled) CallMagic(b, "LateUpdate");
            RaiseFrame();
            foreach (Coroutine c in coroutines.ToArray()) if (c.wait is WaitForEndOfFrame && !c.done) { c.wait = null; Step(c); }
            while (destroyQueue.Count > 0) { Object d = destroyQueue[0]; destroyQueue.RemoveAt(0); DestroyNow(d); }
            coroutines.RemoveAll(c => c.done);
            keysDown.Clear();
            FrameCount++;
            Time.time = FrameCount * FrameTime;
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.due > Time.time + 1e-4f) continue;
                if (!i.owner) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null) Debug.Log("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, m, null);
            }
        }

        // ---- lifecycle ----

        internal static void Awaken(MonoBehaviour mb)
        {
            mb.awoken = true;
            CallMagic(mb, "Awake");
            if (mb && mb.enabled && mb.go.activeInHierarchy) CallMagic(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb) continue;
                if (active) { if (!mb.awoken) Awaken(mb); else if (mb.enabled) CallMagic(mb, "OnEnable"); }
                else { if (mb.awoken && mb.enabled) CallMagic(mb, "OnDisable"); StopCoroutines(mb); }
            }
            foreach (Transform ch in g.transform.children.ToArray()) if (ch.gameObject.activeSelf_) ActiveChanged(ch.gameObject, active);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (Component c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                foreach (Transform ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                g.transform.parent_?.children.Remove(g.transform);
                g.transform.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.enabled && mb.go.activeInHierarchy) CallMagic(mb, "OnDisable");
                    if (mb.awoken) CallMagic(mb, "OnDestroy");
                    StopCoroutines(mb);
                    invokes.RemoveAll(i => i.owner == mb);
                    behaviours.Remove(mb);
                }
                c.go.components.Remove(c);
            }
            obj.destroyed = true;
        }

        // ---- reflection ----

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The most-derived method of that name and parameter count (-1: any), public or not.
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (args < 0 || m.GetParameters().Length == args));
            return methods[(type, name, args)] = found;
        }

        internal static object CallMagic(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Call(mb, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
            return null;
        }

        internal static void LogException(Exception e) { Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace); }

        internal static void SendMessage(GameObject g, string name, object value, bool hasValue)
        {
            bool any = false;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = FindMethod(c.GetType(), name, hasValue ? 1 : 0) ?? FindMethod(c.GetType(), name, hasValue ? 0 : 1);
                if (m == null) continue;
                any = true;
                Call(c, m, m.GetParameters().Length == 1 ? new[] { hasValue ? value : null } : null);
            }
            if (!any) Debug.Log("SendMessage " + name + " has no receiver!");
        }

        // Unity fills a new script's serialized fields (public or [SerializeField]): strings, arrays, lists, curves.
        internal static void InitSerializedFields(Component c)
        {
            // Unity also creates instances for fields whose type is a plain [Serializable] class;
            // those stay null here, since only strings, arrays, List<> and AnimationCurve are
            // filled.
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft == typeof(AnimationCurve) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + owner.go.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine c in coroutines) if (c.owner == mb) c.done = true; }

        static bool Ready(Coroutine c)
        {
            if (c.done) return false;
            if (!c.owner || !c.owner.go.activeInHierarchy) { c.done = true; return false; }
            try
            {
                switch (c.wait)
                {
                    case WaitForSeconds _: return Time.time + 1e-4f >= c.until;
                    case CustomYieldInstruction y: return !y.keepWaiting;
                    case Coroutine other: return other.done;
                    case AsyncOperation op: return op.isDone;
                    default: return true;
                }
            }
            catch (Exception e) { LogException(e); c.done = true; return false; }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; return; }
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { LogException(ex); c.done = true; return; }
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = FrameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }
    }
}
