// Stand-in for the Unity engine (headless, deterministic): colliders, Rigidbody, trigger events and raycasts (boxes and spheres only).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    /// <summary>Plain state: the stand-in does not move bodies; it only makes trigger events possible.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>A collider in world space: a sphere (c, r) or an oriented box (c, axes, half extents).</summary>
        internal struct Shape
        {
            public bool sphere;
            public Vector3 c, ax, ay, az, half;
            public float r;
        }

        internal static Shape ShapeOf(Collider col)
        {
            Transform t = col.transform;
            Vector3 ls = t.lossyScale;
            if (col is SphereCollider sc)
            {
                float s = Math.Max(Math.Abs(ls.x), Math.Max(Math.Abs(ls.y), Math.Abs(ls.z)));
                return new Shape { sphere = true, c = t.TransformPoint(sc.center), r = sc.radius * s };
            }
            var bc = col as BoxCollider;
            Quaternion q = t.rotation;
            Vector3 size = bc != null ? bc.size : Vector3.one, center = bc != null ? bc.center : Vector3.zero;
            return new Shape
            {
                c = t.TransformPoint(center),
                ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward,
                half = new Vector3(Math.Abs(size.x * ls.x), Math.Abs(size.y * ls.y), Math.Abs(size.z * ls.z)) * 0.5f,
            };
        }

        static bool Usable(Collider c) => !c.m_destroyed && c.enabled && c.gameObject.activeInHierarchy;

        // ---- overlap tests ----
        static Vector3 ClosestOnBox(in Shape b, Vector3 p)
        {
            Vector3 d = p - b.c;
            float x = Mathf.Clamp(Vector3.Dot(d, b.ax), -b.half.x, b.half.x);
            float y = Mathf.Clamp(Vector3.Dot(d, b.ay), -b.half.y, b.half.y);
            float z = Mathf.Clamp(Vector3.Dot(d, b.az), -b.half.z, b.half.z);
            return b.c + b.ax * x + b.ay * y + b.az * z;
        }

        static bool Overlap(in Shape a, in Shape b)
        {
            if (a.sphere && b.sphere) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
            if (a.sphere) return (ClosestOnBox(b, a.c) - a.c).sqrMagnitude <= a.r * a.r;
            if (b.sphere) return (ClosestOnBox(a, b.c) - b.c).sqrMagnitude <= b.r * b.r;
            return BoxesOverlap(a, b);
        }

        static bool BoxesOverlap(in Shape a, in Shape b)
        {
            Vector3[] A = { a.ax, a.ay, a.az }, B = { b.ax, b.ay, b.az };
            var axes = new List<Vector3>(A.Concat(B));
            foreach (var u in A) foreach (var v in B) { var c = Vector3.Cross(u, v); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
            Vector3 d = b.c - a.c;
            foreach (var n in axes)
            {
                float ra = a.half.x * Math.Abs(Vector3.Dot(a.ax, n)) + a.half.y * Math.Abs(Vector3.Dot(a.ay, n)) + a.half.z * Math.Abs(Vector3.Dot(a.az, n));
                float rb = b.half.x * Math.Abs(Vector3.Dot(b.ax, n)) + b.half.y * Math.Abs(Vector3.Dot(b.ay, n)) + b.half.z * Math.Abs(Vector3.Dot(b.az, n));
                if (Math.Abs(Vector3.Dot(d, n)) > ra + rb) return false;
            }
            return true;
        }

        /// <summary>Where a segment p0 + dir*t (t in [0, maxT]) first enters a shape grown by <c>grow</c>; entering from inside gives 0.</summary>
        static bool SegmentHit(Vector3 p0, Vector3 dir, float maxT, in Shape s, float grow, out float t)
        {
            t = 0;
            if (s.sphere)
            {
                float r = s.r + grow;
                Vector3 m = p0 - s.c;
                float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - r * r;
                if (c <= 0) return true;
                if (b > 0) return false;
                float disc = b * b - c;
                if (disc < 0) return false;
                t = -b - (float)Math.Sqrt(disc);
                return t <= maxT;
            }
            float tmin = 0, tmax = maxT;
            Vector3[] axes = { s.ax, s.ay, s.az };
            float[] half = { s.half.x + grow, s.half.y + grow, s.half.z + grow };
            Vector3 rel = p0 - s.c;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(rel, axes[i]), d = Vector3.Dot(dir, axes[i]);
                if (Math.Abs(d) < 1e-9f) { if (Math.Abs(o) > half[i]) return false; continue; }
                float t1 = (-half[i] - o) / d, t2 = (half[i] - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            t = tmin;
            return true;
        }

        // ---- triggers ----
        static HashSet<(Collider, Collider)> s_overlaps = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<Collider, Vector3> s_lastCenter = new Dictionary<Collider, Vector3>();
        /// <summary>A jump longer than this in one frame is a teleport, not a flight: no swept test.</summary>
        const float MaxSweep = 4f;

        /// <summary>Runs after FixedUpdate: OnTriggerEnter for every pair (one with a Rigidbody, one a trigger) that starts to overlap.</summary>
        internal static void Simulate()
        {
            // Only OnTriggerEnter is raised here. Pairs that stay overlapping or separate get no
            // OnTriggerStay or OnTriggerExit, and pairs where neither collider is a trigger get no
            // OnCollision messages, all of which Unity sends.
            var cols = Engine.s_colliders.Where(Usable).ToList();
            var shapes = new Dictionary<Collider, Shape>();
            foreach (var c in cols) shapes[c] = ShapeOf(c);
            var bodies = new Dictionary<Collider, Rigidbody>();
            foreach (var c in cols) bodies[c] = c.attachedRigidbody;

            var now = new HashSet<(Collider, Collider)>();
            var events = new List<(float t, int order, Collider a, Collider b)>();
            var newLast = new Dictionary<Collider, Vector3>();
            for (int i = 0; i < cols.Count; i++)
            {
                Collider a = cols[i];
                Rigidbody ra = bodies[a];
                if (ra == null) continue;
                Shape sa = shapes[a];
                bool sweep = sa.sphere && s_lastCenter.TryGetValue(a, out var last) && (sa.c - last).magnitude <= MaxSweep;
                Vector3 from = sweep ? s_lastCenter[a] : sa.c;
                Vector3 move = sa.c - from;
                float len = move.magnitude;
                if (sa.sphere) newLast[a] = sa.c;
                for (int j = 0; j < cols.Count; j++)
                {
                    if (j == i) continue;
                    Collider b = cols[j];
                    Rigidbody rb = bodies[b];
                    if (rb != null && (rb == ra || j < i)) continue; // same body, or pair already seen from b
                    // Layers play no part in pairing here, whereas Unity skips pairs whose layers
                    // are set not to collide in its layer collision matrix.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Shape sb = shapes[b];
                    float toi = 1f;
                    bool hit = Overlap(sa, sb);
                    if (sweep && len > 1e-5f && SegmentHit(from, move / len, len, sb, sa.r, out float th))
                    {
                        toi = th / len;
                        hit = true;
                    }
                    if (!hit) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                    if (!s_overlaps.Contains(key)) events.Add((toi, events.Count, a, b));
                }
            }
            s_overlaps = now;
            s_lastCenter.Clear();
            foreach (var kv in newLast) s_lastCenter[kv.Key] = kv.Value;

            foreach (var e in events.OrderBy(e => e.t).ThenBy(e => e.order))
            {
                if (!Usable(e.a) || !Usable(e.b)) continue;
                SendTrigger(e.a, e.b);
                if (!Usable(e.a) || !Usable(e.b)) continue;
                SendTrigger(e.b, e.a);
            }
        }

        static void SendTrigger(Collider self, Collider other)
        {
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed && mb.Msgs.OnTriggerEnter != null)
                        Engine.Call(mb, mb.Msgs.OnTriggerEnter, other);
            }
        }

        // ---- raycasts ----
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude < 1e-12f) return false;
            float best = float.MaxValue;
            foreach (var c in Engine.s_colliders)
            {
                if (!Usable(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var s = ShapeOf(c);
                if (!SegmentHit(origin, dir, maxDistance == Mathf.Infinity ? 1e9f : maxDistance, s, 0, out float t)) continue;
                if (t <= 0 && InsideOrOn(origin, s)) continue; // rays starting inside a collider do not hit it
                if (t < best) { best = t; hitInfo = new RaycastHit { point = origin + dir * t, distance = t, collider = c }; }
            }
            return best < float.MaxValue;
        }

        static bool InsideOrOn(Vector3 p, in Shape s) => s.sphere ? (p - s.c).sqrMagnitude <= s.r * s.r : (ClosestOnBox(s, p) - p).sqrMagnitude < 1e-12f;
    }
}
