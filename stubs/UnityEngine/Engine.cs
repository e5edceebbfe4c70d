// The plain stand-in of Unity's engine (part Scheduler): the object registry, the component lifecycle and
// messages, coroutines, Invoke, end-of-frame Destroy, Instantiate's copy of serialized fields, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static int buildDepth, assetDepth, frameCount;
        internal static readonly List<GameObject> gameObjects = new List<GameObject>(), assets = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>(), pending = new List<Component>();
        internal static readonly List<(Object obj, float time)> toDestroy = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static Scene activeScene;

        internal class Invocation { public MonoBehaviour target; public string method; public float time, repeat; public bool cancelled; }

        // ---- lifecycle ----
        static bool Enabled(Component c) => !(c is Behaviour b) || b.m_enabled;

        // Awake (once) then OnEnable, for a component of an active object; deferred while the host builds.
        internal static void Wake(Component c)
        {
            if (c.destroyed || c.m_gameObject == null || c.m_gameObject.asset) return;
            if (buildDepth > 0) { pending.Add(c); return; }
            if (!c.m_gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || !c.m_gameObject.activeInHierarchy) return;
            }
            if (!c.onEnabled && Enabled(c)) { c.onEnabled = true; Send(c, "OnEnable"); }
        }
        internal static void Disable(Component c)
        {
            if (!c.onEnabled) return;
            c.onEnabled = false;
            Send(c, "OnDisable");
        }
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.asset) return;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) Activate(go); else Deactivate(go, true);
        }
        static void Activate(GameObject g)
        {
            if (!g.m_active || g.destroyed) return;
            foreach (var c in g.components.ToArray()) Wake(c);
            foreach (var t in g.m_transform.m_children.ToArray()) Activate(t.m_gameObject);
        }
        // A deactivated object's components get OnDisable and its coroutines stop.
        static void Deactivate(GameObject g, bool root)
        {
            if (!root && !g.m_active) return;
            foreach (var c in g.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var t in g.m_transform.m_children.ToArray()) Deactivate(t.m_gameObject, false);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform) && go.m_transform is RectTransform) return go.m_transform;
            if (type == typeof(RectTransform)) { ToRectTransform(go); return go.m_transform; }
            var c = (Component)Activator.CreateInstance(type, true);
            if (type.Assembly != typeof(Engine).Assembly) FillNulls(c);
            go.Attach(c);
            Wake(c);
            return c;
        }
        // AddComponent<RectTransform>() replaces the object's Transform, keeping its place and children.
        internal static void ToRectTransform(GameObject go)
        {
            Transform old = go.m_transform;
            var rt = new RectTransform { m_localPosition = old.m_localPosition, m_localRotation = old.m_localRotation, m_localScale = old.m_localScale, m_parent = old.m_parent, m_children = old.m_children, m_gameObject = go };
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            foreach (var ch in rt.m_children) ch.m_parent = rt;
            go.components[go.components.IndexOf(old)] = rt;
            int i = components.IndexOf(old);
            if (i >= 0) components[i] = rt;
            old.destroyed = true;
            go.m_transform = rt;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The script's method of that name (private or public, inherited too), preferring one taking an argument if `arg`.
        internal static MethodInfo Method(Type type, string name, bool arg = false)
        {
            if (type.Assembly == typeof(Engine).Assembly) return null;   // the engine's own components (Transform, UI, ...) have no messages
            if (methods.TryGetValue((type, name, arg), out var found)) return found;
            for (var t = type; t != null && t.Assembly != typeof(Engine).Assembly && found == null; t = t.BaseType)
            {
                var ms = t.GetMethods(All).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToList();
                found = ms.FirstOrDefault(m => m.GetParameters().Length == (arg ? 1 : 0)) ?? ms.FirstOrDefault();
            }
            return methods[(type, name, arg)] = found;
        }

        // Calls a message; an exception is logged as Unity does and does not stop the frame.
        internal static void Send(Component c, string name, object arg = null) => Call(c, Method(c.GetType(), name, arg != null), name, arg);
        static void Call(Component c, MethodInfo m, string name, object arg = null)
        {
            if (m == null) return;
            try
            {
                // Any message that returns an IEnumerator is run as a coroutine here, Awake and
                // Update included, while Unity allows this only for certain messages such as
                // Start.
                object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { LogException(e, c.GetType().Name + "." + name); }
        }
        internal static void LogException(Exception e, string where) => Host.output($"exception: {e.GetType().Name}: {e.Message} (in {where})");

        // ---- coroutines ----
        internal const int NextFrame = 0, Seconds = 1, Realtime = 2, EndOfFrame = 3, Other = 4;

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.m_gameObject.activeInHierarchy)
            {
                Host.output($"log: Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            string n = routine.GetType().Name;
            var co = new Coroutine { owner = mb, name = n.StartsWith("<") && n.IndexOf('>') > 0 ? n.Substring(1, n.IndexOf('>') - 1) : n };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour mb) { foreach (var c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true; }

        // Runs the coroutine to its next wait: null, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame,
        // WWW (next frame), a Coroutine (until it ends) or a nested IEnumerator (run in place).
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { LogException(ex, co.owner.GetType().Name + "." + co.name); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                co.frame = frameCount;
                switch (e.Current)
                {
                    case WaitForSeconds w: co.kind = Seconds; co.until = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime w: co.kind = Realtime; co.until = Time.realtimeSinceStartup + w.seconds; return;
                    case WaitForEndOfFrame _: co.kind = EndOfFrame; return;
                    case Coroutine c: if (c.done) continue; co.kind = Other; co.waitFor = c; return;
                    case IEnumerator inner: co.stack.Push(inner); continue;
                    default: co.kind = NextFrame; return;
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner)) { co.done = true; continue; }
                bool later = frameCount > co.frame;
                bool ready = endOfFrame ? co.kind == EndOfFrame : co.kind switch
                {
                    NextFrame => later,
                    Seconds => later && Time.time >= co.until,
                    Realtime => later && Time.realtimeSinceStartup >= co.until,
                    Other => co.waitFor.done,
                    _ => false
                };
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (Object.IsNull(i.target)) { i.cancelled = true; continue; }
                if (i.time > Time.time) continue;
                if (i.repeat < 0) i.cancelled = true;
                else i.time += Math.Max(i.repeat, 1e-4f);
                // A method name the target lacks is skipped silently here, as Method returns null,
                // where Unity logs that the method could not be called.
                Send(i.target, i.method);
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        // ---- the frame ----
        static bool Ready(Component c) => !c.destroyed && Enabled(c) && c.m_gameObject.activeInHierarchy;
        static void Phase(string name)
        {
            foreach (var c in components.ToArray())
                if (c.started && Method(c.GetType(), name) is MethodInfo m && Ready(c)) Call(c, m, name);
        }

        // Start for each awake component that has not had it, and for those that these Starts make, as Unity does
        // before a frame's updates, input or collisions reach them.
        internal static void StartNew()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (var c in components.ToArray())
                    if (!c.started && c.awoken && Ready(c)) { c.started = more = true; Send(c, "Start"); }
            }
        }

        internal static void Frame(float dt)
        {
            frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            StartNew();
            Phase("Update");
            RunInvokes();
            RunCoroutines(false);
            Phase("LateUpdate");
            // FixedUpdate runs exactly once per frame here, after LateUpdate and with the frame's
            // own deltaTime. In Unity it runs zero or more times per frame on a fixed timestep,
            // before Update.
            Phase("FixedUpdate");
            RunCoroutines(true);
            var due = toDestroy.FindAll(d => d.time <= Time.time);
            toDestroy.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
            if (due.Count > 0) Sweep();
            Host.mouseDown = Host.mouseUp = Host.escapeDown = false;
        }

        // Drops destroyed objects from the lists: after a scene unloads and after a frame's Destroy, which destroy
        // them (the Transform that AddComponent<RectTransform> replaces waits for the next); every walk of the
        // lists skips destroyed ones anyway.
        internal static void Sweep()
        {
            gameObjects.RemoveAll(g => g.destroyed);
            assets.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        static IEnumerable<GameObject> Subtree(GameObject g) =>
            new[] { g }.Concat(g.m_transform.m_children.ToArray().SelectMany(t => Subtree(t.m_gameObject)));

        // Destroys at once: OnDisable, then OnDestroy (for components that were awake), then "equals null".
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject g:
                    if (g.activeInHierarchy) Deactivate(g, true);
                    var all = Subtree(g).ToList();
                    foreach (var go in all)
                        foreach (var c in go.components.ToArray())
                            if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                    g.m_transform.m_parent?.m_children.Remove(g.m_transform);
                    foreach (var go in all)
                    {
                        go.destroyed = true;
                        foreach (var c in go.components) c.destroyed = true;
                    }
                    break;
                case Transform _:
                    // Destroying a Transform is silently ignored here, while Unity logs an error
                    // saying that destroying it is not permitted.
                    break;
                case Component c:
                    Disable(c);
                    if (c.awoken) Send(c, "OnDestroy");
                    c.destroyed = true;
                    c.m_gameObject?.components.Remove(c);
                    break;
                default:
                    // ScriptableObjects and other non-component objects are only marked destroyed
                    // here. Unity also sends a ScriptableObject its OnDisable and OnDestroy
                    // messages.
                    o.destroyed = true;
                    break;
            }
        }

        // ---- finding ----
        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (var g in gameObjects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static IEnumerable<Component> InChildren(GameObject g, Type type, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy) yield break;
            foreach (var c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (var t in g.m_transform.m_children.ToArray())
                foreach (var c in InChildren(t.m_gameObject, type, includeInactive)) yield return c;
        }

        // By name, or by path "A/B/C" (the end of the object's path; "/A/B" starts at a root). Active objects only.
        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (var g in gameObjects)
            {
                if (g.destroyed || g.m_name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                Transform t = g.m_transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null && t.m_gameObject.m_name == parts[i]; i--) t = t.m_parent;
                if (i < 0 && (!rooted || t == null)) return g;
            }
            return null;
        }

        // ---- scenes ----
        internal static Scene SceneOf(GameObject g) =>
            g.asset ? default : g.m_transform.Root.m_gameObject.kept ? new Scene { m_name = "DontDestroyOnLoad", m_index = -1 } : activeScene;

        internal static void LoadScene(string name)
        {
            foreach (var g in gameObjects.ToArray())
                if (!g.destroyed && g.m_transform.m_parent == null && !g.kept) DestroyNow(g);
            Sweep();
            activeScene = new Scene { m_name = name, m_index = Array.IndexOf(Host.sceneNames ?? new string[0], name) };
            // The old scene is destroyed and the new one is built at once, within this call. With
            // SceneManager.LoadScene, Unity completes the load in the next frame.
            Host.Build(() => Host.sceneBuilder?.Invoke(name));
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original is ScriptableObject ? (Object)CreateInstance(original.GetType()) : original.Shallow();
                if (original is ScriptableObject) CopyFields(original, copy, map, 0);
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).m_gameObject;
            var made = new List<(Component from, Component to)>();
            var root = CopyTree(src, map, made);
            root.m_name = src.m_name + "(Clone)";
            foreach (var (from, to) in made) CopyFields(from, to, map, 0);
            Transform st = src.m_transform, rt = root.m_transform;
            if (parent != null) { rt.m_parent = parent; parent.m_children.Add(rt); }
            if (worldPositionStays)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
                rt.m_localScale = parent == null ? st.lossyScale : Vector3.Unscale(st.lossyScale, parent.lossyScale);
            }
            foreach (var (_, to) in made) Wake(to);
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> made)
        {
            var g = new GameObject(s.m_name) { layer = s.layer, m_tag = s.m_tag, m_active = s.m_active };
            if (s.m_transform is RectTransform) ToRectTransform(g);
            map[s] = g;
            map[s.m_transform] = g.m_transform;
            made.Add((s.m_transform, g.m_transform));
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                made.Add((c, n));
            }
            foreach (var ch in s.m_transform.m_children)
            {
                var cg = CopyTree(ch.m_gameObject, map, made);
                cg.m_transform.m_parent = g.m_transform;
                g.m_transform.m_children.Add(cg.m_transform);
            }
            return g;
        }

        // ---- serialized fields (Instantiate's copy, JsonUtility, assets) ----
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] stops = { typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        // The serialized fields, base class first: the engine's own (all but [NonSerialized]) and the scripts'
        // (public or [SerializeField], not [NonSerialized], static or readonly, of a type Unity serializes).
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var r)) return r;
            var levels = new List<FieldInfo[]>();
            for (var t = type; t != null && !stops.Contains(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                levels.Insert(0, t.GetFields(All).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral &&
                    (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))).ToArray());
            }
            return fieldCache[type] = levels.SelectMany(l => l).ToArray();
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (IsList(t)) return Element(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.Assembly == typeof(Engine).Assembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }
        static bool Element(Type e) => !e.IsArray && !IsList(e) && Serializable(e);
        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // As Unity's serializer does, a serialized field left null gets its empty value: "", an empty
        // array or list, a new UnityEvent or [Serializable] object.
        static void FillNulls(object o)
        {
            foreach (var f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType || t.IsAbstract) continue;
                f.SetValue(o, t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : CreateInstance(t));
            }
        }

        internal static object CreateInstance(Type t) =>
            t.IsValueType || t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
            if (from is Behaviour b) ((Behaviour)to).m_enabled = b.m_enabled;
        }

        // A deep copy of a serialized value; references to objects inside the copied hierarchy go to their copies.
        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is UnityEventBase e) return e.Copy(x => map.TryGetValue(x, out var y) ? y : x);
            if (depth > 10) return null;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (IsList(t))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) r.Add(Copy(x, map, depth + 1));
                return r;
            }
            if (t.IsValueType && t.Assembly == typeof(Engine).Assembly) return v;
            if (!Serializable(t)) return v;
            object n = CreateInstance(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        // ---- reset ----
        internal static void Reset()
        {
            // as when the player quits: the live objects get OnDisable and OnDestroy
            foreach (var g in gameObjects.Where(g => g.m_transform.m_parent == null).ToArray()) DestroyNow(g);
            foreach (var g in gameObjects.Concat(assets))
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            gameObjects.Clear(); assets.Clear(); components.Clear(); pending.Clear();
            toDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            buildDepth = assetDepth = frameCount = 0;
            activeScene = default;
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 1f / 60f;
            Time.timeScale = 1;
        }
    }
}
