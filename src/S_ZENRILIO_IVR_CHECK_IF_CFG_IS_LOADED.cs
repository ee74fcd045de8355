/*
 * Loads build scene 0 whenever no active GameObject named S_ZENRILIO_IVR_CFG is found at Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

public class S_ZENRILIO_IVR_CHECK_IF_CFG_IS_LOADED : MonoBehaviour
{
	void Start(){
		GameObject cfg = GameObject.Find("S_ZENRILIO_IVR_CFG");
		if(cfg == null){
			SceneManager.LoadScene(0);
		}
	}    
}
