// Stand-in for Graph3D.Vrml (VRML 97 parser), written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Graph3D.Vrml.Fields;
using Graph3D.Vrml.Nodes;
using Graph3D.Vrml.Nodes.Appearance;
using Graph3D.Vrml.Nodes.Appearance.Texture;
using Graph3D.Vrml.Nodes.Geometry;
using Graph3D.Vrml.Nodes.Grouping;
using Graph3D.Vrml.Nodes.LightSources;
using Graph3D.Vrml.Tokenizer;

namespace Graph3D.Vrml.Parser
{
    /// <summary>
    /// Reads VRML 97 text into nodes. DEF names a node and USE gives back the same instance.
    /// Node types not modelled are kept as generic nodes (their nested nodes are parsed, other
    /// values skipped); unknown fields are skipped the same way. PROTO, EXTERNPROTO and ROUTE
    /// statements are skipped. Broken input throws InvalidDataException with the line number.
    /// </summary>
    public class VrmlParser
    {
        private static readonly Dictionary<string, Func<BaseNode>> NodeTypes = new Dictionary<string, Func<BaseNode>>
        {
            { "Transform", () => new TransformNode() },
            { "Group", () => new GroupNode() },
            { "Anchor", () => new AnchorNode() },
            { "Shape", () => new ShapeNode() },
            { "Appearance", () => new AppearanceNode() },
            { "Material", () => new MaterialNode() },
            { "ImageTexture", () => new ImageTextureNode() },
            { "IndexedFaceSet", () => new IndexedFaceSetNode() },
            { "Coordinate", () => new CoordinateNode() },
            { "TextureCoordinate", () => new TextureCoordinateNode() },
            { "Normal", () => new NormalNode() },
            { "PointLight", () => new PointLightNode() },
            { "DirectionalLight", () => new DirectionalLightNode() },
            { "SpotLight", () => new SpotLightNode() },
        };

        private static readonly HashSet<string> OtherGeometry = new HashSet<string>
        {
            "Box", "Cone", "Cylinder", "ElevationGrid", "Extrusion", "IndexedLineSet", "PointSet", "Sphere", "Text"
        };

        private readonly Vrml97Tokenizer _tokens;
        private readonly Dictionary<string, BaseNode> _defs = new Dictionary<string, BaseNode>();

        public VrmlParser(Vrml97Tokenizer tokenizer)
        {
            _tokens = tokenizer ?? throw new ArgumentNullException(nameof(tokenizer));
        }

        /// <summary>
        /// Parses the whole file and adds its top-level nodes to scene.Root.Children.
        /// </summary>
        public void Parse(VrmlScene scene)
        {
            _tokens.ReadHeader();
            List<BaseNode> top = scene.Root.Children.Values;
            while (_tokens.Peek().Kind != TokenKind.End)
            {
                if (SkipStatement())
                    continue;
                BaseNode node = ReadNode();
                if (node != null)
                    top.Add(node);
            }
        }

        // ---- values, called by the field types ----

