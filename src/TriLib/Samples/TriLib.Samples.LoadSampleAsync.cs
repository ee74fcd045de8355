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
					AssetLoaderOptions @default = AssetLoaderOptions.CreateInstance();
					@default.RotationAngles = new Vector3?(new Vector3(90f, 180f, 0f));
					@default.AutoPlayAnimations = true;
					// The object is only available in the callback, so it is positioned there once
					// loading has finished.
					assetLoaderAsync.LoadFromFile(Application.dataPath + "/TriLib/TriLib/Samples/Models/Bouncing.fbx", @default, null, delegate(GameObject loadedGameObject)
					{
						loadedGameObject.transform.position = new Vector3(128f, 0f, 0f);
					});
				}
				catch (Exception arg)
				{
					// Catches only exceptions thrown while the load is being started.
					Debug.LogError(arg);
				}
			}
		}
	}
}
