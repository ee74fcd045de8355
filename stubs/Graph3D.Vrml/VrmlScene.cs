// Stand-in for Graph3D.Vrml (VRML 97 scene graph), written from the scripts' calls.
using Graph3D.Vrml.Nodes.Grouping;

namespace Graph3D.Vrml
{
    /// <summary>
    /// A parsed VRML world. The top-level nodes of the file are the children of Root.
    /// </summary>
    public class VrmlScene
    {
        public GroupingNode Root { get; } = new GroupNode();
    }
}
