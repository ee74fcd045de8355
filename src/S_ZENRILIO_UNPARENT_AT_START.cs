/*
 * Detaches this object to the scene root at start, keeping its world pose.
 */
using UnityEngine;

public class S_ZENRILIO_UNPARENT_AT_START : MonoBehaviour
{
    void Start()
    {
        this.transform.parent = null;
    }
}
