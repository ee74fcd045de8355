// Stand-in for TriLib's COLLADA 1.4 reading: geometries (triangles, polylist, polygons with VERTEX/NORMAL/TEXCOORD
// inputs), the visual scene's node tree and transforms, bound materials with their effect's diffuse colour or image,
// written from the scripts' calls. The file's unit and up axis are kept aside: the callers pass their own scale and turn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace TriLib
{
    internal static class DaeReader
    {
        static IEnumerable<XElement> Kids(XElement e, string name) { return e == null ? Enumerable.Empty<XElement>() : e.Elements().Where(x => x.Name.LocalName == name); }
        static XElement Kid(XElement e, string name) { return Kids(e, name).FirstOrDefault(); }
        static IEnumerable<XElement> All(XElement e, string name) { return e.Descendants().Where(x => x.Name.LocalName == name); }
        static string Attr(XElement e, string name) { return (string)e?.Attribute(name); }
        static string Ref(string url) { return url == null ? null : url.StartsWith("#") ? url.Substring(1) : url; }
        static float[] Floats(XElement e)
        {
            return e == null ? new float[0] : e.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
        }
        static int[] Ints(XElement e)
        {
            return e == null ? new int[0] : e.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        sealed class Context
        {
            public string Dir;
            public ModelData Model;
            public readonly Dictionary<string, XElement> Ids = new Dictionary<string, XElement>();
            public readonly Dictionary<string, ModelMesh> Meshes = new Dictionary<string, ModelMesh>();
            public readonly Dictionary<string, ModelMaterial> Materials = new Dictionary<string, ModelMaterial>();
            public XElement ById(string id) { return id != null && Ids.TryGetValue(id, out var e) ? e : null; }
        }

        public static ModelData Read(string path)
        {
            XElement root = XDocument.Load(path).Root;
            if (root == null || root.Name.LocalName != "COLLADA") throw new InvalidDataException("TriLib: " + Path.GetFileName(path) + " is not a COLLADA file");
            var cx = new Context { Dir = Path.GetDirectoryName(Path.GetFullPath(path)), Model = new ModelData { Name = Path.GetFileNameWithoutExtension(path) } };
            foreach (var e in root.Descendants()) { string id = Attr(e, "id"); if (id != null) cx.Ids[id] = e; }
            var scene = cx.ById(Ref(Attr(Kid(Kid(root, "scene"), "instance_visual_scene"), "url")))
                ?? Kids(Kid(root, "library_visual_scenes"), "visual_scene").FirstOrDefault();
            if (scene == null) throw new InvalidDataException("TriLib: " + Path.GetFileName(path) + " has no visual scene");
            foreach (var n in Kids(scene, "node")) cx.Model.Root.Children.Add(Node(cx, n, 0));
            return cx.Model;
        }

        static ModelNode Node(Context cx, XElement e, int depth)
        {
            var node = new ModelNode { Name = Attr(e, "name") ?? Attr(e, "id") ?? "node" };
            foreach (var t in e.Elements())
            {
                var f = Floats(t);
                // Only matrix, translate, rotate and scale build the local transform here; lookat
                // and skew elements are passed over, though TriLib's Assimp-based COLLADA reader
                // applies them.
                switch (t.Name.LocalName)
                {
                    case "matrix":
                        var m = new Matrix4x4();
                        for (int i = 0; i < 16; i++) m[i / 4, i % 4] = f[i];
                        node.Local *= m; break;
                    case "translate": node.Local *= Matrix4x4.Translate(new Vector3(f[0], f[1], f[2])); break;
                    case "rotate": node.Local *= Matrix4x4.Rotate(Quaternion.AngleAxis(f[3], new Vector3(f[0], f[1], f[2]))); break;
                    case "scale": node.Local *= Matrix4x4.Scale(new Vector3(f[0], f[1], f[2])); break;
                }
            }
            // Only instance_geometry gives content: instance_controller, instance_light and
            // instance_camera produce nothing here, while Assimp's COLLADA reader turns them into
            // skinned meshes, lights and cameras.
            foreach (var inst in Kids(e, "instance_geometry"))
            {
                var mesh = Geometry(cx, Ref(Attr(inst, "url")));
                if (mesh == null) continue;
                var target = node.Mesh == null ? node : new ModelNode { Name = mesh.Name };
                if (target != node) node.Children.Add(target);
                target.Mesh = mesh;
                var bound = new Dictionary<string, string>();
                foreach (var b in All(inst, "instance_material")) bound[Attr(b, "symbol") ?? ""] = Ref(Attr(b, "target"));
                foreach (var s in mesh.SubMeshes) target.Materials.Add(Material(cx, bound.TryGetValue(s.Key, out var id) ? id : s.Key));
            }
            if (depth < 64)
            {
                foreach (var child in Kids(e, "node")) node.Children.Add(Node(cx, child, depth + 1));
                foreach (var inst in Kids(e, "instance_node"))
                {
                    var target = cx.ById(Ref(Attr(inst, "url")));
                    if (target != null) node.Children.Add(Node(cx, target, depth + 1));
                }
            }
            return node;
        }

        sealed class Input { public string Semantic, Source; public int Offset, Set; }

        static ModelMesh Geometry(Context cx, string id)
        {
            if (id == null) return null;
            if (cx.Meshes.TryGetValue(id, out var done)) return done;
            var geometry = cx.ById(id);
            var meshEl = Kid(geometry, "mesh");
            if (meshEl == null) { cx.Model.Warnings.Add("TriLib: geometry " + id + " has no mesh"); return cx.Meshes[id] = null; }
            var mesh = new ModelMesh { Name = Attr(geometry, "name") ?? id };
            var vertices = Kid(meshEl, "vertices");
            var corners = new Dictionary<(int, int, int), int>();
            bool missingNormals = false;
            // Only triangles, polylist and polygons are read; tristrips, trifans, lines and
            // linestrips are skipped, while Assimp's COLLADA reader turns these into faces or
            // lines.
            foreach (var prim in meshEl.Elements().Where(x => x.Name.LocalName == "triangles" || x.Name.LocalName == "polylist" || x.Name.LocalName == "polygons"))
            {
                var inputs = Kids(prim, "input").Select(i => new Input
                {
                    Semantic = Attr(i, "semantic"), Source = Ref(Attr(i, "source")),
                    Offset = int.Parse(Attr(i, "offset") ?? "0", CultureInfo.InvariantCulture), Set = int.Parse(Attr(i, "set") ?? "0", CultureInfo.InvariantCulture)
                }).ToList();
                if (inputs.Count == 0) continue;
                int stride = inputs.Max(i => i.Offset) + 1;
                var vertex = inputs.FirstOrDefault(i => i.Semantic == "VERTEX");
                var normal = inputs.FirstOrDefault(i => i.Semantic == "NORMAL");
                // Only the lowest TEXCOORD set is kept and COLOR inputs are ignored, while Assimp
                // keeps several UV channels and vertex colours.
                var texcoord = inputs.Where(i => i.Semantic == "TEXCOORD").OrderBy(i => i.Set).FirstOrDefault();
                if (vertex == null) continue;
                var vInputs = Kids(vertices, "input").ToList();
                var positions = Source(cx, Ref(Attr(vInputs.FirstOrDefault(i => Attr(i, "semantic") == "POSITION"), "source")));
                var vNormals = Source(cx, Ref(Attr(vInputs.FirstOrDefault(i => Attr(i, "semantic") == "NORMAL"), "source")));
                var vUvs = Source(cx, Ref(Attr(vInputs.FirstOrDefault(i => Attr(i, "semantic") == "TEXCOORD"), "source")));
                var normals = normal != null ? Source(cx, normal.Source) : null;
                var uvs = texcoord != null ? Source(cx, texcoord.Source) : null;

                var polygons = new List<int[]>();
                if (prim.Name.LocalName == "polygons") polygons.AddRange(Kids(prim, "p").Select(Ints));
                else
                {
                    var p = Ints(Kid(prim, "p"));
                    var counts = prim.Name.LocalName == "polylist" ? Ints(Kid(prim, "vcount")) : Enumerable.Repeat(3, p.Length / (3 * stride)).ToArray();
                    int at = 0;
                    foreach (int n in counts) { polygons.Add(p.Skip(at).Take(n * stride).ToArray()); at += n * stride; }
                }
                var tris = mesh.SubMesh(Attr(prim, "material") ?? "");
                foreach (var poly in polygons)
                {
                    var ids = new List<int>();
                    for (int c = 0; c + stride <= poly.Length; c += stride)
                    {
                        int pi = poly[c + vertex.Offset];
                        int ni = normals != null ? poly[c + normal.Offset] : vNormals != null ? pi : -1;
                        int ti = uvs != null ? poly[c + texcoord.Offset] : vUvs != null ? pi : -1;
                        var key = (pi, ni, ti);
                        if (!corners.TryGetValue(key, out int index))
                        {
                            corners[key] = index = mesh.Positions.Count;
                            mesh.Positions.Add(positions.Vec3(pi));
                            var ns = normals ?? vNormals; var ts = uvs ?? vUvs;
                            if (ni >= 0) mesh.Normals.Add(ns.Vec3(ni)); else missingNormals = true;
                            mesh.Uvs.Add(ti >= 0 ? ts.Vec2(ti) : Vector2.zero);
                        }
                        ids.Add(index);
                    }
                    for (int i = 1; i + 1 < ids.Count; i++) { tris.Add(ids[0]); tris.Add(ids[i]); tris.Add(ids[i + 1]); }
                }
            }
            if (missingNormals) mesh.Normals = null;
            return cx.Meshes[id] = mesh;
        }

        sealed class FloatSource
        {
            public float[] Data; public int Stride;
            public Vector3 Vec3(int i) { return new Vector3(Data[i * Stride], Data[i * Stride + 1], Stride > 2 ? Data[i * Stride + 2] : 0f); }
            public Vector2 Vec2(int i) { return new Vector2(Data[i * Stride], Stride > 1 ? Data[i * Stride + 1] : 0f); }
        }

        static FloatSource Source(Context cx, string id)
        {
            var e = cx.ById(id);
            if (e == null) return null;
            if (e.Name.LocalName == "vertices") return Source(cx, Ref(Attr(Kids(e, "input").FirstOrDefault(i => Attr(i, "semantic") == "POSITION"), "source")));
            var accessor = Kid(Kid(e, "technique_common"), "accessor");
            return new FloatSource { Data = Floats(Kid(e, "float_array")), Stride = int.Parse(Attr(accessor, "stride") ?? "1", CultureInfo.InvariantCulture) };
        }

        /// <summary>A material of library_materials by id (named by its name, else its id), from its effect.</summary>
        static ModelMaterial Material(Context cx, string id)
        {
            if (cx.Materials.TryGetValue(id ?? "", out var done)) return done;
            var e = cx.ById(id);
            var mat = new ModelMaterial { Name = Attr(e, "name") ?? (string.IsNullOrEmpty(id) ? "default" : id) };
            cx.Materials[id ?? ""] = mat;
            var effect = cx.ById(Ref(Attr(Kid(e, "instance_effect"), "url")));
            var profile = Kid(effect, "profile_COMMON");
            var shading = Kid(profile, "technique")?.Elements().FirstOrDefault(x => new[] { "phong", "lambert", "blinn", "constant" }.Contains(x.Name.LocalName));
            if (shading == null) return mat;
            // Only the diffuse colour or image and the transparency reach the material; specular,
            // emission and shininess, which Assimp reads from the effect, are left out here.
            var diffuse = Kid(shading, "diffuse");
            var c = Floats(Kid(diffuse, "color"));
            if (c.Length >= 3) mat.Color = new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
            var transparency = Floats(Kid(Kid(shading, "transparency"), "float"));
            var transparent = Kid(shading, "transparent");
            if (transparency.Length > 0 || transparent != null)
            {
                float amount = transparency.Length > 0 ? transparency[0] : 1f;
                var tc = Floats(Kid(transparent, "color"));
                float opacity = tc.Length < 4 ? amount
                    : Attr(transparent, "opaque") == "RGB_ZERO" ? 1f - amount * (tc[0] + tc[1] + tc[2]) / 3f : tc[3] * amount;
                mat.Color = new Color(mat.Color.r, mat.Color.g, mat.Color.b, mat.Color.a * Mathf.Clamp01(opacity));
            }
            var texture = Attr(Kid(diffuse, "texture"), "texture");
            if (texture != null) Image(cx, mat, effect, texture);
            return mat;
        }

        /// <summary>diffuse/texture names a sampler2D newparam, its source a surface newparam, its init_from an image.</summary>
        static void Image(Context cx, ModelMaterial mat, XElement effect, string texture)
        {
            var param = new Dictionary<string, XElement>();
            foreach (var p in All(effect, "newparam")) param[Attr(p, "sid") ?? ""] = p;
            string imageId = texture;
            if (param.TryGetValue(texture, out var sampler))
            {
                string surface = Kid(Kid(sampler, "sampler2D"), "source")?.Value.Trim();
                imageId = surface != null && param.TryGetValue(surface, out var s) ? Kid(Kid(s, "surface"), "init_from")?.Value.Trim() : surface;
            }
            string file = Kid(cx.ById(imageId), "init_from")?.Value.Trim();
            if (string.IsNullOrEmpty(file)) { cx.Model.Warnings.Add("TriLib: image " + imageId + " not found"); return; }
            if (file.StartsWith("file://")) file = new Uri(file).LocalPath;
            file = Uri.UnescapeDataString(file).Replace('\\', '/');
            string found = new[] { Path.Combine(cx.Dir, file), Path.Combine(cx.Dir, Path.GetFileName(file)) }.FirstOrDefault(File.Exists);
            if (found == null) { cx.Model.Warnings.Add("TriLib: texture not found: " + file); return; }
            mat.TextureBytes = File.ReadAllBytes(found);
            mat.TextureName = Path.GetFileNameWithoutExtension(found);
        }
    }
}
