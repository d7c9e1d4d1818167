// Stand-in for Unity's engine: Behaviour, MonoBehaviour and its lifecycle, coroutines, Invoke, Time, the frame loop (EngineLoop) and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled { get { return _enabled; } set { if (_enabled != value) { _enabled = value; EnabledChanged(); } } }
        public bool isActiveAndEnabled { get { return _enabled && go != null && !destroyed && go.activeInHierarchy; } }
        internal virtual void EnabledChanged() { }
    }

    /// <summary>Base of scripts: Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy are found by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awakened, started, enableCalled;

        internal override void EnabledChanged()
        {
            if (!awakened || destroyed || !go.activeInHierarchy) return;
            if (enabled && !enableCalled) { enableCalled = true; EngineLoop.Call(this, "OnEnable"); }
            else if (!enabled && enableCalled) { enableCalled = false; EngineLoop.Call(this, "OnDisable"); }
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.Find(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("StartCoroutine: " + GetType().Name + " has no routine " + methodName); return null; }
            return EngineLoop.Start(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.name == methodName); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { EngineLoop.invokes.Add(new EngineLoop.InvokeItem { target = this, name = methodName, at = Time.time + time, rate = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.invokes.Add(new EngineLoop.InvokeItem { target = this, name = methodName, at = Time.time + time, rate = repeatRate }); }
        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.target == (object)this && i.name == methodName); }
    }

    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Waits unscaled time (1/30 s a frame whatever the timeScale): the coroutine runs it as a nested
    /// routine that goes on while the time has not yet passed.
    /// </summary>
    public sealed class WaitForSecondsRealtime : IEnumerator
    {
        readonly float seconds;
        float end = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext()
        {
            if (end < 0) end = Time.realtimeSinceStartup + seconds;
            if (Time.realtimeSinceStartup < end - 1e-4f) return true;
            end = -1;
            return false;
        }
        void IEnumerator.Reset() { end = -1; }
    }

    /// <summary>A running coroutine; yield it to wait until it ends.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done, endOfFrame;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutine waitCo;
        internal AsyncOperation waitOp;
        internal Coroutine() { }

        internal bool Ready(bool endPhase)
        {
            if (endPhase) return endOfFrame;
            return !endOfFrame && Time.frameCount >= resumeFrame && Time.time >= resumeTime - 1e-4f
                && (waitCo == null || waitCo.done) && (waitOp == null || waitOp.isDone);
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        internal void Advance()
        {
            endOfFrame = false; waitCo = null; waitOp = null; resumeTime = 0;
            resumeFrame = Time.frameCount + 1;
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e) { done = true; Debug.LogException(e); return; }
            if (done) return;
            object y = routine.Current;
            if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
            else if (y is WaitForEndOfFrame) endOfFrame = true;
            else if (y is Coroutine c) waitCo = c;
            else if (y is IEnumerator e) waitCo = EngineLoop.Start(owner, e, null);
            else if (y is AsyncOperation op) waitOp = op;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each EngineLoop.Step adds one to frameCount and this fixed 1/30 s, times timeScale, to
        /// time. It also adds 1/30 s to realtimeSinceStartup, whatever the wall clock does. In
        /// Unity these values follow real elapsed time.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        static float? dt, scale;
        public static float deltaTime { get { return dt ?? FrameTime; } internal set { dt = value; } }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get { return scale ?? 1f; } set { scale = value; } }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The frame loop (stand-in only): Step runs one frame, Reset clears the world.
    /// </summary>
    public static class EngineLoop
    {
        internal class InvokeItem { public MonoBehaviour target; public string name; public float at, rate; }

        // Made on first use, so a reset of static fields leaves a working, empty engine.
        static List<GameObject> objs;
        static List<MonoBehaviour> behs;
        static List<Coroutine> cors;
        static List<InvokeItem> invs;
        static List<KeyValuePair<Object, float>> dests;
        static AutoResetEvent wakeEvent;
        internal static List<GameObject> objects { get { return objs ?? (objs = new List<GameObject>()); } }
        internal static List<MonoBehaviour> behaviours { get { return behs ?? (behs = new List<MonoBehaviour>()); } }
        internal static List<Coroutine> coroutines { get { return cors ?? (cors = new List<Coroutine>()); } }
        internal static List<InvokeItem> invokes { get { return invs ?? (invs = new List<InvokeItem>()); } }
        static List<KeyValuePair<Object, float>> destroys { get { return dests ?? (dests = new List<KeyValuePair<Object, float>>()); } }
        /// <summary>Signalled by background work (web requests) so a waiting frame wakes up.</summary>
        internal static AutoResetEvent wake { get { return wakeEvent ?? (wakeEvent = new AutoResetEvent(false)); } }

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, destroys.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.deltaTime = Time.FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.FrameTime;
            Networking.UnityWebRequest.PublishAll();
            SceneManagement.SceneManager.ProcessPending();

            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awakened && b.isActiveAndEnabled)
                {
                    b.started = true;
                    var m = Find(b.GetType(), "Start", 0);
                    if (m == null) continue;
                    try { if (m.Invoke(b, null) is IEnumerator e) Start(b, e, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");

            foreach (var i in invokes.ToArray())
            {
                if (i.at > Time.time + 1e-4f || !invokes.Contains(i)) continue;
                if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                Call(i.target, i.name);
            }
            RunCoroutines(false);
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            RunCoroutines(true);

            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time + 1e-4f) { destroys.Remove(d); DestroyNow(d.Key); }
        }

        /// <summary>Destroys every object and clears scenes, coroutines, invokes, time and loaded assets.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g._transform._parent == null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            Networking.UnityWebRequest.AbortAll();
            SceneManagement.SceneManager.Clear();
            Time.time = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0; Time.timeScale = 1; Time.deltaTime = Time.FrameTime;
            Resources.ClearCache();
            PlayerPrefs.Forget();
        }

        /// <summary>Resumes the ready coroutines; in the normal phase again while one ends, so its waiting caller goes on this frame.</summary>
        static void RunCoroutines(bool endPhase)
        {
            bool ended;
            do
            {
                ended = false;
                foreach (var c in coroutines.ToArray())
                {
                    if (c.done || c.owner.destroyed) { coroutines.Remove(c); continue; }
                    if (!c.Ready(endPhase)) continue;
                    c.Advance();
                    if (c.done) { coroutines.Remove(c); ended = !endPhase; }
                }
            } while (ended);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: " + owner.name + " is inactive, the routine does not run");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            c.Advance();
            if (c.done) coroutines.Remove(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == (object)owner && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        static Dictionary<(Type, string, int), MethodInfo> methodCache;
        static Dictionary<(Type, string, int), MethodInfo> methods { get { return methodCache ?? (methodCache = new Dictionary<(Type, string, int), MethodInfo>()); } }
        /// <summary>A method by name on the most-derived declaration (private ones included), as Unity finds messages.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
            return methods[key] = m;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            var m = Find(b.GetType(), name, 0);
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>A component added by AddComponent: Awake and OnEnable when its object is active.</summary>
        internal static void Added(MonoBehaviour b)
        {
            if (b.go.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.go.activeInHierarchy) return;
            if (!b.awakened) { b.awakened = true; Call(b, "Awake"); }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
        }

        /// <summary>The object's activeInHierarchy flipped: wake/enable or disable its subtree.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.template) return;
            foreach (var g in Subtree(go))
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (nowActive) Wake(b);
                    else if (!g.activeInHierarchy)
                    {
                        StopCoroutines(b, c => true);
                        if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                    }
                }
        }

        /// <summary>go and the descendants reached through active-self children.</summary>
        static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
                foreach (var ch in list[i]._transform.children)
                    if (ch.go.selfActive) list.Add(ch.go);
            return list;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject || obj is Component) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else obj.destroyed = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            // Destroying a Transform here takes down its whole GameObject with all descendants.
            // Unity refuses to destroy a Transform and logs an error saying to destroy the
            // GameObject instead.
            if (obj is Transform tr) obj = tr.go;
            if (obj is Component comp)
            {
                if (comp is MonoBehaviour b) Kill(b);
                comp.go.components.Remove(comp);
                comp.destroyed = true;
                return;
            }
            if (!(obj is GameObject go)) { obj.destroyed = true; return; }
            var all = new List<GameObject> { go };
            for (int i = 0; i < all.Count; i++) all.AddRange(all[i]._transform.children.Select(c => c.go));
            foreach (var g in all)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                    if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
            foreach (var g in all)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Kill(b);
            go._transform._parent?.children.Remove(go._transform);
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        static void Kill(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
            StopCoroutines(b, c => true);
            invokes.RemoveAll(i => i.target == (object)b);
            if (b.awakened) Call(b, "OnDestroy");
            b.destroyed = true;
            behaviours.Remove(b);
        }
    }

    /// <summary>Instantiate's deep copy: the hierarchy, each component's fields, references inside the tree remapped.</summary>
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Copy(src, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            return root;
        }

        static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(s.name, false) { selfActive = s.selfActive };
            if (s._transform is RectTransform sr) g.ToRect().size = sr.size;
            Transform t = g._transform;
            t.lp = s._transform.lp; t.lr = s._transform.lr; t.ls = s._transform.ls;
            if (parent != null) { t._parent = parent; parent.children.Add(t); }
            map[s] = g; map[s._transform] = t;
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                if (n is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var ch in s._transform.children) Copy(ch.go, t, map, pairs);
            return g;
        }

        /// <summary>Runs Awake/OnEnable over a fresh clone once it is placed.</summary>
        internal static void Activate(GameObject root)
        {
            if (root.activeInHierarchy) EngineLoop.ActiveChanged(root, true);
        }

        static Dictionary<Type, FieldInfo[]> fields;
        static Dictionary<Type, FieldInfo[]> fieldCache { get { return fields ?? (fields = new Dictionary<Type, FieldInfo[]>()); } }
        internal static FieldInfo[] Fields(Type type, Type stop)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            // Public and private instance fields are collected alike; only readonly and
            // [NonSerialized] ones are skipped. Unity's Instantiate copies only serialized fields
            // (public or [SerializeField]). So a plain private field, or an auto-property's
            // backing field, takes the source's value in the clone here. In Unity it keeps
            // whatever the clone's constructor and initializers set.
            for (var t = type; t != null && t != stop && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => !x.IsInitOnly && !x.IsDefined(typeof(NonSerializedAttribute))));
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            if (s is Behaviour sb) ((Behaviour)d)._enabled = sb._enabled;
            foreach (var f in Fields(s.GetType(), null))
            {
                object v = f.GetValue(s);
                if (TryCopy(v, map, 0, out object nv)) f.SetValue(d, nv);
            }
        }

        /// <summary>Copies a field value; false for values Unity would not serialize (the clone keeps its own).</summary>
        static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            // A null value stays null in the clone here. Unity's serializer does not keep null for
            // fields of a [Serializable] class type, arrays or lists. A clone made by Instantiate
            // in Unity gets a fresh object or an empty collection instead.
            if (v == null || depth > 8) return v == null;
            if (v is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return true;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, depth + 1, out var e)) na.SetValue(e, i);
                result = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(TryCopy(x, map, depth + 1, out var e) ? e : null);
                result = nl;
                return true;
            }
            if (v is Delegate || (t.Namespace ?? "").StartsWith("System") || !t.IsDefined(typeof(SerializableAttribute), false)) return false;
            object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            foreach (var f in Fields(t, typeof(object)))
                if (TryCopy(f.GetValue(v), map, depth + 1, out var e)) f.SetValue(n, e);
            result = n;
            return true;
        }
    }
}
