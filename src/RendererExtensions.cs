/*
 * Tests whether a renderer's world-space bounding box overlaps a camera's view frustum; it ignores
 * occlusion.
 */
using UnityEngine;
using UnityEngine.UI;

public static class RendererExtensions {
	public static bool IsVisibleFrom(this Renderer renderer, Camera camera) {
		return GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(camera), renderer.bounds);
	}
}
