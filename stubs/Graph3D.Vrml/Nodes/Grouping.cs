// Stand-in for Graph3D.Vrml (VRML 97 grouping nodes), written from the scripts' calls.
using Graph3D.Vrml.Fields;

namespace Graph3D.Vrml.Nodes.Grouping
{
    public abstract class GroupingNode : BaseNode
    {
        internal GroupingNode()
        {
            AddField("children", new MFNode());
            AddField("bboxCenter", new SFVec3f(0, 0, 0), false);
            AddField("bboxSize", new SFVec3f(-1, -1, -1), false);
        }

        public MFNode Children { get { return Get<MFNode>("children"); } }
    }

    public class GroupNode : GroupingNode
    {
        internal GroupNode() { }
    }

    public class TransformNode : GroupingNode
    {
        internal TransformNode()
        {
            AddField("center", new SFVec3f(0, 0, 0));
            AddField("rotation", new SFRotation(0, 0, 1, 0));
            AddField("scale", new SFVec3f(1, 1, 1));
            AddField("scaleOrientation", new SFRotation(0, 0, 1, 0));
            AddField("translation", new SFVec3f(0, 0, 0));
        }

        public SFVec3f Translation { get { return Get<SFVec3f>("translation"); } }
        public SFRotation Rotation { get { return Get<SFRotation>("rotation"); } }
        public SFVec3f Scale { get { return Get<SFVec3f>("scale"); } }
    }

    /// <summary>
    /// Its exposedFields are description (SFString), parameter and url (MFString).
    /// </summary>
    public class AnchorNode : GroupingNode
    {
        internal AnchorNode()
        {
            AddField("description", new SFString(""));
            AddField("parameter", new MFString());
            AddField("url", new MFString());
        }
    }
}
