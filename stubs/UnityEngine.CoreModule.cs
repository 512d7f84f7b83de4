// Stand-in for Unity's engine core (UnityEngine.CoreModule), which no registry serves. Only the members that the
// project calls are here. It plays frames as Unity's player loop does: the host calls PlayerLoop.Step(deltaTime) once a
// frame, which runs Start for new behaviours, Update, coroutines, awaited instructions and async continuations (on the
// thread that plays, as Unity's synchronization context does), then the destroys asked for during the frame.
// Nothing is rendered. Scenes are not assets here: the host tells SceneManager.AddScene what a scene's name builds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                PlayerLoop.pendingDestroys.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child object is handled here by moving its topmost parent, with everything under
            // it, into the DontDestroyOnLoad scene. Unity accepts only a root object or a
            // component on one, and for any other it just logs a warning.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            Transform root = go.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            root.gameObject.MoveToScene(LoadedScene.dontDestroyOnLoad);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var scene in LoadedScene.loaded)
            {
                foreach (var root in scene.roots.ToArray())
                {
                    // Only components are collected, so FindObjectsOfType<GameObject>() gives an
                    // empty array here, whereas Unity returns every active GameObject.
                    found.AddRange(root.GetComponentsInChildren<T>(false));
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, false, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Clone(original, parent, worldPositionStays, null);
        }

        // Copies the whole GameObject with its children, components and serialized fields, as Unity does: references to
        // parts of the copied hierarchy point at the copy's own parts, UnityEvents start with no runtime listeners.
        static T Clone<T>(T original, Transform parent, bool worldPositionStays, Action<Transform> place) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                }
            }
            copy.name = source.name + "(Clone)";
            if (worldPositionStays)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            copy.transform.Attach(parent, worldPositionStays);
            place?.Invoke(copy.transform);
            copy.RefreshTree();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var c = (Component)Activator.CreateInstance(component.GetType(), true);
                if (c is Behaviour b)
                {
                    b.isEnabled = ((Behaviour)component).isEnabled;
                }
                copy.Attach(c);
                map[component] = c;
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.Attach(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    if (serialized && !field.IsInitOnly && !field.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Events.UnityEventBase e:
                    return Activator.CreateInstance(e.GetType());
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
            }
            // Any other value is set on the copy as it stands. An instance of a class without
            // [Serializable] is then shared by the original and the copy, whereas Unity does not
            // copy such a field and the copy keeps what its own initializer gave. A [Serializable]
            // struct that holds a reference into the copied hierarchy still points at the
            // original's part, whereas Unity points it at the copy's part.
            Type type = value.GetType();
            if (type.IsClass && type != typeof(string) && type.IsSerializable)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var component in go.components.ToArray())
                {
                    (component as MonoBehaviour)?.Kill();
                    component.destroyed = true;
                }
                go.transform.Attach(null, false);
                go.MoveToScene(null);
                go.destroyed = true;
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses to
                // destroy a Transform and logs an error asking for the GameObject to be destroyed
                // instead.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component component)
            {
                (component as MonoBehaviour)?.Kill();
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        LoadedScene rootScene;

        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            MoveToScene(LoadedScene.active);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal LoadedScene scene => transform.parent == null ? rootScene : transform.parent.gameObject.scene;

        internal void MoveToScene(LoadedScene newScene)
        {
            rootScene?.roots.Remove(this);
            rootScene = newScene;
            rootScene?.roots.Add(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // RequireComponent is not read here, so the components it names are not added along
            // with this one, as Unity adds them.
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            (component as Behaviour)?.Refresh();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (var component in components)
            {
                if (component is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            if (activeSelf != value)
            {
                activeSelf = value;
                RefreshTree();
            }
        }

        // Sends Awake, OnEnable and OnDisable to the behaviours whose active state changed.
        internal void RefreshTree()
        {
            foreach (var behaviour in GetComponentsInChildren<Behaviour>(true))
            {
                behaviour.Refresh();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Refresh();
            }
        }

        internal virtual void Refresh()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        bool awoken;
        bool live;
        bool started;

        // As in Unity, true once OnEnable has been sent and until OnDisable.
        public bool isActiveAndEnabled => live;

        internal override void Refresh()
        {
            if (!awoken && !destroyed && gameObject.activeInHierarchy)
            {
                awoken = true;
                PlayerLoop.behaviours.Add(this);
                Send("Awake");
            }
            bool shouldLive = awoken && !destroyed && isEnabled && gameObject.activeInHierarchy;
            if (shouldLive != live)
            {
                live = shouldLive;
                Send(live ? "OnEnable" : "OnDisable");
            }
        }

        internal void Kill()
        {
            if (live)
            {
                live = false;
                Send("OnDisable");
            }
            if (awoken)
            {
                Send("OnDestroy");
                PlayerLoop.behaviours.Remove(this);
            }
        }

        internal void Tick(bool update)
        {
            if (!live || destroyed || started != update)
            {
                return;
            }
            started = true;
            Send(update ? "Update" : "Start");
        }

        void Send(string message)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            // The message is always invoked as a method with no result. A Start or other message
            // declared to return IEnumerator, which Unity runs as a coroutine, makes
            // CreateDelegate throw here.
            if (method != null)
            {
                ((Action)method.CreateDelegate(typeof(Action), this))();
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{gameObject.name}' is inactive!", this);
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            if (coroutine.Tick())
            {
                PlayerLoop.coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Func<bool> waiting;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Runs the routine until it yields something that is not over yet; false once it ended or its object went.
        internal bool Tick()
        {
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                done = true;
            }
            while (!done && (waiting == null || waiting()))
            {
                waiting = null;
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                int frame = Time.frameCount;
                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        break;
                    case WaitForSeconds wait:
                        float end = Time.time + wait.seconds;
                        waiting = () => Time.time >= end;
                        break;
                    case Coroutine other:
                        waiting = () => other.done;
                        break;
                    case AsyncOperation operation:
                        waiting = () => operation.isDone;
                        break;
                    default:
                        waiting = () => Time.frameCount > frame;
                        break;
                }
            }
            return !done;
        }
    }

    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Action> pendingLoads = new List<Action>();
        internal static event Action onUpdate;
        static readonly FrameSynchronizationContext context = new FrameSynchronizationContext();

        /// <summary>
        /// Plays one frame: what was destroyed since the last frame goes, scenes asked for load, then Start, Update,
        /// coroutines, awaited instructions and posted continuations run, and the destroys asked for meanwhile happen.
        /// </summary>
        public static void Step(float deltaTime)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            DestroyPending();
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var load in loads)
            {
                load();
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                behaviour.Tick(false);
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                behaviour.Tick(true);
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.Tick())
                {
                    coroutines.Remove(coroutine);
                }
            }
            onUpdate?.Invoke();
            context.Run();
            DestroyPending();
        }

        static void DestroyPending()
        {
            var destroys = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (var obj in destroys)
            {
                Object.DestroyNow(obj);
            }
        }

        sealed class FrameSynchronizationContext : SynchronizationContext
        {
            readonly List<(SendOrPostCallback, object)> queue = new List<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (queue)
                {
                    queue.Add((callback, state));
                }
            }

            internal void Run()
            {
                (SendOrPostCallback, object)[] work;
                lock (queue)
                {
                    work = queue.ToArray();
                    queue.Clear();
                }
                foreach (var (callback, state) in work)
                {
                    callback(state);
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Attach(newParent, worldPositionStays);
            gameObject.RefreshTree();
        }

        // Moves this transform under another (or to its scene's roots) with no message sent.
        internal void Attach(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            LoadedScene scene = gameObject.scene;

            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                gameObject.MoveToScene(null);
            }
            else
            {
                gameObject.MoveToScene(scene);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// A UI transform. Its pivot is its centre and its anchors do not move it: anchoredPosition is the local position.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public override string ToString()
        {
            return $"({x:F2}, {y:F2})";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        // As in Unity, vectors closer than about 1e-5 are equal.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float half = angle * Mathf.Deg2Rad * 0.5f;
            float length = Mathf.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            float s = Mathf.Sin(half) / length;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(half));
        }

        /// <summary>
        /// Rotates around z, then x, then y, as Unity does.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 right = this * Vector3.right;
                Vector3 up = this * Vector3.up;
                Vector3 forward = this * Vector3.forward;
                float ex = Mathf.Asin(Mathf.Clamp(-forward.y, -1, 1));
                float ey;
                float ez;
                if (Mathf.Abs(forward.y) < 0.9999f)
                {
                    ey = Mathf.Atan2(forward.x, forward.z);
                    ez = Mathf.Atan2(right.y, up.y);
                }
                else
                {
                    ey = Mathf.Atan2(-right.z, right.x);
                    ez = 0;
                }
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(float radians)
        {
            float degrees = radians * Mathf.Rad2Deg % 360;
            return degrees < 0 ? degrees + 360 : degrees;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(p.x, p.y, p.z);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static int Min(int a, int b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Asin(float f) => MathF.Asin(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>
        /// A whole number from min to max, max excluded.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString()
        {
            return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        /// <summary>
        /// Blends the colour keys and the alpha keys on each side of time.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color color = Blend(colorKeys, k => k.time, k => k.color, time);
            color.a = Blend(alphaKeys, k => k.time, k => new Color(0, 0, 0, k.alpha), time).a;
            return color;
        }

        static Color Blend<T>(T[] keys, Func<T, float> timeOf, Func<T, Color> colorOf, float time)
        {
            int next = Array.FindIndex(keys, k => timeOf(k) >= time);
            if (next <= 0)
            {
                return colorOf(keys[next < 0 ? keys.Length - 1 : 0]);
            }
            T a = keys[next - 1];
            T b = keys[next];
            return Color.Lerp(colorOf(a), colorOf(b), (time - timeOf(a)) / (timeOf(b) - timeOf(a)));
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, 0), new Keyframe(timeEnd, valueEnd, 0, 0));
        }

        /// <summary>
        /// The Hermite curve between the keys on each side of time, held flat before the first and after the last.
        /// </summary>
        public float Evaluate(float time)
        {
            // With no keys, FindIndex gives -1 and indexing keys with it throws, whereas Unity's
            // empty curve evaluates to 0.
            int next = Array.FindIndex(keys, k => k.time > time);
            if (next <= 0)
            {
                return keys[next < 0 ? keys.Length - 1 : 0].value;
            }
            Keyframe a = keys[next - 1];
            Keyframe b = keys[next];
            float dt = b.time - a.time;
            float s = (time - a.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                   + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Log(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            // The stackTrace argument is always empty here, whereas Unity passes the call stack
            // unless its stack-trace setting for that log type turns it off.
            logMessageReceived?.Invoke(text, string.Empty, type);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// The context argument is ignored by these three methods; Unity uses it in the editor
        /// console to point at the object the message is about.
        /// </summary>
        public static void Log(object message, Object context = null) => Application.Log(LogType.Log, message);
        public static void LogWarning(object message, Object context = null) => Application.Log(LogType.Warning, message);
        public static void LogError(object message, Object context = null) => Application.Log(LogType.Error, message);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size takes effect at once and fullscreen is ignored, whereas Unity applies
            // the resolution and fullscreen mode when the current frame has finished.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;

        /// <summary>
        /// The world point at screenPoint's pixel, screenPoint.z in front of the camera along its forward axis.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screenPoint)
        {
            float halfHeight = orthographic ? orthographicSize : screenPoint.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((screenPoint.x / Screen.width * 2 - 1) * halfHeight * aspect,
                                    (screenPoint.y / Screen.height * 2 - 1) * halfHeight, screenPoint.z);
            return transform.position + transform.rotation * local;
        }
    }

    /// <summary>
    /// Gizmos are drawn by the editor's renderer, which is not here: what is drawn is not shown anywhere.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    public class TextAreaAttribute : PropertyAttribute
    {
    }

    public sealed class SelectionBaseAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Unity's assertions. The project only imports the namespace.
    /// </summary>
    public static class Assert
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    internal sealed class LoadedScene
    {
        internal static readonly LoadedScene dontDestroyOnLoad = new LoadedScene("DontDestroyOnLoad");
        internal static readonly List<LoadedScene> loaded = new List<LoadedScene> { dontDestroyOnLoad };
        internal static LoadedScene active = Open("Untitled");

        internal readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();

        LoadedScene(string name)
        {
            this.name = name;
        }

        internal static LoadedScene Open(string name)
        {
            var scene = new LoadedScene(name);
            loaded.Add(scene);
            return scene;
        }
    }

    public struct Scene
    {
        internal LoadedScene loaded;

        public bool isLoaded => loaded != null && LoadedScene.loaded.Contains(loaded);

        public GameObject[] GetRootGameObjects()
        {
            return loaded.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builds = new Dictionary<string, Action>();

        /// <summary>
        /// The host's part: what loading a scene of this name builds, as the scene asset would hold it.
        /// </summary>
        public static void AddScene(string sceneName, Action build)
        {
            builds[sceneName] = build;
        }

        /// <summary>
        /// On the next frame, closes the open scenes (but DontDestroyOnLoad's), destroying their objects, and builds
        /// the named scene, which becomes the active one.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!builds.TryGetValue(sceneName, out var build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var operation = new AsyncOperation();
            PlayerLoop.pendingLoads.Add(() =>
            {
                foreach (var scene in LoadedScene.loaded.ToArray())
                {
                    if (scene != LoadedScene.dontDestroyOnLoad)
                    {
                        foreach (var root in scene.roots.ToArray())
                        {
                            Object.DestroyNow(root);
                        }
                        LoadedScene.loaded.Remove(scene);
                    }
                }
                LoadedScene.active = LoadedScene.Open(sceneName);
                build();
                operation.isDone = true;
            });
            return operation;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { loaded = LoadedScene.loaded.Find(s => s.name == name) };
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            LoadedScene.active = scene.loaded;
            return true;
        }
    }
}
