// Stand-in for Unity's Camera, Ray, RaycastHit, Physics (3D raycasts over the 2D colliders) and ParticleSystem
// (engine API used by src/). Cameras do plain screen/world maths; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + _direction * distance;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        // The enabled camera tagged MainCamera.
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera[] allCameras => FindObjectsOfType<Camera>();

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        /// <summary>
        /// Every camera is treated as orthographic. Unity maps perspective cameras, its default,
        /// through the field of view, so these results match Unity only for orthographic ones.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            var h = orthographicSize;
            var local = new Vector3((p.x - 0.5f) * 2 * h * aspect, (p.y - 0.5f) * 2 * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            var local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            var h = orthographicSize;
            return new Vector3(local.x / (2 * h * aspect) + 0.5f, local.y / (2 * h) + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));

        // Whether the renderer's bounds reach into the view, in front of the camera.
        internal bool Sees(Renderer r)
        {
            var b = r.bounds;
            var a = WorldToViewportPoint(b.min);
            var c = WorldToViewportPoint(b.max);
            var z = WorldToViewportPoint(b.center).z;
            return Mathf.Min(a.x, c.x) <= 1 && Mathf.Max(a.x, c.x) >= 0 && Mathf.Min(a.y, c.y) <= 1 && Mathf.Max(a.y, c.y) >= 0
                && z >= 0;
        }

        // From the camera's plane through the point, along the camera's forward (orthographic).
        public Ray ScreenPointToRay(Vector3 p) =>
            new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * Vector3.forward);
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        /// <summary>
        /// This is always the collider's transform. Unity returns the hit rigidbody's transform
        /// when there is one, and the collider's only otherwise.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    // 3D raycasts see the 2D colliders as flat shapes lying at their transform's z.
    public static class Physics
    {
        public const int DefaultRaycastLayers = Physics2D.DefaultRaycastLayers;

        /// <summary>
        /// Unity's 3D Physics never hits 2D colliders. This stub tests the ray against each
        /// simulated Collider2D as a flat shape at its transform's z and keeps the nearest hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            var found = false;
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.Simulated || (layerMask & (1 << c.gameObject.layer)) == 0 || Mathf.Abs(ray.direction.z) < 1e-6f)
                    continue;
                var t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                if (t < 0 || t > maxDistance || (found && t >= hitInfo.distance))
                    continue;
                var p = ray.GetPoint(t);
                if (!c.OverlapPoint(p))
                    continue;
                hitInfo = new RaycastHit { point = p, normal = -ray.direction, distance = t, collider = c };
                found = true;
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray, out _, maxDistance, layerMask);
    }

    // Emits for its duration (or until stopped when looping); stopped once the last particles have lived
    // out startLifetime.
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public float startLifetime = 5f;
        public bool loop;
        public bool playOnAwake = true;

        float _start = float.NaN;
        float _aliveUntil = float.NegativeInfinity;

        public bool isPlaying => !float.IsNaN(_start) && (loop || Time.time < _start + duration);
        public bool isStopped => !isPlaying && Time.time >= _aliveUntil;

        // As in Unity, a system set to play on awake starts whenever its object becomes active.
        void OnEnable()
        {
            if (playOnAwake)
                Play(false);
        }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (!isPlaying)
                _start = Time.time;
            _aliveUntil = loop ? float.PositiveInfinity : _start + duration + startLifetime;
            if (withChildren)
                foreach (var p in Children())
                    p.Play(false);
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            if (isPlaying)
            {
                _start = float.NaN;
                _aliveUntil = Time.time + startLifetime;
            }
            if (withChildren)
                foreach (var p in Children())
                    p.Stop(false);
        }

        ParticleSystem[] Children() => GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this).ToArray();
    }
}
