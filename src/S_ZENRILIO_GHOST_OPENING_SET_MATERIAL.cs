/*
 * Polls a rotate-translate component on the same object ten times a second and sets the material
 * on this renderer and its direct children: ghost while it is opened or moving, invisible
 * otherwise. The same poll enables the box collider only while the player's long pointer is off.
 * Start looks up the player object by name and reads the interaction component from its first
 * child before the first poll uses it.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(S_ZENRILIO_ROTATE_TRANSLATE))]
public class S_ZENRILIO_GHOST_OPENING_SET_MATERIAL : MonoBehaviour
{
    public Material mat_invisible;
    public Material mat_ghost;
    public S_ZENRILIO_ROTATE_TRANSLATE S_ZENRILIO_ROTATE_TRANSLATE;
    public S_ZENRILIO_UI_INTERACTIONS S_ZENRILIO_UI_INTERACTIONS;

    void Start()
    {
        // The object starts invisible, because the first poll only runs 0.1 s later.
        set_mat_invisible();
        S_ZENRILIO_ROTATE_TRANSLATE = GetComponent<S_ZENRILIO_ROTATE_TRANSLATE>();
        InvokeRepeating("check", 0.1f, 0.1f);
        GameObject player = GameObject.Find("P_ZENRILIO_PLAYER_VR_MENU_NONAVMESH");
        S_ZENRILIO_UI_INTERACTIONS = player.transform.GetChild(0).GetComponent<S_ZENRILIO_UI_INTERACTIONS>();
    }

    void check()
    {
        if (S_ZENRILIO_ROTATE_TRANSLATE.IsOpened)
        {
            set_mat_ghost();
        }

        if(S_ZENRILIO_ROTATE_TRANSLATE.IsMoving)
        {
            set_mat_ghost();
        }

        // Only this branch restores the invisible material, and only when neither flag is set. The
        // two branches above may both set ghost in the same pass.
        if (!S_ZENRILIO_ROTATE_TRANSLATE.IsOpened && !S_ZENRILIO_ROTATE_TRANSLATE.IsMoving)
        {
            set_mat_invisible();
        }

        // The collider follows the pointer flag on every poll. Objects without a BoxCollider skip
        // both branches.
        if(S_ZENRILIO_UI_INTERACTIONS.longPointerIsOn && GetComponent<BoxCollider>() != null)
        {
            GetComponent<BoxCollider>().enabled = false;
        }

        if(!S_ZENRILIO_UI_INTERACTIONS.longPointerIsOn && GetComponent<BoxCollider>() != null)
        {
            GetComponent<BoxCollider>().enabled = true;
        }

    }
    
    public void set_mat_invisible()
    {
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().sharedMaterial = mat_invisible;
        }
        // Iterating a Transform visits only direct children, so deeper descendants keep their
        // material.
        foreach (Transform child in transform)
        {
            if (child.GetComponent<Renderer>() != null)
            {
                child.GetComponent<Renderer>().sharedMaterial = mat_invisible;
            }
        }

    }

    public void set_mat_ghost()
    {

        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().sharedMaterial = mat_ghost;
        }
        foreach (Transform child in transform)
        {
            if (child.GetComponent<Renderer>() != null)
            {
                child.GetComponent<Renderer>().sharedMaterial = mat_ghost;
            }
        }

    }

}
