// Stand-in for the Unity engine (UnityEngine): Component and Behaviour.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        /// <summary>
        /// Unlike Unity, where reading gameObject from a destroyed component throws
        /// MissingReferenceException, this stub keeps returning the object after destruction.
        /// </summary>
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInChildren<T>() { T[] found = GetComponentsInChildren<T>(); return found.Length > 0 ? found[0] : default(T); }
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        internal override void DestroyNow()
        {
            if (m_destroyed)
                return;
            if (this is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'.");
                return;
            }
            (this as MonoBehaviour)?.Destroyed();
            m_gameObject.m_components.Remove(this);
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                (this as MonoBehaviour)?.EnabledChanged();
            }
        }
    }
}
