/*
 * Logs, every frame, the total triangle and vertex counts of all meshes under this object, using
 * each filter's shared mesh.
 */
using UnityEngine;

public class S_ZENRILIO_NUMBER_OF_TRIANGLES : MonoBehaviour {


    // Update is called once per frame
    void Update ()
    {
        Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
        int triangleCount = 0;
        int vertexCount = 0;

        foreach (MeshFilter filter in filters)
        {
            // The index array holds three entries per triangle, so 36 indices count as 12
            // triangles.
            triangleCount += filter.sharedMesh.triangles.Length/3;
            vertexCount += filter.sharedMesh.vertexCount;
        }
        

        Debug.Log(name + " triangles = " + triangleCount + " vertices = " + vertexCount);
    }
}
