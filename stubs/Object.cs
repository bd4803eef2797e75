// Stand-in for the engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): the engine can't be had here. Only what the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in the engine, a destroyed object equals null and is false.
        static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        internal Object Clone() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).kept = true;

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copy(original, position, rotation);

        // Copies the object with its components and children; references inside the copy point at
        // the copy's own parts, and the copy wakes.
        static T Copy<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = ((original as Component)?.gameObject ?? (GameObject)(Object)original).CopyInto(map, null);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            foreach (var part in map.Values.OfType<Component>())
                part.Relink(map);
            copy.Wake();
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets the flag. Unity wakes a newly activated behaviour at once, while here its
        /// Awake waits for the next Engine.Frame.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var part = new T { gameObject = this };
            components.Add(part);
            if (Engine.objects.Contains(this) && activeInHierarchy && part is MonoBehaviour behaviour)
                Engine.Awake(behaviour);
            return part;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too. Unity's GetComponentInChildren skips them unless
        /// asked to include them.
        /// </summary>
        public T GetComponentInChildren<T>() => Tree().SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

        internal GameObject CopyInto(Dictionary<Object, Object> map, Transform parent)
        {
            // The copy keeps the original's name. Unity adds "(Clone)" to the name of an
            // instantiated root.
            var copy = new GameObject(name) { tag = tag, layer = layer, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var part in components.Skip(1))
            {
                var twin = (Component)part.Clone();
                twin.gameObject = copy;
                if (twin is MonoBehaviour behaviour)
                    behaviour.awake = behaviour.started = false;
                copy.components.Add(twin);
                map[part] = twin;
            }
            foreach (var child in transform.children)
                child.gameObject.CopyInto(map, copy.transform);
            return copy;
        }

        internal void Wake()
        {
            foreach (var o in Tree().Where(o => o.activeInHierarchy))
                foreach (var behaviour in o.components.OfType<MonoBehaviour>().ToList())
                    Engine.Awake(behaviour);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal void Relink(Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetValue(this) is Object value && map.TryGetValue(value, out var own))
                        field.SetValue(this, own);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // A child follows its parent's place and turn; a new parent keeps the child where it is.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var place = position;
                var turn = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = place;
                rotation = turn;
            }
        }

        public Vector3 position
        {
            // The parent's scale is ignored here, unlike Unity, where a scaled parent also scales
            // its children's places.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void LookAt(Vector3 worldPosition)
        {
            if (worldPosition != position)
                rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
        }
    }
}
