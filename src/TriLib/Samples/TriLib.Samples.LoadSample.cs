/*
 * Loads a bundled FBX model once at start, rotated and with its animations set to play, then moves
 * it to x = 128. Any exception from the load is logged, and the loader is disposed when the block
 * ends.
 */
using System;
using System.Runtime.CompilerServices;
using TriLib.Samples;
using UnityEngine;

namespace TriLib.Samples
{
	public class LoadSample : MonoBehaviour
	{
		protected void Start()
		{
			using (AssetLoader assetLoader = new AssetLoader())
			{
				try
				{
					AssetLoaderOptions assetLoaderOptions = AssetLoaderOptions.CreateInstance();
					assetLoaderOptions.RotationAngles = new Vector3(90f, 180f, 0f);
					assetLoaderOptions.AutoPlayAnimations = true;
					// The path is built from the project's data folder, and the null argument
					// means no parent object is passed.
					GameObject gameObject = assetLoader.LoadFromFile(Application.dataPath + "/TriLib/TriLib/Samples/Models/Bouncing.fbx", assetLoaderOptions, null);
					gameObject.transform.position = new Vector3(128f, 0f, 0f);
				}
				catch (Exception exception)
				{
					Debug.LogError(exception);
				}
			}
		}
	}
}
