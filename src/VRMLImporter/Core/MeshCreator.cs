/*
 * Puts a mesh built from the given arrays onto a GameObject with a MeshFilter and MeshRenderer,
 * filling in UVs when their count doesn't match the vertices and normals when none are given.
 */
using UnityEngine;

namespace VRMLImporter.Core
{
    public class MeshCreator
    {
        public void AddComponents(GameObject item, Material material, Vector3[] vertices, int[] triangles, Vector2[] uvs, Vector3[] normals)
        {
            MeshFilter mf = item.AddComponent<MeshFilter>();
            MeshRenderer mr = item.AddComponent<MeshRenderer>();
            mf.mesh.Clear();
            mf.mesh.vertices = vertices;
            mf.mesh.triangles = triangles;
            // Unity needs one UV per vertex, so a mismatched array is replaced by one computed
            // from the vertices.
            if (uvs.Length != vertices.Length)
            {
                uvs = UvCalculator.CalculateUVs(mf.mesh.vertices, 1);
            }
            mf.mesh.normals = normals;
            mf.mesh.uv = uvs;
            mf.mesh.RecalculateBounds();
            mf.mesh.RecalculateTangents();
            if (normals.Length == 0)
            {
                mf.mesh.RecalculateNormals();
            }
            mr.material = material;
        }
    }
}
