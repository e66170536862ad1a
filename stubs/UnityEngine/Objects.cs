// Part of the stand-in for the Unity engine: objects, game objects, components and the script
// messages (Awake, OnEnable, Start, Update, ..., OnDisable, OnDestroy) that the player sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        internal int _id = ++_nextId;
        internal bool _destroyed;

        public string name { get; set; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return _id; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Player.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            SceneState.DestroyNow(obj, true);
        }

        public static Object Instantiate(Object original)
        {
            return SceneState.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)SceneState.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)SceneState.Instantiate(original, position, rotation);
        }

        internal Object CloneWhole()
        {
            var copy = (Object)MemberwiseClone();
            copy._id = ++_nextId;
            copy._destroyed = false;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return SceneState.LiveComponents(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = SceneState.LiveComponents(type).ToList();
            var array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        /// <summary>While a copy is being built, its components get no messages.</summary>
        internal bool _building;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        private GameObject(string name, bool isAsset)
        {
            this.name = name;
            _isAsset = isAsset;
            tag = "Untagged";
            var t = new Transform();
            t._gameObject = this;
            t.name = name;
            _components.Add(t);
            if (!isAsset) SceneState.Objects.Add(this);
        }

        /// <summary>An asset (a prefab): not in the scene, and its components get no messages.</summary>
        internal static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

        public Transform transform { get { return (Transform)_components[0]; } }

        public GameObject gameObject { get { return this; } }

        public string tag { get; set; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || _isAsset) return false;
                for (Transform t = transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return true;
            }
        }

        internal bool Live { get { return activeInHierarchy && !_building; } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = Live;
            _activeSelf = value;
            SceneState.ActiveChanged(this, was);
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            c.name = name;
            _components.Add(c);
            if (c is MonoBehaviour mb) SceneState.Behaviours.Add(mb);
            if (Live) SceneState.Wake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var c in _components.OfType<MonoBehaviour>().ToList())
            {
                var m = Messages.Find(c.GetType(), methodName, value == null ? -1 : 1);
                if (m == null) continue;
                received = true;
                Messages.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Only a match on the whole name is tried. A name containing '/' is not walked as a
            // hierarchy path, as Unity does.
            return SceneState.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // This stub has no list of defined tags, so an unknown tag simply gives null here.
            // Unity throws for a tag that is not defined.
            return SceneState.Objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject.transform; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t._gameObject.activeInHierarchy) return;
            found.AddRange(t._gameObject.GetComponents<T>());
            foreach (var child in t._children.ToList()) Collect(child, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy) continue;
                var c = t._gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && _gameObject.Live && mb._awoken)
                    Messages.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value == null ? -1 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.Root == routine); }

        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.MethodName == methodName); }

        public void Invoke(string methodName, float time) { Player.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Player.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { Player.CancelInvokes(this, null); }

        public void CancelInvoke(string methodName) { Player.CancelInvokes(this, methodName); }
    }

    /// <summary>
    /// Only Self is declared here, while Unity's Space also has World.
    /// </summary>
    public enum Space { Self = 1 }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }

        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }

        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } }

        public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }

        public int childCount { get { return _children.Count; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (_parent == newParent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = _gameObject.Live;
            if (_parent != null) _parent._children.Remove(this);
            _parent = newParent;
            if (newParent != null) newParent._children.Add(this);
            // Only world position and rotation are restored. Unity also adjusts localScale so that
            // the world scale stays the same, which this stub does not.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            SceneState.ActiveChanged(_gameObject, was);
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            // relativeTo is ignored, so the turn is always applied about local axes. This matches
            // Unity only for Space.Self.
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            // relativeTo is ignored, so the move is always along local axes. This matches Unity
            // only for Space.Self.
            position += rotation * translation;
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                t = t._children.FirstOrDefault(c => c.name == part && !c._destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub, while Unity's HeaderAttribute keeps it in a
        /// field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped in this stub, while Unity's RangeAttribute stores them in
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>Finds the script messages by name, private ones too, and calls them.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> Cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>argCount -1: any method of that name taking none or one parameter.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (Cache.TryGetValue(key, out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethod)
                    .OrderBy(m => m.GetParameters().Length == argCount ? 0 : 1)
                    .FirstOrDefault(m => argCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length <= argCount);
                if (found != null) break;
            }
            Cache[key] = found;
            return found;
        }

        internal static bool Send(MonoBehaviour target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null || m.GetParameters().Length != args.Length) return false;
            Call(target, m, args.Length == 0 ? null : args);
            return true;
        }

        internal static void Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine) Coroutines.Start(target, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    /// <summary>The loaded scene: its game objects and scripts, and their lifecycle.</summary>
    internal static class SceneState
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            foreach (var g in Objects.ToList())
            {
                if (!g.Live) continue;
                foreach (var c in g._components)
                    if (type.IsInstanceOfType(c) && !c._destroyed) yield return c;
            }
        }

        internal static void Wake(Component c)
        {
            if (c is ParticleSystem ps) ps.playing = true;
            if (!(c is MonoBehaviour mb) || mb._destroyed) return;
            if (!mb._awoken)
            {
                mb._awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb._enabled && mb._gameObject.Live && !mb._destroyed) Messages.Send(mb, "OnEnable");
        }

        private static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (var child in g.transform._children.ToList())
                foreach (var d in Hierarchy(child._gameObject)) yield return d;
        }

        internal static void ActiveChanged(GameObject g, bool wasLive)
        {
            bool now = g.Live;
            if (wasLive == now) return;
            foreach (var o in Hierarchy(g).ToList())
            {
                if (o != g && !o._activeSelf) continue;
                foreach (var c in o._components.ToList())
                {
                    if (now) Wake(c);
                    else if (c is ParticleSystem ps) ps.playing = false;
                    else if (c is MonoBehaviour mb)
                    {
                        Coroutines.Stop(mb, x => true);
                        if (mb._awoken && mb._enabled) Messages.Send(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj, bool withMessages)
        {
            if (obj._destroyed) return;
            if (obj is GameObject g)
            {
                var all = Hierarchy(g).ToList();
                if (withMessages)
                {
                    foreach (var o in all)
                        foreach (var mb in o._components.OfType<MonoBehaviour>().ToList())
                            if (o.Live && mb._awoken && mb._enabled && !mb._destroyed) Messages.Send(mb, "OnDisable");
                    foreach (var o in all)
                        foreach (var mb in o._components.OfType<MonoBehaviour>().ToList())
                            if (mb._awoken && !mb._destroyed) Messages.Send(mb, "OnDestroy");
                }
                if (g.transform._parent != null) g.transform._parent._children.Remove(g.transform);
                g.transform._parent = null;
                foreach (var o in all)
                {
                    foreach (var c in o._components) Forget(c);
                    o._destroyed = true;
                    Objects.Remove(o);
                }
            }
            else if (obj is Transform t)
            {
                // Here, destroying a Transform destroys its whole game object. Unity refuses to
                // destroy a Transform component and logs an error instead.
                DestroyNow(t._gameObject, withMessages);
            }
            else if (obj is Component c)
            {
                if (withMessages && c is MonoBehaviour mb && mb._awoken)
                {
                    if (c._gameObject.Live && mb._enabled) Messages.Send(mb, "OnDisable");
                    Messages.Send(mb, "OnDestroy");
                }
                Forget(c);
                c._gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void Forget(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, x => true);
                Player.CancelInvokes(mb, null);
                Behaviours.Remove(mb);
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?._gameObject;
            if (source == null)
            {
                var copy = original.CloneWhole();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyObjects(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (var o in Hierarchy(root).ToList()) o._building = false;
            ActiveChanged(root, false);
            return map[original];
        }

        private static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy._building = true;
            copy._activeSelf = source._activeSelf;
            copy.tag = source.tag;
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (var c in source._components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = copy;
                cc.name = copy.name;
                copy._components.Add(cc);
                if (cc is MonoBehaviour mb) Behaviours.Add(mb);
                if (c is Behaviour b) ((Behaviour)cc)._enabled = b._enabled;
                map[c] = cc;
            }
            foreach (var child in from._children)
            {
                var childCopy = CopyObjects(child._gameObject, map);
                childCopy.transform._parent = to;
                to._children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: for scripts, their public and [SerializeField] fields; for the
        /// engine's own components, all their state. References inside the copied hierarchy are pointed
        /// at the copies.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static bool Serializable(Type type)
        {
            // Every struct counts as serializable here. Unity serializes only structs marked
            // [Serializable] and its own value types, so in a Unity clone other struct fields keep
            // their defaults rather than being copied.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
            return type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsValueType) return value;
            var copy = Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
            return copy;
        }
    }
}
