// Stand-in for the Unity engine (UnityEngine): Collider, BoxCollider, SphereCollider, Rigidbody, CharacterController (boxes and spheres in world space, ground plane at y = 0).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>
    /// Nothing simulates this body: no gravity, velocity or forces as in Unity; it only marks
    /// colliders under it as moving.
    /// </summary>
    public class Rigidbody : Component
    {
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // World-space axis-aligned box around the shape.
        public abstract Bounds bounds { get; }

        internal bool Moves => attachedRigidbody != null || this is CharacterController;

        internal virtual float SqrDistance(Vector3 p) => bounds.SqrDistance(p);

        internal virtual bool Overlaps(Collider other)
        {
            if (other is SphereCollider s)
                return SqrDistance(s.WorldCenter) <= s.WorldRadius * s.WorldRadius;
            return bounds.Intersects(other.bounds);
        }

        // Hit from outside only, as Unity's convex colliders: a ray starting inside does not hit.
        internal virtual bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            normal = Vector3.zero;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out distance))
            {
                distance = 0f;
                return false;
            }
            Vector3 local = ray.GetPoint(distance) - b.center;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float f = b.extents[i] > 0f ? Math.Abs(local[i]) / b.extents[i] : 1f;
                if (f > best) { best = f; axis = i; }
            }
            // The normal is a face of the axis-aligned box, so a rotated box gives an axis
            // direction, not the face normal Unity reports.
            normal[axis] = Math.Sign(local[axis]);
            return true;
        }

        /// <summary>
        /// A rotated box becomes the axis-aligned box around it, so overlap and raycast tests see
        /// it larger than Unity's exact oriented box; e.g. a unit cube turned 45° about y spans
        /// about 1.41 in x and z.
        /// </summary>
        protected static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 s = t.lossyScale;
            Vector3 e = Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))) * 0.5f;
            Quaternion r = t.rotation;
            Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
            Vector3 ext = new Vector3(
                Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
                Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
                Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
            return new Bounds(t.TransformPoint(center), ext * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds => BoxBounds(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f));

        internal override float SqrDistance(Vector3 p)
        {
            float d = Math.Max(0f, (p - WorldCenter).magnitude - WorldRadius);
            return d * d;
        }

        internal override bool Overlaps(Collider other)
        {
            return other.SqrDistance(WorldCenter) <= WorldRadius * WorldRadius;
        }

        internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 c = WorldCenter, oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            distance = 0f;
            normal = Vector3.zero;
            if (q <= 0f || b > 0f || b * b - q < 0f)
                return false;
            distance = -b - (float)Math.Sqrt(b * b - q);
            normal = (ray.GetPoint(distance) - c).normalized;
            return true;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
    }

    // An upright box (2 radius wide, height tall) that stops against other solid colliders and the
    // ground plane y = 0, moving one axis at a time so that it slides along walls.
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        /// <summary>
        /// Height is kept at least the width, as Unity keeps a capsule at least two radii tall, but
        /// the corners stay square rather than rounded.
        /// </summary>
        Vector3 Size
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float w = radius * 2f * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
                return new Vector3(w, Math.Max(height * Math.Abs(s.y), w), w);
            }
        }

        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Size);

        // A disabled or inactive controller does not move, as in Unity.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return CollisionFlags.None;
            Vector3 start = transform.position;
            Bounds box = bounds;
            Vector3 offset = start - box.center;
            var flags = CollisionFlags.None;
            var hits = new List<ControllerColliderHit>();
            var solids = new List<Collider>();
            foreach (Collider c in Physics.Colliders())
                if (!c.isTrigger && c.GetComponentInParent<CharacterController>() != this)
                    solids.Add(c);

            for (int axis = 0; axis < 3; axis++)
            {
                float m = motion[axis];
                if (m == 0f)
                    continue;
                Bounds before = box;
                Vector3 cen = box.center;
                cen[axis] += m;
                box.center = cen;
                foreach (Collider c in solids)
                {
                    Bounds o = c.bounds;
                    if (!Touching(box, o) || Touching(before, o))
                        continue;
                    cen = box.center;
                    cen[axis] = m > 0f ? o.min[axis] - box.extents[axis] : o.max[axis] + box.extents[axis];
                    box.center = cen;
                    flags |= axis == 1 ? (m > 0f ? CollisionFlags.Above : CollisionFlags.Below) : CollisionFlags.Sides;
                    hits.Add(new ControllerColliderHit { collider = c });
                }
                // Unlike Unity, which has no implicit floor, a downward step ending below y = 0 is
                // lifted to rest on it; e.g. extents.y 1 ending at min.y -0.3 gives center y 1.
                if (axis == 1 && box.min.y < 0f && m < 0f)
                {
                    cen = box.center;
                    cen.y = box.extents.y;
                    box.center = cen;
                    flags |= CollisionFlags.Below;
                }
            }

            transform.position = box.center + offset;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            foreach (ControllerColliderHit hit in hits)
                Host.Send(gameObject, "OnControllerColliderHit", hit);
            return flags;
        }

        static bool Touching(Bounds a, Bounds b)
        {
            const float eps = 1e-4f;
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x - eps && amax.x > bmin.x + eps && amin.y < bmax.y - eps && amax.y > bmin.y + eps && amin.z < bmax.z - eps && amax.z > bmin.z + eps;
        }
    }
}
