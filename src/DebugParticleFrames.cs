/*
 * Draws each active particle's orientation as three rays of length size: red, green and blue for
 * local X, Y and Z. This also runs in edit mode, and it relies on Awake having cached the actor.
 */
using UnityEngine;
using Obi;

[ExecuteInEditMode]
[RequireComponent(typeof(ObiActor))]
public class DebugParticleFrames : MonoBehaviour
{
	public float size = 1;
	ObiActor actor;

	public void Awake()
	{
		actor = GetComponent<ObiActor>();
	}

	void OnDrawGizmos()
	{
		Vector4 col1 = new Vector4(1, 0, 0, 0);
		Vector4 col2 = new Vector4(0, 1, 0, 0);
		Vector4 col3 = new Vector4(0, 0, 1, 0);

		for (int i = 0; i < actor.activeParticleCount; ++i)
		{
			// solverIndices maps the actor's i-th particle to its slot in the solver's arrays.
			Vector3 position = actor.GetParticlePosition(actor.solverIndices[i]);
			Quaternion orientation = actor.GetParticleOrientation(actor.solverIndices[i]);

			Gizmos.color = Color.red;
			Gizmos.DrawRay(position, orientation * (Vector3)col1 * size);
			Gizmos.color = Color.green;
			Gizmos.DrawRay(position, orientation * (Vector3)col2 * size);
			Gizmos.color = Color.blue;
			Gizmos.DrawRay(position, orientation * (Vector3)col3 * size);
		}

	}

}
