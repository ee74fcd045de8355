/*
 * Switches this controller between teleport, camera and neutral modes. Each mode method enables or
 * disables the VRTK pointer, any camera scripts present, the camera screen and the tooltips. It
 * also makes the active mode's own button non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using VRTK;

public class S_ZENRILIO_CONTROLLER_FUNCTIONS_MODE : MonoBehaviour
{
	public GameObject ecranAppareilPhoto;
	public GameObject tooltipTeleport;
	public GameObject tooltipAPN;

	public Button buttonTeleport;
	public Button buttonAPN;
	public Button buttonNeutral;

	/// <summary>
	/// Values other than 0, 1 or 2 leave Start applying no mode.
	/// </summary>
	public int currentControllerMode; // 0 = Teleport ---- 1 = APN -----  2 = Neutre

	void Start()
	{

		if (currentControllerMode == 0)
		{
			// Start invokes the button's onClick, so the mode takes effect only through the
			// listeners wired to that button.
			buttonTeleport.onClick.Invoke();
		}

		else if (currentControllerMode == 1)
		{
			buttonAPN.onClick.Invoke();
		}

		else if (currentControllerMode == 2)
		{
			buttonNeutral.onClick.Invoke();
		}
	}

	public void controllerModeTeleport()
	{
		buttonTeleport.interactable = false;
		buttonAPN.interactable = true;
		buttonNeutral.interactable = true;
		
		GetComponent<VRTK_Pointer>().enabled = true;
		GetComponent<VRTK_BezierPointerRenderer>().enabled = true;
		
		// Both camera scripts are optional, so each is checked for null before it is toggled.
		if (GetComponent<S_ZENDARIX_APPAREIL_PHOTO>() != null)
		{
			GetComponent<S_ZENDARIX_APPAREIL_PHOTO>().enabled = false;
		}
		
		if (GetComponent<S_ZENDARIX_APPAREIL_PHOTO_DROIT>() != null)
		{
			GetComponent<S_ZENDARIX_APPAREIL_PHOTO_DROIT>().enabled = false;
		}
		
		ecranAppareilPhoto.SetActive(false);
		
		tooltipTeleport.SetActive(true);
		tooltipAPN.SetActive(false);
	}
	
	public void controllerModeAPN()
	{
		buttonTeleport.interactable = true;
		buttonAPN.interactable = false;
		buttonNeutral.interactable = true;
		
		GetComponent<VRTK_Pointer>().enabled = false;
		GetComponent<VRTK_BezierPointerRenderer>().enabled = false;
		
		if (GetComponent<S_ZENDARIX_APPAREIL_PHOTO>() != null)
		{
			GetComponent<S_ZENDARIX_APPAREIL_PHOTO>().enabled = true;
		}
		
		if (GetComponent<S_ZENDARIX_APPAREIL_PHOTO_DROIT>() != null)
		{
			GetComponent<S_ZENDARIX_APPAREIL_PHOTO_DROIT>().enabled = true;
		}
		
		ecranAppareilPhoto.SetActive(true);
		
		tooltipTeleport.SetActive(false);
		tooltipAPN.SetActive(true);
	}
	
	public void controllerModeNeutral()
	{
		buttonTeleport.interactable = true;
		buttonAPN.interactable = true;
		buttonNeutral.interactable = false;

		// Neutral mode turns off the pointer, the camera scripts, the screen and both tooltips.
		GetComponent<VRTK_Pointer>().enabled = false;
		GetComponent<VRTK_BezierPointerRenderer>().enabled = false;
		
		if (GetComponent<S_ZENDARIX_APPAREIL_PHOTO>() != null)
		{
			GetComponent<S_ZENDARIX_APPAREIL_PHOTO>().enabled = false;
		}
		
		if (GetComponent<S_ZENDARIX_APPAREIL_PHOTO_DROIT>() != null)
		{
			GetComponent<S_ZENDARIX_APPAREIL_PHOTO_DROIT>().enabled = false;
		}
		
		ecranAppareilPhoto.SetActive(false);
		
		tooltipTeleport.SetActive(false);
		tooltipAPN.SetActive(false);
	}
}
