/*
 * Loads two asset bundles from a folder read out of a text file: rescommon first, then resrb. It
 * can later swap renderer materials for their copies from those bundles. Start reads the path,
 * unloads every loaded bundle and starts the loading chain. Each loader coroutine sets its loading
 * flag, and a failed bundle load sets loadingFailed and stops the chain. Update turns those flags
 * into elapsed-time counters and status text on texteChargement. The bundles are kept in static
 * fields, so they are shared across all instances of this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

public class S_ZENDARIX_ASSETBUNDLE_MANAGER : MonoBehaviour {

	public string assetBundlePath;
	public static AssetBundle resCommonAB;
	public static AssetBundle resRbAB;
	public float loadingTimeResCommon;
	public float loadingTimeResRb;
	public float loadingTimeApplyTexture;
	public float totalLoadingTime;
	public bool resCommonLoading;
	public bool resCommonLoaded;
	public bool resRbLoading;
	public bool resRbLoaded;
	public bool applyTexturesLoading;
	public bool applyTexturesLoaded;
	public bool loadingFailed;
	public Text texteChargement;

	public void Start() {
		assetBundlePath = string.Empty;
		// The whole file content, without its trailing line end, is used as a path prefix. It is
		// joined directly to "rescommon", so it must end with a separator.
		using (StreamReader sr = new StreamReader(Application.dataPath + "/StreamingAssets" + "/" + "resourcespath.txt")) {
			assetBundlePath = sr.ReadToEnd().TrimEnd('\r', '\n');

		}

		Debug.Log("The resources path is : " + assetBundlePath);
		// Passing true also unloads objects already loaded from those bundles, so no bundle
		// remains open before the two loads below.
		AssetBundle.UnloadAllAssetBundles(true);   //L'utilisation de AssetBundle.UnloadAllAssetBundles(true) pour supprimer un asset bundle fait en sorte que les développeurs peuvent détruire des résultats dont ils n'ont plus besoin et que seules les matières nécessaires soient chargées en mémoire.
												   //Dans le cas contraire les asset bundles continueront de prendre de l'espace dans la mémoire même quand on change de scène.
		StartCoroutine(loadResCommonAB());
	}

	private IEnumerator loadResCommonAB() {
		resCommonLoading = true;
		AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(assetBundlePath + "rescommon");
		yield return request;
		AssetBundle tempAB = request.assetBundle;
		// On failure resCommonLoading stays true, so Update keeps counting this phase's time. The
		// failure message is written last in Update, so it is the one shown.
		if (tempAB == null) {
			loadingFailed = true;
			yield break;
		}
		// Every asset is loaded up front, so later per-material requests find them already loaded.
		AssetBundleRequest requestAsset = tempAB.LoadAllAssetsAsync();
		yield return requestAsset;
		resCommonAB = tempAB;
		resCommonLoading = false;
		if (resCommonAB != null) {
			resCommonLoaded = true;
			// The time shown is what Update accumulated while resCommonLoading was true.
			Debug.Log("CHARGEMENT DES RESSOURCES COMMON REUSSI EN " + loadingTimeResCommon.ToString("F2") + " s");
		}
		StartCoroutine(loadResRbAB());
	}
	private IEnumerator loadResRbAB() {
		resRbLoading = true;
		AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(assetBundlePath + "resrb");
		yield return request;
		AssetBundle tempAB = request.assetBundle;
		if (tempAB == null) {
			loadingFailed = true;
			yield break;
		}
		AssetBundleRequest requestAsset = tempAB.LoadAllAssetsAsync();
		yield return requestAsset;
		resRbAB = tempAB;
		resRbLoading = false;
		if (resRbAB != null) {
			resRbLoaded = true;
		}
	}

	public void loadMat() {
	}


	public IEnumerator loadMatRoutine() {
		loadingTimeApplyTexture = 0;
		S_ZENRILIO_UPDATE_USER_TEXTURES_FROM_HDD.goUpdate();
		applyTexturesLoaded = false;
		applyTexturesLoading = true;
		// FindObjectsOfType returns only active objects, so inactive renderers keep their
		// materials.
		foreach (GameObject gameObj in FindObjectsOfType(typeof(GameObject)) as GameObject[]) {
			if (gameObj.GetComponent<Renderer>() != null) {
				// Reading material creates a per-renderer instance, so the text is the name
				// followed by " (Instance) (UnityEngine.Material)". A leading m with one or two
				// digits is stripped and both suffixes are removed, so m12COMMON_Wood becomes
				// COMMON_Wood.
				string s = gameObj.GetComponent<Renderer>().material.ToString();
				string resultatApresConversion = s;

				char c1 = s[0];
				char c2 = s[1];
				char c3 = s[2];

				if (c1 == 'm' && char.IsDigit(c2)) {
					resultatApresConversion = s.Remove(0, 2);
					if (char.IsDigit(c3)) {
						resultatApresConversion = s.Remove(0, 3);
					}
				}
				string retrait1 = resultatApresConversion.Replace(" (Instance)", "");
				string materialName = retrait1.Replace(" (UnityEngine.Material)", "");
				// Names beginning with COMMON are looked up in the rescommon bundle and names
				// beginning with RB in resrb. Each yield waits for its load to finish, so the scan
				// spans several frames.
				if (materialName.StartsWith("COMMON")) {
					Debug.Log("Found " + materialName + " on object " + gameObj + " with root : " + gameObj.transform.root.name);
					AssetBundleRequest requestAsset = resCommonAB.LoadAssetAsync(materialName, typeof(Material));
					yield return requestAsset;
					Material goodMat = requestAsset.asset as Material;
					if (goodMat != null) {
						Shader newShader;
						// Rebinds the material to whatever shader Shader.Find returns for the
						// bundle shader's name.
						newShader = Shader.Find(goodMat.shader.name);
						goodMat.shader = newShader;
						gameObj.GetComponent<Renderer>().material = goodMat;

						if (gameObj.transform.root.name.StartsWith("ImportedModelContainer")) {
							Vector2 matScale = goodMat.mainTextureScale;
							// Under an ImportedModelContainer root, a copy is scaled so the
							// bundle's shared material stays unchanged for other renderers; a
							// tiling of 10 becomes 0.254.
							Material newMat1 = Instantiate(goodMat);
							newMat1.mainTextureScale = new Vector2(matScale.x * 0.0254f, matScale.y * 0.0254f);
							gameObj.GetComponent<Renderer>().material = newMat1;
						}
					}
				}

				if (materialName.StartsWith("RB")) {
					Debug.Log("Found " + materialName + " on object " + gameObj);
					AssetBundleRequest requestAsset = resRbAB.LoadAssetAsync(materialName, typeof(Material));
					yield return requestAsset;
					Material goodMat = requestAsset.asset as Material;
					if (goodMat != null) {
						Shader newShader;
						newShader = Shader.Find(goodMat.shader.name);
						goodMat.shader = newShader;
						gameObj.GetComponent<Renderer>().material = goodMat;
						if (gameObj.transform.root.name.StartsWith("ImportedModelContainer")) {
							Vector2 matScale = goodMat.mainTextureScale;
							Material newMat = Instantiate(goodMat);
							newMat.mainTextureScale = new Vector2(matScale.x * 0.0254f, matScale.y * 0.0254f);
							gameObj.GetComponent<Renderer>().material = newMat;
						}
					}
				}
			}
		}
		applyTexturesLoading = false;
		Debug.Log("CREATION DES MATIERES REUSSI EN " + loadingTimeApplyTexture.ToString("F2") + " s");
		texteChargement.text = "CREATION DES MATIERES REUSSI EN " + loadingTimeApplyTexture.ToString("F2") + " s";
	}

	private IEnumerator loadingIsDone() {
		Debug.Log("CHARGEMENT TERMINE EN " + totalLoadingTime.ToString("F2") + " s");
		yield return new WaitForSeconds(2);
	}

	public void Update() {
		// The sum is taken before this frame's increments, so the total lags the three counters by
		// one frame.
		totalLoadingTime = loadingTimeResCommon + loadingTimeResRb + loadingTimeApplyTexture;
		if (resCommonLoading == true) {
			loadingTimeResCommon += Time.deltaTime;
			texteChargement.text = "CHARGEMENT DES RESSOURCES COMMON ... " + loadingTimeResCommon.ToString("F2") + " s";
		}
		if (resRbLoading == true) {
			loadingTimeResRb += Time.deltaTime;
			texteChargement.text = "CHARGEMENT DES RESSOURCES RB ... " + loadingTimeResRb.ToString("F2") + " s";
		}
		if (applyTexturesLoading == true) {
			loadingTimeApplyTexture += Time.deltaTime;
			texteChargement.text = "CREATION DES MATIERES ... " + loadingTimeApplyTexture.ToString("F2") + " s";
		}
		// This check comes last, so the error text replaces any progress text set above.
		if (loadingFailed == true) {
			texteChargement.text = "ERREUR DE CHARGEMENT DES RESSOURCES";
		}
	}
}
