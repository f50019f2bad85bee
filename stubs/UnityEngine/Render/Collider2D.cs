// Stand-in for Unity's 2D colliders (Collider2D, CircleCollider2D, BoxCollider2D) and PhysicsMaterial2D (engine API used by src/).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    // World-space shape: a circle (Points == null) or a convex polygon (counter-clockwise points).
    internal struct Shape2D
    {
        public Vector2 Center;
        public float Radius;
        public Vector2[] Points;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public Bounds bounds
        {
            get
            {
                var (min, max) = Geometry2D.Box(WorldShape());
                var c = (min + max) * 0.5f;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0));
            }
        }

        public bool OverlapPoint(Vector2 point) => Geometry2D.Contains(WorldShape(), point);

        internal abstract Shape2D WorldShape();

        // Moment of inertia about the body's centre for the given mass, from this shape.
        internal abstract float Inertia(float mass);

        internal float Scale
        {
            get
            {
                var s = transform.lossyScale;
                return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal bool Simulated => isActiveAndEnabled;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape2D WorldShape() => new Shape2D
        {
            Center = (Vector2)transform.TransformPoint(offset),
            Radius = radius * Scale
        };

        /// <summary>
        /// This uses the unscaled radius and offset, and BoxCollider2D uses the unscaled size, so
        /// transform scale has no effect on the result. In Unity the shapes, and so the body's
        /// inertia, follow the transform's scale.
        /// </summary>
        internal override float Inertia(float mass) => 0.5f * mass * radius * radius + mass * offset.sqrMagnitude;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Shape2D WorldShape()
        {
            var h = size * 0.5f;
            var pts = new[]
            {
                (Vector2)transform.TransformPoint(offset + new Vector2(-h.x, -h.y)),
                (Vector2)transform.TransformPoint(offset + new Vector2(h.x, -h.y)),
                (Vector2)transform.TransformPoint(offset + new Vector2(h.x, h.y)),
                (Vector2)transform.TransformPoint(offset + new Vector2(-h.x, h.y))
            };
            // A mirrored transform flips the winding.
            if (Geometry2D.Cross(pts[1] - pts[0], pts[2] - pts[1]) < 0)
                Array.Reverse(pts);
            var c = (pts[0] + pts[2]) * 0.5f;
            return new Shape2D { Center = c, Points = pts };
        }

        internal override float Inertia(float mass) => mass * (size.x * size.x + size.y * size.y) / 12f + mass * offset.sqrMagnitude;
    }

    // Overlap, containment and ray tests between circles and convex polygons.
    internal static class Geometry2D
    {
        public static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        public static (Vector2 min, Vector2 max) Box(Shape2D s)
        {
            if (s.Points == null)
                return (s.Center - Vector2.one * s.Radius, s.Center + Vector2.one * s.Radius);
            Vector2 min = s.Points[0], max = s.Points[0];
            foreach (var p in s.Points)
            {
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            return (min, max);
        }

        public static bool Contains(Shape2D s, Vector2 p)
        {
            if (s.Points == null)
                return (p - s.Center).sqrMagnitude <= s.Radius * s.Radius;
            for (int i = 0; i < s.Points.Length; i++)
            {
                var a = s.Points[i];
                var b = s.Points[(i + 1) % s.Points.Length];
                if (Cross(b - a, p - a) < 0)
                    return false;
            }
            return true;
        }

        public static Vector2 ClosestPointOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            var ab = b - a;
            var len = ab.sqrMagnitude;
            var t = len > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len) : 0f;
            return a + ab * t;
        }

        // Closest point on the shape's outline to p.
        public static Vector2 ClosestPointOnOutline(Shape2D s, Vector2 p)
        {
            if (s.Points == null)
            {
                var d = p - s.Center;
                return s.Center + (d.sqrMagnitude > 0 ? d.normalized : Vector2.right) * s.Radius;
            }
            var best = s.Points[0];
            var bestD = float.MaxValue;
            for (int i = 0; i < s.Points.Length; i++)
            {
                var c = ClosestPointOnSegment(s.Points[i], s.Points[(i + 1) % s.Points.Length], p);
                var d = (c - p).sqrMagnitude;
                if (d < bestD)
                {
                    bestD = d;
                    best = c;
                }
            }
            return best;
        }

        // Closest point of the filled shape to p (p itself when inside).
        public static Vector2 ClosestPoint(Shape2D s, Vector2 p) => Contains(s, p) ? p : ClosestPointOnOutline(s, p);

        // Overlap test; normal points from a to b, depth is the penetration, point a contact point.
        public static bool Overlap(Shape2D a, Shape2D b, out Vector2 normal, out float depth, out Vector2 point)
        {
            normal = Vector2.up;
            depth = 0;
            point = a.Center;
            if (a.Points == null && b.Points == null)
            {
                var d = b.Center - a.Center;
                var r = a.Radius + b.Radius;
                if (d.sqrMagnitude > r * r)
                    return false;
                var len = d.magnitude;
                normal = len > 0 ? d / len : Vector2.up;
                depth = r - len;
                point = a.Center + normal * (a.Radius - depth * 0.5f);
                return true;
            }
            if (a.Points == null)
            {
                var hit = Overlap(b, a, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }
            if (b.Points == null)
            {
                // Polygon a against circle b.
                var inside = Contains(a, b.Center);
                var c = ClosestPointOnOutline(a, b.Center);
                var d = b.Center - c;
                var dist = d.magnitude;
                if (!inside && dist > b.Radius)
                    return false;
                normal = dist > 0 ? (inside ? -d / dist : d / dist) : (b.Center - a.Center).normalized;
                depth = inside ? b.Radius + dist : b.Radius - dist;
                point = c;
                return true;
            }
            // Separating axis test between two convex polygons.
            depth = float.MaxValue;
            foreach (var (p, q, flip) in new[] { (a, b, false), (b, a, true) })
            {
                for (int i = 0; i < p.Points.Length; i++)
                {
                    var e = p.Points[(i + 1) % p.Points.Length] - p.Points[i];
                    var axis = new Vector2(e.y, -e.x).normalized;
                    Project(p.Points, axis, out var pMin, out var pMax);
                    Project(q.Points, axis, out var qMin, out var qMax);
                    var o = Mathf.Min(pMax, qMax) - Mathf.Max(pMin, qMin);
                    if (o < 0)
                        return false;
                    if (o < depth)
                    {
                        depth = o;
                        normal = flip ? -axis : axis;
                    }
                }
            }
            if (Vector2.Dot(b.Center - a.Center, normal) < 0)
                normal = -normal;
            point = DeepestPoint(b.Points, -normal);
            return true;
        }

        static void Project(Vector2[] pts, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (var p in pts)
            {
                var d = Vector2.Dot(p, axis);
                min = Mathf.Min(min, d);
                max = Mathf.Max(max, d);
            }
        }

        static Vector2 DeepestPoint(Vector2[] pts, Vector2 dir)
        {
            var best = pts[0];
            foreach (var p in pts)
                if (Vector2.Dot(p, dir) > Vector2.Dot(best, dir))
                    best = p;
            return best;
        }

        // Ray (unit dir) against the shape grown by radius; returns the entry distance or -1.
        // A start inside gives 0.
        public static float Cast(Shape2D s, Vector2 origin, Vector2 dir, float radius, float maxDistance)
        {
            if (s.Points == null)
                return RayCircle(s.Center, s.Radius + radius, origin, dir, maxDistance);
            if (Contains(s, origin) || (radius > 0 && (ClosestPointOnOutline(s, origin) - origin).magnitude <= radius))
                return 0;
            var best = -1f;
            for (int i = 0; i < s.Points.Length; i++)
            {
                var a = s.Points[i];
                var b = s.Points[(i + 1) % s.Points.Length];
                var e = b - a;
                var n = new Vector2(e.y, -e.x).normalized * radius;
                var t = RaySegment(a + n, b + n, origin, dir, maxDistance);
                if (t >= 0 && (best < 0 || t < best))
                    best = t;
                if (radius > 0)
                {
                    t = RayCircle(a, radius, origin, dir, maxDistance);
                    if (t >= 0 && (best < 0 || t < best))
                        best = t;
                }
            }
            return best;
        }

        static float RayCircle(Vector2 c, float r, Vector2 o, Vector2 d, float max)
        {
            var m = o - c;
            var cc = m.sqrMagnitude - r * r;
            if (cc <= 0)
                return 0;
            var b = Vector2.Dot(m, d);
            var disc = b * b - cc;
            if (b > 0 || disc < 0)
                return -1;
            var t = -b - Mathf.Sqrt(disc);
            return t <= max ? t : -1;
        }

        static float RaySegment(Vector2 a, Vector2 b, Vector2 o, Vector2 d, float max)
        {
            var e = b - a;
            var den = Cross(d, e);
            if (Mathf.Abs(den) < 1e-9f)
                return -1;
            var t = Cross(a - o, e) / den;
            var u = Cross(a - o, d) / den;
            return t >= 0 && t <= max && u >= 0 && u <= 1 ? t : -1;
        }
    }
}
