// Stand-in for the Unity engine (UnityEngine): renderers, meshes, materials, shaders, textures, sprites and cameras; they hold their values, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    // The game imports this namespace without using a type of it; a namespace exists in the built assembly only with a type.
    public enum ShadowCastingMode { }
}

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear }

    // Editor drawing: nothing is drawn.
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();
        public Shader() { }
        public Shader(string shaderName) { name = shaderName; }
        // Every name is found: the stand-in keeps one Shader per name (a destroyed one is made again).
        public static Shader Find(string shaderName)
        {
            // Unlike Unity, whose Shader.Find returns null when no shader has the name, this
            // always yields a shader.
            if (!_found.TryGetValue(shaderName, out Shader s) || s == null) _found[shaderName] = s = new Shader(shaderName);
            return s;
        }
        public static int PropertyToID(string propertyName)
        {
            lock (_ids) { if (!_ids.TryGetValue(propertyName, out int id)) _ids[propertyName] = id = _ids.Count + 1; return id; }
        }
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        private readonly Dictionary<int, object> _props = new Dictionary<int, object>();
        public Material() { m_Shader = Shader.Find("Standard"); }
        public Material(Shader shader) { m_Shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            m_Shader = source.m_Shader; name = source.name;
            foreach (var kv in source._props) _props[kv.Key] = kv.Value;
        }
        public Shader shader { get => m_Shader; set => m_Shader = value; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        T Get<T>(int id, T dflt) => _props.TryGetValue(id, out object v) && v is T t ? t : dflt;
        public void SetFloat(int id, float v) => _props[id] = v;
        public float GetFloat(int id) => Get(id, 0f);
        public void SetColor(int id, Color v) => _props[id] = v;
        public void SetColor(string n, Color v) => SetColor(Shader.PropertyToID(n), v);
        public void SetTexture(int id, Texture v) => _props[id] = v;
        public void SetTexture(string n, Texture v) => SetTexture(Shader.PropertyToID(n), v);
        public Texture GetTexture(int id) => Get<Texture>(id, null);
        public Texture GetTexture(string n) => GetTexture(Shader.PropertyToID(n));
    }

    public class Texture : Object
    {
        public int width, height;
        public int anisoLevel = 1;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        /// <summary>
        /// Only the size is kept and no pixel data exists; Unity's constructor allocates a texture
        /// of that size.
        /// </summary>
        public Texture2D(int w, int h) { width = w; height = h; }
    }

    public class Sprite : Object { }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        /// <summary>
        /// The getter returns the stored mesh itself; Unity's MeshFilter.mesh makes a per-filter
        /// copy of the shared mesh on first access.
        /// </summary>
        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        private bool[] _instanced = new bool[0];
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        // Per-renderer copy of slot i on first access, as Unity's renderer.material(s) does.
        Material Instance(int i)
        {
            if (_instanced.Length != m_Materials.Length) System.Array.Resize(ref _instanced, m_Materials.Length);
            if (!_instanced[i] && m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            _instanced[i] = true;
            return m_Materials[i];
        }
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set { m_Materials = (Material[])value.Clone(); _instanced = new bool[m_Materials.Length]; }
        }
        // A renderer without any material gets a blank one on first access (missing art).
        public Material material
        {
            get { if (m_Materials.Length == 0) SetSlot0(new Material(Shader.Find("Standard")), true); return Instance(0); }
            set { SetSlot0(value, true); }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); _instanced = new bool[m_Materials.Length]; for (int i = 0; i < _instanced.Length; i++) _instanced[i] = true; }
        }
        void SetSlot0(Material m, bool own)
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            if (_instanced.Length != m_Materials.Length) System.Array.Resize(ref _instanced, m_Materials.Length);
            m_Materials[0] = m; _instanced[0] = own;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private float[] m_BlendShapeWeights = new float[0];
        public float GetBlendShapeWeight(int index) => index < m_BlendShapeWeights.Length ? m_BlendShapeWeights[index] : 0f;
        public void SetBlendShapeWeight(int index, float value)
        {
            // The weight array grows to any index here; in Unity the number of blend shapes is
            // fixed by the mesh.
            if (index >= m_BlendShapeWeights.Length) System.Array.Resize(ref m_BlendShapeWeights, index + 1);
            m_BlendShapeWeights[index] = value;
        }
    }

    public class Camera : Behaviour { }
}
