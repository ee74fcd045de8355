// Stand-in for Graph3D.Vrml (VRML 97 nodes), written from the scripts' calls.
using System.Collections.Generic;
using Graph3D.Vrml.Fields;
using Graph3D.Vrml.Nodes.Appearance;
using Graph3D.Vrml.Nodes.Geometry;

namespace Graph3D.Vrml.Nodes
{
    /// <summary>
    /// A VRML node: its DEF name and its fields. Every field declared by the node type holds the
    /// VRML 97 default until the file sets it.
    /// </summary>
    public abstract class BaseNode
    {
        internal readonly Dictionary<string, Field> Fields = new Dictionary<string, Field>();
        private readonly List<string> _exposed = new List<string>();

        /// <summary>The DEF name, or null when the node was not named.</summary>
        public string Name { get; internal set; }

        internal virtual string TypeName { get { return GetType().Name.Replace("Node", ""); } }

        internal void AddField(string name, Field value, bool exposed = true)
        {
            if (!Fields.ContainsKey(name) && exposed)
                _exposed.Add(name);
            Fields[name] = value;
        }

        internal T Get<T>(string name) where T : Field
        {
            return (T)Fields[name];
        }

        /// <summary>The exposedFields of the node by name, in declaration order.</summary>
        public Dictionary<string, Field> GetExposeField()
        {
            var result = new Dictionary<string, Field>();
            foreach (string name in _exposed)
                result[name] = Fields[name];
            return result;
        }

        /// <summary>One exposedField by name, or null when the node has none of that name.</summary>
        public Field GetExposedField(string name)
        {
            return _exposed.Contains(name) ? Fields[name] : null;
        }

        public override string ToString()
        {
            return Name == null ? TypeName : "DEF " + Name + " " + TypeName;
        }
    }

    /// <summary>
    /// A node type that the stand-in does not model (Viewpoint, WorldInfo, PROTO instances...).
    /// Nodes found in its fields are kept as SFNode/MFNode fields; other values are skipped.
    /// </summary>
    internal class UnknownNode : BaseNode
    {
        private readonly string _typeName;
        internal UnknownNode(string typeName) { _typeName = typeName; }
        internal override string TypeName { get { return _typeName; } }
    }

    public class ShapeNode : BaseNode
    {
        internal ShapeNode()
        {
            AddField("appearance", new SFNode());
            AddField("geometry", new SFNode());
            AddField("bboxCenter", new SFVec3f(0, 0, 0), false);
            AddField("bboxSize", new SFVec3f(-1, -1, -1), false);
        }

        /// <summary>Null when unset or not an Appearance node.</summary>
        public AppearanceNode Appearance { get { return Get<SFNode>("appearance").Node as AppearanceNode; } }

        /// <summary>Null when unset.</summary>
        public GeometryNode Geometry { get { return Get<SFNode>("geometry").Node as GeometryNode; } }
    }

    public class CoordinateNode : BaseNode
    {
        internal CoordinateNode() { AddField("point", new MFVec3f()); }
        public MFVec3f Point { get { return Get<MFVec3f>("point"); } }
    }

    public class TextureCoordinateNode : BaseNode
    {
        internal TextureCoordinateNode() { AddField("point", new MFVec2f()); }
        public MFVec2f Point { get { return Get<MFVec2f>("point"); } }
    }

    public class NormalNode : BaseNode
    {
        internal NormalNode() { AddField("vector", new MFVec3f()); }
        public MFVec3f Vector { get { return Get<MFVec3f>("vector"); } }
    }
}

namespace Graph3D.Vrml.Nodes.Transform
{
    // Helper.cs aliases this name (using Transform = Graph3D.Vrml.Nodes.Transform;) without using it.
    // It is a namespace, not a type, so that Manager.cs (which imports Graph3D.Vrml.Nodes and
    // UnityEngine) still binds its bare Transform to UnityEngine.Transform. The node is TransformNode.
    internal static class NamespaceMarker { }
}
