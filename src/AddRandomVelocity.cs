/*
 * Each Space key press gives the whole actor one velocity change in a random direction, with
 * length equal to intensity.
 */
using Obi;
using UnityEngine;

[RequireComponent(typeof(ObiActor))]
public class AddRandomVelocity : MonoBehaviour
{
	
	public float intensity = 5.0f;	/**< Random vel intesity */
	
	void Update()
	{

		if (Input.GetKeyDown(KeyCode.Space))
		{
			// Add the forces.
			GetComponent<ObiActor>().AddForce(Random.onUnitSphere * intensity, ForceMode.VelocityChange);
		}

	}
}
