/*
 * Every half second, looks for a left or right controller's bezier pointer container. While the
 * container is active, it gives the height-adjust teleport the nav mesh data. Once the container
 * is hidden, it clears that data. Setting happens 0.1 seconds after an active check, and clearing
 * happens 0.5 seconds after an inactive one.
 */
using UnityEngine;
using VRTK;

public class S_ZENRILIO_VRTK_NAVMESH_DEBUGER : MonoBehaviour
{
    public VRTK_HeightAdjustTeleport VRTK_HeightAdjustTeleport;
    public VRTK_NavMeshData VRTK_NavMeshData;
    public GameObject go2;

    void Start()
    {
        InvokeRepeating("check", 0.5f, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {


    }

   

    private void check()
    {
        if (go2 == null)
        {
            go2= GameObject.Find("[VRTK][AUTOGEN][LeftController][BezierPointerRenderer_Container]");

            if (go2 == null)
            {
                go2 = GameObject.Find("[VRTK][AUTOGEN][RightController][BezierPointerRenderer_Container]");
            }
        }
        if (go2 != null)
        {
           

            if (go2.activeInHierarchy == true)
            {
                Invoke("allowNavMesh", 0.1f);
            }
            else if (go2.activeInHierarchy == false)
            {
                
                Invoke("dontAllowNavMesh", 0.5f);
                // Dropping the cached object makes the next check search again, and that search
                // may find the other controller's container.
                go2 = null;
            }
        }
    }
    

    public void allowNavMesh()
    {
        // The same disable, assign and enable order is used both for setting the nav mesh data and
        // for clearing it.
        VRTK_HeightAdjustTeleport.enabled = false;
        VRTK_HeightAdjustTeleport.navMeshData = VRTK_NavMeshData;
        VRTK_HeightAdjustTeleport.enabled = true;
    }
    public void dontAllowNavMesh()
    {
        VRTK_HeightAdjustTeleport.enabled = false;
        VRTK_HeightAdjustTeleport.navMeshData = null;
        VRTK_HeightAdjustTeleport.enabled = true;

    }
}
