// Stand-in for Graph3D.Vrml (VRML 97 field types), written from the scripts' calls.
using System.Collections.Generic;
using System.Globalization;
using Graph3D.Vrml.Nodes;
using Graph3D.Vrml.Parser;

namespace Graph3D.Vrml.Fields
{
    /// <summary>
    /// A field value of a node. Each type reads its own VRML 97 syntax.
    /// </summary>
    public abstract class Field
    {
        internal abstract void Read(VrmlParser parser);
    }

    public class SFBool : Field
    {
        internal SFBool(bool value) { Value = value; }
        public bool Value { get; private set; }
        internal override void Read(VrmlParser parser) { Value = parser.ReadBool(); }
        public override string ToString() { return Value ? "TRUE" : "FALSE"; }
    }

    public class SFFloat : Field
    {
        internal SFFloat(float value) { Value = value; }
        public float Value { get; private set; }
        internal override void Read(VrmlParser parser) { Value = parser.ReadFloat(); }
        public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture); }
    }

    public class SFInt32 : Field
    {
        internal SFInt32(int value) { Value = value; }
        public int Value { get; private set; }
        internal override void Read(VrmlParser parser) { Value = parser.ReadInt(); }
        public static implicit operator int(SFInt32 field) { return field.Value; }
        public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture); }
    }

    public class SFString : Field
    {
        internal SFString(string value) { Value = value; }
        public string Value { get; private set; }
        internal override void Read(VrmlParser parser) { Value = parser.ReadString(); }
        /// <summary>The text itself.</summary>
        public override string ToString() { return Value; }
    }

    public class SFColor : Field
    {
        internal SFColor(float r, float g, float b) { Red = r; Green = g; Blue = b; }
        public float Red { get; private set; }
        public float Green { get; private set; }
        public float Blue { get; private set; }

        internal override void Read(VrmlParser parser)
        {
            Red = parser.ReadFloat();
            Green = parser.ReadFloat();
            Blue = parser.ReadFloat();
        }

        public override string ToString() { return VrmlParser.Format(Red, Green, Blue); }
    }

    public class SFVec2f : Field
    {
        internal SFVec2f(float x, float y) { X = x; Y = y; }
        public float X { get; private set; }
        public float Y { get; private set; }

        internal override void Read(VrmlParser parser)
        {
            X = parser.ReadFloat();
            Y = parser.ReadFloat();
        }

        public override string ToString() { return VrmlParser.Format(X, Y); }
    }

    public class SFVec3f : Field
    {
        internal SFVec3f(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float X { get; private set; }
        public float Y { get; private set; }
        public float Z { get; private set; }

        internal override void Read(VrmlParser parser)
        {
            X = parser.ReadFloat();
            Y = parser.ReadFloat();
            Z = parser.ReadFloat();
        }

        public override string ToString() { return VrmlParser.Format(X, Y, Z); }
    }

    /// <summary>
    /// An axis (X, Y, Z) and an angle in radians.
    /// </summary>
    public class SFRotation : Field
    {
        internal SFRotation(float x, float y, float z, float angle) { X = x; Y = y; Z = z; Angle = angle; }
        public float X { get; private set; }
        public float Y { get; private set; }
        public float Z { get; private set; }
        public float Angle { get; private set; }

        internal override void Read(VrmlParser parser)
        {
            X = parser.ReadFloat();
            Y = parser.ReadFloat();
            Z = parser.ReadFloat();
            Angle = parser.ReadFloat();
        }

        public override string ToString() { return VrmlParser.Format(X, Y, Z, Angle); }
    }

    /// <summary>
    /// A node reference; Node is null for NULL or an unset field.
    /// </summary>
    public class SFNode : Field
    {
        internal SFNode(BaseNode node = null) { Node = node; }
        public BaseNode Node { get; private set; }
        internal override void Read(VrmlParser parser) { Node = parser.ReadNode(); }
        public override string ToString() { return Node == null ? "NULL" : Node.ToString(); }
    }

    /// <summary>
    /// A list of values, written "[ a, b ]" or as a single value without brackets.
    /// </summary>
    public abstract class MField<T> : Field
    {
        public List<T> Values { get; } = new List<T>();
        public T this[int index] { get { return Values[index]; } }
        internal abstract T ReadOne(VrmlParser parser);

        internal override void Read(VrmlParser parser)
        {
            Values.Clear();
            parser.ReadList(() =>
            {
                T value = ReadOne(parser);
                if (value != null)
                    Values.Add(value);
            });
        }

        public override string ToString() { return "[" + Values.Count + "]"; }
    }

    public class MFNode : MField<BaseNode>
    {
        internal MFNode() { }
        internal override BaseNode ReadOne(VrmlParser parser) { return parser.ReadNode(); }
    }

    public class MFInt32 : MField<SFInt32>
    {
        internal MFInt32() { }
        internal override SFInt32 ReadOne(VrmlParser parser) { return new SFInt32(parser.ReadInt()); }
    }

    public class MFString : MField<SFString>
    {
        internal MFString() { }
        internal override SFString ReadOne(VrmlParser parser) { return new SFString(parser.ReadString()); }
    }

    public class MFVec2f : MField<SFVec2f>
    {
        internal MFVec2f() { }
        internal override SFVec2f ReadOne(VrmlParser parser) { return new SFVec2f(parser.ReadFloat(), parser.ReadFloat()); }
    }

    public class MFVec3f : MField<SFVec3f>
    {
        internal MFVec3f() { }
        internal override SFVec3f ReadOne(VrmlParser parser) { return new SFVec3f(parser.ReadFloat(), parser.ReadFloat(), parser.ReadFloat()); }
    }
}

namespace Graph3D.Vrml.Fields.Rect
{
    // Helper.cs aliases this name (using Rect = Graph3D.Vrml.Fields.Rect;) without using it. It is a
    // namespace, not a type, so files importing Graph3D.Vrml.Fields next to UnityEngine stay unambiguous.
    internal static class NamespaceMarker { }
}

namespace Graph3D.Vrml.Fields.Array
{
    // Aliased in Helper.cs (using Array = Graph3D.Vrml.Fields.Array;) and unused; a namespace so
    // that System.Array stays unambiguous in files importing Graph3D.Vrml.Fields.
    internal static class NamespaceMarker { }
}
