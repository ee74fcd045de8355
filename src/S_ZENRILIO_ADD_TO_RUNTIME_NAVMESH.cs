/*
 * Keeps static registries of the MeshFilters and Terrains on enabled objects that carry this
 * component, and turns them into NavMesh build sources on request. OnEnable adds the component's
 * own filter or terrain and OnDisable removes it. Collect fills a caller's list from both
 * registries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Runs this script's callbacks ahead of scripts at the default order, so objects register before
/// those scripts run theirs.
/// </summary>
[DefaultExecutionOrder(-200)]
public class S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH : MonoBehaviour {
	public static List<MeshFilter> m_Meshes = new List<MeshFilter>();
	public static List<Terrain> m_Terrains = new List<Terrain>();


	void OnEnable() {
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null) {
			m_Meshes.Add(filter);
		}

		Terrain terrain = GetComponent<Terrain>();
		if (terrain != null) {
			m_Terrains.Add(terrain);
		}

	}

	void OnDisable() {
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null) {
			m_Meshes.Remove(filter);
		}

		Terrain terrain = GetComponent<Terrain>();
		if (terrain != null) {
			m_Terrains.Remove(terrain);
		}

	}

	public static void Collect(ref List<NavMeshBuildSource> sources) {
		// The list is cleared first, so it holds only the current registries. Destroyed filters or
		// terrains and filters without a mesh are skipped.
		sources.Clear();

		for (int i = 0; i < m_Meshes.Count; ++i) {
			MeshFilter filter = m_Meshes[i];
			if (filter == null) continue;

			Mesh mesh = filter.sharedMesh;
			if (mesh == null) continue;

			NavMeshBuildSource src = new NavMeshBuildSource();
			src.shape = NavMeshBuildSourceShape.Mesh;
			src.sourceObject = mesh;
			src.transform = filter.transform.localToWorldMatrix;

			// Area 0 is Unity's built-in Walkable area.
			src.area = 0;


			sources.Add(src);
		}

		for (int i = 0; i < m_Terrains.Count; ++i) {
			Terrain terrain = m_Terrains[i];
			if (terrain == null) continue;

			NavMeshBuildSource src = new NavMeshBuildSource();
			src.shape = NavMeshBuildSourceShape.Terrain;
			src.sourceObject = terrain.terrainData;
			// Terrain system only supports translation - so we pass translation only to back-end
			src.transform = Matrix4x4.TRS(terrain.transform.position, Quaternion.identity, Vector3.one);
			src.area = 0;

			sources.Add(src);
		}
	}
}
