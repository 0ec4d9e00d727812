// Stand-in for the Unity engine (UnityEngine): Transform - hierarchy and local/world pose through the parent chain.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];

        // Path of child names separated by '/'.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            // Nothing here stops making this transform a child of itself or of one of its
            // descendants, which Unity does not allow. Link would then close a loop in the parent
            // chain.
            Link(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
            }
            if (wasActive != gameObject.activeInHierarchy)
                GameObject.Propagate(gameObject, !wasActive);
        }

        internal void Link(Transform parent)
        {
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
        }

        internal void CopyPose(Transform other)
        {
            m_localPosition = other.m_localPosition;
            m_localRotation = other.m_localRotation;
            m_localScale = other.m_localScale;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            for (Transform t = this; t != null; t = t.m_parent)
                point = t.m_localRotation * Vector3.Scale(t.m_localScale, point) + t.m_localPosition;
            return point;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (m_parent != null)
                point = m_parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(m_localRotation) * (point - m_localPosition), m_localScale);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }
}
