// Stand-in for TriLib: the loaded file as plain data (nodes, meshes, materials in the file's right-handed space) and
// the step that builds the GameObject tree from it on the loop's thread, written from the scripts' calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TriLib
{
    internal sealed class ModelData
    {
        public string Name;
        public readonly ModelNode Root = new ModelNode();
        public readonly List<string> Warnings = new List<string>();
    }

    internal sealed class ModelNode
    {
        public string Name = "";
        public Matrix4x4 Local = Matrix4x4.identity;
        public ModelMesh Mesh;
        public List<ModelMaterial> Materials = new List<ModelMaterial>();
        public readonly List<ModelNode> Children = new List<ModelNode>();
    }

    internal sealed class ModelMesh
    {
        public string Name = "";
        public readonly List<Vector3> Positions = new List<Vector3>();
        public List<Vector3> Normals = new List<Vector3>();
        public readonly List<Vector2> Uvs = new List<Vector2>();
        public readonly List<KeyValuePair<string, List<int>>> SubMeshes = new List<KeyValuePair<string, List<int>>>();
        internal Mesh built;

        public List<int> SubMesh(string key)
        {
            foreach (var s in SubMeshes) if (s.Key == key) return s.Value;
            var list = new List<int>();
            SubMeshes.Add(new KeyValuePair<string, List<int>>(key, list));
            return list;
        }
    }

    internal sealed class ModelMaterial
    {
        public string Name = "";
        public Color Color = Color.white;
        public string TextureName;
        public byte[] TextureBytes;
        internal Material built;
    }

    /// <summary>Right-handed file space to Unity's left-handed space: z is negated and each triangle's winding is
    /// reversed, so a file's +Y up stays up and a Z-up file is set up by the callers' 90° turn about X.</summary>
    internal static class ModelBuilder
    {
        static Vector3 Flip(Vector3 v) { return new Vector3(v.x, v.y, -v.z); }

        public static GameObject Build(ModelData model, AssetLoaderOptions options, GameObject wrapper)
        {
            foreach (var w in model.Warnings) Debug.LogWarning(w);
            var root = Node(model.Root, options);
            root.name = model.Name;
            if (wrapper != null) root.transform.SetParent(wrapper.transform, false);
            if (options.RotationAngles.HasValue) root.transform.localRotation = Quaternion.Euler(options.RotationAngles.Value) * root.transform.localRotation;
            root.transform.localScale = root.transform.localScale * options.Scale;
            return root;
        }

        static GameObject Node(ModelNode node, AssetLoaderOptions options)
        {
            var go = new GameObject(node.Name);
            var m = node.Local;
            for (int i = 0; i < 4; i++) { m[2, i] = -m[2, i]; m[i, 2] = -m[i, 2]; }
            if (!m.isIdentity)
            {
                go.transform.localPosition = new Vector3(m.m03, m.m13, m.m23);
                var scale = m.lossyScale;
                if (scale.x != 0f && scale.y != 0f && scale.z != 0f) go.transform.localRotation = m.rotation;
                go.transform.localScale = scale;
            }
            if (node.Mesh != null && node.Mesh.SubMeshes.Count > 0)
            {
                var mesh = Mesh(node.Mesh);
                go.AddComponent<MeshFilter>().sharedMesh = mesh;
                var renderer = go.AddComponent<MeshRenderer>();
                renderer.sharedMaterials = node.Materials.Select(mat => Material(options.DontLoadMaterials ? null : mat, options)).ToArray();
                if (options.GenerateMeshColliders) go.AddComponent<MeshCollider>().sharedMesh = mesh;
            }
            foreach (var child in node.Children) Node(child, options).transform.SetParent(go.transform, false);
            return go;
        }

        static Mesh Mesh(ModelMesh data)
        {
            if (data.built != null) return data.built;
            var mesh = new Mesh { name = data.Name };
            if (data.Positions.Count > 65535) mesh.indexFormat = IndexFormat.UInt32;
            mesh.vertices = data.Positions.Select(Flip).ToArray();
            mesh.uv = data.Uvs.Count == data.Positions.Count ? data.Uvs.ToArray() : new Vector2[data.Positions.Count];
            mesh.subMeshCount = data.SubMeshes.Count;
            for (int s = 0; s < data.SubMeshes.Count; s++)
            {
                var tris = data.SubMeshes[s].Value.ToArray();
                for (int i = 0; i + 2 < tris.Length; i += 3) { int t = tris[i + 1]; tris[i + 1] = tris[i + 2]; tris[i + 2] = t; }
                mesh.SetTriangles(tris, s);
            }
            if (data.Normals != null && data.Normals.Count == data.Positions.Count) mesh.normals = data.Normals.Select(n => Flip(n).normalized).ToArray();
            else mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return data.built = mesh;
        }

        static readonly ModelMaterial fallback = new ModelMaterial { Name = "Default-Material" };

        static Material Material(ModelMaterial data, AssetLoaderOptions options)
        {
            data = data ?? fallback;
            if (data.built != null && data != fallback) return data.built;
            var mat = new Material(Shader.Find(options.UseStandardSpecularMaterial ? "Standard (Specular setup)" : "Standard")) { name = data.Name };
            mat.color = data.Color;
            if (data.TextureBytes != null)
            {
                var texture = new Texture2D(2, 2);
                if (texture.LoadImage(data.TextureBytes)) { texture.name = data.TextureName; mat.mainTexture = texture; }
                else Debug.LogWarning("TriLib: could not decode the texture " + data.TextureName);
            }
            if (options.ApplyAlphaMaterials && data.Color.a < 1f) { mat.SetFloat("_Mode", 3f); mat.renderQueue = 3000; }
            if (data != fallback) data.built = mat;
            return mat;
        }
    }
}
