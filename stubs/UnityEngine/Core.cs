// Stand-in for the Unity engine: objects, components, transforms, the lifecycle, coroutines and
// scenes, kept as plain state that the host reads. No renderer, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }
        internal virtual bool IsGone => destroyed;
        internal Object ShallowCopy() => (Object)MemberwiseClone();

        // As in Unity, a destroyed object compares equal to null and is false.
        public static implicit operator bool(Object o) => (object)o != null && !o.IsGone;
        public static bool operator ==(Object a, Object b) { bool an = !a, bn = !b; return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
        public static void DontDestroyOnLoad(Object o) => ((o as GameObject) ?? ((Component)o).gameObject).transform.root.gameObject.keep = true;
        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent);
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.components.OfType<T>().FirstOrDefault(c => c && ((Component)(Object)c).gameObject.activeInHierarchy);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, keep, asset;
        public string tag = "Untagged";

        /// <summary>
        /// Every object starts with a RectTransform here, where Unity gives a plain Transform to
        /// any object that isn't a UI one.
        /// </summary>
        public GameObject(string name) { this.name = name; Engine.objects.Add(this); AddComponent<RectTransform>(); }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { if (active != value) { active = value; Engine.Refresh(); } }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
            Engine.SetSerializedDefaults(c);
            Engine.Refresh();
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        /// <summary>The object itself first, then its children depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            // The object's own component and those on inactive children are returned here; Unity's
            // GetComponentInChildren skips inactive objects unless asked to include them.
            T found = GetComponent<T>();
            foreach (Transform child in transform) {
                if (found != null) break;
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }
        /// <summary>
        /// A tag that no object uses gives an empty array in this stub, unlike Unity, which throws
        /// when the tag isn't defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool IsGone => destroyed || gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled { get => on; set { if (on != value) { on = value; Engine.Refresh(); } } }
        public bool isActiveAndEnabled => on && this && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableCalled, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield now, then a step a frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The routine starts even on an inactive object here, where Unity refuses and logs an
            // error.
            var c = new Coroutine(routine);
            routines.Add(c);
            if (!Engine.Try(c.Step)) routines.Remove(c);
            return c;
        }
        public void StopCoroutine(Coroutine routine) => routines.Remove(routine);
        public void StopAllCoroutines() => routines.Clear();
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        float resumeAt = float.MinValue;
        int steppedAt = -1;
        internal Coroutine(IEnumerator routine) { this.routine = routine; }
        /// <summary>At most one step a frame: a routine started in Update resumes next frame.</summary>
        internal bool Step()
        {
            if (Time.time < resumeAt || steppedAt == Engine.frames) return true;
            steppedAt = Engine.frames;
            if (!routine.MoveNext()) return false;
            // Any other yielded value, a nested Coroutine included, waits a single frame here;
            // Unity waits for a nested coroutine to finish.
            if (routine.Current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        /// <summary>
        /// localPosition is kept as it was, whereas Unity's SetParent by default keeps the world
        /// position and so changes the local one.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            Engine.Refresh();
        }
        public void SetAsFirstSibling() { parentTransform?.children.Remove(this); parentTransform?.children.Insert(0, this); }
        public void SetAsLastSibling() { parentTransform?.children.Remove(this); parentTransform?.children.Add(this); }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// The size is sizeDelta alone; in Unity the rect also depends on the anchors, so stretched
        /// anchors give another size.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime => time;
        /// <summary>
        /// Every frame lasts exactly FrameSeconds here, and unscaledTime equals time because there
        /// is no time scale; Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => Engine.FrameSeconds;
    }

    /// <summary>
    /// The stand-in's frame loop, for the host: Start, Update, coroutines, then the frame's
    /// destroys and scene load.
    /// </summary>
    public static class Engine
    {
        public const float FrameSeconds = 0.02f;
        public static readonly List<string> errors = new List<string>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        internal static string pendingScene;
        internal static int frames;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Active objects with no parent, the scene's and those kept through loads.</summary>
        public static IEnumerable<GameObject> Roots => objects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToList();

        /// <summary>A prefab asset: active, yet outside the scene until it is instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.asset = true;
            return prefab;
        }

        /// <summary>One frame. The player's input, if any, comes after Start and before Update, as Unity's event system does.</summary>
        public static void Frame(Action input = null)
        {
            Time.time = ++frames * FrameSeconds;
            foreach (var b in Behaviours()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            input?.Invoke();
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (var b in Behaviours()) {
                foreach (var c in b.routines.ToList()) {
                    if (b.routines.Contains(c) && b && b.gameObject.activeInHierarchy && !Try(c.Step)) b.routines.Remove(c);
                }
            }
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingScene != null) LoadPendingScene();
        }

        /// <summary>Destroys every object, those kept through loads too: a fresh start.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            destroyQueue.Clear();
            pendingScene = null;
        }

        static void LoadPendingScene()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            if (!SceneManagement.SceneManager.sceneBuilders.TryGetValue(scene, out Action build)) {
                Debug.Log("Scene '" + scene + "' couldn't be loaded: it is not in the host's scene table");
                return;
            }
            SceneManagement.SceneManager.activeScene = scene;
            building = true;
            try { build(); } finally { building = false; }
            Refresh();
        }

        static List<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().ToList();

        /// <summary>Awake, OnEnable and OnDisable for every behaviour whose state has changed.</summary>
        internal static void Refresh()
        {
            if (building) return;
            foreach (var b in Behaviours()) {
                if (!b) continue;
                bool goActive = b.gameObject.activeInHierarchy;
                if (goActive && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                bool shouldEnable = goActive && b.enabled && b;
                if (shouldEnable != b.enableCalled) { b.enableCalled = shouldEnable; Call(b, shouldEnable ? "OnEnable" : "OnDisable"); }
                if (!goActive) b.routines.Clear();
            }
        }

        static void DestroyNow(Object o)
        {
            // Destroying a Transform here destroys its whole object, which Unity refuses; a
            // behaviour destroyed alone gets no OnDisable here, unlike Unity.
            if (o is Component c && !(o is Transform)) {
                c.gameObject.components.Remove(c);
                components.Remove(c);
                c.destroyed = true;
                return;
            }
            var root = (o as GameObject) ?? ((Component)o).gameObject;
            if (root.destroyed) return;
            var tree = new List<GameObject>();
            void Collect(GameObject g) { tree.Add(g); foreach (Transform t in g.transform) Collect(t.gameObject); }
            Collect(root);
            // OnDestroy is never called in this stub, while Unity calls it on each destroyed
            // behaviour that was awoken.
            foreach (var b in tree.SelectMany(g => g.components).OfType<MonoBehaviour>()) {
                b.routines.Clear();
                if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
            }
            root.transform.parent?.children.Remove(root.transform);
            foreach (var g in tree) {
                g.destroyed = true;
                objects.Remove(g);
                foreach (var comp in g.components) { comp.destroyed = true; components.Remove(comp); }
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m)) {
                methods[key] = m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            // An IEnumerator Start is invoked and its enumerator dropped, so its body never runs;
            // Unity runs such a Start as a coroutine.
            if (m != null) Try(() => { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); return true; });
        }

        /// <summary>As Unity does, an exception in a script is logged and the frame goes on.</summary>
        internal static bool Try(Func<bool> action)
        {
            try { return action(); }
            catch (Exception e) {
                errors.Add(e.ToString());
                Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                return false;
            }
        }

        /// <summary>Unity's serializer gives public string fields "", lists and arrays empty ones.</summary>
        internal static void SetSerializedDefaults(object o)
        {
            foreach (var f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                if (f.GetValue(o) != null || f.IsInitOnly) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
            }
        }

        /// <summary>
        /// Copies the whole hierarchy; fields that pointed inside the original point at the copy's
        /// own parts, lists and arrays are copied, runtime listeners are not.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var source = (original as GameObject) ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            void Copy(GameObject g)
            {
                // Every field, private and non-serialized ones too, is copied here; Unity's
                // Instantiate copies only serialized fields.
                var copy = (GameObject)g.ShallowCopy();
                map[g] = copy;
                objects.Add(copy);
                foreach (var c in g.components) {
                    var cc = (Component)c.ShallowCopy();
                    map[c] = cc;
                    components.Add(cc);
                }
                foreach (Transform t in g.transform) Copy(t.gameObject);
            }
            Copy(source);
            foreach (var copy in map.Values.ToList()) {
                for (Type t = copy.GetType(); t != typeof(object); t = t.BaseType) {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        f.SetValue(copy, MapValue(f.GetValue(copy), map));
                    }
                }
                if (copy is MonoBehaviour b) { b.awoken = b.enableCalled = b.started = false; b.routines = new List<Coroutine>(); }
            }
            var root = (GameObject)map[source];
            root.asset = root.keep = false;
            root.name = source.name + "(Clone)";
            root.transform.parent = null;
            root.transform.SetParent(parent);
            return (T)map[original];
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            switch (value) {
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Events.UnityEvent e: return e.Copy(o => MapValue(o, map));
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(MapValue(array.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(MapValue(item, map));
                    return copy;
                case IDictionary dictionary:
                    var entries = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary) entries[entry.Key] = entry.Value;
                    return entries;
                default: return value;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The host's table: each scene's name and the code that builds its objects.</summary>
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string activeScene = "";
        public static Scene GetActiveScene() => new Scene { name = activeScene };
        /// <summary>At the end of this frame, destroys all objects not kept and builds the scene.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
