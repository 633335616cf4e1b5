// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): Unity's null for destroyed objects, Instantiate that clones
// a hierarchy, SendMessage by name and the component lifecycle, driven by Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// The type is given by its short name here, so a GameObject prints as "Cube (GameObject)",
        /// unlike Unity, which writes the full type name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }
        /// <summary>
        /// This stub marks the root of whatever object it is given, so passing a child keeps its
        /// whole root tree alive. Unity works only on root objects, or on components of root
        /// objects, and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return go.CloneHierarchy();
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                c.gameObject.CloneHierarchy(map);
                return map[c];
            }
            var copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (go != null && go.activeInHierarchy && awoken) Engine.Invoke(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal MonoBehaviour owner;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }
        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines.Where(c => c.owner == this)) co.done = true;
        }
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool _active = true;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (activeInHierarchy && !Engine.Building) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            foreach (var g in Hierarchy()) if (g.activeInHierarchy) { var t = g.GetComponent<T>(); if (t != null) return t; }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Hierarchy().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        /// <summary>This object and every descendant, depth first.</summary>
        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Hierarchy()) yield return g;
        }

        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            var before = activeInHierarchy;
            if (!value && before) Engine.Deactivate(this);
            _active = value;
            if (value && activeInHierarchy && !Engine.Building) Engine.ActivateHierarchy(this);
        }

        /// <summary>
        /// Only an exact match of the whole name is found here. Unity also takes a path with '/'
        /// and walks down the hierarchy along it.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            var received = false;
            if (activeInHierarchy)
                foreach (var c in components.OfType<MonoBehaviour>().ToList())
                    if (Engine.Invoke(c, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map = null)
        {
            map = map ?? new Dictionary<Object, Object>();
            var building = Engine.Building;
            Engine.Building = true;
            var copy = CopyTree(map, null);
            copy.name = name + "(Clone)";
            foreach (var g in copy.Hierarchy())
                foreach (var c in g.components)
                    foreach (var f in Engine.Fields(c.GetType()))
                        if (!(c is Transform)) f.SetValue(c, Engine.CloneValue(f.GetValue(c), map, 0));
            Engine.Building = building;
            if (!building && copy.activeInHierarchy) Engine.ActivateHierarchy(copy);
            return copy;
        }

        GameObject CopyTree(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(name) { _active = _active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyFrom(transform);
            copy.transform.SetParent(parent, false);
            foreach (var c in components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)c.ShallowCopy();
                cc.awoken = cc.started = false;
                cc.destroyed = false;
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in transform.children.ToList()) child.gameObject.CopyTree(map, copy.transform);
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        internal void CopyFrom(Transform t)
        {
            localPosition = t.localPosition;
            localScale = t.localScale;
            localRotation = t.localRotation;
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        /// <summary>
        /// With worldPositionStays only the world position is carried over in this stub; local
        /// rotation and scale are left as they were. Unity also keeps the world rotation and scale
        /// when it reparents.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            if (_parent != null) _parent.children.Remove(this);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>
        /// Only direct children whose name matches exactly are searched here. Unity's
        /// Transform.Find also takes a path such as "a/b" and walks down through the children along
        /// it.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (var c in children) if (c.gameObject.name == n) return c;
            return null;
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        /// <summary>
        /// The parent's scale is multiplied into this one axis by axis and rotation is ignored, so
        /// a rotated parent with non-uniform scale gives a different value than Unity, which
        /// accounts for rotation in lossyScale.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = _parent == null ? p : _parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (local - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    /// <summary>
    /// The frame loop of the stand-in engine. The Player and the tests call Step; Unity's order is
    /// kept: Awake and OnEnable on activation, Start before the first Update, coroutines after
    /// Update, destroys and scene loads at the end of the frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static bool Building;
        static readonly List<KeyValuePair<Action, int>> later = new List<KeyValuePair<Action, int>>();

        /// <summary>Runs an action in a later frame (how the stand-in services answer).</summary>
        public static void Later(Action action, int frames = 1) { later.Add(new KeyValuePair<Action, int>(action, FrameCount + frames)); }
        public static int FrameCount { get; private set; }

        /// <summary>Every live GameObject, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed).ToList(); } }

        /// <summary>Builds objects without waking them, then wakes them as a loaded scene.</summary>
        public static void Build(Action builder)
        {
            var before = objects.Count;
            Building = true;
            try { builder(); }
            finally { Building = false; }
            foreach (var g in objects.Skip(before).ToList())
                if (g.transform.parent == null && g.activeInHierarchy) ActivateHierarchy(g);
        }

        public static void Step()
        {
            WWW.WaitPending();
            Time.Advance();
            FrameCount++;
            var live = LiveBehaviours().ToList();
            foreach (var b in live)
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    var r = Call(b, "Start", null, out var found);
                    if (r is IEnumerator e) b.StartCoroutine(e);
                }
            foreach (var b in live) if (b.started && b.isActiveAndEnabled) Invoke(b, "Update");
            foreach (var co in coroutines.ToList()) if (!co.done) Resume(co);
            coroutines.RemoveAll(c => c.done);
            var due = later.Where(l => l.Value <= FrameCount).ToList();
            later.RemoveAll(l => l.Value <= FrameCount);
            foreach (var l in due) l.Key();
            Input.EndFrame();
            foreach (var d in destroys.Where(d => d.Value <= Time.time + 1e-5f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            SceneManagement.SceneManager.EndFrame();
        }

        public static void Run(int frames) { for (var i = 0; i < frames; i++) Step(); }
        public static void RunSeconds(float seconds) { Run(Mathf.CeilToInt(seconds / Time.deltaTime)); }

        /// <summary>Sends a message to every live behaviour, such as OnApplicationPause.</summary>
        public static void Broadcast(string method, object value = null)
        {
            foreach (var b in LiveBehaviours().ToList()) if (b.isActiveAndEnabled) Invoke(b, method, value);
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed && b.awoken);
        }

        internal static void ActivateHierarchy(GameObject root)
        {
            foreach (var g in root.Hierarchy().ToList())
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToList()) Activate(c);
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Invoke(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Invoke(c, "OnEnable");
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var g in root.Hierarchy().ToList())
                if (g.activeInHierarchy)
                    foreach (var c in g.components.OfType<Behaviour>().ToList())
                    {
                        if (c.awoken && c.enabled) Invoke(c, "OnDisable");
                        foreach (var co in coroutines.Where(x => x.owner == c)) co.done = true;
                    }
        }

        internal static void ScheduleDestroy(Object obj, float at) { destroys.Add(new KeyValuePair<Object, float>(obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in go.Hierarchy().ToList())
                {
                    foreach (var c in g.components) { if (c.awoken) Invoke(c, "OnDestroy"); c.destroyed = true; }
                    g.destroyed = true;
                }
                go.transform.SetParent(null, false);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy) Invoke(c, "OnDisable");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad (a scene change).</summary>
        internal static void UnloadScene()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            destroys.RemoveAll(d => d.Key.destroyed);
        }

        /// <summary>Ends the program's run: OnApplicationQuit, then everything is destroyed.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            WWW.WaitPending();
            PlayerPrefs.Save();
        }

        internal static bool Invoke(Component c, string method, object value = null)
        {
            Call(c, method, value, out var found);
            return found;
        }

        static object Call(Component c, string method, object value, out bool found)
        {
            found = false;
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == method && m.GetParameters().Length <= 1).ToList();
                var m1 = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                         ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0)
                         ?? methods.FirstOrDefault();
                if (m1 == null) continue;
                found = true;
                var ps = m1.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
                try { return m1.Invoke(c, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            }
            return null;
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.Parse(type, value.ToString());
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!moved) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y is WaitForSeconds w ? (object)(Time.time + w.seconds) : y;
                return;
            }
            co.done = true;
        }

        static void Resume(Coroutine co)
        {
            if (co.owner == null || co.owner.destroyed) { co.done = true; return; }
            var w = co.waiting;
            if (w is float until && Time.time + 1e-5f < until) return;
            if (w is WWW www && !www.isDone) return;
            if (w is Coroutine other && !other.done) return;
            Advance(co);
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>Copies a field value for a clone, re-pointing references inside the cloned hierarchy.</summary>
        internal static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : v;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (var i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CloneValue(item, map, depth + 1));
                return list;
            }
            if (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t))
            {
                var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        /// <summary>Forgets every object, coroutine and pending destroy (a new run of the program).</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            later.Clear();
            FrameCount = 0;
            Time.Reset();
        }
    }
}
