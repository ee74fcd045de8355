/*
 * On start, flips the attached mesh inside out: every normal is negated and, in each submesh, the
 * first two indices of each triangle are swapped.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
public class ReverseNormalsScript : MonoBehaviour 
{
	public GameObject objectToDuplicate;
	
	// Use this for initialization
	void Start () 
	{
		MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
		if(filter!=null)
		{
			Mesh mesh = filter.mesh;
			Vector3[] normals = mesh.normals;
			for(var n = 0 ; n < normals.Length ; n++)
			{
				normals[n] = -normals[n];
			}
			mesh.normals = normals;

 
			for (int m=0;m<mesh.subMeshCount;m++)
			{			
				int[] triangles = mesh.GetTriangles(m);
				for(int i = 0 ; i < triangles.Length; i+=3)
				{
				    // Swapping two indices reverses the winding, e.g. (0,1,2) becomes (1,0,2), so
				    // the face points the same way as its negated normal.
				    int temp = triangles[i + 0];
				    triangles[i + 0] = triangles[i + 1];	
				    triangles[i + 1] = temp;
				}
				mesh.SetTriangles(triangles, m);	
			}
		}
	}
}
