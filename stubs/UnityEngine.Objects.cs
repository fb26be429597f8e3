// Stand-in for the Unity engine's object world (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform) and the host's message calls. Unity itself is not rebuilt:
// this keeps the objects of one scene in memory and calls the scripts' messages (Awake, OnEnable,
// Start, Update, ...) found by name, as the engine does. Setting a transform's parent keeps its
// local position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Keeps one scene's GameObjects in memory and plays the host's part: objects sit in the shared
    /// GameObject.world list, which the Find methods and Host read, and each holds its components
    /// with the Transform first. Activation walks the tree parents first, calling Awake once and
    /// then OnEnable through reflection in Messages. Host.Frame advances Time and then calls Start,
    /// FixedUpdate, Update, coroutine steps, LateUpdate and OnGUI in that order. Host.Reset
    /// destroys and empties the world between tests.
    /// </summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>A destroyed object compares equal to null and tests false, as in Unity.</summary>
        public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            if (!aLive || !bLive) return aLive == bLive;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Unlike Unity, which finishes destruction after the current Update loop, this stub
        /// destroys at once: OnDisable and OnDestroy run and the object compares equal to null
        /// before Destroy returns.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null) go.DestroyGameObject();
            else if (component != null) component.gameObject.DestroyComponent(component);
            else obj.destroyed = true;
        }

        /// <summary>Scenes are not unloaded here (a load only renames the level), so every object is kept.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Copies a GameObject, or the object of a component, with its children and components.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = source.Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.ActivateTree();
            if (original is GameObject) return copy;
            return copy.components[source.components.IndexOf((Component)original)];
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject.world.ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> world = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            world.Add(this);
        }
        public GameObject() : this("New Game Object") { }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) ActivateTree();
            else if (wasActive && !activeInHierarchy) DeactivateTree();
        }

        /// <summary>Awake and OnEnable for what has just become active, parents first.</summary>
        internal void ActivateTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToList()) c.OnBecameActive();
            foreach (Transform child in transform.children.ToList()) child.gameObject.ActivateTree();
        }

        void DeactivateTree()
        {
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.active) child.gameObject.DeactivateTree();
            foreach (Component c in components.ToList()) c.OnBecameInactive();
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Serializer.FillEmptyFields(c);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy) c.OnBecameActive();
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components) if (c is T) return (T)c;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>This object's components of the type and those of its active children, depth first.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            if (activeInHierarchy) Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) where T : Component
        {
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
                if (child.gameObject.activeSelf) child.gameObject.Collect(found);
        }

        public static GameObject Find(string name)
        {
            return world.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return world.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        /// <summary>Calls the named method on every script of this object, as Unity's SendMessage.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            // Unity's default SendMessage reports an error when no script has the method; this
            // stub then does nothing.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                Messages.Invoke(mb, methodName, value);
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
            copy.tag = tag;
            copy.layer = layer;
            copy.active = active;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components.Skip(1))
            {
                Component clone = c.Clone();
                clone.Attach(copy);
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void DestroyComponent(Component c)
        {
            if (activeInHierarchy) c.OnBecameInactive();
            if (c.awoken) Messages.Invoke(c, "OnDestroy", null);
            components.Remove(c);
            c.destroyed = true;
        }

        internal void DestroyGameObject()
        {
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyGameObject();
            foreach (Component c in components.ToList()) DestroyComponent(c);
            transform.parent = null;
            world.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        GameObject owner;
        internal bool awoken, started;

        internal void Attach(GameObject go) { owner = go; }
        internal Component Clone()
        {
            // MemberwiseClone copies every field shallowly, so the clone shares arrays, lists and
            // referenced objects with the original, and references into the copied hierarchy still
            // point at the source. Unity's Instantiate instead copies only serialized fields,
            // gives the others their defaults, and remaps references within the copied hierarchy
            // to the copies.
            Component c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            c.AfterClone();
            return c;
        }
        internal virtual void AfterClone() { }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }

        internal bool isEnabled { get { Behaviour b = this as Behaviour; return b == null || b.enabled; } }

        internal void OnBecameActive()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Invoke(this, "Awake", null);
            }
            if (isEnabled && gameObject.activeInHierarchy) Messages.Invoke(this, "OnEnable", null);
        }

        internal void OnBecameInactive()
        {
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null) mb.coroutines.Clear();
            if (awoken && isEnabled) Messages.Invoke(this, "OnDisable", null);
        }
    }

    public class Behaviour : Component
    {
        bool isOn = true;
        public bool enabled
        {
            get { return isOn; }
            set
            {
                if (isOn == value) return;
                isOn = value;
                if (awoken && gameObject.activeInHierarchy) Messages.Invoke(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal override void AfterClone() { coroutines = new List<Coroutine>(); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        /// <summary>Starts the named method of this script, private ones too, as a coroutine.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)Messages.Invoke(this, methodName, value), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(routine, methodName);
            coroutines.Add(c);
            c.Step(this);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.Where(c => c.name == methodName).ToList())
            {
                c.stopped = true;
                coroutines.Remove(c);
            }
        }
    }

    /// <summary>A running coroutine and what it waits for.</summary>
    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        internal readonly string name;
        internal bool stopped;
        object waitFor;
        int yieldFrame;
        float resumeTime;

        internal Coroutine(IEnumerator routine, string name) { this.routine = routine; this.name = name; }

        internal bool Ready()
        {
            if (Time.frameCount == yieldFrame) return false;
            if (waitFor is WaitForSeconds) return Time.time >= resumeTime;
            // Any other yielded value, including WaitForEndOfFrame and WaitForFixedUpdate, resumes
            // in the next frame's coroutine pass after Update. Unity resumes those at the end of
            // the same frame or after a physics step.
            AsyncOperation op = waitFor as AsyncOperation;
            return op == null || op.isDone;
        }

        internal void Step(MonoBehaviour owner)
        {
            if (!routine.MoveNext() || stopped)
            {
                owner.coroutines.Remove(this);
                return;
            }
            waitFor = routine.Current;
            yieldFrame = Time.frameCount;
            WaitForSeconds wait = waitFor as WaitForSeconds;
            if (wait != null) resumeTime = Time.time + wait.seconds;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        /// <summary>Turns forward toward the point, with no roll.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            float flat = (float)Math.Sqrt(d.x * d.x + d.z * d.z);
            rotation = Quaternion.Euler(-Mathf.Atan2(d.y, flat) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
        }
    }

    /// <summary>Finds and calls scripts' messages by name, private ones and those of base classes too.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            MethodInfo method;
            if (cache.TryGetValue((type, name), out method)) return method;
            for (Type t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            cache[(type, name)] = method;
            return method;
        }

        internal static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

        internal static object Invoke(Component c, string name, object value)
        {
            MethodInfo method = c is MonoBehaviour ? Find(c.GetType(), name) : null;
            if (method == null) return null;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Run(() => method.Invoke(c, args));
        }

        /// <summary>Rethrows a script's own exception rather than reflection's wrapper.</summary>
        internal static T Run<T>(Func<T> call)
        {
            try { return call(); }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    /// <summary>
    /// Fills a new component's null serialized fields (public or [SerializeField]) as Unity's
    /// serializer does: empty arrays, lists and strings, and new [Serializable] class instances.
    /// </summary>
    static class Serializer
    {
        internal static void FillEmptyFields(object target)
        {
            for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
                    object value = EmptyValue(f.FieldType);
                    if (value != null) f.SetValue(target, value);
                }
        }

        static object EmptyValue(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            bool plainClass = type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type)
                              && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                              && type.GetConstructor(Type.EmptyTypes) != null;
            return plainClass ? Activator.CreateInstance(type) : null;
        }
    }

    /// <summary>
    /// Stand-in only: the host's side of the engine. Frame runs one frame of the scene as Unity's
    /// player loop does; Reset empties the world for a new test.
    /// </summary>
    public static class Host
    {
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static Vector2? click;

        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object LoadResource(string path)
        {
            Object asset;
            return resources.TryGetValue(path, out asset) ? asset : null;
        }

        /// <summary>A tap at a screen point, which the next frame's GUI.Button calls see.</summary>
        public static void Click(Vector2 point) { click = point; }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            Time.frameCount++;
            foreach (MonoBehaviour mb in Running(false))
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    IEnumerator routine = Messages.Invoke(mb, "Start", null) as IEnumerator;
                    if (routine != null) mb.StartCoroutine(routine);
                }
            // FixedUpdate runs exactly once per Frame, whatever the seconds. Unity calls it once
            // per fixed timestep, which can mean zero or several times in one frame.
            Call("FixedUpdate");
            Call("Update");
            Application.CompleteLoads();
            foreach (MonoBehaviour mb in Running(true))
                foreach (Coroutine c in mb.coroutines.ToList())
                    if (mb.coroutines.Contains(c) && c.Ready()) c.Step(mb);
            Call("LateUpdate");
            Call("OnGUI");
            click = null;
        }

        /// <summary>
        /// Frames of a thirtieth of a second until the game time has advanced by the given seconds;
        /// the host's own work for a frame, if any, runs before each.
        /// </summary>
        public static void Run(float seconds, Action<float> beforeFrame = null)
        {
            const float frame = 1f / 30f;
            for (float t = 0f; t < seconds - 1e-4f; t += frame)
            {
                if (beforeFrame != null) beforeFrame(frame);
                Frame(frame);
            }
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour mb in Running(false))
                if (mb.started && Messages.Has(mb, message) && Live(mb))
                    Messages.Invoke(mb, message, null);
        }

        static bool Live(MonoBehaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Running(bool disabledToo)
        {
            return GameObject.world.ToList().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>())
                .Where(mb => mb.awoken && (disabledToo || mb.enabled)).ToList();
        }

        public static void Reset()
        {
            foreach (GameObject go in GameObject.world.ToList())
                if (go && go.transform.parent == null) go.DestroyGameObject();
            GameObject.world.Clear();
            resources.Clear();
            PlayerPrefs.DeleteAll();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Application.Reset();
            Social.reportedScores.Clear();
            Screen.width = 800;
            Screen.height = 480;
            Input.acceleration = Vector3.zero;
            click = null;
        }
    }
}
