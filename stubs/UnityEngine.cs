// Stand-in for the Unity engine (UnityEngine): objects, components and their life cycle, written from
// the project's calls. Not Unity's code; only what the scripts and the start use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object; a destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroying a component here only sets this flag. The component stays in its object's
        /// list, GetComponent still returns it, and no OnDisable or OnDestroy runs, whereas Unity
        /// removes the component and calls both.
        /// </summary>
        internal virtual void DestroyNow() => destroyed = true;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Clone(original, null);
            Transform transform = copy is GameObject go ? go.transform : ((Component)(Object)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Copies the whole hierarchy; references to objects inside it point to their copies, events
        /// start with no listeners, and the copy wakes at once when it is active.
        /// </summary>
        static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(parent, map);
            foreach (Component component in map.Values.OfType<Component>())
            {
                Remap(component, map);
            }
            copy.Activate();
            return (T)map[original];
        }

        /// <summary>
        /// Every field is copied by MemberwiseClone, including private and unserialized ones, where
        /// Unity copies only serialized fields. References inside List fields are not redirected to
        /// the copies, and each UnityEvent is replaced with an empty one, while Unity remaps lists
        /// and keeps persistent listeners.
        /// </summary>
        static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Delegate)
                        field.SetValue(component, null);
                    else if (value is Events.UnityEvent)
                        field.SetValue(component, new Events.UnityEvent());
                    else if (value is Object o && map.TryGetValue(o, out Object copy))
                        field.SetValue(component, copy);
                    else if (value is Object[] array)
                    {
                        Array copies = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                            copies.SetValue(array[i] is Object e && map.TryGetValue(e, out Object c) ? c : array[i], i);
                        field.SetValue(component, copies);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys at the end of the frame, or t seconds later.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            EngineHost.destroyQueue.Add((Time.time + t, obj));
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject> finds nothing here,
            // whereas Unity returns the game objects.
            return EngineHost.objects.ToArray()
                .Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<T>())
                .ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            // Every new object gets a RectTransform here, where Unity's constructor adds a plain
            // Transform.
            transform = Attach(new RectTransform());
            EngineHost.objects.Add(this);
        }

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Attach(Activator.CreateInstance<T>());
            (component as MonoBehaviour)?.Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return new T[0];
            return components.OfType<T>()
                .Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive)))
                .ToArray();
        }

        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            bool wasActive = activeInHierarchy;
            _active = value;
            ActiveChanged(wasActive);
        }

        /// <summary>Wakes or puts to sleep the hierarchy when its active state in the hierarchy changed.</summary>
        internal void ActiveChanged(bool wasActive)
        {
            if (!wasActive && activeInHierarchy)
                Activate();
            else if (wasActive && !activeInHierarchy)
                Deactivate();
        }

        /// <summary>
        /// Awake and OnEnable for every script of an active hierarchy that has not had them yet.
        /// </summary>
        internal void Activate()
        {
            if (!activeInHierarchy || EngineHost.building)
                return;
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
                script.Wake();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
                script.Sleep();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject._active)
                    child.gameObject.Deactivate();
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            if (activeInHierarchy)
            {
                _active = false;
                Deactivate();
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            if (transform.parent != null)
                transform.parent.children.Remove(transform);
            foreach (Component component in components)
                component.destroyed = true;
            destroyed = true;
            EngineHost.objects.Remove(this);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { _active = _active };
            copy.transform.parentField = parent;
            parent?.children.Add(copy.transform);
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.rotation = transform.rotation;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component clone = component.Copy();
                (clone as MonoBehaviour)?.ResetLifeCycle();
                map[component] = copy.Attach(clone);
            }
            foreach (Transform child in transform.children)
                child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal Component Copy() => (Component)MemberwiseClone();

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentField;

        /// <summary>World position; the stand-in keeps no parent-relative offsets.</summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentField;
            set
            {
                bool wasActive = gameObject.activeInHierarchy;
                parentField?.children.Remove(this);
                parentField = value;
                value?.children.Add(this);
                gameObject.ActiveChanged(wasActive);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetAsFirstSibling()
        {
            // With no parent this throws a NullReferenceException, whereas Unity moves a root
            // object to the front of the scene's root order.
            parentField.children.Remove(this);
            parentField.children.Insert(0, this);
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (this is MonoBehaviour script)
                {
                    if (value)
                        script.Wake();
                    else
                        script.Sleep();
                }
            }
        }
    }

    /// <summary>
    /// Runs the script's own Awake, OnEnable, Start, Update and OnDisable, the most derived
    /// declaration first, private or not; an exception is logged and the frame goes on.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, on, started;

        internal void ResetLifeCycle() => awoken = on = started = false;

        internal void Wake()
        {
            if (destroyed || EngineHost.building || !gameObject.activeInHierarchy)
                return;
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled && !on && !destroyed && gameObject.activeInHierarchy)
            {
                on = true;
                Call("OnEnable");
            }
        }

        internal void Sleep()
        {
            if (!on)
                return;
            on = false;
            Call("OnDisable");
        }

        internal void Call(string methodName)
        {
            if (!methods.TryGetValue((GetType(), methodName), out MethodInfo method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(GetType(), methodName)] = method;
            }
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unity calls Awake and OnEnable on a new ScriptableObject; this stub only constructs it,
        /// so neither runs.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public sealed class Coroutine
    {
    }

    public class YieldInstruction
    {
        internal readonly float seconds;

        internal YieldInstruction(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) : base(seconds) { }
    }

    /// <summary>Frames run in real time here, so this waits as WaitForSeconds does.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }
}
