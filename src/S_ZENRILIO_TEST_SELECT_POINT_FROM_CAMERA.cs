/*
 * On each Fire1 press, casts a ray from myCam through the mouse position up to 100 units and marks
 * any hit point with a small sphere.
 */
using UnityEngine;


public class S_ZENRILIO_TEST_SELECT_POINT_FROM_CAMERA : MonoBehaviour
{

    public Camera myCam;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetButtonDown("Fire1"))
        {
            Debug.Log("Clicked");
            RaycastHit hit;

            if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100))
            {
                Debug.Log("Hit");
                Debug.Log(hit.point);

                // CreatePrimitive gives the sphere a collider, so later clicks can hit earlier
                // markers.
                GameObject primitiveObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                primitiveObject.transform.position = hit.point;
                // Scale 0.2 makes the default one-unit sphere 0.2 units across.
                primitiveObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

            }
        }
    }





    
}
