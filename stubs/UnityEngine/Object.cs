// Stand-in for the Unity engine (UnityEngine): Object - null once destroyed, Instantiate, Destroy, FindObject(s)OfType.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        // A destroyed object equals null, like in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed, bNull = (object)b == null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// A null original ends in a NullReferenceException from original.GetType() in Clone; Unity
        /// instead throws an ArgumentException saying the object to instantiate is null.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Clone(original, parent, worldPositionStays, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Clone(original, parent, false, position, rotation);

        // Clones the original's whole GameObject tree (or a plain asset); references into the tree point to the copies.
        private static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)Serialization.New(original.GetType());
                Serialization.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject go = src.CloneTree(map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    Serialization.CopyFields(pair.Key, pair.Value, map);
            }
            go.name = src.name + "(Clone)";
            go.transform.Link(parent);
            if (position != null)
            {
                go.transform.position = position.Value;
                go.transform.rotation = rotation;
            }
            else if (parent == null || worldPositionStays)
            {
                go.transform.position = src.transform.position;
                go.transform.rotation = src.transform.rotation;
            }
            GameObject.EnterScene(go);
            return (T)map[original];
        }

        // Destroys at the end of the frame (or after t seconds).
        public static void Destroy(Object obj, float t = 0f) => Host.DestroyLater(obj, t);
        public static void DestroyImmediate(Object obj) => obj.DestroyNow();

        internal virtual void DestroyNow() => m_destroyed = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Host.s_objects)
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                    continue;
                if (go is T g)
                    found.Add(g);
                found.AddRange(go.m_components.OfType<T>());
            }
            return found.ToArray();
        }
    }
}
