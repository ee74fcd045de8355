using UnityEngine;

/// <summary>
/// Applies visible once at start; later changes are ignored.
/// </summary>
public class Vizible : MonoBehaviour {

    public bool visible=false;

    // Use this for initialization
    void Start () {
        GetComponent<MeshRenderer>().enabled = visible;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
