// Stand-in for the Unity engine (not the engine itself): the object model, the life cycle of the
// scripts' messages, Invoke, prefabs and scene loading, with only the members that the game calls.
// The host drives it through Engine: it registers what each scene builds and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model for a host that drives it through Engine. GameObjects register
    /// in one shared list, and messages such as Awake, Start and Update are sent to components by
    /// name. Destroy, Invoke and scene loads are held in lists until the frame loop reaches them.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        internal virtual bool IsDead => destroyed;

        // As in the engine, a destroyed object counts as null.
        public static implicit operator bool(Object p_object) => !ReferenceEquals(p_object, null) && !p_object.IsDead;
        public static bool operator ==(Object p_a, Object p_b) => p_a || p_b ? ReferenceEquals(p_a, p_b) : true;
        public static bool operator !=(Object p_a, Object p_b) => !(p_a == p_b);
        public override bool Equals(object p_other) => ReferenceEquals(this, p_other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Unity's version adds the type in brackets after the name; this stub gives the name
        /// alone.
        /// </summary>
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject p_original, Vector3 p_position, Quaternion p_rotation)
        {
            GameObject clone = Engine.Clone(p_original);
            clone.transform.position = p_position;
            clone.transform.rotation = p_rotation;
            Engine.Activate(clone, true);
            return clone;
        }

        public static void Destroy(Object p_object, float p_delay = 0) => Engine.destroys.Add((p_object, Time.time + p_delay));

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live<T>().ToArray();

        public static void DontDestroyOnLoad(Object p_object)
        {
            Transform t = p_object is GameObject go ? go.transform : ((Component)p_object).transform;
            while (t.parent) t = t.parent;
            // Unity accepts only a root object, or a component on one, and otherwise warns and
            // does nothing; this stub climbs to the root and keeps that whole hierarchy.
            t.gameObject.keepOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        internal bool keepOnLoad;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string p_name = "GameObject", params Type[] p_components)
        {
            name = p_name;
            Attach(p_components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type type in p_components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
        Component Attach(Component p_component)
        {
            p_component.gameObject = this;
            components.Add(p_component);
            return p_component;
        }

        public Component AddComponent(Type p_type)
        {
            Component component = Attach((Component)Activator.CreateInstance(p_type));
            if (Engine.IsLive(this) && activeInHierarchy && component is Behaviour behaviour) Engine.Wake(behaviour);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            return own != null ? own : transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public void SetActive(bool p_value)
        {
            bool before = activeInHierarchy;
            activeSelf = p_value;
            if (before != activeInHierarchy && Engine.IsLive(this)) Engine.Activate(this, p_value);
        }

        /// <summary>
        /// Only an exact name is matched here; Unity also accepts a path of parent and child names
        /// joined by slashes.
        /// </summary>
        public static GameObject Find(string p_name) => Engine.objects.FirstOrDefault(g => g.name == p_name && g.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string p_tag) => Engine.objects.Where(g => g.tag == p_tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal override bool IsDead => destroyed || gameObject.destroyed;

        public bool CompareTag(string p_tag) => gameObject.tag == p_tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool awake, started, isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awake && gameObject.activeInHierarchy && Engine.IsLive(gameObject)) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string p_method, float p_delay) => InvokeRepeating(p_method, p_delay, 0);

        public void InvokeRepeating(string p_method, float p_delay, float p_repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { target = this, method = p_method, time = Time.time + p_delay, repeat = p_repeatRate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == this);

        public void CancelInvoke(string p_method) => Engine.invokes.RemoveAll(i => i.target == this && i.method == p_method);
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int p_index) => children[p_index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>
        /// When the world position is kept, Unity also changes localScale so that the world scale
        /// stays the same; this stub leaves localScale as it is.
        /// </summary>
        public void SetParent(Transform p_parent, bool p_worldPositionStays = true)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p_parent;
            p_parent?.children.Add(this);
            if (!p_worldPositionStays) return;
            position = world;
            rotation = worldRotation;
        }

        // As in the engine, a destroyed transform can't be read.
        public Vector3 position
        {
            get => IsDead ? throw new MissingReferenceException("The Transform of '" + name + "' has been destroyed")
                : parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition;
            set => localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parentTransform ? parentTransform.rotation * localRotation : localRotation;
            set => localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value;
        }

        /// <summary>
        /// Only this transform's own localScale is applied here; Unity also applies the scale of
        /// every parent, so under a scaled ancestor this point differs from Unity's.
        /// InverseTransformPoint works the same way.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p_point) => position + rotation * Vector3.Scale(localScale, p_point);

        public Vector3 InverseTransformPoint(Vector3 p_point)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p_point - position);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public void LookAt(Vector3 p_worldPosition)
        {
            Vector3 d = p_worldPosition - position;
            if (d.sqrMagnitude == 0) return;
            rotation = Quaternion.Euler(-MathF.Asin(d.y / d.magnitude) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string p_message) : base(p_message) { }
    }

    // The pivot is always centred, and the anchored position is the local position.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    // The host's side of the engine: scenes, frames and the objects that are live.
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }

        public static float frameTime = 1f / 30;
        public static bool quitRequested;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        internal static readonly List<Func<bool>> tweens = new List<Func<bool>>();
        internal static string sceneName, pendingScene;
        static bool loading;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        public static IReadOnlyList<GameObject> Objects => objects;

        public static void RegisterScene(string p_name, Action p_build) => scenes[p_name] = p_build;

        // Starts afresh: nothing live, time zero, then the scene.
        public static void Start(string p_scene)
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            invokes.Clear();
            destroys.Clear();
            tweens.Clear();
            frame = 0;
            Time.time = 0;
            quitRequested = false;
            Load(p_scene);
        }

        // Takes a hierarchy out of the scene and keeps it as an asset, as a prefab is kept.
        public static GameObject Prefab(GameObject p_root)
        {
            objects.Remove(p_root);
            foreach (Transform child in p_root.transform) Prefab(child.gameObject);
            return p_root;
        }

        public static void Run(float p_seconds)
        {
            for (int i = (int)MathF.Round(p_seconds / frameTime); i > 0 && !quitRequested; i--) Frame();
        }

        static void Frame()
        {
            frame++;
            Time.deltaTime = frameTime;
            Time.time = frame * frameTime;
            foreach (Behaviour b in Running())
                if (!b.started && Ready(b)) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in Running()) if (b.started && Ready(b)) Call(b, "Update");
            foreach (Invocation i in invokes.Where(i => i.time <= Time.time + 0.0001f).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                if (i.target) Call(i.target, i.method);
            }
            foreach (Behaviour b in Running()) if (b.started && Ready(b)) Call(b, "LateUpdate");
            foreach (Func<bool> tween in tweens.ToList()) if (!tween()) tweens.Remove(tween);
            foreach (var d in destroys.Where(d => d.time <= Time.time + 0.0001f).ToList())
            {
                destroys.Remove(d);
                Kill(d.target);
            }
            if (pendingScene != null) Load(pendingScene);
        }

        static List<Behaviour> Running() => Live<Behaviour>().Where(Ready).ToList();

        static bool Ready(Behaviour p_behaviour) => p_behaviour && p_behaviour.enabled && p_behaviour.awake && p_behaviour.gameObject.activeInHierarchy;

        internal static IEnumerable<T> Live<T>() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Where(c => !c.destroyed)).OfType<T>();

        // Nothing wakes while a scene or a clone is being built.
        internal static bool IsLive(GameObject p_go) => !loading && !p_go.destroyed && objects.Contains(p_go);

        static void Load(string p_name)
        {
            pendingScene = null;
            if (p_name == null || !scenes.ContainsKey(p_name))
            {
                Debug.Log("Scene '" + p_name + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in objects.Where(g => !g.transform.parent && !g.keepOnLoad).ToList()) Kill(go);
            sceneName = p_name;
            int first = objects.Count;
            loading = true;
            scenes[p_name]();
            loading = false;
            foreach (GameObject go in objects.Skip(first).Where(g => !g.transform.parent).ToList()) Activate(go, true);
        }

        // Awake (once) and OnEnable when a hierarchy goes live, OnDisable when it goes dark.
        internal static void Activate(GameObject p_go, bool p_on)
        {
            foreach (Behaviour b in p_go.components.OfType<Behaviour>().ToList())
            {
                if (p_on) Wake(b);
                else if (b.awake && b.enabled) Call(b, "OnDisable");
            }
            foreach (Transform child in p_go.transform)
                if (child.gameObject.activeSelf) Activate(child.gameObject, p_on);
        }

        internal static void Wake(Behaviour p_behaviour)
        {
            if (!p_behaviour.awake)
            {
                p_behaviour.awake = true;
                Call(p_behaviour, "Awake");
            }
            if (p_behaviour.enabled) Call(p_behaviour, "OnEnable");
        }

        static void Kill(Object p_target)
        {
            if (!p_target) return;
            if (p_target is Component c)
            {
                c.destroyed = true;
                return;
            }
            GameObject go = (GameObject)p_target;
            if (go.activeInHierarchy && IsLive(go)) Activate(go, false);
            go.transform.parent?.children.Remove(go.transform);
            Bury(go);
        }

        static void Bury(GameObject p_go)
        {
            p_go.destroyed = true;
            objects.Remove(p_go);
            foreach (Transform child in p_go.transform) Bury(child.gameObject);
        }

        // Sends a message by name, private methods too; an exception is logged, as the engine does.
        internal static void Call(Object p_target, string p_method)
        {
            Type type = p_target.GetType();
            if (!methods.TryGetValue((type, p_method), out MethodInfo method))
                methods[(type, p_method)] = method = type.GetMethod(p_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null) return;
            try { method.Invoke(p_target, null); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        // Copies a hierarchy with the public fields of its components; references inside it point
        // at the copy's own parts.
        internal static GameObject Clone(GameObject p_original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            loading = true;
            GameObject clone = Copy(p_original, map);
            loading = false;
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                // Unity's Instantiate also copies private fields marked SerializeField, remaps
                // references inside lists and deep-copies nested serializable objects. This stub
                // copies public fields only and remaps single references and arrays; any other
                // reference value is shared between the original and the copy.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).isEnabled = b.isEnabled;
            }
            clone.name = p_original.name + "(Clone)";
            return clone;
        }

        static GameObject Copy(GameObject p_original, Dictionary<Object, Object> p_map)
        {
            GameObject copy = new GameObject(p_original.name, p_original.transform.GetType()) { tag = p_original.tag, layer = p_original.layer };
            copy.activeSelf = p_original.activeSelf;
            p_map[p_original] = copy;
            p_map[p_original.transform] = copy.transform;
            foreach (Component c in p_original.components.Skip(1)) p_map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in p_original.transform) Copy(child.gameObject, p_map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Remap(object p_value, Dictionary<Object, Object> p_map)
        {
            if (p_value is Object o) return p_map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (p_value is not Array array || !typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) return p_value;
            Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
            for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), p_map), i);
            return copy;
        }
    }
}
