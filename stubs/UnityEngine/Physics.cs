// Stand-in for the Unity engine: plain physics. Rays and point tests against box and circle
// colliders (from the transform and the collider's size and offset), bodies that move by their
// velocity, and trigger and collision messages from shapes that overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        internal virtual Vector3 LocalSize => Vector3.one;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => Alive && enabled && gameObject.activeInHierarchy && gameObject.InWorld;

        // The box in world space, axis-aligned around the turned shape.
        public Bounds bounds
        {
            get
            {
                Vector3 h = LocalSize * 0.5f, min = Vector3.one * float.MaxValue, max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var w = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                    max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal bool Raycast(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin), e = transform.InverseTransformPoint(ray.origin + ray.direction);
            var local = new Ray(o, e - o);
            distance = 0;
            if (!new Bounds(center, LocalSize).IntersectRay(local, out float d)) return false;
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(local.GetPoint(d)));
            return true;
        }
    }

    public class BoxCollider : Collider { public Vector3 size = Vector3.one; internal override Vector3 LocalSize => size; }

    /// <summary>
    /// This stub holds only the flags, and no step moves this body or applies gravity to it, unlike
    /// Unity, which moves non-kinematic bodies and pulls them down when useGravity is set.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static IEnumerable<Collider> All() => Host.AllGameObjects().SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Live);

        /// <summary>
        /// The layerMask argument is ignored here and in Raycast, so every live collider is tested,
        /// unlike Unity, which skips colliders whose layer is not in the mask.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in All())
                if (c.Raycast(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            hit = RaycastAll(ray, maxDistance, layerMask).FirstOrDefault();
            return hit.collider != null;
        }

        // The middle of the box two shapes share.
        static Vector3 Overlap(Bounds a, Bounds b)
        {
            Vector3 min = new Vector3(Mathf.Max(a.min.x, b.min.x), Mathf.Max(a.min.y, b.min.y), Mathf.Max(a.min.z, b.min.z));
            Vector3 max = new Vector3(Mathf.Min(a.max.x, b.max.x), Mathf.Min(a.max.y, b.max.y), Mathf.Min(a.max.z, b.max.z));
            return (min + max) * 0.5f;
        }

        /// <summary>
        /// Contacts here come from the world boxes of the shapes, and no body is moved or pushed
        /// apart, unlike Unity, which tests the exact shapes and resolves the collision.
        /// </summary>
        internal static void Step()
        {
            var now = Contacts.Touching(All().ToList(), c => c.attachedRigidbody != null, (a, b) => a.bounds.Intersects(b.bounds));
            Contacts.Dispatch(contacts, now, (a, b) => a.isTrigger || b.isTrigger, "OnTrigger", "OnCollision", c => c, (self, other) => new Collision { contacts = new[] { new ContactPoint { point = Overlap(self.bounds, other.bounds) } } });
        }
    }

    // Enter, Stay and Exit messages for the pairs that touch now against those that touched before;
    // collision messages only where a collision argument is given.
    static class Contacts
    {
        // The pairs whose shapes overlap, of which one side at least has a body, as Unity requires.
        public static HashSet<(C, C)> Touching<C>(List<C> all, Func<C, bool> hasBody, Func<C, C, bool> overlap)
        {
            var now = new HashSet<(C, C)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((hasBody(all[i]) || hasBody(all[j])) && overlap(all[i], all[j])) now.Add((all[i], all[j]));
            return now;
        }

        public static void Dispatch<C>(HashSet<(C, C)> before, HashSet<(C, C)> now, Func<C, C, bool> trigger, string triggerName, string collisionName,
            Func<C, object> triggerArg, Func<C, C, object> collisionArg, string suffix = "") where C : Component
        {
            foreach (var p in now.Concat(before.Where(p => !now.Contains(p))).ToList())
            {
                string stage = !before.Contains(p) ? "Enter" : now.Contains(p) ? "Stay" : "Exit";
                bool t = trigger(p.Item1, p.Item2);
                if (!t && collisionArg == null) continue;
                Deliver(p.Item1, (t ? triggerName : collisionName) + stage + suffix, t ? triggerArg(p.Item2) : collisionArg(p.Item1, p.Item2));
                Deliver(p.Item2, (t ? triggerName : collisionName) + stage + suffix, t ? triggerArg(p.Item1) : collisionArg(p.Item2, p.Item1));
            }
            before.Clear();
            before.UnionWith(now);
        }

        static void Deliver(Component to, string message, object arg)
        {
            if (!to.Alive) return;
            foreach (var mb in to.GetComponents<MonoBehaviour>())
                if (mb.running) Host.Send(mb, message, new[] { arg });
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal bool Live => Alive && enabled && gameObject.activeInHierarchy && gameObject.InWorld;
        internal virtual Vector2 LocalSize => Vector2.one;
        internal virtual bool ContainsLocal(Vector2 p) => Mathf.Abs(p.x - offset.x) <= LocalSize.x / 2 && Mathf.Abs(p.y - offset.y) <= LocalSize.y / 2;

        public bool OverlapPoint(Vector2 point) => ContainsLocal(transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)));

        public Bounds bounds
        {
            get
            {
                Vector2 h = LocalSize * 0.5f, min = Vector2.one * float.MaxValue, max = -min;
                for (int i = 0; i < 4; i++)
                {
                    Vector2 w = transform.TransformPoint(new Vector3(offset.x + ((i & 1) == 0 ? -h.x : h.x), offset.y + ((i & 2) == 0 ? -h.y : h.y), 0));
                    min = new Vector2(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y));
                    max = new Vector2(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y));
                }
                return new Bounds(new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0));
            }
        }

        // How far along the ray the shape begins (0 when the ray starts inside it).
        internal bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float distance)
        {
            distance = 0;
            if (OverlapPoint(origin)) return true;
            if (dir.sqrMagnitude == 0 || maxDistance <= 0) return false;
            float z = transform.position.z;
            Vector3 o = transform.InverseTransformPoint(new Vector3(origin.x, origin.y, z)), e = transform.InverseTransformPoint(new Vector3(origin.x + dir.x, origin.y + dir.y, z));
            var local = new Ray(new Vector3(o.x, o.y, 0), new Vector3(e.x - o.x, e.y - o.y, 0));
            if (!new Bounds(new Vector3(offset.x, offset.y, 0), new Vector3(LocalSize.x, LocalSize.y, 1)).IntersectRay(local, out float d)) return false;
            // A circle: step along the ray from the box's edge until inside the circle.
            Vector3 hitLocal = local.GetPoint(d);
            if (!ContainsLocal(hitLocal))
            {
                // The circle's edge is found by stepping in two-hundredths of its larger size, so
                // the distance can be off by up to one step, where Unity computes the hit exactly.
                float step = Mathf.Max(LocalSize.x, LocalSize.y) / 200f;
                for (float s = d; s <= d + Mathf.Max(LocalSize.x, LocalSize.y) * 2; s += step)
                    if (ContainsLocal(local.GetPoint(s))) { hitLocal = local.GetPoint(s); goto found; }
                return false;
            }
        found:
            distance = Vector2.Distance(origin, transform.TransformPoint(hitLocal));
            return distance <= maxDistance;
        }

        /// <summary>
        /// A circle against a box, and a turned box, are compared by their axis-aligned world
        /// boxes, so shapes can count as touching where Unity, which tests the exact shapes,
        /// reports no overlap.
        /// </summary>
        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.WorldCenter, cb.WorldCenter) <= ca.WorldRadius + cb.WorldRadius;
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x && x.max.x >= y.min.x && x.min.y <= y.max.y && x.max.y >= y.min.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize => Vector2.one * radius * 2;
        internal override bool ContainsLocal(Vector2 p) => Vector2.Distance(p, offset) <= radius;
        internal Vector2 WorldCenter => transform.TransformPoint(offset);
        internal float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public RigidbodyType2D bodyType;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static IEnumerable<Collider2D> All() => Host.AllGameObjects().SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.Live);

        /// <summary>
        /// The layerMask argument is ignored, so every live collider is tested, unlike Unity, which
        /// filters by layer.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (var c in All())
            {
                if (!c.Raycast(origin, dir, distance, out float d)) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = d, point = origin + dir * d });
            }
            return hits.OrderBy(h => h.distance).ThenByDescending(h => h.collider.transform.position.z < 0 ? -h.collider.transform.position.z : 0).ToArray();
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point) => All().Where(c => c.OverlapPoint(point)).ToArray();

        /// <summary>
        /// Bodies move by velocity alone, with no gravity and no push-back between solid shapes,
        /// and only the OnTrigger 2D messages are sent, unlike Unity, which also pulls dynamic
        /// bodies down under gravity and sends OnCollision 2D messages.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var rb in Host.AllGameObjects().SelectMany(g => g.GetComponents<Rigidbody2D>()).Where(r => r.gameObject.activeInHierarchy && r.gameObject.InWorld && r.simulated).ToList())
                if (rb.bodyType != RigidbodyType2D.Static && rb.velocity.sqrMagnitude > 0) rb.transform.position += (Vector3)(rb.velocity * dt);
            var now = Contacts.Touching(All().ToList(), c => c.attachedRigidbody != null, Collider2D.Overlap);
            Contacts.Dispatch(contacts, now, (a, b) => a.isTrigger || b.isTrigger, "OnTrigger", null, c => c, null, "2D");
        }
    }
}
