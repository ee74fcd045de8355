/*
 * Builds a flat cube under a given object, sized from the combined bounds of its renderers, to
 * serve as a floor, and keeps a reference to the newest cube.
 */
using UnityEngine;

public class S_ZENRILIO_GENERATE_VIRTUAL_FLOOR : MonoBehaviour
{
    public Bounds boundssourceObject;

    public GameObject virtualFloor;
    public Material virtualFloorMat;

    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void generateFloor(GameObject go)
    {
        // Starting from a zero-size box at the object's pivot keeps the pivot inside the bounds,
        // even when every renderer lies elsewhere.
        boundssourceObject = new Bounds(go.transform.position, Vector3.zero);
        var allDescendants = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer desc in allDescendants)
        {
            boundssourceObject.Encapsulate(desc.bounds);
        }

        if (go.GetComponent<Renderer>() != null)
        {
            boundssourceObject.Encapsulate(go.GetComponent<Renderer>().bounds);
        }

        GameObject virtualFloorTEMP = GameObject.CreatePrimitive(PrimitiveType.Cube);

        //Position
        virtualFloorTEMP.transform.position = boundssourceObject.center;
        virtualFloorTEMP.transform.localScale = boundssourceObject.size;
        // Lowering the cube by its full height puts its top 0.1 below the bottom of the bounds: a
        // center y of 1 and a height of 2 give a cube spanning -2.1 to -0.1.
        virtualFloorTEMP.transform.position = new Vector3(virtualFloorTEMP.transform.position.x, virtualFloorTEMP.transform.position.y - virtualFloorTEMP.transform.localScale.y - 0.1f, virtualFloorTEMP.transform.position.z);
        // Adds 4 units to width and depth, which is 2 past each side, while the height stays that
        // of the source bounds.
        virtualFloorTEMP.transform.localScale = new Vector3(virtualFloorTEMP.transform.localScale.x + 4, virtualFloorTEMP.transform.localScale.y, virtualFloorTEMP.transform.localScale.z + 4);

        //Materiel
        virtualFloorTEMP.GetComponent<Renderer>().sharedMaterial = virtualFloorMat;


        virtualFloorTEMP.name = "virtualFloor";
        virtualFloor = virtualFloorTEMP;
    }


}
