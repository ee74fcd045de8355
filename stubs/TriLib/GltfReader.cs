// Stand-in for TriLib's glTF 2.0 reading (.gltf with its files, .glb) through SharpGLTF.Core: the default scene's
// nodes, one mesh per glTF mesh with a sub-mesh per primitive, base colour and base colour image, written from the
// scripts' calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpGLTF.Schema2;
using UnityEngine;
using Node = SharpGLTF.Schema2.Node;
using PrimitiveType = SharpGLTF.Schema2.PrimitiveType;

namespace TriLib
{
    internal static class GltfReader
    {
        public static ModelData Read(string path)
        {
            var root = ModelRoot.Load(path, new ReadSettings { Validation = SharpGLTF.Validation.ValidationMode.TryFix });
            var model = new ModelData { Name = Path.GetFileNameWithoutExtension(path) };
            var meshes = new Dictionary<int, ModelMesh>();
            var materials = new Dictionary<int, ModelMaterial>();
            var scene = root.DefaultScene ?? root.LogicalScenes.FirstOrDefault();
            if (scene != null) foreach (var n in scene.VisualChildren) model.Root.Children.Add(ReadNode(n, meshes, materials));
            return model;
        }

        static ModelNode ReadNode(Node n, Dictionary<int, ModelMesh> meshes, Dictionary<int, ModelMaterial> materials)
        {
            var node = new ModelNode { Name = n.Name ?? "node" + n.LogicalIndex };
            var m = n.LocalMatrix;
            node.Local = new Matrix4x4(new Vector4(m.M11, m.M12, m.M13, m.M14), new Vector4(m.M21, m.M22, m.M23, m.M24),
                new Vector4(m.M31, m.M32, m.M33, m.M34), new Vector4(m.M41, m.M42, m.M43, m.M44));
            if (n.Mesh != null)
            {
                node.Mesh = ReadMesh(n.Mesh, meshes);
                node.Materials = n.Mesh.Primitives.Where(Triangles).Select(p => ReadMaterial(p.Material, materials)).ToList();
            }
            foreach (var child in n.VisualChildren) node.Children.Add(ReadNode(child, meshes, materials));
            return node;
        }

        static bool Triangles(MeshPrimitive p)
        {
            return p.GetVertexAccessor("POSITION") != null && (p.DrawPrimitiveType == PrimitiveType.TRIANGLES
                || p.DrawPrimitiveType == PrimitiveType.TRIANGLE_STRIP || p.DrawPrimitiveType == PrimitiveType.TRIANGLE_FAN);
        }

        static ModelMesh ReadMesh(SharpGLTF.Schema2.Mesh source, Dictionary<int, ModelMesh> meshes)
        {
            if (meshes.TryGetValue(source.LogicalIndex, out var done)) return done;
            var mesh = new ModelMesh { Name = source.Name ?? "mesh" + source.LogicalIndex };
            bool allNormals = true;
            // Points, lines and line strips are skipped, and only TEXCOORD_0 is read, with no
            // vertex colours or further UV sets, while Assimp's glTF import keeps these.
            foreach (var p in source.Primitives.Where(Triangles))
            {
                int first = mesh.Positions.Count;
                var positions = p.GetVertexAccessor("POSITION").AsVector3Array();
                var normals = p.GetVertexAccessor("NORMAL")?.AsVector3Array();
                var uvs = p.GetVertexAccessor("TEXCOORD_0")?.AsVector2Array();
                allNormals &= normals != null;
                for (int i = 0; i < positions.Count; i++)
                {
                    mesh.Positions.Add(new Vector3(positions[i].X, positions[i].Y, positions[i].Z));
                    if (normals != null) mesh.Normals.Add(new Vector3(normals[i].X, normals[i].Y, normals[i].Z));
                    mesh.Uvs.Add(uvs != null ? new Vector2(uvs[i].X, 1f - uvs[i].Y) : Vector2.zero);
                }
                var tris = mesh.SubMesh(p.LogicalIndex.ToString());
                foreach (var (a, b, c) in p.GetTriangleIndices()) { tris.Add(first + a); tris.Add(first + b); tris.Add(first + c); }
            }
            if (!allNormals) mesh.Normals = null;
            return meshes[source.LogicalIndex] = mesh;
        }

        static ModelMaterial ReadMaterial(SharpGLTF.Schema2.Material source, Dictionary<int, ModelMaterial> materials)
        {
            int key = source?.LogicalIndex ?? -1;
            if (materials.TryGetValue(key, out var done)) return done;
            var mat = new ModelMaterial { Name = source == null ? "Default-Material" : source.Name ?? "material" + source.LogicalIndex };
            // Only the base colour and its image are taken; metallic, roughness, normal, occlusion
            // and emissive maps, which Assimp reads from glTF materials, are left out.
            var channel = source?.FindChannel("BaseColor") ?? source?.FindChannel("Diffuse");
            if (channel.HasValue)
            {
                var c = channel.Value.Color;
                mat.Color = new Color(c.X, c.Y, c.Z, c.W);
                var image = channel.Value.Texture?.PrimaryImage;
                if (image != null && !image.Content.IsEmpty)
                {
                    mat.TextureBytes = image.Content.Content.ToArray();
                    mat.TextureName = image.Name ?? Path.GetFileNameWithoutExtension(image.Content.SourcePath ?? "") ?? "texture" + image.LogicalIndex;
                }
            }
            return materials[key] = mat;
        }
    }
}
