/*
 * Moves the player object to chosen points or to the center of an imported model, then re-renders
 * reflections through S_ZENRILIO_UPDATE_REFLECTION_PROBE.renderProbe. updateImportedModelBounds
 * measures the model and stores its bounds in fields that setPlayerCenter reads. Marker objects
 * inside the model can then override that position. OnDrawGizmos draws the last measured bounds as
 * a red wire box in the editor.
 */
using UnityEngine;

public class S_ZENRILIO_IVR_SET_PLAYER_CENTER : MonoBehaviour
{
    public GameObject player;
    public GameObject CameraRig;
    public GameObject SteamCameraEye;

    public GameObject objectForCenterCalculation;
    public GameObject objectForCenterCalculation2;

    public Vector3 sourceObjectboundsCenter;
    public Vector3 sourceObjectboundsSize;
    public Bounds boundssourceObject;

    


    void OnDrawGizmos()
    {
        DrawBounds(boundssourceObject);
    }

    void DrawBounds(Bounds bounds)
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }




    /// <summary>
    /// After placing the player at go, it subtracts the horizontal offset between SteamCameraEye
    /// and go. If the eye moves with the player, the eye ends up over go instead of the rig origin.
    /// For example, an eye at x 5.3, z 4.8 over a target at 5, 5 shifts the player by -0.3 in x and
    /// +0.2 in z. The height is untouched.
    /// </summary>
    public void movePlayerToGameObject(GameObject go) {

        player.transform.position = go.transform.position;


        player.transform.position = player.transform.position - new Vector3(SteamCameraEye.transform.position.x - go.transform.position.x, 0, SteamCameraEye.transform.position.z - go.transform.position.z);

        S_ZENRILIO_UPDATE_REFLECTION_PROBE.renderProbe();
    }

    /// <summary>
    /// Unlike movePlayerToGameObject, this puts the player origin directly on go, with no
    /// correction for where the headset eye is.
    /// </summary>
    public void movePlayerZoneToGameObject(GameObject go)
    {
        player.transform.position = go.transform.position;
        S_ZENRILIO_UPDATE_REFLECTION_PROBE.renderProbe();
    }

    public void setPlayerCenter(GameObject go) {

        updateImportedModelBounds(go);

        // Starts at the bounds center on the ground plane, at y = 0.
        player.transform.position = new Vector3(sourceObjectboundsCenter.x,0,sourceObjectboundsCenter.z);

        // Resources.FindObjectsOfTypeAll also returns inactive objects, so markers that are
        // already hidden are still found. When several objects match, the last one visited sets
        // the position.
        GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject current in allObjects)
        {
            
            if (current.name.Contains("HOMME") && current.transform.IsChildOf(go.transform)) {
                player.transform.position = current.transform.position;
                current.SetActive(false);
            }
        }


        // This pass runs after the "HOMME" pass, so a "(HOM3)" marker under go takes precedence
        // over it.
        allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject current in allObjects)
        {
            if (current.name.Contains("(HOM3)") && current.transform.IsChildOf(go.transform))
            {
                player.transform.position = current.transform.position;
                current.SetActive(false);
            }
        }

        // Hides every marker with either name anywhere in the scene, not only the ones under go.
        allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject current in allObjects)
        {
            if (current.name.Contains("(HOM3)") | current.name.Contains("HOMME") )
            {
                current.SetActive(false);
            }
        }








            // Resetting the rig's local position keeps it on the player origin that was just set.
            CameraRig.transform.localPosition = new Vector3(0, 0, 0);


        S_ZENRILIO_UPDATE_REFLECTION_PROBE.renderProbe();

    }


    public void updateImportedModelBounds(GameObject go) {

        objectForCenterCalculation = go;
        Transform[] localTranformList = objectForCenterCalculation.GetComponentsInChildren<Transform>();
        bool otherFile2020 = false;
        foreach (Transform child in localTranformList) {
            // Because && binds tighter than ||, every child whose name contains "Groupe de murs"
            // replaces the target. A "Wall Group" child replaces it only if no earlier child
            // matched.
            if ((child.name.Contains("Groupe de murs")|| child.name.Contains("Wall Group") && otherFile2020 == false)) {
                Debug.Log("The file appears to be 2020 dae - changing bounds calculation method");
                objectForCenterCalculation = child.gameObject;
                otherFile2020 = true;
            }
        }


        sourceObjectboundsCenter = new Vector3(0, 0, 0);
        sourceObjectboundsSize = new Vector3(0, 0, 0);

        Debug.Log("Updating Bounds");
        // The bounds start at the object's position with zero size, so its pivot is always inside
        // them. For example, a pivot at the origin with meshes from x 10 to 20 gives bounds from x
        // 0 to 20 with center x 10.
        boundssourceObject = new Bounds(objectForCenterCalculation.transform.position, Vector3.zero);

        foreach (Renderer r in objectForCenterCalculation.GetComponentsInChildren<Renderer>())
        {
            boundssourceObject.Encapsulate(r.bounds);
        }

        if (objectForCenterCalculation.GetComponent<Renderer>() != null)
        {
            boundssourceObject.Encapsulate(objectForCenterCalculation.GetComponent<MeshRenderer>().bounds);
        }

        sourceObjectboundsCenter = boundssourceObject.center;
        sourceObjectboundsSize = boundssourceObject.size;



    }
}
