// Stand-in for the Unity engine (UnityEngine): 2D physics. Box and circle colliders; after each
// fixed step, OnTriggerEnter2D goes to both objects of every pair of active colliders that has begun
// to overlap; OverlapBox and CircleCast are geometric queries; a body's velocity, with gravity, moves
// it; a moving body's solid (non-trigger) collider is kept out of the solid colliders that have no body
// (ground, walls), as plain contact.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal override void OnAttach() { if (!gameObject.isAsset) Physics2D.colliders.Add(this); }
        internal override void OnDetach() { Physics2D.colliders.Remove(this); }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var b = t.gameObject.GetComponent<Rigidbody2D>();
                    if (b != null) return b;
                }
                return null;
            }
        }

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;

        /// <summary>The world-space box around the collider.</summary>
        internal virtual void Bounds(out Vector2 min, out Vector2 max) { min = max = (Vector2)transform.position; }

        internal Vector2 Center => transform.TransformPoint(offset);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            var s = transform.lossyScale;
            float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
            float a = transform.eulerAngles.z * Mathf.Deg2Rad;
            float c = Math.Abs((float)Math.Cos(a)), n = Math.Abs((float)Math.Sin(a));
            float ex = hx * c + hy * n, ey = hx * n + hy * c;
            var ctr = Center;
            min = new Vector2(ctr.x - ex, ctr.y - ey);
            max = new Vector2(ctr.x + ex, ctr.y + ey);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            float r = WorldRadius; var c = Center;
            min = new Vector2(c.x - r, c.y - r);
            max = new Vector2(c.x + r, c.y + r);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public float drag;

        public Vector2 position { get { return transform.position; } set { transform.position = value; } }
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // There is no mass here, so Force adds force times fixedDeltaTime and Impulse adds the
            // force itself, as Unity does only for a body of mass 1, since Unity divides by mass.
            // For example, force (10, 0) with fixedDeltaTime 0.02 adds (0.2, 0) to the velocity.
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }

        internal override void OnAttach() { if (!gameObject.isAsset) Physics2D.bodies.Add(this); }
        internal override void OnDetach() { Physics2D.bodies.Remove(this); }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly HashSet<long> touching = new HashSet<long>();
        /// <summary>Layer names by number; the host names the project's layers.</summary>
        public static readonly string[] LayerNames = new string[32];

        static Physics2D()
        {
            LayerNames[0] = "Default"; LayerNames[1] = "TransparentFX"; LayerNames[2] = "Ignore Raycast"; LayerNames[4] = "Water"; LayerNames[5] = "UI";
        }

        internal static int LayerOf(string name) => Array.IndexOf(LayerNames, name);

        internal static void Reset() { colliders.Clear(); bodies.Clear(); touching.Clear(); }

        internal static void Step(float dt)
        {
            foreach (var b in bodies.ToArray())
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                if (!b.isKinematic) b.velocity.y -= 9.81f * b.gravityScale * dt;
                if (b.drag > 0) b.velocity *= 1f / (1f + b.drag * dt);
                if (b.velocity.x != 0 || b.velocity.y != 0) b.transform.position += (Vector3)(b.velocity * dt);
                if (b.angularVelocity != 0) b.transform.rotation = b.transform.rotation * Quaternion.Euler(0, 0, b.angularVelocity * dt);
            }
            var active = colliders.FindAll(c => c.Live);
            Contacts(active.FindAll(c => !c.isTrigger));
            var now = new HashSet<long>();
            var enters = new List<KeyValuePair<Collider2D, Collider2D>>();
            var boxes = new Vector2[active.Count * 2];
            for (int i = 0; i < active.Count; i++) active[i].Bounds(out boxes[2 * i], out boxes[2 * i + 1]);
            for (int i = 0; i < active.Count; i++)
                for (int j = i + 1; j < active.Count; j++)
                {
                    var a = active[i]; var b = active[j];
                    if (a.gameObject == b.gameObject) continue;
                    var ra = a.attachedRigidbody;
                    if (ra != null && ra == b.attachedRigidbody) continue;
                    if (!Overlap(a, boxes[2 * i], boxes[2 * i + 1], b, boxes[2 * j], boxes[2 * j + 1])) continue;
                    long key = Key(a, b);
                    now.Add(key);
                    // Every pair that begins to overlap gets OnTriggerEnter2D, even when neither
                    // collider is a trigger or neither has a Rigidbody2D. Unity needs a body and a
                    // trigger for these messages and sends OnCollisionEnter2D for solid pairs. No
                    // stay or exit messages are sent.
                    if (!touching.Contains(key)) enters.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var p in enters)
            {
                Deliver(p.Key, p.Value);
                Deliver(p.Value, p.Key);
            }
        }

        /// <summary>Pushes each moving body's solid colliders out of the solid ones that have no body, the shorter way,
        /// and stops its velocity into them.</summary>
        static void Contacts(List<Collider2D> solid)
        {
            // Contacts are only resolved between a moving body and a collider without a body, so
            // two bodies pass through each other, unlike Unity, which also resolves contacts
            // between dynamic bodies.
            var fixedOnes = solid.FindAll(c => c.attachedRigidbody == null);
            foreach (var c in solid)
            {
                var b = c.attachedRigidbody;
                if (b == null || b.isKinematic) continue;
                foreach (var f in fixedOnes)
                {
                    c.Bounds(out var min, out var max);
                    f.Bounds(out var fmin, out var fmax);
                    float left = max.x - fmin.x, right = fmax.x - min.x, down = max.y - fmin.y, up = fmax.y - min.y;
                    if (left <= 0 || right <= 0 || down <= 0 || up <= 0) continue;
                    float dx = left < right ? -left : right, dy = down < up ? -down : up;
                    if (Math.Abs(dx) < Math.Abs(dy))
                    {
                        b.transform.position += new Vector3(dx, 0, 0);
                        if (b.velocity.x * dx < 0) b.velocity.x = 0;
                    }
                    else
                    {
                        b.transform.position += new Vector3(0, dy, 0);
                        if (b.velocity.y * dy < 0) b.velocity.y = 0;
                    }
                }
            }
        }

        static long Key(Collider2D a, Collider2D b) => a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;

        static void Deliver(Collider2D self, Collider2D other)
        {
            if (!self.Live) return;
            Engine.SendToObject(self.gameObject, "OnTriggerEnter2D", other);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, "OnTriggerEnter2D", other);
        }

        static bool Overlap(Collider2D a, Vector2 amin, Vector2 amax, Collider2D b, Vector2 bmin, Vector2 bmax)
        {
            if (amax.x < bmin.x || bmax.x < amin.x || amax.y < bmin.y || bmax.y < amin.y) return false;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.Center, cb.Center) <= ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D c1) return CircleBox(c1, bmin, bmax);
            if (b is CircleCollider2D c2) return CircleBox(c2, amin, amax);
            // Two boxes overlap when their axis-aligned bounds overlap, so a rotated box reaches
            // farther than its real shape, unlike Unity, which tests the exact shapes.
            return true;
        }

        static bool CircleBox(CircleCollider2D c, Vector2 min, Vector2 max)
        {
            var p = c.Center;
            float dx = p.x - Mathf.Clamp(p.x, min.x, max.x), dy = p.y - Mathf.Clamp(p.y, min.y, max.y);
            return dx * dx + dy * dy <= c.WorldRadius * c.WorldRadius;
        }

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        /// <summary>
        /// The default mask of -1 covers every layer, Ignore Raycast included, unlike Unity, whose
        /// default DefaultRaycastLayers leaves that layer out.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle) => OverlapBox(point, size, angle, -1);
        /// <summary>
        /// The angle is ignored, so the query box is always axis-aligned.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            var min = point - size / 2; var max = point + size / 2;
            foreach (var c in colliders)
            {
                if (!c.Live || !InMask(c, layerMask)) continue;
                c.Bounds(out var cmin, out var cmax);
                if (c is CircleCollider2D circle ? CircleBox(circle, min, max) : !(cmax.x < min.x || max.x < cmin.x || cmax.y < min.y || max.y < cmin.y))
                    return c;
            }
            return null;
        }

        /// <summary>The first collider that a circle moved from origin along direction meets within distance.</summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (var c in colliders)
            {
                if (!c.Live || !InMask(c, layerMask)) continue;
                c.Bounds(out var min, out var max);
                // Each collider is tested as its bounding box grown by radius on every side, so a
                // circle collider is met as a square and can be hit near its corners earlier than
                // in Unity, which uses exact shapes. The hit carries only the collider, without
                // Unity's point, normal or distance.
                min -= new Vector2(radius, radius); max += new Vector2(radius, radius);
                if (!Slab(origin.x, dir.x, min.x, max.x, out var t0, out var t1) || !Slab(origin.y, dir.y, min.y, max.y, out var u0, out var u1)) continue;
                float enter = Math.Max(Math.Max(t0, u0), 0), exit = Math.Min(t1, u1);
                if (enter > exit || enter > distance || enter >= bestT) continue;
                bestT = enter;
                best = new RaycastHit2D { collider = c };
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, out float t0, out float t1)
        {
            if (Math.Abs(d) < 1e-8f)
            {
                t0 = float.NegativeInfinity; t1 = float.PositiveInfinity;
                return o >= min && o <= max;
            }
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Math.Min(a, b); t1 = Math.Max(a, b);
            return true;
        }
    }
}