        internal float ReadFloat()
        {
            Token t = _tokens.Next();
            if (t.Kind != TokenKind.Word || !float.TryParse(_tokens.Span(t), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                throw Error(t, "number expected");
            return value;
        }

        internal int ReadInt()
        {
            Token t = _tokens.Next();
            if (t.Kind == TokenKind.Word)
            {
                ReadOnlySpan<char> s = _tokens.Span(t);
                bool negative = s.Length > 0 && s[0] == '-';
                ReadOnlySpan<char> digits = negative || (s.Length > 0 && s[0] == '+') ? s.Slice(1) : s;
                if (digits.Length > 2 && digits[0] == '0' && (digits[1] == 'x' || digits[1] == 'X')
                    && long.TryParse(digits.Slice(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out long hex))
                    return (int)(negative ? -hex : hex);
                if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                    return value;
            }
            throw Error(t, "integer expected");
        }

        internal bool ReadBool()
        {
            Token t = _tokens.Next();
            if (t.Kind == TokenKind.Word)
            {
                ReadOnlySpan<char> s = _tokens.Span(t);
                if (s.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
                    return true;
                if (s.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            throw Error(t, "TRUE or FALSE expected");
        }

        internal string ReadString()
        {
            Token t = _tokens.Next();
            if (t.Kind != TokenKind.String)
                throw Error(t, "string expected");
            return _tokens.Text(t);
        }

        /// <summary>
        /// A multiple-valued field: "[ v, v ... ]" or one value without brackets.
        /// </summary>
        internal void ReadList(Action readOne)
        {
            if (_tokens.Peek().Kind != TokenKind.OpenBracket)
            {
                readOne();
                return;
            }
            _tokens.Next();
            while (true)
            {
                Token t = _tokens.Peek();
                if (t.Kind == TokenKind.CloseBracket)
                {
                    _tokens.Next();
                    return;
                }
                if (t.Kind == TokenKind.End)
                    throw Error(t, "']' expected");
                readOne();
            }
        }

        /// <summary>
        /// "DEF name Type { ... }", "Type { ... }", "USE name" or NULL (gives null).
        /// </summary>
        internal BaseNode ReadNode()
        {
            Token t = _tokens.Next();
            if (t.Kind != TokenKind.Word)
                throw Error(t, "node expected");
            string word = _tokens.Text(t);
            if (word == "NULL")
                return null;
            if (word == "USE")
            {
                Token n = _tokens.Next();
                if (n.Kind != TokenKind.Word)
                    throw Error(n, "name expected after USE");
                string used = _tokens.Text(n);
                if (!_defs.TryGetValue(used, out BaseNode node))
                    throw Error(n, "USE of a name that no DEF gave before");
                return node;
            }
            string name = null;
            if (word == "DEF")
            {
                Token n = _tokens.Next();
                if (n.Kind != TokenKind.Word)
                    throw Error(n, "name expected after DEF");
                name = _tokens.Text(n);
                t = _tokens.Next();
                if (t.Kind != TokenKind.Word)
                    throw Error(t, "node type expected");
                word = _tokens.Text(t);
            }
            Token open = _tokens.Next();
            if (open.Kind != TokenKind.OpenBrace)
                throw Error(open, "'{' expected after " + word);

            BaseNode result;
            if (NodeTypes.TryGetValue(word, out Func<BaseNode> create))
                result = create();
            else if (OtherGeometry.Contains(word))
                result = new OtherGeometryNode(word);
            else
                result = new UnknownNode(word);
            result.Name = name;
            ReadBody(result);
            if (name != null)
                _defs[name] = result;
            return result;
        }

        private void ReadBody(BaseNode node)
        {
            while (true)
            {
                Token t = _tokens.Peek();
                if (t.Kind == TokenKind.CloseBrace)
                {
                    _tokens.Next();
                    return;
                }
                if (t.Kind != TokenKind.Word)
                    throw Error(t, t.Kind == TokenKind.End ? "'}' expected" : "field name expected");
                if (SkipStatement())
                    continue;
                _tokens.Next();
                string fieldName = _tokens.Text(t);
                if (IsWord(_tokens.Peek(), "IS"))
                {
                    _tokens.Next();
                    _tokens.Next();
                    continue;
                }
                if (node.Fields.TryGetValue(fieldName, out Field field))
                {
                    field.Read(this);
                }
                else
                {
                    Field nested = ReadUnknownValue();
                    if (nested != null)
                        node.AddField(fieldName, nested);
                }
            }
        }

        /// <summary>
        /// Skips the value of a field whose type is not known. Nodes met in it are parsed (so
        /// their DEF names count) and returned as an SFNode or MFNode; other values give null.
        /// </summary>
        private Field ReadUnknownValue()
        {
            Token t = _tokens.Peek();
            switch (t.Kind)
            {
                case TokenKind.String:
                    _tokens.Next();
                    return null;
                case TokenKind.OpenBracket:
                    _tokens.Next();
                    MFNode list = null;
                    while (true)
                    {
                        t = _tokens.Peek();
                        if (t.Kind == TokenKind.CloseBracket)
                        {
                            _tokens.Next();
                            return list;
                        }
                        if (t.Kind == TokenKind.Word && IsNodeStart())
                        {
                            BaseNode node = ReadNode();
                            if (node != null)
                                (list = list ?? new MFNode()).Values.Add(node);
                        }
                        else if (t.Kind == TokenKind.Word || t.Kind == TokenKind.String)
                        {
                            _tokens.Next();
                        }
                        else
                        {
                            throw Error(t, "']' expected");
                        }
                    }
                case TokenKind.Word:
                    if (IsNodeStart())
                    {
                        BaseNode node = ReadNode();
                        return node == null ? null : new SFNode(node);
                    }
                    if (IsWord(t, "TRUE") || IsWord(t, "FALSE"))
                    {
                        _tokens.Next();
                        return null;
                    }
                    while (_tokens.Peek().Kind == TokenKind.Word && IsNumber(_tokens.Peek()))
                        _tokens.Next();
                    return null;
                case TokenKind.CloseBrace:
                    return null;
                default:
                    throw Error(t, "field value expected");
            }
        }

        private bool IsNodeStart()
        {
            Token t = _tokens.Peek();
            return IsWord(t, "DEF") || IsWord(t, "USE") || IsWord(t, "NULL") || _tokens.Peek(1).Kind == TokenKind.OpenBrace;
        }

        /// <summary>
        /// Skips PROTO, EXTERNPROTO and ROUTE statements; false when the next token starts none.
        /// </summary>
        private bool SkipStatement()
        {
            Token t = _tokens.Peek();
            if (IsWord(t, "ROUTE"))
            {
                _tokens.Next();
                _tokens.Next();
                Token to = _tokens.Next();
                if (!IsWord(to, "TO"))
                    throw Error(to, "TO expected in ROUTE");
                _tokens.Next();
                return true;
            }
            bool proto = IsWord(t, "PROTO");
            if (!proto && !IsWord(t, "EXTERNPROTO"))
                return false;
            _tokens.Next();
            _tokens.Next();
            SkipBlock(TokenKind.OpenBracket);
            if (proto)
                SkipBlock(TokenKind.OpenBrace);
            else if (_tokens.Peek().Kind == TokenKind.OpenBracket)
                SkipBlock(TokenKind.OpenBracket);
            else
                ReadString();
            return true;
        }

        private void SkipBlock(TokenKind open)
        {
            Token t = _tokens.Next();
            if (t.Kind != open)
                throw Error(t, open == TokenKind.OpenBrace ? "'{' expected" : "'[' expected");
            int depth = 1;
            while (depth > 0)
            {
                t = _tokens.Next();
                switch (t.Kind)
                {
                    case TokenKind.OpenBrace:
                    case TokenKind.OpenBracket:
                        depth++;
                        break;
                    case TokenKind.CloseBrace:
                    case TokenKind.CloseBracket:
                        depth--;
                        break;
                    case TokenKind.End:
                        throw Error(t, "unexpected end of file");
                }
            }
        }

        private bool IsWord(Token t, string word)
        {
            return t.Kind == TokenKind.Word && _tokens.Span(t).SequenceEqual(word.AsSpan());
        }

        private bool IsNumber(Token t)
        {
            ReadOnlySpan<char> s = _tokens.Span(t);
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _)
                || (s.Length > 2 && s[0] == '0' && (s[1] == 'x' || s[1] == 'X'));
        }

        private Exception Error(Token t, string message)
        {
            string found = t.Kind == TokenKind.End ? "end of file" : "'" + _tokens.Text(t) + "'";
            return new InvalidDataException("VRML line " + t.Line + ": " + message + ", found " + found);
        }

        internal static string Format(params float[] values)
        {
            return string.Join(" ", Array.ConvertAll(values, v => v.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
