// Stand-in for UnityEngine.AI (navmesh build sources) and the terrain types and execution-order attribute that the
// runtime-navmesh tag uses: plain holders of their values, written from the scripts' calls.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order) { this.order = order; }
        public int order { get; }
    }

    public class TerrainData : Object { }
    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshBuildSourceShape { Mesh = 0, Terrain = 1, Box = 2, Sphere = 3, Capsule = 4, ModifierBox = 5 }

    public struct NavMeshBuildSource
    {
        public NavMeshBuildSourceShape shape { get; set; }
        public Object sourceObject { get; set; }
        public Matrix4x4 transform { get; set; }
        public int area { get; set; }
    }
}
