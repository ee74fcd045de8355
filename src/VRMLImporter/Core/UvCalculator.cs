using UnityEngine;

namespace VRMLImporter.Core
{
    /// <summary>
    /// Texture coordinates for a mesh that came without usable ones: a planar projection on the
    /// two longest sides of the vertices' bounding box, measured from its lowest corner. A face
    /// lying in that plane gets undistorted coordinates, and one unit of length spans 1/scale of
    /// the texture, so the texture repeats across large faces.
    /// </summary>
    public static class UvCalculator
    {
        public static Vector2[] CalculateUVs(Vector3[] vertices, float scale)
        {
            var uvs = new Vector2[vertices.Length];
            if (vertices.Length == 0)
                return uvs;
            Vector3 min = vertices[0];
            Vector3 max = vertices[0];
            foreach (var v in vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            Vector3 size = max - min;
            // The axis along which the box is thinnest is the projection direction.
            int drop = size.x <= size.y && size.x <= size.z ? 0 : (size.y <= size.z ? 1 : 2);
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 p = (vertices[i] - min) * scale;
                uvs[i] = drop == 0 ? new Vector2(p.z, p.y) : drop == 1 ? new Vector2(p.x, p.z) : new Vector2(p.x, p.y);
            }
            return uvs;
        }
    }
}
