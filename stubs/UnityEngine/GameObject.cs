// Stand-in for UnityEngine's GameObject: name, tag, layer, active state, its components, Find, SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool mActive = true;
        internal bool asset;        // a loaded template (Resources/AssetBundle): not in the scene, no life
        internal bool keepOnLoad;   // DontDestroyOnLoad
        internal bool destroyPending;
        Transform mTransform;
        string mTag = "Untagged";

        /// <summary>
        /// Any int is accepted as the layer here. Unity accepts only 0 to 31 and logs an error for
        /// a value outside that range.
        /// </summary>
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object", false) { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            asset = isAsset;
            mTransform = new Transform();
            mTransform.go = this;
            components.Add(mTransform);
            if (!asset) Engine.AddRoot(this);
        }

        public GameObject gameObject => this;
        public Transform transform => mTransform;
        /// <summary>
        /// Any string is stored as the tag, and null or empty becomes "Untagged". Unity reports an
        /// error for a tag the project has not defined, and its CompareTag logs one too, where the
        /// comparison below just returns false.
        /// </summary>
        public string tag { get => mTag; set => mTag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string t) => mTag == t;

        // Unity 4's shortcut properties: the first component of that kind.
        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Collider collider => GetComponent<Collider>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

        public bool activeSelf => mActive;
        public bool activeInHierarchy
        {
            get
            {
                if (asset || destroyed) return false;
                for (Transform t = mTransform; t != null; t = t.parent) if (!t.go.mActive) return false;
                return true;
            }
        }
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (destroyed || mActive == value) return;
            bool was = activeInHierarchy;
            mActive = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }
        public void SetActiveRecursively(bool value)
        {
            foreach (Transform c in mTransform.children.ToArray()) c.go.SetActiveRecursively(value);
            SetActive(value);
        }

        // Components
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);
        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
        public Component AddComponent(string className) => AddComponent(Engine.FindType(className));

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (var c in components) if (!c.destroyed && c is T t) return t;
            return default(T);
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public Component[] GetComponents(Type type) => components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in components) if (!c.destroyed && c is T t) results.Add(t);
        }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = new List<Component>();
            Collect(this, includeInactive, l, c => type.IsInstanceOfType(c), true);
            return l.Count > 0 ? l[0] : null;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<Component>();
            Collect(this, includeInactive, l, c => c is T, true);
            return l.Count > 0 ? (T)(object)l[0] : default(T);
        }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var l = new List<Component>();
            Collect(this, includeInactive, l, c => type.IsInstanceOfType(c), false);
            return l.ToArray();
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var r = new List<T>(); GetComponentsInChildren(includeInactive, r); return r.ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            var l = new List<Component>();
            Collect(this, includeInactive, l, c => c is T, false);
            results.Clear();
            foreach (var c in l) results.Add((T)(object)c);
        }
        // Depth first, the object itself first. Inactive objects are skipped unless asked (an inactive template still counts itself).
        static bool Collect(GameObject g, bool includeInactive, List<Component> into, Predicate<Component> match, bool first)
        {
            if (!includeInactive && !g.activeInHierarchy && !(g.asset && g.mActive)) return false;
            foreach (var c in g.components)
                if (!c.destroyed && match(c)) { into.Add(c); if (first) return true; }
            foreach (var t in g.mTransform.children.ToArray())
                if (Collect(t.go, includeInactive, into, match, first) && first) return true;
            return false;
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = mTransform; t != null; t = t.parent)
            {
                var c = t.go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.parent)
            {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var l = new List<T>();
            for (Transform t = mTransform; t != null; t = t.parent)
                if (includeInactive || t.go.activeInHierarchy) l.AddRange(t.go.GetComponents<T>());
            return l.ToArray();
        }

        // Messages
        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = mTransform; t != null; t = t.parent)
                any |= Engine.Deliver(t.go, methodName, value, value != null);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = Broadcast(this, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject g, string methodName, object parameter)
        {
            if (!g.activeInHierarchy) return false;
            bool any = Engine.Deliver(g, methodName, parameter, parameter != null);
            foreach (var t in g.mTransform.children.ToArray()) any |= Broadcast(t.go, methodName, parameter);
            return any;
        }

        // Finding objects in the scene (active ones only)
        public static GameObject Find(string name) => Engine.FindGameObject(name);
        /// <summary>
        /// An undefined tag just finds nothing and gives null here, unlike Unity, which throws an
        /// exception for a tag the project has not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Engine.AllActiveObjects()) if (g.CompareTag(tag)) return g;
            return null;
        }

    }
}
