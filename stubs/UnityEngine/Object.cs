// Stand-in for Unity's engine: Object, GameObject, Component, Transform, RectTransform and the script attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns; a destroyed object compares equal to null, as in Unity.</summary>
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        /// <summary>Destroys a GameObject or Component at the end of the frame (or after t seconds).</summary>
        public static void Destroy(Object obj, float t = 0f) { EngineLoop.ScheduleDestroy(obj, t); }
        [Obsolete("use Destroy")]
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

        /// <summary>
        /// Here any object in a hierarchy marks its whole root as kept, whereas Unity applies
        /// DontDestroyOnLoad only to root objects or components on them and logs a warning for the
        /// others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(go)) go.transform.root.gameObject.keep = true;
        }

        /// <summary>Components of type T on active objects of the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in EngineLoop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) { list.Add(g); continue; }
                foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        /// <summary>The copy keeps its local position, rotation and scale under parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }
        public static Object Instantiate(Object original) { return Clone(original, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent); }

        static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("Instantiate: nothing to copy (null or destroyed)");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component is copied field by field, so
            // reference fields such as collections stay shared with the original and the name
            // gains no "(Clone)", unlike Unity's Instantiate, which makes an independent copy.
            if (src == null) return (Object)original.MemberwiseClone();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Cloner.CloneTree(src, map);
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            Cloner.Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }
    }

    /// <summary>A node of the scene: a Transform plus components.</summary>
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool template;   // a prefab asset: not in the scene, no lifecycle
        internal bool keep;       // DontDestroyOnLoad
        internal Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool template)
        {
            this.name = name;
            this.template = template;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            if (!template) EngineLoop.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return selfActive && !template && (_transform._parent == null || _transform._parent.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy) EngineLoop.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = AddInternal(type);
            if (c is MonoBehaviour mb && !template) EngineLoop.Added(mb);
            return c;
        }

        /// <summary>Adds a component (and the ones it requires) without running its lifecycle.</summary>
        internal Component AddInternal(Type type)
        {
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform)) return ToRect();
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.needs) == null) AddInternal(rc.needs);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (!template && c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
            return c;
        }

        internal RectTransform ToRect()
        {
            if (_transform is RectTransform r) return r;
            var old = _transform;
            r = new RectTransform { go = this, _parent = old._parent, children = old.children, lp = old.lp, lr = old.lr, ls = old.ls };
            foreach (var ch in r.children) ch._parent = r;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = r;
            components[components.IndexOf(old)] = r;
            old.destroyed = true;
            _transform = r;
            return r;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }

        /// <summary>Depth-first: this object then its children (inactive ones only when asked).</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in _transform.children.ToArray())
                foreach (var g in ch.go.Walk(includeInactive)) yield return g;
        }

        /// <summary>Finds an active object by name, or by a path from a root ("UIRoot/HomeView/ClickArea").</summary>
        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            var roots = EngineLoop.objects.Where(g => !g.destroyed && g._transform._parent == null).ToArray();
            if (path.Contains("/"))
            {
                int i = path.IndexOf('/');
                string first = path.Substring(0, i), rest = path.Substring(i + 1);
                foreach (var r in roots)
                {
                    if (r.name != first) continue;
                    var t = r._transform.Find(rest);
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
                return null;
            }
            foreach (var r in roots)
                foreach (var g in r.Walk(false))
                    if (g.name == path) return g;
            return null;
        }
    }

    /// <summary>Base of all parts attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?._transform; } }
        public override string name { get { return go?.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    /// <summary>Position, rotation and scale of an object, and its place in the hierarchy.</summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return _parent == null ? lp : _parent.TransformPoint(lp); }
            set { lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? lr : _parent.rotation * lr; }
            set { lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Each axis is multiplied separately and parent rotation is ignored, so a rotated parent
        /// with unequal scale gives a different value than Unity's lossyScale.
        /// </summary>
        public Vector3 lossyScale { get { return _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = _parent == null ? p : _parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(ls.x == 0 ? 0 : v.x / ls.x, ls.y == 0 ? 0 : v.y / ls.y, ls.z == 0 ? 0 : v.z / ls.z);
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            if (was != go.activeInHierarchy) EngineLoop.ActiveChanged(go, !was);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is in this stub; Unity reorders root objects
            // within the scene.
            if (_parent == null) return;
            var list = _parent.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        /// <summary>Finds a descendant by a path of child names ("a/b"), inactive ones included.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    /// <summary>A Transform with a 2D size; anchoredPosition is the local x,y (anchors together at the centre).</summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 size = new Vector2(100, 100);
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
    }

    /// <summary>AddComponent of the marked type first adds the needed one when the object lacks it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type needs;
        public RequireComponent(Type needs) { this.needs = needs; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
