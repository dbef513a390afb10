// Stand-in for Unity's 2D physics, enough for the fights: bodies move by velocity and gravity each
// fixed step and rest on static colliders; colliders are axis-aligned boxes on named layers; overlap
// and ray queries with layer masks; trigger and collision enter/stay/exit messages. A material's
// friction slows a body on the ground; its bounciness is kept but not applied.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// The layer names are a fixed table here, rather than the layers set in the project's
        /// settings. Layers 3, 6 and 7 have no name, so NameToLayer gives -1 for them.
        /// </summary>
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            string[] user = { "Player", "Enemies", "HurtBox", "HitBox", "Building", "Ground", "OutPlace", "Model" };
            for (int i = 0; i < user.Length; i++) names[8 + i] = user[i];
        }
        int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public float friction = 0.4f;
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    /// <summary>
    /// A Collider2D that is not a BoxCollider2D has zero-size bounds at its offset in this stub.
    /// Unity gives circle, polygon and other colliders their real shapes.
    /// </summary>
    public class Collider2D : Behaviour
    {
        protected override void OnStopped() => Physics2D.Detach(new[] { this });
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        public Rigidbody2D attachedRigidbody => GetComponentInParentNoBlank<Rigidbody2D>();
        internal T GetComponentInParentNoBlank<T>() where T : Component
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components) if (!c.destroyed && c is T r) return r;
            return null;
        }
        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
        internal bool Live => enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy && !gameObject.asset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box is axis-aligned and scaled by the absolute lossy scale; the transform's rotation
        /// is ignored. A Unity BoxCollider2D turns with its transform.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                var s = Renderer.Abs(transform.lossyScale);
                return new Bounds(transform.TransformPoint(offset), new Vector3(size.x * s.x, size.y * s.y, 0));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float drag;
        public RigidbodyConstraints2D constraints;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal Vector2? moveTo;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void AddForce(Vector2 f) => force += f;
        public void MovePosition(Vector2 p) => moveTo = p;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    /// <summary>
    /// Collision2D carries only the other collider here. Unity's also reports contact points,
    /// relative velocity, the other game object and its rigidbody.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static bool queriesStartInColliders { get; set; } = true;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider2D> Colliders() =>
            Engine.LiveObjects().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.Live).ToList();

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;
        static bool Overlap(Bounds a, Bounds b) => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

        /// <summary>
        /// The angle argument is ignored and the box is always axis-aligned. Unity rotates the
        /// query box by the angle in degrees.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            var box = new Bounds(point, new Vector3(Math.Abs(size.x), Math.Abs(size.y)));
            return Colliders().Where(c => InMask(c, layerMask) && Overlap(box, c.bounds)).ToArray();
        }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) => OverlapBoxAll(point, size, angle, layerMask).FirstOrDefault();
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                var b = c.bounds;
                var nx = Mathf.Clamp(point.x, b.min.x, b.max.x); var ny = Mathf.Clamp(point.y, b.min.y, b.max.y);
                if ((nx - point.x) * (nx - point.x) + (ny - point.y) * (ny - point.y) <= radius * radius) return c;
            }
            return null;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                var b = c.bounds;
                if (!queriesStartInColliders && b.Contains(origin)) continue;
                if (!Slab(origin, dir, b, out var t, out var n) || t > distance || t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + dir * t, normal = n, distance = t };
            }
            return best;
        }
        static bool Slab(Vector2 o, Vector2 d, Bounds b, out float tHit, out Vector2 normal)
        {
            float tmin = 0, tmax = float.PositiveInfinity; normal = Vector2.zero; tHit = 0;
            for (int axis = 0; axis < 2; axis++)
            {
                float oo = axis == 0 ? o.x : o.y, dd = axis == 0 ? d.x : d.y, lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                if (Math.Abs(dd) < 1e-8f) { if (oo < lo || oo > hi) return false; continue; }
                float t1 = (lo - oo) / dd, t2 = (hi - oo) / dd;
                var n = axis == 0 ? new Vector2(-Math.Sign(dd), 0) : new Vector2(0, -Math.Sign(dd));
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; normal = n; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            tHit = tmin;
            return true;
        }

        // ------------------------------------------------------------ the fixed step
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) => a.id < b.id ? (a, b) : (b, a);
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b));
        }

        static HashSet<(Collider2D, Collider2D)> triggerPairs = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> collisionPairs = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate(float dt)
        {
            var bodies = Engine.LiveObjects().SelectMany(g => g.components).OfType<Rigidbody2D>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList();
            var colliders = Colliders().ToList();
            // Bodies are pushed out only of non-trigger colliders that have no Rigidbody2D, so two
            // bodies pass through each other. In Unity, dynamic bodies collide with one another.
            var solids = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (var rb in bodies)
            {
                if (rb.moveTo.HasValue) { rb.position = rb.moveTo.Value; rb.moveTo = null; continue; }
                var v = rb.velocity;
                v += gravity * rb.gravityScale * dt + rb.force * dt;
                if (rb.drag > 0) v *= 1f / (1f + rb.drag * dt);
                rb.force = Vector2.zero;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                rb.velocity = v;
                var p = rb.transform.position;
                rb.transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
                foreach (var own in rb.gameObject.components.OfType<Collider2D>().Where(c => c.Live && !c.isTrigger))
                    foreach (var s in solids) if (!ignored.Contains(Key(own, s))) Resolve(rb, own, s);
            }
            Contacts(colliders);
        }

        static void Resolve(Rigidbody2D rb, Collider2D own, Collider2D solid)
        {
            var a = own.bounds; var b = solid.bounds;
            if (!(a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y)) return;
            float left = a.max.x - b.min.x, right = b.max.x - a.min.x, down = a.max.y - b.min.y, up = b.max.y - a.min.y;
            float m = Math.Min(Math.Min(left, right), Math.Min(down, up));
            var p = rb.transform.position; var v = rb.velocity;
            if (m == up)
            {
                p.y += up; if (v.y < 0) v.y = 0;
                // Friction of the two surfaces slows the body sliding on the ground.
                float mu = (float)Math.Sqrt((own.sharedMaterial?.friction ?? 0.4f) * (solid.sharedMaterial?.friction ?? 0.4f));
                v.x = Mathf.MoveTowards(v.x, 0, mu * Math.Abs(gravity.y) * Math.Max(rb.gravityScale, 1) * Time.fixedDeltaTime);
            }
            else if (m == down) { p.y -= down; if (v.y > 0) v.y = 0; }
            else if (m == left) { p.x -= left; if (v.x > 0) v.x = 0; }
            else { p.x += right; if (v.x < 0) v.x = 0; }
            rb.transform.position = p; rb.velocity = v;
        }

        static void Contacts(List<Collider2D> colliders)
        {
            var nowTriggers = new HashSet<(Collider2D, Collider2D)>();
            var nowCollisions = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i]; var b = colliders[j];
                    var ra = a.attachedRigidbody; var rbb = b.attachedRigidbody;
                    if (ra == null && rbb == null) continue;
                    if (ra != null && ra == rbb) continue;
                    if (!Overlap(a.bounds, b.bounds)) continue;
                    var key = Key(a, b);
                    if (!a.isTrigger && !b.isTrigger && ignored.Contains(key)) continue;
                    if (a.isTrigger || b.isTrigger) nowTriggers.Add(key);
                    else if ((ra != null && ra.gameObject == a.gameObject) || (rbb != null && rbb.gameObject == b.gameObject)) nowCollisions.Add(key);
                }
            Dispatch(triggerPairs, nowTriggers, "Trigger", false);
            Dispatch(collisionPairs, nowCollisions, "Collision", true);
            triggerPairs = nowTriggers;
            collisionPairs = nowCollisions;
        }

        static void Dispatch(HashSet<(Collider2D, Collider2D)> before, HashSet<(Collider2D, Collider2D)> now, string kind, bool collision)
        {
            foreach (var pair in now) Both(pair, kind + (before.Contains(pair) ? "Stay" : "Enter"), collision);
            foreach (var pair in before) if (!now.Contains(pair)) Both(pair, kind + "Exit", collision);
        }

        static void Both((Collider2D a, Collider2D b) p, string message, bool collision, bool leaving = false)
        {
            One(p.a, p.b, message, collision, leaving);
            One(p.b, p.a, message, collision, leaving);
        }
        static void One(Collider2D self, Collider2D other, string message, bool collision, bool leaving)
        {
            if (self.destroyed || other.destroyed || self.gameObject == null) return;
            object arg = collision ? new Collision2D { collider = other } : (object)other;
            Engine.SendPhysics(self.gameObject, message, arg, leaving);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Engine.SendPhysics(rb.gameObject, message, arg, leaving);
        }

        /// <summary>A collider that stops (disabled, deactivated, destroyed) ends its contacts: both sides get their exit message.</summary>
        internal static void Detach(ICollection<Collider2D> gone)
        {
            foreach (var pair in triggerPairs.Where(p => gone.Contains(p.Item1) || gone.Contains(p.Item2)).ToList()) { triggerPairs.Remove(pair); Both(pair, "TriggerExit", false, true); }
            foreach (var pair in collisionPairs.Where(p => gone.Contains(p.Item1) || gone.Contains(p.Item2)).ToList()) { collisionPairs.Remove(pair); Both(pair, "CollisionExit", true, true); }
        }

        internal static void Reset() { triggerPairs.Clear(); collisionPairs.Clear(); ignored.Clear(); }
    }
}
