// Stand-in for Unity's textures, sprites, materials, meshes and renderers (engine API used by src/).
// State holders only; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;

        Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height)
        {
            Reinitialize(width, height);
        }

        public override int width { get => base.width; set => throw new NotSupportedException(); }
        public override int height { get => base.height; set => throw new NotSupportedException(); }

        public bool Reinitialize(int width, int height)
        {
            base.width = width;
            base.height = height;
            _pixels = new Color[width * height];
            return true;
        }

        // Coordinates wrap (Repeat) or clamp, as the wrap mode says.
        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            return y * width + x;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                _pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y) => _pixels.Length == 0 ? Color.clear : _pixels[Index(x, y)];

        /// <summary>
        /// Apply does nothing here, while in Unity it uploads the pixels set since the last call to
        /// the GPU. The overload also ignores makeNoLongerReadable, so the texture stays readable,
        /// unlike Unity, where true frees the CPU copy.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
    }

    public static class ImageConversion
    {
        /// <summary>The pixels as an RGBA PNG; its rows run from the top, the texture's y from the bottom.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var png = PngBuilder.Create(tex.width, tex.height, true);
            for (int y = 0; y < tex.height; y++)
            {
                for (int x = 0; x < tex.width; x++)
                {
                    Color32 c = tex.GetPixel(x, y);
                    png.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, tex.height - 1 - y);
                }
            }
            return png.Save();
        }

        /// <summary>Loads a PNG, resizing the texture to match; false, the texture unchanged, when the bytes are no PNG.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            tex.Reinitialize(png.Width, png.Height);
            for (int y = 0; y < png.Height; y++)
            {
                for (int x = 0; x < png.Width; x++)
                {
                    Pixel p = png.GetPixel(x, png.Height - 1 - y);
                    tex.SetPixel(x, y, new Color32(p.R, p.G, p.B, p.A));
                }
            }
            return true;
        }

        /// <summary>
        /// markNonReadable is ignored here and the texture stays readable, unlike Unity, where true
        /// drops the CPU copy after loading.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) => LoadImage(tex, data);
    }

    public class RenderTexture : Texture
    {
        RenderTexture() { }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
        /// <summary>
        /// Create always reports success and allocates nothing, and Release frees nothing; in Unity
        /// they create and free the GPU surface.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds => new Bounds(
            new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        // pivot is relative (0..1) to the rect; the sprite keeps it in pixels as Unity does.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite
        {
            name = texture != null ? texture.name : "",
            texture = texture,
            rect = rect,
            pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
            pixelsPerUnit = pixelsPerUnit
        };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader here, made on the first request and reused after that, while
        /// Unity's Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (Shaders)
            {
                if (!Shaders.TryGetValue(name, out var s))
                    Shaders[name] = s = new Shader { name = name };
                return s;
            }
        }

        public static int PropertyToID(string name) => Animator.StringToHash(name);
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        Material() : this(Shader.Find("Sprites/Default")) { }

        public Material(Shader shader)
        {
            this.shader = shader;
            _props["_Color"] = Color.white;
            _props["_MainTex"] = null;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _props = new Dictionary<string, object>(source._props);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public Shader shader { get; set; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }

        /// <summary>
        /// True only for a property set on this material, copied from its source, or one of the
        /// _Color and _MainTex entries the shader constructor adds; Unity asks the material's
        /// shader instead.
        /// </summary>
        public bool HasProperty(string name) => _props.ContainsKey(name);

        T Get<T>(string name) => _props.TryGetValue(name, out var v) && v is T t ? t : default;

        public void SetFloat(string name, float value) => _props[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetColor(string name, Color value) => _props[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public void SetTexture(string name, Texture value) => _props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector3[] _normals = new Vector3[0];
        int[] _triangles = new int[0];

        // Arrays are copied in and out, as Unity does.
        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])_triangles.Clone(); set => _triangles = (int[])value.Clone(); }
        public int vertexCount => _vertices.Length;
        public Bounds bounds { get; set; }

        public void MarkDynamic() { }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = default;
                return;
            }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (var v in _vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Area-weighted face normals summed per vertex.
        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                var f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += f;
                n[b] += f;
                n[c] += f;
            }
            _normals = n.Select(v => v.normalized).ToArray();
        }

        internal Mesh Copy() => new Mesh
        {
            name = name + " Instance",
            _vertices = _vertices,
            _normals = _normals,
            _triangles = _triangles,
            bounds = bounds
        };
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool _ownMesh;

        // The first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!_ownMesh)
                {
                    sharedMesh = sharedMesh != null ? sharedMesh.Copy() : new Mesh();
                    _ownMesh = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                _ownMesh = true;
            }
        }
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        public Material sharedMaterial;
        bool _ownMaterial;

        public bool enabled { get => _enabled; set => _enabled = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        bool _visible;

        // Whether an enabled camera saw it at the last frame's end.
        public bool isVisible => _visible;

        // Sends OnBecameVisible/OnBecameInvisible when the cameras' view of it changes.
        void LateUpdate()
        {
            var v = _enabled && Camera.allCameras.Any(c => c.Sees(this));
            if (v == _visible)
                return;
            _visible = v;
            Messages.Send(gameObject, v ? "OnBecameVisible" : "OnBecameInvisible", null);
        }

        void OnDisable()
        {
            if (_visible)
            {
                _visible = false;
                Messages.Send(gameObject, "OnBecameInvisible", null);
            }
        }

        // The first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!_ownMaterial)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Sprites/Default"));
                    _ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _ownMaterial = true;
            }
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                    return base.bounds;
                var b = sprite.bounds;
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 1)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var f = GetComponent<MeshFilter>();
                if (f == null || f.sharedMesh == null)
                    return base.bounds;
                var b = f.sharedMesh.bounds;
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
            }
        }
    }

    // Line positions are not kept: src/ only scrolls its material.
    public class LineRenderer : Renderer
    {
    }

    // Legacy 3D text: a state holder.
    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public float characterSize = 1f;
        public Color color = Color.white;
    }

    // Editor drawing: calls are accepted and ignored, only the colour is kept.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture) { }
    }
}
