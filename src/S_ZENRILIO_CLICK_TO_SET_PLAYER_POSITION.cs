/*
 * Map clicks cast a ray from targetCamera and move the marker to the hit point. The clicks only
 * count while allowStartPointSelection is true and the cursor is inside a fixed screen rectangle.
 * selectStartPoint sets up zone mode, centred on the bounds centre held by
 * S_ZENRILIO_IVR_SET_PLAYER_CENTER. selectStartPointPlayer sets up player mode, centred on the
 * Player object. Validation lets physics act on the marker for one second, then hands the marker
 * over. The pan and height buttons move the camera and keep the marker 1.7 units below it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the start-point picker. It opens the map camera, lets clicks and pan buttons place
/// playerStartPosition, then passes that marker to S_ZENRILIO_IVR_SET_PLAYER_CENTER in the mode
/// held by teleportMode.
/// </summary>
public class S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION : MonoBehaviour
{
	public Camera targetCamera;
	public GameObject playerStartPosition;
	public GameObject selectStartPointUI;
	public bool allowStartPointSelection;
	public GameObject Player;
	public GameObject generalUI;
	public GameObject ValideStartPoint;
	public GameObject MovePointUI;
	public GameObject VeuillezPatienterUI;
	public GameObject cancelBtn;
	public GameObject imageSlideshow;
	public GameObject settingsUI;
	public GameObject headsetIcon;

	/// <summary>
	/// Validation compares this with the exact strings "zone" and "player". Any other value makes
	/// validation call neither move method.
	/// </summary>
	public string teleportMode;

	// Use this for initialization
	void Start ()
	{
		// This sets the mode to "zone" whatever the inspector held.
		teleportMode = "zone";
		// Found by name here, which replaces any inspector reference. The found object must carry
		// S_ZENRILIO_IVR_SET_PLAYER_CENTER.
		Player = GameObject.Find("[VRTK_SDKManager]");
		targetCamera.transform.gameObject.SetActive(false);
		selectStartPointUI.SetActive(false);
		// The map camera starts at orthographic size 3.5, and zoomIn and zoomOut step from there.
		// Keeping the marker kinematic stops physics from moving it while it is being placed.
		targetCamera.orthographicSize = 3.5f;
		playerStartPosition.GetComponent<Rigidbody>().isKinematic = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The rectangle is in screen pixels and spans x 600 to 1920 and y 0 to 1080. A click at
		// (300, 500) is ignored, while one at (900, 500) is accepted.
		Rect uiclicblockArea = new Rect (600, 0, 1320, 1080);

		// && binds tighter than ||, so each side needs selection allowed and the cursor inside the
		// rectangle. Either mouse button then works.
		if (allowStartPointSelection && Input.GetButtonDown("Fire2") && uiclicblockArea.Contains(Input.mousePosition) || allowStartPointSelection && Input.GetButtonDown("Fire1") && uiclicblockArea.Contains(Input.mousePosition))
		{
			RaycastHit hit;
				
			// If the ray hits no collider, the marker stays where it was.
			if (Physics.Raycast(targetCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit))
			{
				Debug.Log(hit.point);
				playerStartPosition.transform.position = hit.point;
			}
				
		}
	}

	public void selectStartPoint()
	{
		StartCoroutine(selectStartPointCoroutine());
	}

	IEnumerator selectStartPointCoroutine()
	{
		// The 0.1 second delay comes before any UI changes, so they appear on the next frames.
		yield return new WaitForSeconds(0.1f);
		imageSlideshow.SetActive(false);
		MovePointUI.SetActive(true);
		cancelBtn.SetActive(false);
		ValideStartPoint.SetActive(true);
		VeuillezPatienterUI.SetActive(false);
		playerStartPosition.GetComponent<Rigidbody>().isKinematic = true;
		teleportMode = "zone";
		settingsUI.SetActive(true);
		generalUI.SetActive(false);
		targetCamera.transform.gameObject.SetActive(true);
		// The camera goes to the bounds centre's x and z at height 1.7. The marker goes at y 0
		// directly below it.
		targetCamera.transform.position = new Vector3( Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().sourceObjectboundsCenter.x, 1.7f,Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().sourceObjectboundsCenter.z);
		playerStartPosition.SetActive(true);
		playerStartPosition.transform.position = new Vector3( Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().sourceObjectboundsCenter.x,0,Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().sourceObjectboundsCenter.z);
		selectStartPointUI.SetActive(true);
		allowStartPointSelection = true;
		headsetIcon.SetActive(true);
	}

	public void selectStartPointPlayer()
	{
		cancelBtn.SetActive(true);
		ValideStartPoint.SetActive(true);
		MovePointUI.SetActive(true);
		VeuillezPatienterUI.SetActive(false);
		playerStartPosition.GetComponent<Rigidbody>().isKinematic = true;
		teleportMode = "player";
		settingsUI.SetActive(true);
		generalUI.SetActive(false);
		targetCamera.transform.gameObject.SetActive(true);
		// In player mode, the camera sits 1.7 above the Player's current position and the marker
		// starts exactly at that position.
		targetCamera.transform.position = new Vector3( Player.transform.position.x, Player.transform.position.y + 1.7f ,Player.transform.position.z);
		playerStartPosition.SetActive(true);
		playerStartPosition.transform.position = new Vector3( Player.transform.position.x,Player.transform.position.y,Player.transform.position.z);
		selectStartPointUI.SetActive(true);
		allowStartPointSelection = true;
		headsetIcon.SetActive(true);
	}

	public void validatePlayerStartPosition()
	{
		StartCoroutine(validatePlayerStartPositionRoutine());
	}

	IEnumerator validatePlayerStartPositionRoutine()
	{
		// Turning off kinematic lets physics move the marker during the one-second wait below. The
		// position handed over is wherever the marker ends up after that wait.
		playerStartPosition.GetComponent<Rigidbody>().isKinematic = false;
		MovePointUI.SetActive(false);
		VeuillezPatienterUI.SetActive(true);
		yield return new WaitForSeconds(1f);
		generalUI.SetActive(true);
		// Both modes pass the same marker object. Only the method called on
		// S_ZENRILIO_IVR_SET_PLAYER_CENTER differs.
		if (teleportMode == "zone")
		{
			Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().movePlayerZoneToGameObject(playerStartPosition);
		}
		else if (teleportMode == "player")
		{
			Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().movePlayerToGameObject(playerStartPosition);
		}

		targetCamera.transform.gameObject.SetActive(false);
		settingsUI.SetActive(true);
		headsetIcon.SetActive(false);
		ValideStartPoint.SetActive(false);
		VeuillezPatienterUI.SetActive(false);
	}

	public void cancelPlayerStartPosition()
	{
		// This hides the map camera and panels but leaves the marker and teleportMode as they
		// were.
		settingsUI.SetActive(true);
		headsetIcon.SetActive(false);
		ValideStartPoint.SetActive(false);
		VeuillezPatienterUI.SetActive(false);
		MovePointUI.SetActive(false);
		targetCamera.transform.gameObject.SetActive(false);
	}

	public void zoomIn()
	{
		// Each call changes the size by 0.5 with no limit applied here. From 3.5, seven zoomIn
		// calls reach 0.
		targetCamera.orthographicSize -= 0.5f;
	}

	public void zoomOut()
	{
		targetCamera.orthographicSize += 0.5f;
	}

	public void panLeft()
	{
		// The camera moves 0.25 on x or z, but the marker keeps its own x and z. Only its height
		// is reset, to the camera height minus 1.7.
		targetCamera.transform.position -= new Vector3(0.25f, 0, 0);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}

	public void panRight()
	{
		targetCamera.transform.position += new Vector3(0.25f, 0, 0);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}

	public void panUp()
	{
		targetCamera.transform.position += new Vector3(0, 0, 0.25f);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}

	public void panDown()
	{
		targetCamera.transform.position -= new Vector3(0, 0, 0.25f);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}
	
	public void panLeft2()
	{
		// The same as the small pan, with a 2-unit step.
		targetCamera.transform.position -= new Vector3(2f, 0, 0);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}

	public void panRight2()
	{
		targetCamera.transform.position += new Vector3(2f, 0, 0);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}

	public void panUp2()
	{
		targetCamera.transform.position += new Vector3(0, 0, 2f);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}

	public void panDown2()
	{
		targetCamera.transform.position -= new Vector3(0, 0, 2f);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}
	
	public void moveUp()
	{
		// The camera moves 2.5 on y and the marker follows it. With the camera at 1.7, the camera
		// goes to 4.2 and the marker to 2.5.
		targetCamera.transform.position += new Vector3(0, 2.5f, 0);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}

	public void moveDown()
	{
		targetCamera.transform.position -= new Vector3(0, 2.5f, 0);
		playerStartPosition.transform.position = new Vector3(playerStartPosition.transform.position.x,targetCamera.transform.position.y - 1.7f,playerStartPosition.transform.position.z);
	}
}
