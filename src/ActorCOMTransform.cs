/*
 * Keeps this object at the actor's center of mass every frame, converted from solver space to
 * world space and shifted by offset.
 */
using UnityEngine;
using Obi;

public class ActorCOMTransform : MonoBehaviour
{
	public Vector3 offset;
	public ObiActor actor;
	
	public void Update()
	{
		if (actor != null && actor.isLoaded)
		{
			// Get COM position in world space:
			Vector3 com;
			actor.GetMass(out com);
			transform.position = actor.solver.transform.TransformPoint(com) + offset;
		}
	}
	
}
