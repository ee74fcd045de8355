// Stand-in for Graph3D.Vrml (VRML 97 geometry nodes), written from the scripts' calls.
using Graph3D.Vrml.Fields;

namespace Graph3D.Vrml.Nodes.Geometry
{
    public abstract class GeometryNode : BaseNode
    {
        internal GeometryNode() { }
    }

    /// <summary>
    /// Box, Sphere, IndexedLineSet and the other geometry types the stand-in does not model.
    /// </summary>
    internal class OtherGeometryNode : GeometryNode
    {
        private readonly string _typeName;
        internal OtherGeometryNode(string typeName) { _typeName = typeName; }
        internal override string TypeName { get { return _typeName; } }
    }

    public class IndexedFaceSetNode : GeometryNode
    {
        internal IndexedFaceSetNode()
        {
            AddField("color", new SFNode());
            AddField("coord", new SFNode());
            AddField("normal", new SFNode());
            AddField("texCoord", new SFNode());
            AddField("ccw", new SFBool(true), false);
            AddField("colorIndex", new MFInt32(), false);
            AddField("colorPerVertex", new SFBool(true), false);
            AddField("convex", new SFBool(true), false);
            AddField("coordIndex", new MFInt32(), false);
            AddField("creaseAngle", new SFFloat(0), false);
            AddField("normalIndex", new MFInt32(), false);
            AddField("normalPerVertex", new SFBool(true), false);
            AddField("solid", new SFBool(true), false);
            AddField("texCoordIndex", new MFInt32(), false);
        }

        public SFNode Coord { get { return Get<SFNode>("coord"); } }
        public SFNode Normal { get { return Get<SFNode>("normal"); } }
        public SFNode TexCoord { get { return Get<SFNode>("texCoord"); } }
        public MFInt32 CoordIndex { get { return Get<MFInt32>("coordIndex"); } }
        public bool Ccw { get { return Get<SFBool>("ccw").Value; } }

        /// <summary>
        /// As VRML 97 says: when the file gives no texCoordIndex, coordIndex also indexes the
        /// texture coordinates.
        /// </summary>
        public MFInt32 TexCoordIndex
        {
            get
            {
                MFInt32 own = Get<MFInt32>("texCoordIndex");
                return own.Values.Count > 0 ? own : CoordIndex;
            }
        }

        /// <summary>
        /// When the file gives no normalIndex and normals are per vertex, coordIndex also indexes
        /// the normals (VRML 97). Per-face normals without an index give an empty list.
        /// </summary>
        public MFInt32 NormalIndex
        {
            get
            {
                MFInt32 own = Get<MFInt32>("normalIndex");
                return own.Values.Count > 0 || !Get<SFBool>("normalPerVertex").Value ? own : CoordIndex;
            }
        }
    }
}
