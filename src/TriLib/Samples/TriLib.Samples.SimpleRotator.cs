/*
 * Spins this object 10 degrees per second about its X and Y axes.
 */
using System.Runtime.CompilerServices;
using TriLib.Samples;
using UnityEngine;

namespace TriLib.Samples
{
	public class SimpleRotator : MonoBehaviour
	{
		protected void Update()
		{
			base.transform.Rotate(-10f * Time.deltaTime, -10f * Time.deltaTime, 0f);
		}
	}
}
