// Stand-in for the Unity engine (UnityEngine): Physics queries and trigger events over box and sphere colliders in world space.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has a Collide value, which makes a query hit triggers whatever queriesHitTriggers
    /// says; it is missing here.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Ignore }

    public struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        // Live colliders: enabled, on an active GameObject.
        internal static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && c.gameObject.activeInHierarchy)
                    list.Add(c);
            return list;
        }

        static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0)
                return false;
            if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers)))
                return false;
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if (!Accepts(c, layerMask, queryTriggerInteraction))
                    continue;
                if (c.RaycastShape(ray, out float d, out Vector3 n) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var result = new List<Collider>();
            foreach (Collider c in Colliders())
                if (Accepts(c, layerMask, queryTriggerInteraction) && c.SqrDistance(position) <= radius * radius)
                    result.Add(c);
            return result.ToArray();
        }

        // Trigger pairs that overlapped on the last step.
        static HashSet<(Collider, Collider)> s_triggerPairs = new HashSet<(Collider, Collider)>(new PairComparer());

        // Called by the frame loop at each fixed step: OnTriggerEnter / OnTriggerStay / OnTriggerExit.
        // As in Unity, a pair reports only when one side is a trigger and one side moves
        // (a CharacterController or a collider with a Rigidbody).
        internal static void Step()
        {
            // Only trigger messages come out of this step; Unity also sends OnCollisionEnter,
            // OnCollisionStay and OnCollisionExit for touching non-trigger colliders.
            List<Collider> all = Colliders();
            var bounds = all.ConvertAll(c => c.bounds);
            var moves = all.ConvertAll(c => c.Moves);
            var now = new HashSet<(Collider, Collider)>(new PairComparer());
            for (int i = 0; i < all.Count; i++)
            {
                if (!moves[i])
                    continue;
                for (int j = 0; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (j == i || moves[j] && j < i || !(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j]))
                        continue;
                    if ((a.attachedRigidbody == null || a.attachedRigidbody != b.attachedRigidbody) && a.Overlaps(b))
                        now.Add((a, b));
                }
            }
            foreach (var p in now)
            {
                string msg = s_triggerPairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
                SendTrigger(p.Item1, p.Item2, msg);
                SendTrigger(p.Item2, p.Item1, msg);
            }
            foreach (var p in s_triggerPairs)
            {
                if (now.Contains(p))
                    continue;
                if (p.Item1 != null && p.Item2 != null)
                {
                    SendTrigger(p.Item1, p.Item2, "OnTriggerExit");
                    SendTrigger(p.Item2, p.Item1, "OnTriggerExit");
                }
            }
            s_triggerPairs = now;
        }

        static void SendTrigger(Collider self, Collider other, string msg)
        {
            if (self == null)
                return;
            Host.Send(self.gameObject, msg, other);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
                Host.Send(rb.gameObject, msg, other);
        }

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y) =>
                ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2) || ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1);
            public int GetHashCode((Collider, Collider) p) =>
                System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
