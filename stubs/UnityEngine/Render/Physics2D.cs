// Stand-in for Unity's UnityEngine.Physics2D, LayerMask, RaycastHit2D, Collision2D, ContactPoint2D (engine API used by src/).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layer table: Unity's built-in layers plus the game's user layers.
        static readonly string[] Names = new string[32];

        static LayerMask()
        {
            Names[0] = "Default";
            Names[1] = "TransparentFX";
            Names[2] = "Ignore Raycast";
            Names[4] = "Water";
            Names[5] = "UI";
            Names[8] = "Player";
            Names[9] = "Agent";
            Names[10] = "SceneRootObject";
            Names[11] = "Chart";
        }

        int _mask;

        public int value { get => _mask; set => _mask = value; }

        public static implicit operator int(LayerMask mask) => mask._mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { _mask = mask };

        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
    }

    // Seen from the receiving object's side: collider is the one it hit.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers = true;

        // Touching pairs of the last step, with whether they touched as triggers.
        static Dictionary<(Collider2D, Collider2D), bool> _contacts = new Dictionary<(Collider2D, Collider2D), bool>();

#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.PhysicsStep = Simulate;
            EngineLoop.Resetting += Reset;
        }
#pragma warning restore CA2255

        static void Reset()
        {
            _contacts.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) =>
            a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static List<Collider2D> Colliders(int layerMask, bool forQuery)
        {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.Simulated || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                var rb = c.attachedRigidbody;
                if (rb != null && !rb.simulated)
                    continue;
                if (forQuery && c.isTrigger && !queriesHitTriggers)
                    continue;
                list.Add(c);
            }
            return list;
        }

        // --- Queries ---

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var probe = new Shape2D { Center = point, Radius = radius };
            return Colliders(layerMask, true).Where(c => Geometry2D.Overlap(probe, c.WorldShape(), out _, out _, out _)).ToArray();
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            var rot = Quaternion.Euler(0, 0, angle);
            var h = size * 0.5f;
            var pts = new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                .Select(p => point + (Vector2)(rot * (Vector3)p)).ToArray();
            var probe = new Shape2D { Center = point, Points = pts };
            return Colliders(layerMask, true).FirstOrDefault(c => Geometry2D.Overlap(probe, c.WorldShape(), out _, out _, out _));
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders(layerMask, true))
            {
                var s = c.WorldShape();
                var t = Geometry2D.Cast(s, origin, dir, radius, distance);
                if (t < 0)
                    continue;
                var centroid = origin + dir * t;
                hits.Add(new RaycastHit2D
                {
                    collider = c,
                    point = t == 0 ? Geometry2D.ClosestPoint(s, centroid) : Geometry2D.ClosestPointOnOutline(s, centroid),
                    distance = t
                });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) => CircleCastAll(origin, 0, direction, distance, layerMask);

        // --- Simulation ---

        // One fixed step: integrate bodies, then find touching pairs, separate solid ones and send
        // the Enter/Stay/Exit messages.
        public static void Simulate(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>())
                if (rb.Simulated)
                    rb.Integrate(dt);

            var items = Colliders(AllLayers, false).Select(c => (c, rb: c.attachedRigidbody, shape: c.WorldShape())).ToList();
            var boxes = items.Select(x => Geometry2D.Box(x.shape)).ToList();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            var events = new List<Action>();
            // Pairs need a rigidbody on one side: each body's colliders meet every collider once.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].rb == null)
                    continue;
                for (int j = 0; j < items.Count; j++)
                {
                    if (items[j].rb != null && j <= i)
                        continue;
                    var (a, ra, sa) = items[i];
                    var (b, rb, sb) = items[j];
                    if (ra == rb || boxes[i].min.x > boxes[j].max.x || boxes[j].min.x > boxes[i].max.x
                        || boxes[i].min.y > boxes[j].max.y || boxes[j].min.y > boxes[i].max.y)
                        continue;
                    var trigger = a.isTrigger || b.isTrigger;
                    // Solid contacts need a dynamic body on one side.
                    if (!trigger && !ra.IsDynamic && !(rb != null && rb.IsDynamic))
                        continue;
                    if (!Geometry2D.Overlap(sa, sb, out var normal, out var depth, out var point))
                        continue;
                    var key = Key(a, b);
                    var had = _contacts.TryGetValue(key, out var wasTrigger) && wasTrigger == trigger;
                    now[key] = trigger;
                    if (trigger)
                    {
                        var msg = had ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        events.Add(() => SendTrigger(msg, a, b));
                    }
                    else
                    {
                        Separate(a, b, ra, rb, normal, depth);
                        var msg = had ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                        events.Add(() => SendCollision(msg, a, b, point));
                    }
                }
            }
            foreach (var old in _contacts)
            {
                if (now.TryGetValue(old.Key, out var t) && t == old.Value)
                    continue;
                var (a, b) = old.Key;
                if (old.Value)
                    events.Add(() => SendTrigger("OnTriggerExit2D", a, b));
                else
                    events.Add(() => SendCollision("OnCollisionExit2D", a, b, Vector2.zero));
            }
            _contacts = now;
            foreach (var e in events)
                e();
        }

        // Pushes the bodies apart along the normal (a to b) by their inverse masses and removes the
        // approaching normal velocity, bouncing by the larger material bounciness.
        static void Separate(Collider2D a, Collider2D b, Rigidbody2D ra, Rigidbody2D rb, Vector2 normal, float depth)
        {
            // Only positions and normal velocities change: the materials' friction is not applied,
            // unlike Unity's 2D physics, which uses PhysicsMaterial2D friction at contacts.
            var ia = ra != null ? ra.InverseMass : 0f;
            var ib = rb != null ? rb.InverseMass : 0f;
            var sum = ia + ib;
            if (sum <= 0)
                return;
            if (ia > 0)
                ra.position -= normal * (depth * ia / sum);
            if (ib > 0)
                rb.position += normal * (depth * ib / sum);
            var va = ra != null ? ra.velocity : Vector2.zero;
            var vb = rb != null ? rb.velocity : Vector2.zero;
            var approach = Vector2.Dot(vb - va, normal);
            if (approach >= 0)
                return;
            var bounce = Mathf.Max(a.sharedMaterial != null ? a.sharedMaterial.bounciness : 0, b.sharedMaterial != null ? b.sharedMaterial.bounciness : 0);
            var j = -(1 + bounce) * approach / sum;
            if (ia > 0)
                ra.velocity -= normal * (j * ia);
            if (ib > 0)
                rb.velocity += normal * (j * ib);
        }

        static void SendTrigger(string message, Collider2D a, Collider2D b)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        static void SendCollision(string message, Collider2D a, Collider2D b, Vector2 point)
        {
            Collision2D For(Collider2D other) => new Collision2D
            {
                collider = other,
                contacts = message == "OnCollisionExit2D" ? new ContactPoint2D[0] : new[] { new ContactPoint2D { point = point } }
            };
            Send(a, message, For(b));
            Send(b, message, For(a));
        }

        // Sends to the collider's object and to its rigidbody's object, skipping destroyed ones.
        static void Send(Collider2D own, string message, object arg)
        {
            if (own == null)
                return;
            var go = own.gameObject;
            Messages.Send(go, message, arg);
            var rb = own.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
                Messages.Send(rb.gameObject, message, arg);
        }
    }

    // Calls a message method (public or not, with the argument or without) on every MonoBehaviour.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        public static void Send(GameObject go, string message, object arg) => Send(go, message, _ => arg);

        // argFor picks the argument from the method's parameter type.
        public static void Send(GameObject go, string message, Func<Type, object> argFor)
        {
            if (go == null)
                return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null)
                    continue;
                var m = Find(mb.GetType(), message);
                if (m == null)
                    continue;
                var ps = m.GetParameters();
                try
                {
                    m.Invoke(mb, ps.Length == 0 ? null : new[] { argFor(ps[0].ParameterType) });
                }
                catch (TargetInvocationException e)
                {
                    // Logged and skipped, as the engine does for any message.
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        static MethodInfo Find(Type type, string message)
        {
            lock (Cache)
            {
                if (Cache.TryGetValue((type, message), out var m))
                    return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                return Cache[(type, message)] = m;
            }
        }
    }
}
