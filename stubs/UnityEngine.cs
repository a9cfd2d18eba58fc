// Stand-in for the Unity engine (host): object tree, life cycle, Instantiate, scenes built by the
// host's builders, simulated time, PlayerPrefs in a file, Resources. Only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string ownName;
        internal bool destroyed;
        public virtual string name { get => ownName; set => ownName = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Gives the bare name, whereas Unity's ToString appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object o)
        {
            // Destruction is immediate and ignores components, whereas Unity removes components
            // too and destroys anything only after the current Update loop.
            if (o is GameObject g) Engine.DestroyObject(g);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.persistent = true;
        }

        /// <summary>
        /// Finds live behaviours only, never GameObjects, Transforms or other components, which
        /// Unity's FindObjectsOfType also returns.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Live().OfType<T>().ToArray();

        /// <summary>Clones the whole hierarchy of the original; references inside it point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Anything other than a GameObject or a component makes this cast throw, while Unity
            // also clones assets such as materials.
            GameObject root = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone(root, null, map);
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) Engine.Remap(c, map);
            copy.name = root.name + "(Clone)";
            Engine.Sync(copy);
            return (T)map[original];
        }

        internal Object Copy() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, persistent;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Sync(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Calls the named method, private ones too, on every component that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
                if (!c.destroyed) Engine.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, live, started;
        public bool enabled { get => on; set { on = value; Engine.Sync(gameObject); } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Vector3 position
        {
            // Only parent positions are summed, and parent rotation and scale are ignored, unlike
            // Unity's world transform.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>
        /// The local position is kept, so the world position moves with the new parent, whereas
        /// Unity's SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
            Engine.Sync(gameObject);
        }
    }

    /// <summary>What the host drives: scene builders, frames on simulated time, and the object list.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Action action, float time)> later = new List<(Action, float)>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static int? pendingScene;
        public static float step = 1f / 30f;
        public static int loadedScene = -1;

        public static void RegisterScene(int index, Action builder) => builders[index] = builder;
        internal static void RequestScene(int index) => pendingScene = index;

        /// <summary>Runs the action on the main loop once that much game time has passed, as an outside service answers.</summary>
        public static void After(float seconds, Action action) => later.Add((action, Time.unscaledTime + seconds));

        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null).ToArray();
        public static IEnumerable<Behaviour> Live() =>
            objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<Behaviour>().Where(b => b.live && !b.destroyed);

        /// <summary>Calls a method by name, as Unity calls messages; exceptions are logged, as Unity does.</summary>
        public static bool Call(object target, string name, object arg = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
                methods[(type, name)] = m = FindMethod(type, name, x => x.GetParameters().Length <= 1);
            if (m == null) return false;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.WriteLine("Exception in " + type.Name + "." + name + ": " + e.InnerException); }
            return true;
        }

        /// <summary>The named method that fits, private ones and those of base classes too.</summary>
        public static MethodInfo FindMethod(Type type, string name, Func<MethodInfo, bool> fits)
        {
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && fits(x));
            return m;
        }

        /// <summary>Runs Awake/OnEnable/OnDisable for behaviours whose active state changed.</summary>
        internal static void Sync(GameObject root)
        {
            if (building > 0 || root.destroyed) return;
            foreach (var g in Subtree(root))
                foreach (var b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (b.destroyed || g.destroyed) continue;
                    bool active = g.activeInHierarchy;
                    if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                    bool live = active && b.enabled && !b.destroyed;
                    if (live != b.live) { b.live = live; Call(b, live ? "OnEnable" : "OnDisable"); }
                }
        }

        /// <summary>The object and everything below it, parents first.</summary>
        public static List<GameObject> Subtree(GameObject g)
        {
            var list = new List<GameObject> { g };
            foreach (Transform c in g.transform) list.AddRange(Subtree(c.gameObject));
            return list;
        }

        internal static void Kill(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void DestroyObject(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var o in Subtree(g))
            {
                foreach (var c in o.components.ToArray()) Kill(c);
                o.destroyed = true;
                objects.Remove(o);
            }
            g.transform.parent?.children.Remove(g.transform);
            invokes.RemoveAll(i => i.target.destroyed);
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            if (parent != null) { building++; copy.transform.SetParent(parent); building--; }
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                // Copies every field, private ones too, and shares lists with the original,
                // whereas Unity copies only serialized fields, lists included.
                var cc = (Component)c.Copy();
                cc.gameObject = copy;
                if (cc is Behaviour b) b.awoken = b.live = b.started = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
                    else if (v is Array a)
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) na.SetValue(ne, i);
                        f.SetValue(c, na);
                    }
                }
        }

        /// <summary>Creates objects without waking them; Awake and OnEnable run once the builder returns.</summary>
        public static void Build(Action builder)
        {
            building++;
            var before = new HashSet<GameObject>(objects);
            try { builder(); }
            finally { building--; }
            foreach (var g in objects.ToArray())
                if (!before.Contains(g) && g.transform.parent == null) Sync(g);
        }

        static void LoadPending()
        {
            int index = pendingScene.Value;
            pendingScene = null;
            foreach (var g in Roots) if (!g.persistent) DestroyObject(g);
            loadedScene = index;
            Build(builders[index]);
            foreach (var b in Live().ToArray()) Call(b, "OnLevelWasLoaded", index);
        }

        /// <summary>One frame: Invoke timers, Start, Update, then a pending scene load.</summary>
        public static void Frame()
        {
            Time.unscaledDeltaTime = step;
            Time.unscaledTime += step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var i in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToArray())
                if (invokes.Remove(i) && !i.target.destroyed) Call(i.target, i.method);
            foreach (var l in later.Where(l => l.time <= Time.unscaledTime).ToArray())
                if (later.Remove(l)) l.action();
            foreach (var b in Live().ToArray())
                if (!b.started && b.live) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live().ToArray())
                if (b.started && b.live) Call(b, "Update");
            Input.down = false;
            if (pendingScene != null) LoadPending();
        }

        /// <summary>Frames for that much simulated time; afterEachFrame, if given, runs after each.</summary>
        public static void Run(float seconds, Action afterEachFrame = null)
        {
            for (float t = 0; t < seconds - step / 2; t += step)
            {
                Frame();
                afterEachFrame?.Invoke();
            }
        }

        /// <summary>Destroys every object and restarts time, prefs from the given file.</summary>
        public static void Reset(string prefsPath)
        {
            foreach (var g in Roots) DestroyObject(g);
            invokes.Clear();
            later.Clear();
            pendingScene = null;
            loadedScene = -1;
            Time.time = Time.unscaledTime = 0;
            Time.timeScale = 1;
            PlayerPrefs.Open(prefsPath);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Advanced only by Engine.Frame in fixed steps, whereas Unity's clock follows real frame
        /// durations.
        /// </summary>
        public static float time, deltaTime, unscaledTime, unscaledDeltaTime;
        public static float timeScale = 1;
    }

    public static class Input
    {
        internal static bool down;
        public static Vector3 mousePosition;
        /// <summary>
        /// Only the left button counts, and only in the next frame after Press, whereas Unity reads
        /// the real device.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => down && button == 0;
        public static void Press(float x, float y) { mousePosition = new Vector3(x, y, 0); down = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, where Unity reports the real screen or window resolution.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        /// <summary>
        /// Always Android, whatever machine runs the program.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Prefs kept in a file of escaped key=value lines, written on every change.</summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, string> values;

        internal static void Open(string file)
        {
            path = file;
            values = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) values[Uri.UnescapeDataString(line[..eq])] = Uri.UnescapeDataString(line[(eq + 1)..]);
                }
        }

        static Dictionary<string, string> Values
        {
            get { if (values == null) Open(Environment.GetEnvironmentVariable("UNITY_PREFS") ?? "game.prefs"); return values; }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // The whole file is rewritten on each change, where Unity writes to disk only on Save
            // or when the application quits.
            File.WriteAllLines(path, values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>A TextAsset reads the shipped file Resources/path.*; other assets are blank placeholders.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                return file == null ? null : (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
            }
            // Other types are never null, even for a missing asset, whereas Unity's Resources.Load
            // returns null when nothing is found.
            return new T { name = path };
        }
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second unless set, where a Unity clip's length comes from its audio
        /// data.
        /// </summary>
        public float length = 1;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        float end = -1;
        /// <summary>
        /// Play time is the clip length on unscaled time, regardless of pitch, where Unity
        /// stretches playback by the pitch.
        /// </summary>
        public bool isPlaying => clip != null && (loop ? end >= 0 : Time.unscaledTime < end);
        public void Play() => end = Time.unscaledTime + (clip == null ? 0 : clip.length);
        public void Stop() => end = -1;
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class CanvasGroup : Component
    {
        float opacity = 1;
        public float alpha { get => opacity; set => opacity = Math.Clamp(value, 0, 1); }
        public bool blocksRaycasts = true, interactable = true;
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Ceil(float f) => MathF.Ceiling(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static float PingPong(float t, float length)
        {
            // C#'s remainder keeps the sign of t, so a negative t differs from Unity: t = -1 with
            // length = 2 gives r = -1 and returns -1 here, where Unity gives 1.
            float r = t % (length * 2);
            return length - Math.Abs(r - length);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    public struct Quaternion
    {
        /// <summary>
        /// Holds the Euler angles as given, with none of the x, y, z, w components of a Unity
        /// quaternion.
        /// </summary>
        public Vector3 euler;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(Vector3 e) => new Quaternion { euler = e };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
    }

    /// <summary>Stands in for the game's native Android side: prints what it was asked.</summary>
    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className) { }
        public void CallStatic(string methodName, params object[] args) =>
            Console.WriteLine("[native " + methodName + "] " + string.Join(" | ", args));
    }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active = new SocialPlatforms.NoPlatform();
        public static SocialPlatforms.ILocalUser localUser => Active.localUser;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    /// <summary>No platform activated: nobody is signed in and sign-in fails.</summary>
    class NoPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public string id => "";
        public string userName => "";
        public void Authenticate(Action<bool> callback) => callback(false);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter { class Imported { } }
namespace UnityEngine.SocialPlatforms.Impl { class Imported { } }

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
        /// <summary>
        /// Does nothing, whereas Unity resizes the RectTransform to the sprite's size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
