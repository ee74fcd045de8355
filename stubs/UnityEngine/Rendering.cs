// Stand-in for UnityEngine's rendering objects (Shader, Material, Texture, Texture2D, Mesh, Renderer, MeshFilter, RectTransform,
// LayerMask): plain holders of their values; images decode and encode for real through StbImageSharp/StbImageWriteSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public sealed class Shader : Object
    {
        /// <summary>The legacy built-ins are still found by their old names ("Specular", "Transparent/Cutout/Specular"),
        /// and the shader found is named "Legacy Shaders/..." as Unity names them.</summary>
        public static Shader Find(string name) { name = name ?? ""; return new Shader { name = name == "Specular" || name.StartsWith("Transparent/") ? "Legacy Shaders/" + name : name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
        /// <summary>
        /// Colours and floats set here are dropped, unlike Unity, which keeps them as global shader
        /// values that every shader can read.
        /// </summary>
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalFloat(string name, float value) { }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width; this.height = height; format = textureFormat;
            pixels = new Color32[Math.Max(0, width * height)];
        }
        /// <summary>
        /// The graphics format and creation flags are ignored here, and the texture is always DXT5
        /// with a mip chain, whereas Unity creates it in the format asked for.
        /// </summary>
        public Texture2D(int width, int height, Experimental.Rendering.GraphicsFormat format, Experimental.Rendering.TextureCreationFlags flags) : this(width, height, TextureFormat.DXT5, true) { }
        /// <summary>
        /// A new 4x4 texture is built on every read, whereas Unity returns one shared built-in
        /// texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); return t; } }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }

        public void Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; }
        public bool Reinitialize(int w, int h) { Resize(w, h); return true; }
        /// <summary>
        /// Out-of-range coordinates are always clamped here, whereas Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)]; }
        /// <summary>
        /// Sampling takes the single pixel found by truncating u and v, with no blending, whereas
        /// Unity interpolates between the four nearest pixels.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * (width - 1)), (int)(v * (height - 1))); }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() { return pixels.Select(p => (Color)p).ToArray(); }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = colors.Select(c => (Color32)c).ToArray(); }
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// The format and pixels stay as they are, whereas Unity converts the texture to a DXT
        /// format.
        /// </summary>
        public void Compress(bool highQuality) { }

        /// <summary>Reads the pixels of the active render target (blank, or what was blitted into it).</summary>
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, RenderTexture.ReadActive((int)source.x + x, (int)source.y + y));
        }

        /// <summary>Decodes a PNG or JPG; the rows are stored bottom first, as Unity does. As in Unity, a PNG becomes ARGB32
        /// and a JPG RGB24 (DXT5 and DXT1 when the texture was DXT-compressed before).</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = img.Width; height = img.Height; pixels = new Color32[width * height];
                bool png = data[0] == 0x89, dxt = format == TextureFormat.DXT1 || format == TextureFormat.DXT5;
                format = png ? (dxt ? TextureFormat.DXT5 : TextureFormat.ARGB32) : (dxt ? TextureFormat.DXT1 : TextureFormat.RGB24);
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int i = ((height - 1 - y) * width + x) * 4;
                        pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                    }
                return true;
            }
            catch (Exception)
            {
                Resize(8, 8);
                return false;
            }
        }
        /// <summary>
        /// The data is ignored and nothing is loaded here, whereas Unity fills the texture from the
        /// raw bytes.
        /// </summary>
        public bool LoadRawTextureData(byte[] data) { return false; }

        byte[] TopDownRgba()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var p = pixels[y * width + x]; int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = p.r; data[i + 1] = p.g; data[i + 2] = p.b; data[i + 3] = p.a;
                }
            return data;
        }
        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; renderQueue = source.renderQueue; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public string[] shaderKeywords { get { return keywords.ToArray(); } set { keywords.Clear(); foreach (var k in value) keywords.Add(k); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        T Get<T>(string key, T fallback) { return props.TryGetValue(key, out var v) && v is T t ? t : fallback; }
        /// <summary>
        /// This is true for _Color and _MainTex on any material, whereas Unity answers from the
        /// properties of the material's shader.
        /// </summary>
        public bool HasProperty(string name) { return props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { props[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureScale(string name, Vector2 value) { props[name + "_ST_scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
        public void SetOverrideTag(string tag, string value) { props["tag:" + tag] = value; }
        /// <summary>
        /// Only tags set through SetOverrideTag are found, and searchFallbacks is ignored, whereas
        /// Unity also reads the tags of the shader and its fallbacks.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks) { return Get("tag:" + tag, ""); }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var p in mat.props) props[p.Key] = p.Value;
            keywords.Clear(); foreach (var k in mat.keywords) keywords.Add(k);
        }
        protected override Object CloneObject() { return new Material(this); }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public enum IndexFormat { UInt16, UInt32 }

    public sealed class Mesh : Object
    {
        internal MeshFilter owner;
        Vector3[] verts = new Vector3[0];
        readonly List<int[]> subMeshes = new List<int[]> { new int[0] };
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        /// <summary>
        /// These arrays are returned and stored by reference, whereas Unity's getters hand back a
        /// copy.
        /// </summary>
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public IndexFormat indexFormat { get; set; }
        public Bounds bounds { get; set; }
        public int vertexCount { get { return verts.Length; } }
        /// <summary>
        /// This stays true even after UploadMeshData(true), which in Unity makes the mesh no longer
        /// readable.
        /// </summary>
        public bool isReadable { get { return true; } }
        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); while (subMeshes.Count > Math.Max(1, value)) subMeshes.RemoveAt(subMeshes.Count - 1); }
        }
        public int[] triangles
        {
            get { return subMeshes.SelectMany(s => s).ToArray(); }
            set { subMeshes.Clear(); subMeshes.Add((int[])value.Clone()); }
        }
        public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
        public int[] GetIndices(int submesh) { return GetTriangles(submesh); }
        public void SetTriangles(int[] tris, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); subMeshes[submesh] = (int[])tris.Clone(); }
        public void SetTriangles(List<int> tris, int submesh) { SetTriangles(tris.ToArray(), submesh); }
        /// <summary>
        /// The topology is ignored and the indices are stored as a triangle list, whereas Unity
        /// keeps the topology of each submesh.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetTriangles(indices, submesh); }
        public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
        public void SetNormals(List<Vector3> n) { normals = n.ToArray(); }
        /// <summary>
        /// Every channel other than 0 writes uv2, whereas Unity maps channel 1 to uv2, channel 2 to
        /// uv3 and so on.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> u) { if (channel == 0) uv = u.ToArray(); else uv2 = u.ToArray(); }
        /// <summary>
        /// Tangents and bounds survive Clear here, whereas Unity clears all vertex data.
        /// </summary>
        public void Clear() { verts = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; subMeshes.Clear(); subMeshes.Add(new int[0]); }
        public void Clear(bool keepVertexLayout) { Clear(); }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            foreach (var s in subMeshes)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    var f = Vector3.Cross(verts[s[i + 1]] - verts[s[i]], verts[s[i + 2]] - verts[s[i]]);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            normals = n.Select(v => v.normalized).ToArray();
        }
        /// <summary>
        /// Tangents are all zero here, whereas Unity computes them from the normals and UVs.
        /// </summary>
        public void RecalculateTangents() { tangents = new Vector4[verts.Length]; }
        public void Optimize() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        protected override Object CloneObject()
        {
            // Tangents and indexFormat are not carried into the copy, whereas Unity's Instantiate
            // copies them.
            var m = new Mesh { vertices = verts, normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone(), uv2 = (Vector2[])uv2.Clone(), colors = (Color[])colors.Clone(), bounds = bounds };
            m.subMeshCount = subMeshCount;
            for (int i = 0; i < subMeshCount; i++) m.SetTriangles(subMeshes[i], i);
            return m;
        }

        /// <summary>
        /// Plane and Quad get four vertices, and every other type, spheres, capsules and cylinders
        /// included, gets a cube of eight shared corners, whereas Unity's built-in meshes differ
        /// (its cube has 24 vertices and its plane is a 10x10 grid).
        /// </summary>
        internal static Mesh Primitive(PrimitiveType type)
        {
            var m = new Mesh { name = type.ToString() };
            if (type == PrimitiveType.Plane || type == PrimitiveType.Quad)
            {
                float h = type == PrimitiveType.Plane ? 5f : 0.5f;
                m.vertices = type == PrimitiveType.Plane
                    ? new[] { new Vector3(-h, 0, -h), new Vector3(h, 0, -h), new Vector3(-h, 0, h), new Vector3(h, 0, h) }
                    : new[] { new Vector3(-h, -h, 0), new Vector3(h, -h, 0), new Vector3(-h, h, 0), new Vector3(h, h, 0) };
                m.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
                m.triangles = new[] { 0, 2, 1, 2, 3, 1 };
            }
            else
            {
                var v = new List<Vector3>();
                for (int i = 0; i < 8; i++) v.Add(new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f));
                m.vertices = v.ToArray();
                m.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            }
            m.RecalculateNormals(); m.RecalculateBounds();
            return m;
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        public Mesh sharedMesh { get { return shared; } set { shared = value; } }
        /// <summary>As in Unity, reading mesh gives this filter its own copy of a shared mesh, or a new empty mesh when it has none.
        /// The mesh knows the filter it belongs to, so the filter of an instantiated copy makes its own copy too.</summary>
        public Mesh mesh
        {
            get { if (shared == null) shared = new Mesh(); else if (shared.owner != this) { var n = shared.name; shared = Instantiate(shared); shared.name = n + " Instance"; } shared.owner = this; return shared; }
            set { shared = value; if (value != null) value.owner = this; }
        }
    }


    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool[] owned = new bool[0];
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Visibility here means enabled and active, whereas Unity's isVisible means the renderer
        /// is seen by some camera.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { sharedMaterials = new[] { value }; } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); owned = new bool[shared.Length]; } }
        /// <summary>As in Unity, reading material(s) gives this renderer its own copies of the shared materials.</summary>
        public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { sharedMaterial = value; owned = new[] { true }; } }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                    if (!owned[i] && shared[i] != null) { var n = shared[i].name; shared[i] = new Material(shared[i]) { name = n + " (Instance)" }; owned[i] = true; }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); owned = Enumerable.Repeat(true, shared.Length).ToArray(); }
        }
        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                var local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
                return TransformBounds(transform, local);
            }
        }
        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            var m = t.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var e = local.extents;
                b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            }
            return b;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// offsetMin and offsetMax are stored apart from sizeDelta and anchoredPosition here,
        /// whereas Unity derives them from each other and from the anchors.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// The setter drops z, whereas Unity also writes z into localPosition.
        /// </summary>
        public Vector3 anchoredPosition3D { get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); } set { anchoredPosition = new Vector2(value.x, value.y); } }
        /// <summary>
        /// The rect is built from sizeDelta and pivot alone, whereas Unity also uses the anchors
        /// and the parent's size when the anchors are stretched.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        public enum Axis { Horizontal, Vertical }
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size); }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        internal void CopyRectTo(RectTransform t)
        {
            t.anchoredPosition = anchoredPosition; t.sizeDelta = sizeDelta; t.anchorMin = anchorMin; t.anchorMax = anchorMax;
            t.pivot = pivot; t.offsetMin = offsetMin; t.offsetMax = offsetMax;
        }
    }

    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        /// <summary>
        /// Only these built-in names are known, so any other layer name gives -1, whereas Unity
        /// also resolves layer names defined in the project.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
        public static int GetMask(params string[] layerNames) { return layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | (1 << i)); }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { RGBA_DXT5_UNorm }
    public enum TextureCreationFlags { None }
}
