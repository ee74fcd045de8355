/*
 * Photo camera that renders into the Inspector-assigned rt2 and saves JPG shots under the
 * application data folder. Start sets cameraMode to 0 and calls switchCameraMode, so the camera
 * begins in mode 1 with the screen shown. Each call to switchCameraMode alternates between mode 0,
 * where the screen is hidden and Save does nothing, and mode 1. A capture follows the same order
 * as the other camera: set the flag, wait for the end of the frame, show the confirmation, render
 * once, read the pixels back and write the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class S_ZENDARIX_APPAREIL_PHOTO_DROIT : MonoBehaviour {
	public RenderTexture rt2;
	public Material AppareilPhotoMaterial;
	public GameObject OVcamera;
	public GameObject EcranAppareilPhoto;
	public GameObject EcranAppareilPhotoConfirm;
	public bool takingPhoto = false;

	public Shader ReplacementShader;
	public string path = "";
	public Color OverDrawColor;
	[HideInInspector] public int cameraMode;

	private void OnValidate() {
		// Pushes the Inspector color to the global shader property _OverDrawColor whenever the
		// value is edited, so any shader that reads it picks up the change.
		Shader.SetGlobalColor("_OverDrawColor", OverDrawColor);
	}



	// Start is called before the first frame update
	public void Start() {
		EcranAppareilPhotoConfirm.SetActive(false);
		cameraMode = 0;
		switchCameraMode();
	}

	// Update is called once per frame
	private void LateUpdate() {
		if (takingPhoto == false) {
			OVcamera.GetComponent<Camera>().targetTexture = rt2;
			AppareilPhotoMaterial.mainTexture = rt2;
		}


	}

	public void Save() {
		// In mode 0 the screen is off, so no capture is started.
		if (cameraMode != 0) {
			StartCoroutine(TakeScreenShot());
		}

	}

	private string fileName(int width, int height) {
		return string.Format("screen_{0}x{1}_{2}.jpg", width, height, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));

	}

	public IEnumerator TakeScreenShot() {

		takingPhoto = true;
		yield return new WaitForEndOfFrame(); //endofframe = juste avant la fin de la frame mais après la frame complété, begin of frame : début de la frame avant que tout soit fais.


		StartCoroutine(confirmPhotoTaken());



		OVcamera.GetComponent<Camera>().targetTexture = rt2;
		AppareilPhotoMaterial.mainTexture = rt2;


		Camera camera = OVcamera.GetComponent<Camera>();
		RenderTexture currentRT = RenderTexture.active;
		RenderTexture.active = camera.targetTexture;

		camera.Render();

		Texture2D imageOverview = new Texture2D(camera.targetTexture.width, camera.targetTexture.height, TextureFormat.ARGB32, false);
		imageOverview.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
		imageOverview.Apply();
		RenderTexture.active = currentRT;


		var Bytes = imageOverview.EncodeToJPG();

		string filename = fileName(imageOverview.width,
			imageOverview.height);
		// Only the encoded bytes are written, so the full-size texture is destroyed.
		Destroy(imageOverview);
		if (!Directory.Exists(Application.dataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/")) {
			Directory.CreateDirectory(Application.dataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/");
		}
		// Save it
		path = Application.dataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/" + filename;

		File.WriteAllBytes(path, Bytes);
		Debug.Log("Screenshot saved at path : " + path);

		takingPhoto = false;
	}

	private IEnumerator confirmPhotoTaken() {
		EcranAppareilPhotoConfirm.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		EcranAppareilPhotoConfirm.SetActive(false);
	}


	public void switchCameraMode() {
		// The counter wraps from 2 back to 0, so a call turns 1 into 0 and 0 into 1.
		cameraMode++;
		if (cameraMode == 2) {
			cameraMode = 0;
		}

		if (cameraMode == 0) {

			EcranAppareilPhoto.SetActive(false);
		}
		if (cameraMode == 1) {
			EcranAppareilPhoto.SetActive(true);
			// Mode 1 clears any replacement shader, so the camera renders with the scene's own
			// shaders.
			OVcamera.GetComponent<Camera>().ResetReplacementShader();
		}
		if (cameraMode == 2) {
			EcranAppareilPhoto.SetActive(true);
			OVcamera.GetComponent<Camera>().SetReplacementShader(ReplacementShader, "");
		}
	}
}
