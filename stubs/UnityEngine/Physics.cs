// Stand-in for the engine's physics (UnityEngine): box and sphere colliders, trigger enter
// messages when two colliders start to overlap, and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal bool Live => enabled && !_destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal void Box(out Vector3 c, out Vector3[] axes, out Vector3 half)
        {
            var t = transform;
            var r = t.rotation;
            var s = t.lossyScale;
            c = t.TransformPoint(center);
            axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            half = new Vector3(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, Math.Abs(size.z * s.z) / 2);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal void Sphere(out Vector3 c, out float r)
        {
            var s = transform.lossyScale;
            c = transform.TransformPoint(center);
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    /// <summary>
    /// Empty here, unlike Unity's Rigidbody: no mass, velocity or gravity, and the trigger messages
    /// below do not need it.
    /// </summary>
    public class Rigidbody : Component { }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<(int, int)> _overlaps = new HashSet<(int, int)>();

        internal static void Clear()
        {
            colliders.Clear();
            _overlaps.Clear();
        }

        /// <summary>Sends OnTriggerEnter to both objects of each pair that began to overlap.</summary>
        internal static void Step()
        {
            colliders.RemoveAll(c => c._destroyed);
            var live = colliders.Where(c => c.Live).ToArray();
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Either collider being a trigger is enough, unlike Unity, where a trigger
                    // message also needs a Rigidbody on one of the two objects.
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    var key = (Math.Min(a._id, b._id), Math.Max(a._id, b._id));
                    now.Add(key);
                    if (!_overlaps.Contains(key)) entered.Add((a, b));
                }
            _overlaps = now;
            // Only OnTriggerEnter is sent, unlike Unity, which also sends OnTriggerStay while a
            // pair overlaps and OnTriggerExit when it parts.
            foreach (var (a, b) in entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        static void Send(Collider to, Collider other)
        {
            if (to._destroyed || other._destroyed) return;
            foreach (var c in to.gameObject._components.ToArray())
                if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Engine.Call(mb, "OnTriggerEnter", other);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                sa.Sphere(out var ca, out var ra);
                sb.Sphere(out var cb, out var rb);
                return Vector3.Distance(ca, cb) <= ra + rb;
            }
            if (a is SphereCollider s1) return SphereBox(s1, (BoxCollider)b);
            if (b is SphereCollider s2) return SphereBox(s2, (BoxCollider)a);
            return BoxBox((BoxCollider)a, (BoxCollider)b);
        }

        static Vector3 ClosestOnBox(Vector3 p, Vector3 c, Vector3[] axes, Vector3 half)
        {
            var d = p - c;
            var q = c;
            for (int i = 0; i < 3; i++)
                q = q + axes[i] * Math.Clamp(Vector3.Dot(d, axes[i]), -half[i], half[i]);
            return q;
        }

        static bool SphereBox(SphereCollider s, BoxCollider b)
        {
            s.Sphere(out var c, out var r);
            b.Box(out var bc, out var axes, out var half);
            return Vector3.Distance(ClosestOnBox(c, bc, axes, half), c) <= r;
        }

        static bool BoxBox(BoxCollider a, BoxCollider b)
        {
            a.Box(out var ca, out var aa, out var ha);
            b.Box(out var cb, out var ab, out var hb);
            var tests = new List<Vector3>(aa.Concat(ab));
            foreach (var x in aa)
                foreach (var y in ab)
                {
                    var cross = Vector3.Cross(x, y);
                    if (cross.sqrMagnitude > 1e-6f) tests.Add(cross.normalized);
                }
            var d = cb - ca;
            foreach (var axis in tests)
            {
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++)
                {
                    ra += ha[i] * Math.Abs(Vector3.Dot(aa[i], axis));
                    rb += hb[i] * Math.Abs(Vector3.Dot(ab[i], axis));
                }
                if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }

        static float? Hit(Collider col, Vector3 origin, Vector3 dir)
        {
            if (col is SphereCollider s)
            {
                s.Sphere(out var c, out var r);
                var oc = origin - c;
                float b = Vector3.Dot(oc, dir), k = oc.sqrMagnitude - r * r, disc = b * b - k;
                if (disc < 0) return null;
                float t = -b - (float)Math.Sqrt(disc);
                if (t < 0) t = -b + (float)Math.Sqrt(disc);
                return t >= 0 ? t : (float?)null;
            }
            ((BoxCollider)col).Box(out var bc, out var axes, out var half);
            // Starting tMin at 0 makes a ray from inside a box hit it at distance 0 (a sphere is
            // hit where the ray leaves it), unlike Unity, which ignores colliders that contain the
            // ray's origin.
            float tMin = 0, tMax = float.MaxValue;
            var p = bc - origin;
            for (int i = 0; i < 3; i++)
            {
                float e = Vector3.Dot(axes[i], p), f = Vector3.Dot(axes[i], dir);
                if (Math.Abs(f) > 1e-7f)
                {
                    float t1 = (e + half[i]) / f, t2 = (e - half[i]) / f;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    tMin = Math.Max(tMin, t1);
                    tMax = Math.Min(tMax, t2);
                    if (tMin > tMax) return null;
                }
                else if (-e - half[i] > 0 || -e + half[i] < 0) return null;
            }
            return tMin;
        }

        /// <summary>
        /// The default mask here takes every layer, unlike Unity's default, which leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = float.MaxValue;
            foreach (var col in colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray())
            {
                var t = Hit(col, origin, direction);
                if (t.HasValue && t.Value <= maxDistance && t.Value < best)
                {
                    best = t.Value;
                    hitInfo = new RaycastHit { collider = col, point = origin + direction * t.Value };
                }
            }
            return best < float.MaxValue;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
    }
}
