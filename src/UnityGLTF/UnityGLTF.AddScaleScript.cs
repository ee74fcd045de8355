/*
 * Shrinks this object to a uniform scale of 0.01245 at start. It then adds a scaleObject component
 * to every active object with a Renderer that lies under this transform.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityGLTF
{
	public class AddScaleScript : MonoBehaviour
	{
		private void Start()
		{
			base.transform.localScale = new Vector3(0.01245f, 0.01245f, 0.01245f);
			foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[])
			{
				// The null and Renderer checks skip objects with nothing to draw.
				if (!(gameObject == null) && !(gameObject.GetComponent<Renderer>() == null) && gameObject.transform.IsChildOf(base.transform))
				{
					gameObject.AddComponent<scaleObject>();
				}
			}
		}

		private void Update()
		{
		}
	}
}
