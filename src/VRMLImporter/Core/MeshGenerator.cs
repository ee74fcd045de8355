/*
 * Turns the VRML grouping and shape tree into a GameObject hierarchy with meshes and materials.
 * GenerateBaseNode dispatches each node by exact type. Transform, Group and Anchor nodes make an
 * object and recurse into their children with it as parent, while a Shape builds its material and
 * then its geometry. Objects with no parent go under Manager's Transforms root, so this runs only
 * during Manager's scene build. Materials stay in _materials for the whole import, reused by name
 * or by matching properties, until Manager calls ClearMaterials.
 */
using Graph3D.Vrml.Fields;
using Graph3D.Vrml.Nodes;
using Graph3D.Vrml.Nodes.Appearance;
using Graph3D.Vrml.Nodes.Appearance.Texture;
using Graph3D.Vrml.Nodes.Geometry;
using Graph3D.Vrml.Nodes.Grouping;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Helpers;
using AppearanceNode = Graph3D.Vrml.Nodes.Appearance.AppearanceNode;

namespace VRMLImporter.Core
{
    public class MeshGenerator
    {
        private readonly MeshCreator _meshCreator = new MeshCreator();
        /// <summary>
        /// Holds every distinct material made in the current import; each has a non-empty name once
        /// added.
        /// </summary>
        private readonly List<Material> _materials = new List<Material>();

        public void ClearMaterials()
        {
            _materials.Clear();
        }

        /// <summary>
        /// A null go means the nodes are top level. Matching is by exact type, so any other node,
        /// including subclasses of these four, is skipped with its whole subtree.
        /// </summary>
        public void GenerateBaseNode(IEnumerable<BaseNode> nodes, GameObject go = null)
        {
            foreach (var node in nodes)
            {
                var type = node.GetType();
                if (type == typeof(TransformNode))
                {
                    GenerateTransform(node as TransformNode, go);
                    continue;
                }
                else if (type == typeof(GroupNode))
                {
                    GenerateGroup(node as GroupNode, go);
                    continue;
                }
                else if (type == typeof(AnchorNode))
                {
                    GenerateAnchor(node as AnchorNode, go);
                    continue;
                }
                else if (type == typeof(ShapeNode))
                {
                    GenerateShape(node as ShapeNode, go);
                    continue;
                }
            }
        }

        private void GenerateTransform(TransformNode node, GameObject parentGo = null)
        {
            var go = new GameObject(node.Name ?? node.GetType().Name);
            if (parentGo != null)
            {
                // The zero local pose set here is replaced right after by the node's own
                // translation and rotation.
                go.transform.SetParent(parentGo.transform);
                go.transform.localPosition = new Vector3(0, 0, 0);
                go.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                Manager.Instance.AddObjectToRoot(go, RootChildType.Transforms);
            }

            Vector3 translation = node.Translation.GetVector3WithZReverse();
            go.transform.localPosition = translation;
            // Scale is copied as is, with no Z flip.
            go.transform.localScale = node.Scale.GetVector3();
            // The axis with Z flipped and then negated is turned about by the angle in degrees.
            // Axis (0,1,0) with angle π/2 gives Euler (0,-90,0).
            Vector3 rotationXYZ = -node.Rotation.GetVector3WithZReverse();
            // Radians to degrees: an angle of π gives 180.
            float angle = (180 * node.Rotation.Angle) / (Mathf.PI);
            go.transform.localRotation = Quaternion.AngleAxis(angle, rotationXYZ);

            // Children are built under go, so their local values compose with this transform.
            GenerateBaseNode(node.Children.Values, go);
        }

