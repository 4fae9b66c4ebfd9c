// Stand-in for the Unity player (UnityEngine): the frame loop that the host steps, scene loading,
// Instantiate's cloning, Time, Input, Screen, Application, Debug and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the player: it registers scenes, feeds input and steps frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();
        static int sceneToLoad = -1;
        static bool loading;

        /// <summary>Every object of the scene, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToArray();

        /// <summary>The first live component of type T in the scene, active ones first.</summary>
        public static T Find<T>() where T : Component
        {
            T inactive = null;
            foreach (var o in objects)
            {
                T c = o.GetComponent<T>();
                if (c == null || o.destroyed) continue;
                if (o.activeInHierarchy) return c;
                inactive ??= c;
            }
            return inactive;
        }

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        /// <summary>Ends the scene now and builds the one registered for index; Awake follows the build.</summary>
        public static void LoadScene(int index)
        {
            foreach (var o in objects.ToArray())
            {
                if (o.transform.parent is null) DestroyTree(o);
            }
            objects.Clear();
            routines.Clear();
            toDestroy.Clear();
            sceneToLoad = -1;
            loading = true;
            try { scenes[index](); }
            finally { loading = false; }
            foreach (var o in objects.ToArray()) AwakeTree(o);
        }

        internal static void RequestScene(int index) => sceneToLoad = index;

        public static void SetMouse(Vector3 position, bool held, bool pressed)
        {
            Input.mouse = position;
            Input.held = held;
            Input.pressed = pressed;
        }

        public static void SetAxis(string name, float value) => Input.axes[name] = value;

        /// <summary>Runs frames of 1/60 s for the given game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++) Step(1f / 60f);
        }

        /// <summary>One frame: Awake and Start where due, Update, coroutines, destruction, scene change.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            var behaviours = new List<MonoBehaviour>();
            foreach (var o in objects.ToArray())
            {
                if (o.destroyed || !o.activeInHierarchy) continue;
                foreach (var c in o.components.ToArray())
                {
                    if (c is MonoBehaviour b) behaviours.Add(b);
                }
            }
            foreach (var b in behaviours)
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                if (!b.awoken) Awake(b);
                if (b.enabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (var b in behaviours)
            {
                if (!b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            foreach (var r in routines.ToArray()) r.Advance();
            routines.RemoveAll(r => r.done);
            FlushDestroy();
            Input.pressed = false;
            if (sceneToLoad >= 0) LoadScene(sceneToLoad);
        }

        internal static void Register(GameObject o)
        {
            o.registered = true;
            objects.Add(o);
        }

        internal static void RegisterTree(GameObject o)
        {
            Register(o);
            foreach (var child in o.transform.children) RegisterTree(child.gameObject);
        }

        /// <summary>Awakes the components of an active object and its children, once each.</summary>
        internal static void AwakeTree(GameObject o)
        {
            if (loading || !o.registered || !o.activeInHierarchy) return;
            foreach (var c in o.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken) Awake(b);
            }
            foreach (var child in o.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void MarkForDestroy(Object o)
        {
            if (o is object && !o.destroyed) toDestroy.Add(o);
        }

        static void FlushDestroy()
        {
            while (toDestroy.Count > 0)
            {
                var batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in batch)
                {
                    // A Transform passed to Destroy is dropped without a word in this stub, while
                    // Unity logs an error that a Transform component cannot be destroyed.
                    if (o is GameObject g) DestroyTree(g);
                    else if (o is Component c && !(c is Transform) && !c.destroyed)
                    {
                        c.gameObject.components.Remove(c);
                        DestroyComponent(c);
                    }
                }
            }
            objects.RemoveAll(o => o.destroyed);
        }

        static void DestroyTree(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var child in g.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in g.components.ToArray()) DestroyComponent(c);
            g.destroyed = true;
            g.transform.parent?.children.Remove(g.transform);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>Calls a message method such as Update; an exception is logged, as Unity does, and the frame goes on.</summary>
        static void Call(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!callbacks.TryGetValue((type, message), out var method))
            {
                for (Type t = type; t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                callbacks[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    /// <summary>Instantiate's copy of a hierarchy, with the fields an inspector would keep.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map, true);
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, c.GetType());
            }
            copy.transform.SetParent(parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Engine.RegisterTree(copy);
            Engine.AwakeTree(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, bool root)
        {
            var copy = new GameObject(root ? source.name + "(Clone)" : source.name, false, source.transform is RectTransform);
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform from = source.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rect) ((RectTransform)to).anchoredPosition = rect.anchoredPosition;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in from)
            {
                Transform childCopy = CopyTree(child.gameObject, map, false).transform;
                childCopy.parentTransform = to;
                to.children.Add(childCopy);
            }
            return copy;
        }

        /// <summary>Copies the public and [SerializeField] fields; the others start fresh, as in a new component.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    object value = Copy(f.GetValue(from), map, out bool kept);
                    if (kept) f.SetValue(to, value);
                }
            }
        }

        /// <summary>References inside the copied hierarchy point at the copy; serializable classes and arrays are copied deep.</summary>
        static object Copy(object value, Dictionary<Object, Object> map, out bool kept)
        {
            kept = true;
            if (value is null) return null;
            if (value is Object o) return map.TryGetValue(o, out var c) ? c : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map, out bool k), i);
                    kept &= k;
                }
                return copy;
            }
            // A List<T> keeps its items in private fields, which CopyFields skips, so a cloned
            // List field comes out empty in this stub, whereas Unity copies the elements of a
            // serialized List<T>.
            if (t.IsSerializable && !(value is Delegate) && !t.IsArray && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(t);
                CopyFields(value, copy, map, t);
                return copy;
            }
            kept = false;
            return null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool held, pressed;
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only the left button (0) ever reads as held or pressed in this stub; Unity also reports
        /// the right and middle buttons (1 and 2).
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        /// <summary>
        /// An axis name that the host never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Screen
    {
        /// <summary>
        /// Width and height stay fixed at 1920 by 1080 and ignore orientation in this stub, whereas
        /// Unity reports the real size of the window or screen.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Application
    {
        /// <summary>A folder under the working directory unless the host sets another.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene changes at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
