using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using System.IO.Compression;

using GLTF;
using GLTF.Schema;
using GLTF.Extensions;
using VRTK;
using VRTK.UnityEventHelper;

public class S_ZENRILIO_FORCE_ROTATION_0 : MonoBehaviour {
    public GameObject objToFollow;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Only position is copied; this object's rotation is never touched.
        transform.position = objToFollow.transform.position;
    }
}
