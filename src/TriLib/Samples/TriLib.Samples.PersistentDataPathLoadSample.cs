/*
 * Lists the supported model files in the app's persistent data folder and shows one button for
 * each in an immediate-mode GUI. Clicking a button destroys the previously loaded model, loads the
 * chosen file as a child of this object and fits the main camera to it. Only one model is kept
 * loaded at a time, through _loadedGameObject.
 */
using System;
using System.IO;
using System.Linq;
using TriLib.Samples;
using UnityEngine;

namespace TriLib.Samples
{
	public class PersistentDataPathLoadSample : MonoBehaviour
	{
		private void Start()
		{
			string filter = AssetLoaderBase.GetSupportedFileExtensions();
			// The filter runs once at start, so files added later are not listed. Each lower-cased
			// extension is matched as a substring of the supported-extensions string.
			this._files = (from x in Directory.GetFiles(Application.persistentDataPath, "*.*")
			where filter.Contains(Path.GetExtension(x).ToLower())
			select x).ToArray<string>();
		}

		private void OnGUI()
		{
			GUILayout.Label("Listing assets located at:", Array.Empty<GUILayoutOption>());
			GUILayout.TextField(Application.persistentDataPath, Array.Empty<GUILayoutOption>());
			string[] files = this._files;
			for (int i = 0; i < files.Length; i++)
			{
				string item = files[i];
				if (GUILayout.Button(FileUtils.GetShortFilename(item), new GUILayoutOption[]
				{
					GUILayout.Width(Screen.width * 0.25f)
				}))
				{
					using (AssetLoader assetLoader = new AssetLoader())
					{
						// Destroys the previous model first, so clicking several buttons never
						// leaves more than one model loaded.
						if (this._loadedGameObject != null)
						{
							UnityEngine.Object.Destroy(this._loadedGameObject);
						}
						this._loadedGameObject = assetLoader.LoadFromFile(item, null, base.gameObject);
						if (this._loadedGameObject != null)
						{
							// Runs only when the load returned an object; 3 is passed as the fit
							// argument.
							Camera.main.FitToBounds(this._loadedGameObject.transform, 3f);
						}
					}
				}
			}
		}

		private string[] _files;

		private GameObject _loadedGameObject;
	}
}
