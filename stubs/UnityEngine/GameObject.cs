// Stand-in for the Unity engine (UnityEngine): GameObject - components, activation, hierarchy cloning.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        // False for resource templates: they get no frame calls and no Awake.
        internal bool m_inScene;

        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }

        public GameObject(string name = "New Game Object") : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_components.Add(new Transform { m_gameObject = this });
            if (inScene)
            {
                m_inScene = true;
                Host.s_objects.Add(this);
            }
        }

        public Transform transform => (Transform)m_components[0];
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.m_parent == null || transform.m_parent.m_gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_active == value)
                return;
            bool was = activeInHierarchy;
            m_active = value;
            if (was != activeInHierarchy)
                Propagate(this, !was);
        }

        // Awake/OnEnable or OnDisable down the part of the tree whose activeInHierarchy changed.
        internal static void Propagate(GameObject go, bool active)
        {
            if (!go.m_inScene)
                return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (go.activeInHierarchy != active)
                    return;
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    if (active)
                        mb.Activated();
                    else
                        mb.Deactivated();
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_active)
                    Propagate(child.m_gameObject, active);
            }
        }

        public Component GetComponent(Type type) => m_components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.m_components.OfType<T>());
            foreach (Transform child in go.transform.m_children)
                Collect(child.m_gameObject, includeInactive, found);
        }

        /// <summary>
        /// This walks up through inactive parents too and returns what it finds there, while
        /// Unity's GetComponentInParent without includeInactive returns only components on active
        /// game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_parent)
            {
                T c = t.m_gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            foreach (RequireComponent r in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_type) == null)
                    Attach(r.m_type);
            }
            return (T)Attach(typeof(T));
        }

        // Adds one component; a Transform type replaces the plain Transform (RectTransform for UI).
        internal Component Attach(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return transform.GetType() == type ? transform : ReplaceTransform(type);
            var c = (Component)Serialization.New(type);
            c.m_gameObject = this;
            Serialization.InitDefaults(c);
            m_components.Add(c);
            if (m_inScene && c is MonoBehaviour mb)
            {
                Host.s_behaviours.Add(mb);
                if (activeInHierarchy)
                    mb.Activated();
            }
            return c;
        }

        private Transform ReplaceTransform(Type type)
        {
            Transform old = transform, t = (Transform)Serialization.New(type);
            t.m_gameObject = this;
            t.CopyPose(old);
            t.m_parent = old.m_parent;
            if (t.m_parent != null)
                t.m_parent.m_children[t.m_parent.m_children.IndexOf(old)] = t;
            t.m_children = old.m_children;
            foreach (Transform child in t.m_children)
                child.m_parent = t;
            m_components[0] = t;
            old.m_destroyed = true;
            return t;
        }

        // Copies this tree out of the scene; map gets original -> copy for objects and components.
        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var go = new GameObject(name, false) { layer = layer, tag = tag, isStatic = isStatic, m_active = m_active };
            map[this] = go;
            foreach (Component c in m_components)
            {
                Component copy = go.Attach(c.GetType());
                if (c is Transform t)
                    ((Transform)copy).CopyPose(t);
                if (c is Behaviour b)
                    ((Behaviour)copy).m_enabled = b.m_enabled;
                map[c] = copy;
            }
            foreach (Transform child in transform.m_children)
                child.m_gameObject.CloneTree(map).transform.Link(go.transform);
            return go;
        }

        // Puts a built tree into the scene and wakes what is active.
        internal static void EnterScene(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                t.m_gameObject.m_inScene = true;
                Host.s_objects.Add(t.m_gameObject);
                Host.s_behaviours.AddRange(t.m_gameObject.m_components.OfType<MonoBehaviour>());
            }
            if (root.activeInHierarchy)
                Propagate(root, true);
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
                return;
            DestroyTree();
            transform.Link(null);
        }

        private void DestroyTree()
        {
            foreach (Component c in m_components.ToArray())
                (c as MonoBehaviour)?.Destroyed();
            foreach (Transform child in transform.m_children.ToArray())
                child.m_gameObject.DestroyTree();
            foreach (Component c in m_components)
                c.m_destroyed = true;
            m_destroyed = true;
        }
    }
}
