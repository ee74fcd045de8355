/*
 * Copies a material onto this renderer from a matching object inside the imported model. Five
 * seconds after Start, and every five seconds after that, it scans all loaded GameObjects,
 * inactive ones included. It looks for one named like prefab, placed at prefab's position, and
 * under the root's importedModelRaw.
 */
using UnityEngine;

public class S_ZENDARIX_MIMIC_MATERIAL : MonoBehaviour {
	public GameObject prefab;
	public int childNumberToConsider = 3;
	public GameObject gameObjectFound;
	// Start is called before the first frame update
	void Start() {
		InvokeRepeating("updateSharedMaterial", 5, 5);

	}

	void updateSharedMaterial() {
		foreach (GameObject gam in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[]) {
			if (gam.name.Contains(prefab.name.Replace("(Clone)", "")) && gam.transform.position == prefab.transform.position && gam.transform.IsChildOf(transform.root.gameObject.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importedModelRaw.transform)) {
				gameObjectFound = gam;

				// Once the chosen child's shared material name no longer starts with m, the
				// material is copied and the repeat stops.
				if (gameObjectFound.transform.GetChild(childNumberToConsider).GetComponent<Renderer>().sharedMaterial.name[0] != 'm') { //la matiere est deja la
					GetComponent<Renderer>().sharedMaterial = gameObjectFound.transform.GetChild(childNumberToConsider).GetComponent<Renderer>().sharedMaterial;
					CancelInvoke("updateSharedMaterial");
				}
			}
		}
	}
	// Update is called once per frame
	void Update() {
	}
}
