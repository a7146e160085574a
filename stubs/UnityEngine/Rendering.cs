// Stand-in for UnityEngine's rendering types (Renderer, Material, Texture, Sprite, Mesh, Camera, TextMesh): nothing is drawn, state is held.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // Blank placeholder texture: new Texture2D(w, h).
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = "Texture2D"; }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    // Material properties live in one dictionary, replaced (not mutated) on each write so copies never share state.
    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        internal Renderer owner;

        public Material(string name = "Material") { this.name = name; }
        Material() : this("Material") { } // for Instantiate(material)
        public Material(Material source) { name = source.name; props = source.props; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string key, T fallback) => props.TryGetValue(key, out var v) && v is T t ? t : fallback;
        void Set(string key, object value) => props = new Dictionary<string, object>(props) { [key] = value };

        public Color GetColor(string key) => Get(key, Color.white);
        public void SetColor(string key, Color value) => Set(key, value);
        public float GetFloat(string key) => Get(key, 0f);
        public void SetFloat(string key, float value) => Set(key, value);
        public Vector4 GetVector(string key) => Get(key, default(Vector4));
        public void SetVector(string key, Vector4 value) => Set(key, value);
        public Texture GetTexture(string key) => Get<Texture>(key, null);
        public void SetTexture(string key, Texture value) => Set(key, value);
    }

    // Placeholder sprite: new Sprite() or new Sprite("name", w, h); Sprite.Create as in the engine.
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public Sprite() : this("Sprite") { }
        public Sprite(string name, float width = 16, float height = 16)
        {
            this.name = name;
            texture = new Texture2D((int)width, (int)height) { name = name };
            rect = new Rect(0, 0, width, height);
            pivot = new Vector2(width / 2, height / 2);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { name = texture != null ? texture.name : "Sprite", texture = texture, rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Mesh : Object
    {
        public Bounds bounds;
        internal MeshFilter owner;
        public Mesh() { name = "Mesh"; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || !ReferenceEquals(sharedMesh.owner, this))
                    sharedMesh = new Mesh { name = sharedMesh == null ? "Mesh" : sharedMesh.name + " Instance", bounds = sharedMesh == null ? default : sharedMesh.bounds, owner = this };
                return sharedMesh;
            }
            set => sharedMesh = value;
        }
    }

    // renderer.material copies the material once for this renderer (as the engine does) and then returns that copy;
    // sharedMaterial never copies. A copy is owned by its renderer, so Instantiated renderers copy again on first get.
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_Material;

        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        public Material material
        {
            get
            {
                if (m_Material == null || !ReferenceEquals(m_Material.owner, this))
                    m_Material = m_Material == null ? new Material("Default-Material") { owner = this } : new Material(m_Material) { name = m_Material.name + " (Instance)", owner = this };
                return m_Material;
            }
            set => m_Material = value;
        }
        /// <summary>
        /// Only one material slot exists here. The getter always gives a one-element array and
        /// creates the renderer's own copy, as material does. The setter keeps only the first
        /// entry, or null for an empty array. A Unity renderer keeps every entry.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => material = value.Length > 0 ? value[0] : null; }
    }

    public class MeshRenderer : Renderer { }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteDrawMode drawMode;
        public Vector2 size;
        public bool flipX;
    }

    // Camera.main = first enabled Camera on an active object tagged "MainCamera".
    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public static class Graphics
    {
        /// <summary>
        /// Both Blit overloads do nothing here. Unity copies source into dest, or to the screen
        /// when dest is null, and the second overload draws it through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