        /// <summary>
        /// A group adds no transform of its own; its object only gathers the children.
        /// </summary>
        private void GenerateGroup(GroupNode node, GameObject parentGo = null)
        {
            var go = new GameObject(node.Name ?? node.GetType().Name);
            if (parentGo != null)
            {
                go.transform.SetParent(parentGo.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                Manager.Instance.AddObjectToRoot(go, RootChildType.Transforms);
            }
            GenerateBaseNode(node.Children.Values, go);
        }

        private void GenerateAnchor(AnchorNode node, GameObject parentGo = null)
        {
            var go = new GameObject(node.Name ?? node.GetType().Name);
            if (parentGo != null)
            {
                go.transform.SetParent(parentGo.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                Manager.Instance.AddObjectToRoot(go, RootChildType.Transforms);
            }

            // The object's name is replaced by the description field as text; nothing else from
            // the anchor is used.
            var description = node.GetExposedField("description");
            go.name = description.ToString();
            GenerateBaseNode(node.Children.Values, go);
        }

        private void GenerateShape(ShapeNode node, GameObject parentGo = null)
        {
            var go = new GameObject(node.Name ?? node.GetType().Name);
            if (parentGo != null)
            {
                go.transform.SetParent(parentGo.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                Manager.Instance.AddObjectToRoot(go, RootChildType.Transforms);
            }
            // The material is made before the geometry so the mesh can be given it.
            var material = GenerateAppearance(node.Appearance);
            GenerateGeometry(node.Geometry, go, material);
        }

        private void GenerateGeometry(GeometryNode node, GameObject go, Material material)
        {
            // Only IndexedFaceSet gets a mesh; other geometry leaves the Shape's object empty,
            // though its material was still made and cached.
            if (node.GetType() == typeof(IndexedFaceSetNode))
            {
                GenerateFaceSet(node as IndexedFaceSetNode, go, material);
            }
        }

        private Material GenerateAppearance(AppearanceNode node)
        {
            // A shape without appearance gets a new material using the shader named by
            // Config.SpecularMaterial, and that material is not cached.
            if (node == null)
            {
                return new Material(Shader.Find(Config.SpecularMaterial));
            }
            MaterialNode materialNode = node.Material;
            Material material = materialNode.GetMaterial();
            // The appearance node's name becomes the material name, which CheckEqualMaterials uses
            // as the cache key.
            material.name = node.Name;
            float shininess = materialNode.Shininess;
            // Shininess below Config.DefaultShininess is raised to it; higher values pass through.
            if (materialNode.Shininess < Config.DefaultShininess)
                shininess = Config.DefaultShininess;
            material.SetFloat(Config.Shininess,
                shininess);

            Color color = materialNode.SpecularColor.GetColor();

            material.SetColor(Config.SpecularColor, color);

            if (node.Texture is ImageTextureNode itn)
            {
                // Only the first URL is used.
                string stringPath = (itn.URL[0] as SFString).GetCorrectURL();
                var path = Path.Combine(Manager.Instance.ImportedPath, stringPath);
                // The URL is tried first relative to the imported directory, then as given; if
                // neither file exists the material gets no texture.
                if(!File.Exists(path))
                {
                    path = stringPath;
                }
                if (File.Exists(path))
                {
                    var texture = GetTexturesFromPath(path);
                    if (texture != null)
                    {
                        // Only ARGB32 textures switch to Config.CutoutShader; other formats keep
                        // the current shader.
                        if (texture.format == TextureFormat.ARGB32)
                        {
                            material.shader = Shader.Find(Config.CutoutShader);
                        }
                        material.mainTexture = texture;
                    }
                }
            }

            material = CheckEqualMaterials(material);
            return material;
        }

        private Texture2D GetTexturesFromPath(string path)
        {

            using (FileStream stream = File.OpenRead(path))
            {
                // The whole file is read at once. The 2×2 size is only a start that LoadImage
                // replaces with the image's own, and a failed decode returns null.
                byte[] fileData = new BinaryReader(stream).ReadBytes((int)stream.Length);

                Texture2D tex = new Texture2D(2, 2);
                if (ImageConversion.LoadImage(tex, fileData))
                {
                    return tex;
                }
            }
            return null;
        }

        /// <summary>
        /// An unnamed material matches any cached one with equal properties, and a named one
        /// matches a cached one of the same name whatever its properties. The cached instance is
        /// returned so shapes share it, and the new material is left unused.
        /// </summary>
        private Material CheckEqualMaterials(Material currentMaterial)
        {
            foreach (var material in _materials)
            {
                if (currentMaterial.name == string.Empty && CompareMaterials(material, currentMaterial))
                {
                    return material;
                }
                if (material.name == currentMaterial.name)
                {
                    return material;
                }
            }
            if (currentMaterial.name == string.Empty)
            {
                // With two materials cached, a new unnamed one becomes "Material2".
                currentMaterial.name = "Material" + _materials.Count;
            }
            _materials.Add(currentMaterial);
            return currentMaterial;
        }

        private bool CompareMaterials(Material material1, Material material2)
        {
            // Colours and shininess are compared exactly, with no tolerance.
            if (material1.color == material2.color &&
                material1.GetColor(Config.SpecularColor) == material2.GetColor(Config.SpecularColor) &&
                material1.GetFloat(Config.Shininess) == material2.GetFloat(Config.Shininess) &&
                CompareTextures(material1.mainTexture as Texture2D, material2.mainTexture as Texture2D))
            {
                return true;
            }
            return false;
        }

        private bool CompareTextures(Texture2D texture1, Texture2D texture2)
        {
            var isEqual = true;
            // Two missing textures count as equal and one missing as unequal; otherwise the pixel
            // arrays must match in length and in every pixel, and the first difference ends the
            // scan.
            if (texture1 == null && texture2 == null)
            {
                return true;
            }
            if (texture1 == null ||
               texture2 == null)
            {
                return false;
            }
            var pixels1 = texture1.GetPixels();
            var pixels2 = texture2.GetPixels();

            if (pixels1.Length != pixels2.Length)
            {
                return false;
            }

            for (int i = 0; i < pixels1.Length; i++)
            {
                if (pixels1[i] != pixels2[i])
                {
                    isEqual = false;
                    break;
                }
            }
            if (isEqual) { return true; }

            return false;
        }


        /// <summary>
        /// Each face is fan-triangulated with its own copied vertices, and -1 ends a face. Quad 0 1
        /// 2 3 starting at point k gives (k,k+1,k+2) and (k,k+2,k+3). The last face may go without
        /// its -1, as VRML allows.
        /// </summary>
        private void GenerateFaceSet(IndexedFaceSetNode node, GameObject go, Material material)
        {
            // The Shape's object is renamed to the geometry's class name here.
            go.name = node.GetType().Name;
            List<Vector2> uvs = (node.TexCoord.Node as TextureCoordinateNode).GetUVsFromNode(node.TexCoordIndex.Values);
            List<Vector3> normales = (node.Normal.Node as NormalNode).GetNormalsNode(node.NormalIndex.Values);
            List<Vector3> trianglePoints = new List<Vector3>();
            List<int> triangles = new List<int>();
            // UVs and normals are read through their own index lists, while vertices are looked up
            // below through coordIndex.
            List<Vector3> vertices = (node.Coord.Node as CoordinateNode).GetVerticesFromNode();
            List<int> points = new List<int>();
            List<int> coordIndex = node.CoordIndex.Values.Select(index => (int)index).ToList();
            if (coordIndex.Count > 0 && coordIndex[coordIndex.Count - 1] != -1)
            {
                coordIndex.Add(-1);
            }
            foreach (int item in coordIndex)
            {
                if (item == -1)
                {
                    for (int i = 0; i < points.Count; i++)
                    {
                        // Each face corner gets its own copy of the position, so no vertex is
                        // shared between faces.
                        trianglePoints.Add(vertices[points[i]]);

                        if (i <= 2)
                        {
                            triangles.Add(trianglePoints.Count - 1);
                        }
                        else
                        {
                            // For corner i ≥ 3, Count-1-i is the face's first copy: a pentagon
                            // starting at k adds (k,k+3,k+4) as its third triangle.
                            triangles.Add(trianglePoints.Count - 1 - i);
                            triangles.Add(trianglePoints.Count - 2);
                            triangles.Add(trianglePoints.Count - 1);
                        }
                    }
                    points.Clear();
                    continue;
                }
                points.Add(item);
            }
            if (node.Ccw)
            {
                // Reversing the whole list reverses each triangle's winding: (a,b,c),(d,e,f)
                // becomes (f,e,d),(c,b,a), so the other side faces front.
                triangles.Reverse();
            }

            // MeshCreator replaces UVs whose count differs from trianglePoints, and an empty
            // normal list makes it recalculate normals.
            _meshCreator.AddComponents(go, material, trianglePoints.ToArray(), triangles.ToArray(), uvs.ToArray(), normales.ToArray());
        }
    }
}
