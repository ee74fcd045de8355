/*
 * Extension helpers turn VRML field and node values from the Graph3D parser into Unity vectors,
 * colours, materials and lists. Positions and normals are read with Z negated, which mirrors
 * geometry across the XY plane. Index-driven lists skip -1 entries and come back empty for a null
 * node. Materials start from the shader names in Config.
 */
using System;
using Graph3D.Vrml.Fields;
using Graph3D.Vrml.Nodes;
using Graph3D.Vrml.Nodes.Appearance;
using UnityEngine;
using UnityEngine.UI;
using Rect = Graph3D.Vrml.Fields.Rect;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Vector4 = UnityEngine.Vector4;
using Object = UnityEngine.Object;
using Array = Graph3D.Vrml.Fields.Array;
using Transform = Graph3D.Vrml.Nodes.Transform;
using System.Collections.Generic;

namespace Helpers
{
    public static class Helper
    {
        public static Vector3 GetVector3(this SFVec3f sFVec3F)
        {
            return new Vector3(sFVec3F.X,sFVec3F.Y,sFVec3F.Z);
        }
        
        /// <summary>
        /// Negates only Z, so (1, 2, 3) becomes (1, 2, -3).
        /// </summary>
        public static Vector3 GetVector3WithZReverse(this SFVec3f sFVec3F)
        {
            return new Vector3(sFVec3F.X,sFVec3F.Y,-sFVec3F.Z);
        }
        
        public static Vector3 GetVector3WithZReverse(this SFRotation sFRotation)
        {
            return new Vector3(sFRotation.X,sFRotation.Y,-sFRotation.Z);
        }
        
        public static Vector3 GetVector3(SFRotation sFRotation)
        {
            return new Vector3(sFRotation.X,sFRotation.Y,sFRotation.Z);
        }
        
        public static Vector2 GetVector2(SFVec2f sFVec2F)
        {
            return new Vector2(sFVec2F.X,sFVec2F.Y);
        }

        /// <summary>
        /// Starts from the opaque Specular shader and switches to the transparent one only when
        /// Transparency is above zero. In that case the transparency value itself becomes the
        /// colour's alpha; otherwise GetColor leaves alpha at Unity's default of 1.
        /// </summary>
        public static Material GetMaterial(this MaterialNode materialNode)
        {
            var material = new Material(Shader.Find(Config.SpecularMaterial));
            
           if (materialNode.Transparency > 0f)
           {
               material.shader = Shader.Find(Config.TransparentSpecularMaterial);
               material.SetColor("_Color",GetColor(materialNode.DiffuseColor, materialNode.Transparency));
           }
           else
           {
               material.SetColor("_Color",GetColor(materialNode.DiffuseColor));
           }

            return material;
        }
        
        /// <summary>
        /// Converts the points in order with Z negated, so vertex i here matches coordinate index i
        /// in the VRML data.
        /// </summary>
        public static List<Vector3> GetVerticesFromNode(this CoordinateNode coordinateNode)
        {
            var vertexes = new List<Vector3>();

            foreach (var item in coordinateNode.Point.Values)
            {
                vertexes.Add(GetVector3WithZReverse(item));
            }

            return vertexes;
        }
        
        public static List<Vector2> GetUVsFromNode(this TextureCoordinateNode texCoordNode, IEnumerable<SFInt32> texCoordIndexes)
        {
            var uvs = new List<Vector2>();

            // A null node gives an empty list rather than an exception.
            if (texCoordNode != null)
            {
                foreach (var item in texCoordIndexes)
                {
                    // -1 ends a face in VRML index lists and is skipped, so indexes
                    // [0,1,2,-1,2,3,0,-1] yield six UVs.
                    if (item != -1)
                    {
                        uvs.Add(Helper.GetVector2(texCoordNode.Point[item]));
                    }
                }
            }

            return uvs;
        }
        
        /// <summary>
        /// Uses the same index walk as GetUVsFromNode, but each index picks a normal with Z
        /// negated.
        /// </summary>
        public static List<Vector3>  GetNormalsNode(this NormalNode normalNode, IEnumerable<SFInt32> normalIndex)
        {
            var normals = new List<Vector3>();

            if (normalNode != null)
            {
                foreach (var item in normalIndex)
                {
                    if (item != -1)
                    {
                        normals.Add(Helper.GetVector3WithZReverse(normalNode.Vector[item]));
                    }
                }
            }

            return normals;
        }
        
        /// <summary>
        /// Swaps every forward slash for a backslash, so "maps/wood.png" becomes "maps\wood.png".
        /// </summary>
        public static string GetCorrectURL(this SFString sFString)
        {
            return sFString.Value.Replace(("/"),("\\"));
        }
        
        /// <summary>
        /// When transparency is given, it is used unchanged as the alpha.
        /// </summary>
        public static Color GetColor(this SFColor sFColor, float? transparency = null)
        {
            return transparency == null
                ? new Color(sFColor.Red, sFColor.Green, sFColor.Blue)
                : new Color(sFColor.Red, sFColor.Green, sFColor.Blue, transparency.Value);

        }
    }
}
