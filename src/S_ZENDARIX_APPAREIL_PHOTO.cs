/*
 * Drives an in-world camera that renders into a 1920x1080 render texture shown on a material, and
 * saves JPG snapshots of it. LateUpdate keeps the camera and material bound to that texture except
 * while takingPhoto is set. Save starts TakeScreenShot. That coroutine waits for the end of the
 * frame, briefly shows the confirmation screen, renders the camera once, reads the pixels back and
 * writes them under the persistent data folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class S_ZENDARIX_APPAREIL_PHOTO : MonoBehaviour {
	public RenderTexture rt;
	public Material AppareilPhotoMaterial;
	public GameObject OVcamera;
	public GameObject EcranAppareilPhoto;
	public GameObject EcranAppareilPhotoConfirm;
	public bool takingPhoto = false;

	public Shader ReplacementShader;
	public string path = "";
	public Color OverDrawColor;
	public int cameraMode;

	private void OnValidate() {
	}


	// Start is called before the first frame update
	public void Start() {
		// The texture is created here, so any texture assigned to rt in the Inspector is replaced;
		// the value 8 requests eight multisampling samples.
		rt = new RenderTexture(1920, 1080, 24, RenderTextureFormat.ARGB32);
		rt.antiAliasing = 8;

		EcranAppareilPhotoConfirm.SetActive(false);
	}

	// Update is called once per frame
	private void LateUpdate() {
		if (takingPhoto == false) {
			OVcamera.GetComponent<Camera>().targetTexture = rt;
			AppareilPhotoMaterial.mainTexture = rt;
		}


	}

	public void Save() {
		StartCoroutine(TakeScreenShot());
	}

	private string fileName(int width, int height) {
		return string.Format("screen_{0}x{1}_{2}.jpg", width, height, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));

	}

	public IEnumerator TakeScreenShot() {
		takingPhoto = true;
		yield return new WaitForEndOfFrame(); //endofframe = juste avant la fin de la frame mais après la frame complété, begin of frame : début de la frame avant que tout soit fais.


		StartCoroutine(confirmPhotoTaken());


		OVcamera.GetComponent<Camera>().targetTexture = rt;
		AppareilPhotoMaterial.mainTexture = rt;


		Camera camera = OVcamera.GetComponent<Camera>();
		// ReadPixels copies from whichever render texture is active, so the camera target is made
		// active for the read and the previous one is restored right after it.
		RenderTexture currentRT = RenderTexture.active;
		RenderTexture.active = camera.targetTexture;

		camera.Render();

		Texture2D imageOverview = new Texture2D(camera.targetTexture.width, camera.targetTexture.height, TextureFormat.ARGB32, false);
		imageOverview.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
		imageOverview.Apply();
		RenderTexture.active = currentRT;


		var Bytes = imageOverview.EncodeToJPG();

		// A 1920x1080 target gives screen_1920x1080_ plus the local time to the second. Two shots
		// in the same second get the same name, and the later write replaces the earlier file.
		string filename = fileName(imageOverview.width,
			imageOverview.height);
		// Only the encoded bytes are written, so the full-size texture is destroyed.
		Destroy(imageOverview);

		if (!Directory.Exists(Application.persistentDataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/");
		}
		// Save it
		path = Application.persistentDataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/" + filename;

		File.WriteAllBytes(path, Bytes);
		Debug.Log("Screenshot saved at path : " + path);

		takingPhoto = false;
	}

	private IEnumerator confirmPhotoTaken() {
		EcranAppareilPhotoConfirm.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		EcranAppareilPhotoConfirm.SetActive(false);
	}
}
