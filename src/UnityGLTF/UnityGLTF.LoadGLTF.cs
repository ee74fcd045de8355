/*
 * Imports a glTF project under this object, either from a local file or after downloading it into
 * persistent storage. Start finds scene objects by name, then either loads filePath at once or
 * runs the download coroutine, which saves the file and calls the same load path. LoadGLTF sets up
 * a folder-rooted file loader and a scene importer from the public settings and awaits the import.
 * Its finally block then disposes the importer, hides the slideshow and canvas, records stats, and
 * prepares each rendered child for navigation and shadows.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityGLTF;
using UnityGLTF.Loader;

namespace UnityGLTF
{
	public class S_ZENRILIO_IMPORT_2020_IS_GLTF : MonoBehaviour
	{
		/// <summary>
		/// The local file to import; after a download it is replaced by the path of the saved copy.
		/// </summary>
		public string filePath;
		public string fileUrl;
		public string fileName;
		public Text gltfInputReference;
		public Text progressText;
		public GameObject ImageSlideshow;
		public GameObject S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION;
		public GameObject Player;
		public GameObject gltfCanvas;
		public GameObject S_ZENRILIO_STATS;
		public GameObject S_ZENRILIO_PROJECT_STATS_DETAILS;
		public GameObject S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL;
		[SerializeField]
		private bool MaterialsOnly;

		private void Start()
		{
			this.gltfCanvas.SetActive(true);
			// These lookups are by name and give null if the object is missing; the finish step of
			// LoadGLTF uses them. The slideshow is searched among inactive objects too, as an
			// earlier import hid it.
			this.ImageSlideshow = Array.Find(Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[], item => item.name == "ImageSlideshowRoot");
			this.S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION = GameObject.Find("S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION");
			this.Player = GameObject.Find("[VRTK_SDKManager]");
			this.S_ZENRILIO_STATS = GameObject.Find("S_ZENRILIO_STATS");
			this.S_ZENRILIO_PROJECT_STATS_DETAILS = GameObject.Find("Project stats details");
			this.S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL = GameObject.Find("S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL");
			// The literal "local" means filePath is already on disk; any other value, null
			// included, is treated as a URL to download.
			if (this.fileUrl == "local")
			{
				this.loadProject();
			}
			if (this.fileUrl != "local")
			{
				base.StartCoroutine(this.downloadProjectFile());
			}
			base.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		/// <summary>
		/// Lets Start and the coroutine trigger the async import without awaiting it; does nothing
		/// when filePath is null.
		/// </summary>
		private async void loadProject()
		{
			if (this.filePath != null)
			{
				await this.LoadGLTF(this.filePath);
			}
		}

		private IEnumerator downloadProjectFile()
		{
			// For "a/b.glb" the index is 1 and fileName becomes "b.glb"; a path with no slash, or
			// only a leading one, leaves fileName unchanged.
			int lastSlashIndex = this.filePath.LastIndexOf("/");
			if (lastSlashIndex > 0)
			{
				this.fileName = this.filePath.Remove(0, lastSlashIndex + 1);
			}
			WWW wwwobj = new WWW(this.fileUrl);
			while (!wwwobj.isDone)
			{
				// Polled once per frame; for progress 0.456 the text shows 46%.
				this.progressText.text = "Téléchargement en cours : " + Mathf.RoundToInt(wwwobj.progress * 100f) + "%";
				yield return null;
			}
			// Only a download without error is saved and loaded.
			if (string.IsNullOrEmpty(wwwobj.error))
			{
				Debug.Log("Writing file");
				this.progressText.text = "Téléchargement terminé";
				// Files go to the cloudDownloads folder, created on first use; the name comes from
				// the URL's last segment, so a later download with the same name overwrites the
				// earlier one.
				string path = Application.persistentDataPath + "/cloudDownloads";
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				this.fileName = Path.GetFileName(this.fileUrl);
				this.filePath = path + "/" + this.fileName;
				File.WriteAllBytes(this.filePath, wwwobj.bytes);
				Debug.Log("File writen at path " + this.filePath);
				this.progressText.text = "Chargement en cours. Merci de patienter ...";
				// Waits one second after the write before starting the import.
				yield return new WaitForSeconds(1f);
				this.loadProject();
			}
			else
			{
				this.progressText.text = "Erreur lors du téléchargement : " + wwwobj.error;
			}
			yield break;
		}

		public async Task LoadGLTF(string filePathToLoad)
		{
			this.progressText.text = "Chargement en cours. Merci de patienter ...";
			this.fileName = Path.GetFileName(filePathToLoad);
			// Reuses an existing helper on this object, or adds one.
			this.asyncCoroutineHelper = (base.gameObject.GetComponent<AsyncCoroutineHelper>() ?? base.gameObject.AddComponent<AsyncCoroutineHelper>());
			GLTFSceneImporter sceneImporter = null;
			ILoader externalDataLoader = null;
			try
			{
				// The loader is rooted at the file's folder and the importer gets only the file
				// name, so files the glTF references are read relative to that folder.
				string directoryName = URIHelper.GetDirectoryName(filePathToLoad);
				externalDataLoader = new FileLoader(directoryName);
				sceneImporter = new GLTFSceneImporter(System.IO.Path.GetFileName(filePathToLoad), externalDataLoader, this.asyncCoroutineHelper)
				{
					SceneParent = base.gameObject.transform,
					Collider = this.Collider,
					MaximumLod = this.MaximumLod,
					Timeout = this.Timeout,
					IsMultithreaded = this.Multithreaded,
					CustomShaderName = ((this.shaderOverride != null) ? this.shaderOverride.name : null)
				};
				await sceneImporter.LoadSceneAsync(-1, true, null);
			}
			finally
			{
				// The finishing steps run whether the import succeeded or threw, as long as the
				// loader was created; an exception still propagates afterwards.
				if (externalDataLoader != null)
				{
					IDisposable disposable = sceneImporter;
					if (disposable != null)
					{
						disposable.Dispose();
					}
					sceneImporter = null;
					externalDataLoader = null;
					base.transform.position = new Vector3(0f, 0f, 0f);
					// The same tag is passed to the stats entry below, together with the loaded
					// file's name.
					S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "2020_IS";
					this.ImageSlideshow.SetActive(false);
					this.gltfCanvas.SetActive(false);
					this.S_ZENRILIO_STATS.GetComponent<S_ZENRILIO_STATS>().insertNewProject(this.fileName, "2020_IS");
					this.S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
					this.S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL.GetComponent<S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL>().toggleInvertedModelOff();
					// Covers every active transform under this object, itself included; each one
					// with a Renderer gets the navmesh component and two-sided shadows.
					Transform[] componentsInChildren = base.GetComponentsInChildren<Transform>();
					for (int i = 0; i < componentsInChildren.Length; i++)
					{
						if (componentsInChildren[i].gameObject.GetComponent<Renderer>() != null)
						{
							componentsInChildren[i].gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
							componentsInChildren[i].gameObject.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.TwoSided;
						}
					}
					// Takes the first child of this object's second child; GetChild throws if
					// either index is out of range.
					GameObject sceneRoot = base.transform.GetChild(1).transform.GetChild(0).gameObject;
					if (sceneRoot != null)
					{
						sceneRoot.AddComponent<AddScaleScript>();
					}
				}
			}
		}

		/// <summary>
		/// Multithreaded, MaximumLod, Timeout and Collider are copied onto the importer in
		/// LoadGLTF.
		/// </summary>
		public bool Multithreaded = true;

		[SerializeField]
		private bool loadOnStart = true;

		[SerializeField]
		private int RetryCount = 10;

		[SerializeField]
		private float RetryTimeout = 2f;

		public int MaximumLod = 300;

		public int Timeout = 8;

		public GLTFSceneImporter.ColliderType Collider = GLTFSceneImporter.ColliderType.Mesh;

		private int numRetries;

		private AsyncCoroutineHelper asyncCoroutineHelper;

		/// <summary>
		/// Only its name is used, as the importer's custom shader name; when unset, null is passed.
		/// </summary>
		[SerializeField]
		private Shader shaderOverride;
	}
}
