/*
 * Starts an asynchronous load of the bundled FBX model with the same rotation and animation
 * options as the synchronous sample. The loaded object is moved to x = 128 only in the completion
 * callback, once it exists.
 */
using System;
using System.Runtime.CompilerServices;
using TriLib.Samples;
using UnityEngine;

namespace TriLib.Samples
{
	public class LoadSampleAsync : MonoBehaviour
	{
		protected void Start()
		{
			using (AssetLoaderAsync assetLoaderAsync = new AssetLoaderAsync())
			{
				try
				{
					AssetLoaderOptions assetLoaderOptions = AssetLoaderOptions.CreateInstance();
					assetLoaderOptions.RotationAngles = new Vector3(90f, 180f, 0f);
					assetLoaderOptions.AutoPlayAnimations = true;
					// Exceptions thrown while the load is being started are logged by the catch
					// below.
					assetLoaderAsync.LoadFromFile(Application.dataPath + "/TriLib/TriLib/Samples/Models/Bouncing.fbx", assetLoaderOptions, null, delegate(GameObject loadedGameObject)
					{
						loadedGameObject.transform.position = new Vector3(128f, 0f, 0f);
					});
				}
				catch (Exception exception)
				{
					Debug.LogError(exception);
				}
			}
		}
	}
}
