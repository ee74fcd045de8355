/*
 * At start, multiplies this object's world position and every mesh vertex by ScaleFactor, then
 * recalculates bounds and, optionally, normals. Any existing MeshCollider is removed first, and a
 * new one is added at the end from the scaled mesh.
 */
using UnityEngine;
using UnityEngine.AI;


public class scaleObject : MonoBehaviour
{
    public float ScaleFactor = 0.001f;
   public float originalPosX;
   public float originalPosY;
   public float originalPosZ;

   public float newPosX;
   public float newPosY;
   public float newPosZ;
   public bool RecalculateNormals;
   private Vector3[] _baseVertices;
    public void Start()
    {
        if (this.gameObject.GetComponent<MeshCollider>() != null)
        {
            Destroy(this.gameObject.GetComponent<MeshCollider>());
        }
        
        originalPosX = this.transform.position.x;
        originalPosY = this.transform.position.y;
        originalPosZ = this.transform.position.z;
        
       
         
         
            // With the default factor of 0.001, an x position of 2500 gives newPosX 2.5.
            newPosX = originalPosX * ScaleFactor;
            newPosY = originalPosY * ScaleFactor;;
            newPosZ = originalPosZ * ScaleFactor;;
         
         this.transform.position = this.transform.position * ScaleFactor;
        
        // MeshFilter.mesh returns this object's own mesh instance, so other objects that share the
        // asset keep their vertices.
        Mesh m = GetComponent<MeshFilter>().mesh;

        // _baseVertices is filled only when it is null, so it holds the vertices as they were the
        // first time this ran.
        if (_baseVertices == null)
            _baseVertices = m.vertices;

        var vertices = new Vector3[_baseVertices.Length];
       
        
        for (var i = 0; i < vertices.Length; i++)
        {
            var v = _baseVertices[i];
            v.x = v.x * ScaleFactor;
            v.y = v.y * ScaleFactor;
            v.z = v.z * ScaleFactor;
           
            vertices[i] = v;
        }
        
        m.vertices = vertices;
        
        if (RecalculateNormals)
            m.RecalculateNormals();
        
        m.RecalculateBounds();


        this.gameObject.AddComponent<MeshCollider>();



    }
}
