// Stand-in for the Unity engine's 2D physics: box colliders, queries, bodies moved by velocity, collision enter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal bool Usable => !destroyed && enabled && gameObject.activeInHierarchy && !gameObject.IsAsset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        /// <summary>
        /// The box stays aligned to the world axes and ignores rotation, unlike Unity, where a
        /// BoxCollider2D turns with its transform.
        /// </summary>
        internal void Box(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector2 centre = (Vector2)transform.position + offset;
            Vector2 half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f;
            min = centre - half;
            max = centre + half;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    public class Collision2D
    {
        internal Vector2 point;
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;

        public int GetContacts(ContactPoint2D[] contacts)
        {
            // Only one contact is reported, the centre of the overlap, where Unity reports the
            // actual contact points.
            if (contacts.Length == 0) return 0;
            contacts[0] = new ContactPoint2D { point = point };
            return 1;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { mask = mask };
    }

    public static class Physics2D
    {
        // A zero direction finds the colliders under the point.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            float length = direction.magnitude;
            Vector2 d = length == 0 ? Vector2.zero : direction * (1 / length);
            List<(float t, RaycastHit2D hit)> hits = new List<(float, RaycastHit2D)>();
            // Only BoxCollider2D is tested here, while Unity's queries also find other collider
            // shapes.
            foreach (BoxCollider2D box in Boxes(layerMask))
            {
                box.Box(out Vector2 min, out Vector2 max);
                if (Ray(min, max, origin, d, distance, out float t))
                    hits.Add((t, new RaycastHit2D { collider = box, point = origin + d * t }));
            }
            return hits.OrderBy(h => h.t).Select(h => h.hit).ToArray();
        }

        // The circle is tested where it starts: the game casts with a zero direction.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            return Circle(origin, radius, layerMask).Select(h => new RaycastHit2D { collider = h.box, point = h.point }).ToArray();
        }

        static IEnumerable<BoxCollider2D> Boxes(int layerMask) =>
            Host.colliders.OfType<BoxCollider2D>().Where(c => c.Usable && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();

        static IEnumerable<(BoxCollider2D box, Vector2 point)> Circle(Vector2 centre, float radius, int layerMask)
        {
            List<(float d, BoxCollider2D box, Vector2 point)> hits = new List<(float, BoxCollider2D, Vector2)>();
            foreach (BoxCollider2D box in Boxes(layerMask))
            {
                box.Box(out Vector2 min, out Vector2 max);
                Vector2 near = new Vector2(Mathf.Clamp(centre.x, min.x, max.x), Mathf.Clamp(centre.y, min.y, max.y));
                float d = Vector2.Distance(centre, near);
                if (d <= radius) hits.Add((d, box, near));
            }
            return hits.OrderBy(h => h.d).Select(h => (h.box, h.point));
        }

        static bool Ray(Vector2 min, Vector2 max, Vector2 o, Vector2 d, float distance, out float t)
        {
            float t0 = 0, t1 = distance;
            for (int axis = 0; axis < 2; axis++)
            {
                float start = axis == 0 ? o.x : o.y, step = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (step == 0)
                {
                    if (start < lo || start > hi) t1 = -1;
                }
                else
                {
                    float a = (lo - start) / step, b = (hi - start) / step;
                    t0 = Math.Max(t0, Math.Min(a, b));
                    t1 = Math.Min(t1, Math.Max(a, b));
                }
            }
            t = t0;
            return t0 <= t1;
        }

        // One fixed step: bodies move by their velocity, then pairs that newly overlap get OnCollisionEnter2D.
        internal static void Step(float dt, HashSet<(Collider2D, Collider2D)> touching)
        {
            // Bodies move only by their velocity, with no gravity, mass or collision response,
            // unlike Unity's dynamic Rigidbody2D.
            foreach (Rigidbody2D body in Host.bodies.ToArray())
                if (!body.destroyed && body.gameObject.activeInHierarchy && !body.gameObject.IsAsset && body.velocity.magnitude > 0)
                    body.position += body.velocity * dt;
            List<BoxCollider2D> boxes = Boxes(-1).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(BoxCollider2D, BoxCollider2D, Vector2)> enter = new List<(BoxCollider2D, BoxCollider2D, Vector2)>();
            foreach (Rigidbody2D body in Host.bodies.ToArray())
                foreach (BoxCollider2D a in boxes.Where(c => c.gameObject == body.gameObject))
                {
                    a.Box(out Vector2 amin, out Vector2 amax);
                    foreach (BoxCollider2D b in boxes)
                    {
                        if (b.gameObject == a.gameObject) continue;
                        b.Box(out Vector2 bmin, out Vector2 bmax);
                        if (amin.x >= bmax.x || bmin.x >= amax.x || amin.y >= bmax.y || bmin.y >= amax.y) continue;
                        (Collider2D, Collider2D) key = a.id < b.id ? (a, b) : (b, a);
                        if (now.Add(key) && !touching.Contains(key))
                            enter.Add((a, b, new Vector2(Math.Max(amin.x, bmin.x) + Math.Min(amax.x, bmax.x),
                                Math.Max(amin.y, bmin.y) + Math.Min(amax.y, bmax.y)) * 0.5f));
                    }
                }
            // Pairs that stop overlapping just drop out of the set; no exit message is sent,
            // unlike Unity's OnCollisionExit2D.
            touching.Clear();
            touching.UnionWith(now);
            foreach ((BoxCollider2D a, BoxCollider2D b, Vector2 point) in enter)
            {
                Host.Collide(a.gameObject, new Collision2D { collider = b, point = point });
                Host.Collide(b.gameObject, new Collision2D { collider = a, point = point });
            }
        }
    }
}
