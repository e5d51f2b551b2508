// Stand-in for the game engine (not the real engine): objects, components, transforms, life cycle, messages, coroutines, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>Marks engine runtime state that Instantiate does not copy.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NoCopyAttribute : Attribute { }

    public class Object
    {
        internal int _epoch = Engine.epoch;
        internal bool _destroyed;
        string _name = "";

        /// <summary>Destroyed, or left over from before the last Host.Reset.</summary>
        internal bool IsDead => _destroyed || _epoch != Engine.epoch;

        public virtual string name { get { return _name; } set { _name = value ?? ""; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDead, bNull = b is null || b.IsDead;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => !(exists is null) && !exists.IsDead;
        public override bool Equals(object other) => other is null ? IsDead : other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Engine.Instantiate(original, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Engine.Instantiate(original, position, rotation);

        /// <summary>Takes effect at the frame's end (OnDisable, OnDestroy then).</summary>
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go._transform._parent != null)
            {
                Console.WriteLine("[error] DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _assetRoot;
        internal bool _kept;
        string _tag = "Untagged";

        /// <summary>With typeof(RectTransform) among the types, the transform is a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            _transform = rect ? new RectTransform() : new Transform();
            Engine.Attach(this, _transform);
            if (components != null)
                foreach (Type t in components)
                    if (t != typeof(RectTransform) && t != typeof(Transform))
                        AddComponent(t);
        }

        public Transform transform => _transform;
        public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (IsDead || !_activeSelf) return false;
                Transform p = _transform._parent;
                return p == null ? !_assetRoot : p._gameObject.activeInHierarchy;
            }
        }
        internal bool IsAsset
        {
            get
            {
                Transform t = _transform;
                while (t._parent != null) t = t._parent;
                return t._gameObject._assetRoot;
            }
        }

        public void SetActive(bool value)
        {
            if (IsDead || _activeSelf == value) return;
            _activeSelf = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(_transform is RectTransform))
                    Engine.ReplaceWithRectTransform(this);
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            if (c is MonoBehaviour mb) Engine.Sync(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t && !c.IsDead) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in _components)
                if (c is T t && !c.IsDead) list.Add(t);
            return list.ToArray();
        }

        /// <summary>The first active scene object with this name.</summary>
        public static GameObject Find(string name)
        {
            // Only an exact whole-name match counts here, so a path with '/' finds nothing, while
            // Unity walks such a path down the hierarchy.
            foreach (GameObject go in Engine.objects)
                if (!go.IsDead && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>The first active scene object with this tag.</summary>
        public static GameObject FindWithTag(string tag)
        {
            // An undefined tag just gives null in this stub, unlike Unity, which throws a
            // UnityException for it.
            foreach (GameObject go in Engine.objects)
                if (!go.IsDead && go._tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>Calls the method on every MonoBehaviour of this object, active or not.</summary>
        public void SendMessage(string methodName, object value = null) => Engine.SendMessage(this, methodName, value);
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;
        public string tag => _gameObject.tag;
        public override string name
        {
            get { return _gameObject != null ? _gameObject.name : base.name; }
            set { if (_gameObject != null) _gameObject.name = value; else base.name = value; }
        }
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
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
                if (this is MonoBehaviour mb) Engine.Sync(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _live, _started, _deferred;

        /// <summary>Runs the first step at once; later steps run in the frame's coroutine phase.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = new Vector3(1f, 1f, 1f);

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.LocalToWorld(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.WorldToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : Quaternion.Mul(_parent.rotation, _localRotation); }
            set { _localRotation = _parent == null ? value : Quaternion.Mul(Quaternion.Inverse(_parent.rotation), value); }
        }

        public Transform parent => _parent;
        public int childCount => _children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count) throw new UnityException("Transform child out of bounds");
            return _children[index];
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>worldPositionStays keeps world position and rotation (the local scale is kept as it is).</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (IsDead || parent == _parent) return;
            for (Transform t = parent; t != null; t = t._parent)
                if (t == this) throw new UnityException("Cannot make a transform its own ancestor");
            Vector3 pos = position;
            Quaternion rot = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            // Unity also changes the local scale so that the world scale stays the same; here the
            // local scale is left as it was.
            if (worldPositionStays) { position = pos; rotation = rot; }
            Engine.RefreshTree(_gameObject);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = Quaternion.Normalize(Quaternion.Mul(_localRotation, Quaternion.Euler(xAngle, yAngle, zAngle)));
        }

        Vector3 LocalToWorld(Vector3 p)
        {
            Vector3 v = _localPosition + Quaternion.Rotate(_localRotation, Vector3.Scale(_localScale, p));
            return _parent == null ? v : _parent.LocalToWorld(v);
        }

        Vector3 WorldToLocal(Vector3 p)
        {
            Vector3 v = _parent == null ? p : _parent.WorldToLocal(p);
            v = Quaternion.Rotate(Quaternion.Inverse(_localRotation), v - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    public class RectTransform : Transform { }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    // ------------------------------------------------------------------ coroutines and yield instructions

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal string _label;
        internal bool _done;
        internal long _lastFrame;
        internal object _wait;
        internal double _resumeAt;
        internal Coroutine() { }
    }

    // ------------------------------------------------------------------ the engine's state and loop

    internal static class Engine
    {
        internal const float FixedStep = 0.02f;
        internal const double StepSeconds = 0.02;

        internal static int epoch;
        internal static long frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly HashSet<Object> pendingSet = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int? pendingScene;
        internal static int activeScene = -1;
        internal static bool building;
        static readonly List<MonoBehaviour> buildCreated = new List<MonoBehaviour>();

        internal static void Reset()
        {
            epoch++;
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingSet.Clear();
            buildCreated.Clear();
            pendingScene = null;
            activeScene = -1;
            building = false;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            GUI._fields.Clear();
            Random.Reset();
        }

        internal static void Attach(GameObject go, Component c)
        {
            c._gameObject = go;
            go._components.Add(c);
            components.Add(c);
            if (building && c is MonoBehaviour mb)
            {
                mb._deferred = true;
                buildCreated.Add(mb);
            }
        }

        internal static void ReplaceWithRectTransform(GameObject go)
        {
            Transform old = go._transform;
            var rt = new RectTransform
            {
                _localPosition = old._localPosition,
                _localRotation = old._localRotation,
                _localScale = old._localScale,
                _parent = old._parent
            };
            rt._children.AddRange(old._children);
            foreach (Transform child in rt._children) child._parent = rt;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            rt._gameObject = go;
            go._components[go._components.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            go._transform = rt;
            old._destroyed = true;
        }

        // ---------------- life cycle

        /// <summary>Brings one behaviour's Awake/OnEnable/OnDisable in line with its object's state.</summary>
        internal static void Sync(MonoBehaviour mb)
        {
            GameObject go = mb._gameObject;
            if (mb.IsDead || mb._deferred || go == null) return;
            if (!mb._awoken)
            {
                if (!go.activeInHierarchy) return;
                mb._awoken = true;
                Message(mb, "Awake");
                if (mb.IsDead) return;
            }
            bool want = mb._enabled && go.activeInHierarchy;
            if (want && !mb._live)
            {
                mb._live = true;
                Message(mb, "OnEnable");
            }
            else if (!want && mb._live)
            {
                mb._live = false;
                Message(mb, "OnDisable");
            }
        }

        static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t._gameObject);
                foreach (Transform child in t._children.ToArray()) Walk(child);
            }
            Walk(root._transform);
            return list;
        }

        internal static void RefreshTree(GameObject root)
        {
            var monos = new List<MonoBehaviour>();
            foreach (GameObject go in Subtree(root))
                foreach (Component c in go._components)
                    if (c is MonoBehaviour mb) monos.Add(mb);
            foreach (MonoBehaviour mb in monos) Sync(mb);
            foreach (Coroutine co in coroutines)
                if (!co._done && !OwnerAlive(co)) co._done = true;
        }

        static bool OwnerAlive(Coroutine co) =>
            !co._owner.IsDead && co._owner._gameObject != null && co._owner._gameObject.activeInHierarchy;

        static MonoBehaviour[] Monos() => components.OfType<MonoBehaviour>().Where(m => !m.IsDead).ToArray();

        static bool ActiveAndEnabled(MonoBehaviour mb) =>
            !mb.IsDead && mb._enabled && mb._gameObject != null && mb._gameObject.activeInHierarchy;

        // ---------------- one frame

        internal static void Frame()
        {
            // Destroys and a load asked for between frames (a host click, test code) complete first, as the end
            // of the frame in which the engine would have handled that click.
            ProcessDestroys();
            if (pendingScene.HasValue) LoadPendingScene();

            frame++;
            Time._time += StepSeconds * Time.timeScale;

            foreach (MonoBehaviour mb in Monos())
                if (mb._awoken && !mb._started && ActiveAndEnabled(mb))
                {
                    mb._started = true;
                    Message(mb, "Start");
                }

            if (Time.timeScale > 0f)
            {
                // Exactly one FixedUpdate step runs per frame here, and none while timeScale is 0;
                // Unity runs as many fixed steps as the elapsed time calls for, which can be none
                // or several.
                RunPhase("FixedUpdate");
                foreach (Rigidbody rb in components.OfType<Rigidbody>().ToArray())
                    if (!rb.IsDead && rb._gameObject.activeInHierarchy)
                        rb.transform.position = rb.transform.position + rb.velocity * FixedStep;
            }

            RunPhase("Update");
            RunCoroutines();
            RunPhase("LateUpdate");
            GUI._fields.Clear();
            // OnGUI runs once per frame here; Unity calls it several times per frame, once for
            // layout and once per event.
            RunPhase("OnGUI");

            ProcessDestroys();
            if (pendingScene.HasValue) LoadPendingScene();
        }

        static void RunPhase(string message)
        {
            foreach (MonoBehaviour mb in Monos())
                if (mb._started && ActiveAndEnabled(mb))
                    Message(mb, message);
        }

        // ---------------- messages

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The method with that name on the most derived class that declares one, any visibility.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
            {
                int bestScore = -1;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    int required = ps.Count(p => !p.IsOptional);
                    int score = ps.Length == argCount ? 3 : (argCount < ps.Length && argCount >= required) ? 2 : argCount > ps.Length ? 1 : 0;
                    if (score > bestScore) { bestScore = score; best = m; }
                }
            }
            methodCache[key] = best;
            return best;
        }

        /// <summary>Calls a message if the behaviour has it; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Message(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return false;
            Call(mb, m, args);
            return true;
        }

        static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(mb, Adapt(m.GetParameters(), args));
            }
            catch (Exception e)
            {
                PrintException(mb.GetType().Name + "." + m.Name, e);
                return;
            }
            if (result is IEnumerator routine) StartCoroutine(mb, routine, m.Name);
        }

        static object[] Adapt(ParameterInfo[] ps, object[] args)
        {
            var result = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                if (i < args.Length && args[i] != null) result[i] = Convert(args[i], ps[i].ParameterType);
                else if (i >= args.Length && ps[i].HasDefaultValue) result[i] = ps[i].DefaultValue;
                else result[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
            }
            return result;
        }

        static object Convert(object value, Type type)
        {
            if (type.IsInstanceOfType(value)) return value;
            if (value is string s)
            {
                if (type.IsEnum) return Enum.Parse(type, s, true);
                if (type == typeof(bool)) return s == "1" || (s != "0" && bool.Parse(s));
                return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            }
            if (type.IsEnum) return Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        internal static void PrintException(string where, Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine("[exception] " + where + ": " + e.Message);
        }

        internal static void SendMessage(GameObject go, string methodName, object value)
        {
            // The message also reaches an object that is inactive, unlike Unity, which sends no
            // messages to inactive objects.
            if (go.IsDead) return;
            int argCount = value == null ? 0 : 1;
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.IsDead) continue;
                MethodInfo m = FindMethod(mb.GetType(), methodName, argCount);
                if (m == null) continue;
                received = true;
                Call(mb, m, value == null ? Array.Empty<object>() : new[] { value });
            }
            if (!received) Console.WriteLine("[error] SendMessage " + methodName + " has no receiver!");
        }

        internal static void Trigger(GameObject go, Collider other)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb && !mb.IsDead && mb._awoken)
                    Message(mb, "OnTriggerEnter", other);
        }

        // ---------------- coroutines

        static readonly Regex IteratorName = new Regex(@"^<(.+)>d__\d+$");

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner._gameObject == null || !owner._gameObject.activeInHierarchy)
            {
                Console.WriteLine("[error] Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            if (method == null)
            {
                Match match = IteratorName.Match(routine.GetType().Name);
                method = match.Success ? match.Groups[1].Value : routine.GetType().Name;
            }
            var co = new Coroutine { _owner = owner, _label = owner.GetType().Name + "." + method };
            co._stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co._lastFrame = frame;
            co._wait = null;
            while (true)
            {
                if (co._done) return;
                if (co._stack.Count == 0) { co._done = true; return; }
                IEnumerator top = co._stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    PrintException(co._label, e);
                    co._done = true;
                    return;
                }
                if (co._done) return;
                if (!moved) { co._stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
                co._wait = y;
                if (y is WaitForSeconds w) co._resumeAt = Time._time + w._seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co._wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time._time >= co._resumeAt - 1e-6;
                case CustomYieldInstruction custom:
                    try { return !custom.keepWaiting; }
                    catch (Exception e)
                    {
                        PrintException(co._label, e);
                        co._done = true;
                        return false;
                    }
                case Coroutine other: return other._done;
                default: return true;
            }
        }

        /// <summary>
        /// All wait conditions are looked at first, then the ready coroutines go on (in start order), so one
        /// coroutine's step cannot take back a condition that another one saw met in this frame.
        /// </summary>
        static void RunCoroutines()
        {
            var ready = new List<Coroutine>();
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co._done) continue;
                if (!OwnerAlive(co)) { co._done = true; continue; }
                if (co._lastFrame >= frame) continue;
                if (Ready(co) && !co._done) ready.Add(co);
            }
            foreach (Coroutine co in ready)
                if (!co._done && OwnerAlive(co)) Step(co);
            coroutines.RemoveAll(c => c._done);
        }

        // ---------------- instantiate

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Every instance field, private and non-serialized ones included, is gathered for copying
        /// here; Unity's Instantiate copies only serialized fields and leaves the others as a new
        /// instance has them.
        /// </summary>
        static FieldInfo[] CopiedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NoCopyAttribute), false)) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?._gameObject;
            // Unity can also clone other Objects such as materials or clips; this stub throws for
            // anything but a GameObject or a component.
            if (src == null) throw new ArgumentException("Only GameObjects and components can be instantiated here.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CloneTree(src, null, map, pairs);
            copy.name = src.name + "(Clone)";
            copy._transform._localPosition = position;
            copy._transform._localRotation = rotation;
            foreach (var (from, to) in pairs)
            {
                foreach (FieldInfo f in CopiedFields(from.GetType()))
                    f.SetValue(to, Remap(f.GetValue(from), map));
                if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
            }
            foreach (var (_, to) in pairs)
                if (to is MonoBehaviour mb) Sync(mb);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src._transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag;
            go._activeSelf = src._activeSelf;
            Transform t = go._transform, st = src._transform;
            t._localPosition = st._localPosition;
            t._localRotation = st._localRotation;
            t._localScale = st._localScale;
            if (parent != null) { t._parent = parent; parent._children.Add(t); }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src._components)
            {
                if (c is Transform || c.IsDead) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (Transform child in st._children)
                if (!child.IsDead) CloneTree(child._gameObject, t, map, pairs);
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array a when a.Rank == 1:
                    Type et = a.GetType().GetElementType();
                    if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return a.Clone();
                    Array na = Array.CreateInstance(et, a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) nl.Add(Remap(item, map));
                    return nl;
                default: return value;
            }
        }

        // ---------------- destroy

        internal static void QueueDestroy(Object obj)
        {
            if (obj is null || obj.IsDead || !pendingSet.Add(obj)) return;
            pendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                pendingSet.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            Compact();
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.IsDead);
            components.RemoveAll(c => c.IsDead);
            coroutines.RemoveAll(c => c._done || c._owner.IsDead);
        }

        static void DestroyNow(Object o)
        {
            if (o.IsDead) return;
            if (o is GameObject go)
            {
                List<GameObject> tree = Subtree(go);
                var monos = tree.SelectMany(g => g._components).OfType<MonoBehaviour>().ToArray();
                foreach (MonoBehaviour mb in monos)
                    if (mb._live && !mb.IsDead) { mb._live = false; Message(mb, "OnDisable"); }
                foreach (MonoBehaviour mb in monos)
                    if (mb._awoken && !mb.IsDead) Message(mb, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    g._destroyed = true;
                    foreach (Component c in g._components) c._destroyed = true;
                }
                go._transform._parent?._children.Remove(go._transform);
            }
            else if (o is Component c)
            {
                if (c is Transform)
                {
                    Console.WriteLine("[error] Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    if (mb._live) { mb._live = false; Message(mb, "OnDisable"); }
                    if (mb._awoken) Message(mb, "OnDestroy");
                }
                c._destroyed = true;
                c._gameObject?._components.Remove(c);
            }
            else
            {
                o._destroyed = true;
            }
        }

        // ---------------- scenes

        static void LoadPendingScene()
        {
            int index = pendingScene.Value;
            pendingScene = null;
            if (!scenes.TryGetValue(index, out Action build))
            {
                Console.WriteLine("[error] Scene " + index + " couldn't be loaded: no builder is registered for it.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.IsDead && go._transform._parent == null && !go._kept && !go._assetRoot)
                    DestroyNow(go);
            Compact();

            activeScene = index;
            building = true;
            buildCreated.Clear();
            try { build(); }
            catch (Exception e) { PrintException("scene " + index + " builder", e); }
            finally { building = false; }
            MonoBehaviour[] created = buildCreated.ToArray();
            buildCreated.Clear();
            foreach (MonoBehaviour mb in created) mb._deferred = false;
            foreach (MonoBehaviour mb in created) Sync(mb);

            foreach (MonoBehaviour mb in Monos())
                if (mb._awoken && mb._gameObject.activeInHierarchy)
                    Message(mb, "OnLevelWasLoaded", index);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int _buildIndex;
        public int buildIndex => _buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame: every object not kept is destroyed and the registered builder runs.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!Engine.scenes.ContainsKey(sceneBuildIndex))
            {
                Console.WriteLine("[error] Scene " + sceneBuildIndex + " couldn't be loaded: no builder is registered for it.");
                return;
            }
            Engine.pendingScene = sceneBuildIndex;
        }

        /// <summary>
        /// Before the first load, and after a reset, the index here is -1; in Unity a scene is
        /// always active.
        /// </summary>
        public static Scene GetActiveScene() => new Scene { _buildIndex = Engine.activeScene };
    }
}
