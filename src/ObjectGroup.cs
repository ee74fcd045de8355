using UnityEngine;

/// <summary>
/// Empty marker component with no data or behaviour of its own.
/// </summary>
public class ObjectGroup : MonoBehaviour {
	// Start is called before the first frame update
	void Start() {

	}

}
