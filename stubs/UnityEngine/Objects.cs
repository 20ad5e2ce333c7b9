// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal Object() { }

        [NonSerialized] string objectName;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal readonly int id = ++lastId;
        static int lastId;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static void Destroy(Object obj) { if (obj) Engine.QueueDestroy(obj); }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Instantiate(original, position, rotation);

        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";
    }

    public class Component : Object
    {
        internal Component() { }

        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, enableSent;

        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();

        // Whether the component counts as enabled (Behaviour, Renderer and Collider can be switched off).
        internal virtual bool IsEnabled => true;
        // Called when the component becomes enabled-and-active or stops being so.
        internal virtual void EnableChanged(bool on) { }
    }

    public class Behaviour : Component
    {
        internal Behaviour() { }

        bool isEnabled = true;

        public bool enabled { get => isEnabled; set { isEnabled = value; Engine.UpdateState(this); } }
        internal override bool IsEnabled => isEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        protected MonoBehaviour() { }

        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelf = true, live;
        int layerValue;

        public GameObject() : this("New Game Object", true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            var t = new Transform();
            t.go = this;
            components.Add(t);
            if (live) Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public Renderer renderer => GetComponent<Renderer>();

        public int layer
        {
            get => layerValue;
            set
            {
                if (value < 0 || value > 31)
                    throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                layerValue = value;
            }
        }

        internal bool activeInHierarchy => activeSelf && (transform.parentT == null || transform.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.RefreshTree(this);
        }

        public static GameObject Find(string name) => Engine.Find(name, true);

        /// <summary>
        /// T must be a Component in this stub, while Unity's GetComponent&lt;T&gt; has no such
        /// constraint and also accepts interface types.
        /// </summary>
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        internal Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            var all = new List<Component>();
            Collect(typeof(T), all, true);
            return all.Count > 0 ? (T)all[0] : null;
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            var all = new List<Component>();
            Collect(type, all, false);
            return all.ToArray();
        }

        // Depth first over active objects, self first.
        internal void Collect(Type type, List<Component> into, bool firstOnly)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
            foreach (var child in transform.children)
            {
                child.go.Collect(type, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (live)
            {
                Engine.RegisterComponent(c);
                Engine.UpdateState(c);
            }
            return c;
        }
    }
}
