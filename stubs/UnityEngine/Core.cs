// The plain stand-in of Unity's engine (part Core): objects, the GameObject tree, components, MonoBehaviour, time.
// The scheduler behind them (messages, coroutines, Invoke, Destroy, Instantiate) is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's objects, GameObject tree, components and clock with plain managed objects
    /// whose state lives in Engine's lists. A destroyed object equals null as in Unity, but several
    /// checks Unity makes on tags, hierarchy and siblings are absent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public enum Space { World = 0, Self = 1 }

    public class Object
    {
        internal string m_name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.m_gameObject?.m_name : m_name;
            set { if (this is Component c) c.m_gameObject.m_name = value; else m_name = value; }
        }

        // Unity's "destroyed object equals null".
        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y) { bool a = IsNull(x), b = IsNull(y); return a || b ? a && b : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override string ToString() => $"{name} ({GetType().FullName})";
        internal Object Shallow() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.toDestroy.Add((obj, Time.time + t)); }
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.m_gameObject;
            // Any object is accepted here, and the root of its tree is kept, while Unity keeps
            // only root objects and only warns for a child.
            if (!IsNull(g)) g.m_transform.Root.m_gameObject.kept = true;
        }
        public static Object FindObjectOfType(Type type) => Engine.Find(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find(typeof(T)).Cast<T>().ToArray();
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays);
    }

    public sealed class GameObject : Object
    {
        internal Transform m_transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool m_active = true, asset, kept;
        internal string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_name = name;
            asset = Engine.assetDepth > 0;
            (asset ? Engine.assets : Engine.gameObjects).Add(this);
            Attach(m_transform = new Transform());
        }
        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            components.Add(c);
            if (!asset) Engine.components.Add(c);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public int layer { get; set; }
        public Scene scene => Engine.SceneOf(this);
        public bool activeSelf => m_active;
        public bool activeInHierarchy
        {
            get { for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_gameObject.m_active) return false; return !destroyed; }
        }
        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            Engine.ActiveChanged(this, was);
        }

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        // Sends the message to every component of this object that has the method (private or public).
        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) { foreach (var c in components.ToArray()) Engine.Send(c, methodName, value); }

        public static GameObject Find(string name) => Engine.FindGameObject(name);
        /// <summary>
        /// Any tag string is accepted and an unknown one gives an empty array, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.gameObjects.Where(g => !g.destroyed && g.m_tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool awoken, onEnabled, started;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.m_transform;
        /// <summary>
        /// The setter stores any string, unlike Unity, which throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get => m_gameObject.m_tag; set => m_gameObject.m_tag = value; }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_gameObject.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        // The object itself is always searched, active or not (as Unity's documentation says); its children by includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponent(typeof(T)) is T own ? own : GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component[] GetComponentsInChildren(Type t) => Engine.InChildren(m_gameObject, t, false).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Engine.InChildren(m_gameObject, typeof(T), includeInactive).Cast<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.m_parent)
                if (t.m_gameObject.activeInHierarchy && t.m_gameObject.GetComponent(typeof(T)) is T c) return c;
            return default;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; if (value) Engine.Wake(this); else Engine.Disable(this); }
        }
    }

    // Messages (Awake, Start, Update, ...) are found by reflection, private or public, as Unity does.
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) routine.done = true; }
        /// <summary>
        /// This matches the name recorded for each coroutine of this owner, so it can stop
        /// coroutines started from an IEnumerator. In Unity, the string form stops only coroutines
        /// that were started by name.
        /// </summary>
        public void StopCoroutine(string methodName) { foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.name == methodName) c.done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, time = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() { foreach (var i in Engine.invokes) if (ReferenceEquals(i.target, this)) i.cancelled = true; }
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform() { }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

        public Transform parent { get => m_parent; set => SetParent(value); }
        internal Transform Root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
        public int GetSiblingIndex() => m_parent == null ? Engine.gameObjects.Where(g => !g.destroyed && g.m_transform.m_parent == null).Select(g => g.m_transform).ToList().IndexOf(this) : m_parent.m_children.IndexOf(this);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        /// <summary>
        /// A root object keeps its place in this stub, while Unity reorders root objects within
        /// their scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (m_parent == null) return;
            var l = m_parent.m_children;
            l.Remove(this);
            l.Insert(Math.Clamp(index, 0, l.Count), this);
        }
        public void SetParent(Transform parent) => Reparent(parent, true);
        internal void Reparent(Transform p, bool worldPositionStays)
        {
            // Parenting a transform to itself or to one of its descendants is silently ignored
            // here, where Unity logs an error.
            for (var a = p; a != null; a = a.m_parent) if (ReferenceEquals(a, this)) return;
            if (ReferenceEquals(p, m_parent)) return;
            bool was = m_gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                m_localScale = p == null ? ws : Vector3.Unscale(ws, p.lossyScale);
            }
            Engine.ActiveChanged(m_gameObject, was);
        }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
                if ((t = t.m_children.FirstOrDefault(c => c.m_gameObject.m_name == part)) == null) return null;
            return t;
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 l = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
            return m_parent == null ? l : m_parent.TransformPoint(l);
        }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            if (m_parent != null) position = m_parent.InverseTransformPoint(position);
            return Vector3.Unscale(Quaternion.Inverse(m_localRotation) * (position - m_localPosition), m_localScale);
        }
        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 l = m_localRotation * Vector3.Scale(m_localScale, vector);
            return m_parent == null ? l : m_parent.TransformVector(l);
        }
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position = position + (relativeTo == Space.World ? translation : rotation * translation);
    }

    // Plain layout: anchoredPosition is the local position; rect is from sizeDelta (plus the parent's size
    // between stretched anchors) and pivot.
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_pivot = new Vector2(0.5f, 0.5f), m_sizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get => m_anchorMin; set => m_anchorMin = value; }
        public Vector2 anchorMax { get => m_anchorMax; set => m_anchorMax = value; }
        public Vector2 pivot { get => m_pivot; set => m_pivot = value; }
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        Vector2 ParentSize => m_parent is RectTransform p ? p.rect.size : new Vector2(0, 0);
        static Vector2 Mul(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public Rect rect
        {
            get { Vector2 s = m_sizeDelta + Mul(ParentSize, m_anchorMax - m_anchorMin); return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y); }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Mul(m_sizeDelta, m_pivot);
            set { Vector2 o = value - offsetMin; m_sizeDelta -= o; anchoredPosition += Mul(o, new Vector2(1, 1) - m_pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Mul(m_sizeDelta, new Vector2(1, 1) - m_pivot);
            set { Vector2 o = value - offsetMax; m_sizeDelta += o; anchoredPosition += Mul(o, m_pivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 p = ParentSize;
            if (axis == Axis.Horizontal) m_sizeDelta.x = size - p.x * (m_anchorMax.x - m_anchorMin.x);
            else m_sizeDelta.y = size - p.y * (m_anchorMax.y - m_anchorMin.y);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string name;
        internal bool done;
        internal int kind, frame;   // what it waits for (Engine.Next...), and the frame it yielded in
        internal float until;
        internal Coroutine waitFor;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame
    {
        public WaitForEndOfFrame() { }
    }

    /// <summary>
    /// Has no members here, unlike Unity's, which reports isDone and progress. When it is yielded,
    /// the scheduler treats it as an unknown value and resumes the coroutine on the next frame
    /// instead of waiting for the operation.
    /// </summary>
    public class AsyncOperation { }

    // Driven by Host.Frame: time advances by deltaTime * timeScale, the unscaled clocks by deltaTime.
    public class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float timeScale { get; set; } = 1;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; } = 1f / 60f;
        public static float realtimeSinceStartup { get; internal set; }
    }
}
