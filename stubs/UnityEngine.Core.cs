// Stand-in for the Unity engine's object model, lifecycle and frame loop, written for this project so
// its scripts run headless: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour,
// coroutines, Time, Input, Debug, Application, Screen, PlayerPrefs, JsonUtility, LayerMask and the
// Inspector attributes. Messages (Awake, Start, Update...) are found by name as Unity finds them.
// Engine is the host's handle on it: it builds scenes, steps frames and passes input in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;
        public virtual string name { get => objName; set => objName = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object o)
        {
            if (o) Engine.toDestroy.Add(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (g is T tg) return tg;
                foreach (Component c in g.components)
                    if (c is T t && !c.destroyed) return t;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keepOnLoad;
        public Transform transform { get; }
        public int layer;
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.Attach(this);
            components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            Engine.ChangeActivity(transform, () => activeSelfFlag = value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            Component c = (Component)Activator.CreateInstance(t, true);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy && !Engine.building) Engine.Activate(c);
            return c;
        }

        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
    }

    public class Component : Object
    {
        GameObject owner;
        internal void Attach(GameObject g) => owner = g;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag => owner.tag;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type t) => owner.GetComponent(t);
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool awoken, started;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (awoken && gameObject.activeInHierarchy && !destroyed)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && ReferenceEquals(c.routine, routine)) c.done = true;
        }

        public void StopCoroutine(Coroutine c)
        {
            if (c != null) c.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeAfter(methodName, time));
        }

        IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal float resumeTime = -1, resumeRealtime = -1;
        internal int resumeFrame;

        internal bool Ready => Time.time >= resumeTime && Time.realtimeSinceStartup >= resumeRealtime && Time.frameCount >= resumeFrame;

        internal void Advance()
        {
            if (done) return;
            if (!routine.MoveNext()) { done = true; return; }
            object y = routine.Current;
            resumeTime = resumeRealtime = -1;
            resumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds ws) resumeTime = Time.time + ws.seconds;
            else if (y is WaitForSecondsRealtime wr) resumeRealtime = Time.realtimeSinceStartup + wr.seconds;
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Engine.ChangeActivity(this, () =>
            {
                parentT?.children.Remove(this);
                parentT = p;
                p?.children.Add(this);
            });
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
        }

        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT == null ? q : parentT.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 p = parentT == null ? w : parentT.InverseTransformPoint(w);
            Vector3 q = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            T own = gameObject.GetComponent<T>();
            if (own != null) return own;
            foreach (Transform c in children)
            {
                if (!includeInactive && !c.gameObject.activeSelf) continue;
                T found = c.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            list.AddRange(gameObject.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform c in children)
                if (includeInactive || c.gameObject.activeSelf) c.Collect(list, includeInactive);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftShift, RightShift, LeftControl, UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        /// <summary>
        /// A key pressed with Press reads as held for the rest of that frame even if Release comes
        /// first, because down is cleared only at the end of Engine.Step.
        /// </summary>
        public static bool GetKey(KeyCode k) => held.Contains(k) || down.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);

        /// <summary>Host: the key goes down this frame and is held until Release.</summary>
        public static void Press(KeyCode k) { if (held.Add(k)) down.Add(k); }
        public static void Release(KeyCode k) => held.Remove(k);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed here, unlike Unity, which reports the real size of the screen
        /// or window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Saves go to a saves folder under the working directory, unlike Unity, which uses a
        /// per-user folder named for the company and product.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "saves");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Always LinuxPlayer in this stub, unlike Unity, which reports the platform the game runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Opening URL: " + url);
        /// <summary>
        /// Only sets Engine.quitRequested, which stops Engine.Run from stepping further frames;
        /// unlike a Unity player, nothing shuts down and the current frame goes on.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quitRequested = true; }
    }

    public static class Debug
    {
        /// <summary>
        /// Log and LogError write to standard output here, not to a console window or a log file as
        /// in Unity.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public struct LayerMask
    {
        public int value;
        internal static readonly Dictionary<string, int> names = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => names.TryGetValue(name, out int l) ? l : -1;
        /// <summary>Host: names a layer, as the project's settings do.</summary>
        public static void SetLayerName(int layer, string name) => names[name] = layer;
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        /// <summary>
        /// Each Set writes the whole store to playerprefs.json at once, unlike Unity, which keeps
        /// changes in memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Data.ints[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Data.floats[key] = value; Write(); }
        public static void SetString(string key, string value) { Data.strings[key] = value; Write(); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json with IncludeFields writes public properties as well as public fields,
        /// unlike Unity's JsonUtility, which writes serialisable fields only.
        /// </summary>
        public static string ToJson(object o) => JsonSerializer.Serialize(o, o.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Takes a single type, unlike Unity, which also has constructors for two and three
        /// required types.
        /// </summary>
        public RequireComponent(Type t) { m_Type0 = t; }
    }

    /// <summary>
    /// The host's side of the engine: scene list, frame loop and lifecycle.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static bool building;
        internal static int pendingScene = -1;
        static float fixedClock;
        public static bool quitRequested;
        public static int loadedScene { get; private set; } = -1;

        /// <summary>The build's scene list: index to the code that builds it.</summary>
        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        /// <summary>Every live object, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects => objects.Where(o => !o.destroyed).ToList();

        /// <summary>Starts again from nothing (tests): no objects, time at zero.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear(); coroutines.Clear(); toDestroy.Clear(); scenes.Clear();
            pendingScene = -1; loadedScene = -1; fixedClock = 0; quitRequested = false; building = false;
            Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.time = 0; Time.realtimeSinceStartup = 0; Time.frameCount = 0;
            Input.held.Clear(); Input.down.Clear();
            Physics.Reset();
        }

        /// <summary>Builds scene i now: every object not kept with DontDestroyOnLoad goes first.</summary>
        public static void LoadScene(int i)
        {
            foreach (GameObject g in objects.ToList())
                if (!g.transform.root.gameObject.keepOnLoad) DestroyNow(g);
            Flush();
            int firstNew = objects.Count;
            building = true;
            try { scenes[i](); }
            finally { building = false; }
            loadedScene = i;
            foreach (GameObject g in objects.Skip(firstNew).ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToList()) Activate(c);
        }

        /// <summary>One frame of 1/60 s of real time.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            float dt = FrameTime * Time.timeScale;
            Time.time += dt;

            RunStarts();
            if (Time.fixedDeltaTime > 0 && dt > 0)
            {
                fixedClock += dt;
                int steps = 0;
                while (fixedClock >= Time.fixedDeltaTime && steps++ < 20)
                {
                    fixedClock -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                if (steps > 20) fixedClock = 0;
            }
            Time.deltaTime = dt;
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.owner && c.Ready) c.Advance();
            coroutines.RemoveAll(c => c.done || !c.owner);
            Broadcast("LateUpdate");
            Input.down.Clear();
            Flush();
            if (pendingScene >= 0)
            {
                int s = pendingScene;
                pendingScene = -1;
                LoadScene(s);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !quitRequested; i++) Step();
        }

        static void RunStarts()
        {
            foreach (GameObject g in objects.ToList())
                foreach (Component c in g.components.ToList())
                    if (c is MonoBehaviour m && m.awoken && !m.started && m.enabled && !m.destroyed && g.activeInHierarchy)
                    {
                        m.started = true;
                        Send(m, "Start");
                    }
        }

        static void Broadcast(string message)
        {
            foreach (GameObject g in objects.ToList())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToList())
                    if (c is MonoBehaviour m && m.started && m.enabled && !m.destroyed && g.activeInHierarchy) Send(m, message);
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type t, string name)
        {
            if (messageCache.TryGetValue((t, name), out MethodInfo mi)) return mi;
            for (Type b = t; b != null && mi == null; b = b.BaseType)
                mi = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return messageCache[(t, name)] = mi;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            MethodInfo mi = Find(c.GetType(), message);
            if (mi == null) return;
            object[] args = mi.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                object r = mi.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException.GetType().Name + ": " + ex.InnerException.Message + " in " + c.GetType().Name + "." + message + "\n" + ex.InnerException.StackTrace);
            }
        }

        /// <summary>Sends a physics message to every enabled script on the object.</summary>
        internal static void SendToObject(GameObject g, string message, object arg)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToList())
                if (c is MonoBehaviour m && m.enabled && m.awoken) Send(m, message, arg);
        }

        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>Runs a change of active state or parent and sends OnEnable/OnDisable where it changed.</summary>
        internal static void ChangeActivity(Transform t, Action change)
        {
            List<Transform> subtree = new List<Transform>();
            void Walk(Transform x) { subtree.Add(x); foreach (Transform c in x.children) Walk(c); }
            Walk(t);
            Dictionary<GameObject, bool> before = subtree.ToDictionary(x => x.gameObject, x => x.gameObject.activeInHierarchy);
            change();
            if (building) return;
            foreach (Transform x in subtree)
            {
                GameObject g = x.gameObject;
                bool now = g.activeInHierarchy;
                if (now == before[g] || g.destroyed) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (now) Activate(c);
                    else if (c is Behaviour b && b.awoken && b.enabled) Send(b, "OnDisable");
                }
                if (!now)
                    foreach (Coroutine co in coroutines)
                        if (co.owner != null && co.owner.gameObject == g) co.done = true;
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList()) DestroyNow(c);
                g.destroyed = true;
                g.transform.parentT?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void Flush()
        {
            while (toDestroy.Count > 0)
            {
                List<Object> list = toDestroy.ToList();
                toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }
    }
}
