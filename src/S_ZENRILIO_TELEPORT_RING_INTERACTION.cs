/*
 * Every frame, hides the teleport ring while the bezier pointer on this object shows its cursor,
 * and shows it again otherwise.
 */
using UnityEngine;
using VRTK;





public class S_ZENRILIO_TELEPORT_RING_INTERACTION : MonoBehaviour
{
    public GameObject teleportRing;

    void Start()

    {

       
    }

    void Update()
    {

        if (GetComponent<VRTK_BezierPointerRenderer>().IsCursorVisible())
        {
            teleportRing.SetActive(false);
        }
        else
        {
            // The activeSelf check skips redundant SetActive calls.
            if (!teleportRing.activeSelf)
            {
                teleportRing.SetActive(true);
                

            }

        }





    }
}
