// Stand-in for TriLib's .obj/.mtl reading: each o/g group becomes a child with its own mesh, each usemtl a sub-mesh,
// materials get Kd colour, d/Tr transparency and the map_Kd image beside the file, written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace TriLib
{
    internal static class ObjReader
    {
        sealed class Group
        {
            public readonly ModelNode Node = new ModelNode();
            public readonly Dictionary<(int, int, int), int> Corners = new Dictionary<(int, int, int), int>();
            public bool missingNormals;
        }

        static float F(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }
        static string[] Split(string s) { return s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries); }

        public static ModelData Read(string path)
        {
            return Read(File.ReadLines(path), Path.GetFileName(path), Path.GetDirectoryName(Path.GetFullPath(path)));
        }

        /// <summary>The lines of an .obj named file (shown in errors); its .mtl and images are looked for in dir.</summary>
        public static ModelData Read(IEnumerable<string> lines, string file, string dir)
        {
            var model = new ModelData { Name = Path.GetFileNameWithoutExtension(file) };
            var materials = new Dictionary<string, ModelMaterial>();
            var v = new List<Vector3>(); var vt = new List<Vector2>(); var vn = new List<Vector3>();
            var groups = new List<Group>();
            Group current = null;
            string material = "";
            int lineNumber = 0;
            foreach (var raw in lines)
            {
                lineNumber++;
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                int cut = line.IndexOfAny(new[] { ' ', '\t' });
                string key = cut < 0 ? line : line.Substring(0, cut), rest = cut < 0 ? "" : line.Substring(cut + 1).Trim();
                var p = Split(rest);
                try
                {
                    switch (key)
                    {
                        case "v": v.Add(new Vector3(F(p[0]), F(p[1]), F(p[2]))); break;
                        case "vt": vt.Add(new Vector2(F(p[0]), p.Length > 1 ? F(p[1]) : 0f)); break;
                        case "vn": vn.Add(new Vector3(F(p[0]), F(p[1]), F(p[2]))); break;
                        case "o": case "g":
                            if (current == null || current.Node.Mesh.SubMeshes.Count > 0) groups.Add(current = NewGroup());
                            current.Node.Name = current.Node.Mesh.Name = rest.Length > 0 ? rest : "default";
                            break;
                        case "usemtl": material = rest; break;
                        case "mtllib": ReadMtl(Path.Combine(dir, rest), dir, materials, model); break;
                        case "f":
                            if (current == null) { groups.Add(current = NewGroup()); current.Node.Name = current.Node.Mesh.Name = "default"; }
                            var corners = p.Select(c => Corner(current, c, v, vt, vn)).ToList();
                            var tris = current.Node.Mesh.SubMesh(material);
                            for (int i = 1; i + 1 < corners.Count; i++) { tris.Add(corners[0]); tris.Add(corners[i]); tris.Add(corners[i + 1]); }
                            break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
                {
                    throw new InvalidDataException("TriLib: " + file + " line " + lineNumber + ": cannot read \"" + line + "\"", e);
                }
            }
            if (v.Count == 0) throw new InvalidDataException("TriLib: " + file + " holds no vertex");
            foreach (var g in groups.Where(g => g.Node.Mesh.SubMeshes.Count > 0))
            {
                if (g.missingNormals) g.Node.Mesh.Normals = null;
                foreach (var s in g.Node.Mesh.SubMeshes)
                {
                    if (!materials.TryGetValue(s.Key, out var mat))
                        materials[s.Key] = mat = new ModelMaterial { Name = s.Key.Length > 0 ? s.Key : "default" };
                    g.Node.Materials.Add(mat);
                }
                model.Root.Children.Add(g.Node);
            }
            return model;
        }

        static Group NewGroup() { var g = new Group(); g.Node.Mesh = new ModelMesh(); return g; }

        /// <summary>One face corner "v/vt/vn" (1-based, negative counts from the end): the group's vertex for it.</summary>
        static int Corner(Group g, string corner, List<Vector3> v, List<Vector2> vt, List<Vector3> vn)
        {
            var parts = corner.Split('/');
            int Index(int i, int count) { if (parts.Length <= i || parts[i].Length == 0) return -1; int n = int.Parse(parts[i], CultureInfo.InvariantCulture); return n < 0 ? count + n : n - 1; }
            var key = (Index(0, v.Count), Index(1, vt.Count), Index(2, vn.Count));
            if (g.Corners.TryGetValue(key, out int index)) return index;
            var mesh = g.Node.Mesh;
            index = mesh.Positions.Count;
            mesh.Positions.Add(v[key.Item1]);
            mesh.Uvs.Add(key.Item2 >= 0 ? vt[key.Item2] : Vector2.zero);
            if (key.Item3 >= 0) mesh.Normals.Add(vn[key.Item3]); else g.missingNormals = true;
            g.Corners[key] = index;
            return index;
        }

        static void ReadMtl(string path, string dir, Dictionary<string, ModelMaterial> materials, ModelData model)
        {
            if (!File.Exists(path)) { model.Warnings.Add("TriLib: material file not found: " + path); return; }
            ModelMaterial current = null;
            bool hasD = false;
            foreach (var raw in File.ReadLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                int cut = line.IndexOfAny(new[] { ' ', '\t' });
                string key = cut < 0 ? line : line.Substring(0, cut), rest = cut < 0 ? "" : line.Substring(cut + 1).Trim();
                var p = Split(rest);
                if (key == "newmtl") { materials[rest] = current = new ModelMaterial { Name = rest }; hasD = false; continue; }
                if (current == null || p.Length == 0) continue;
                var c = current.Color;
                switch (key)
                {
                    case "Kd": current.Color = new Color(F(p[0]), F(p[1]), F(p[2]), c.a); break;
                    case "d": current.Color = new Color(c.r, c.g, c.b, F(p[0])); hasD = true; break;
                    case "Tr": if (!hasD) current.Color = new Color(c.r, c.g, c.b, 1f - F(p[0])); break;
                    case "map_Kd":
                        string file = TextureFile(p);
                        string found = new[] { Path.Combine(dir, file), Path.Combine(dir, Path.GetFileName(file)) }.FirstOrDefault(File.Exists);
                        if (found == null) { model.Warnings.Add("TriLib: texture not found: " + file); break; }
                        current.TextureBytes = File.ReadAllBytes(found);
                        current.TextureName = Path.GetFileNameWithoutExtension(found);
                        break;
                }
            }
        }

        /// <summary>The file name of a map statement, past its "-option value..." items.</summary>
        static string TextureFile(string[] p)
        {
            int i = 0;
            while (i < p.Length - 1 && p[i].StartsWith("-"))
            {
                i++;
                while (i < p.Length - 1 && float.TryParse(p[i], NumberStyles.Float, CultureInfo.InvariantCulture, out _)) i++;
                if (i < p.Length - 1 && (p[i] == "on" || p[i] == "off")) i++;
            }
            return string.Join(" ", p.Skip(i)).Replace('\\', '/');
        }
    }
}
