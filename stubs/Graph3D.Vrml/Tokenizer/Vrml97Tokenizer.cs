// Stand-in for Graph3D.Vrml (VRML 97 tokenizer), written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Graph3D.Vrml.Tokenizer
{
    internal enum TokenKind
    {
        End, Word, String, OpenBracket, CloseBracket, OpenBrace, CloseBrace
    }

    /// <summary>
    /// A word (keyword, name or number), a string or a bracket, as a slice of the text.
    /// </summary>
    internal readonly struct Token
    {
        public readonly TokenKind Kind;
        public readonly int Start;
        public readonly int Length;
        public readonly int Line;

        public Token(TokenKind kind, int start, int length, int line)
        {
            Kind = kind;
            Start = start;
            Length = length;
            Line = line;
        }
    }

    /// <summary>
    /// Splits VRML 97 text into tokens. '#' starts a comment up to the end of the line; commas
    /// count as white space. The stream is read (UTF-8, or the encoding of its byte order mark)
    /// on the first request, so it must stay open until parsing starts.
    /// </summary>
    public class Vrml97Tokenizer
    {
        private readonly Stream _stream;
        private string _text;
        private int _pos;
        private int _line = 1;
        private readonly List<Token> _ahead = new List<Token>();

        public Vrml97Tokenizer(Stream stream)
        {
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        /// <summary>
        /// Loads the text and checks the "#VRML V2.0" header line.
        /// </summary>
        internal void ReadHeader()
        {
            Load();
            if (!_text.StartsWith("#VRML V2.0", StringComparison.Ordinal))
            {
                string first = _text.Split('\n')[0].Trim();
                throw new InvalidDataException("Not a VRML 2.0 file (header \"" + (first.Length > 40 ? first.Substring(0, 40) : first) + "\")");
            }
        }

        private void Load()
        {
            if (_text != null)
                return;
            using (var reader = new StreamReader(_stream, Encoding.UTF8, true, 1 << 16, true))
            {
                _text = reader.ReadToEnd();
            }
        }

        internal Token Peek(int offset = 0)
        {
            Load();
            while (_ahead.Count <= offset)
                _ahead.Add(Scan());
            return _ahead[offset];
        }

        internal Token Next()
        {
            Token token = Peek();
            _ahead.RemoveAt(0);
            return token;
        }

        internal ReadOnlySpan<char> Span(Token token)
        {
            return _text.AsSpan(token.Start, token.Length);
        }

        /// <summary>
        /// The text of a token. In strings \" and \\ are unescaped; any other backslash is kept,
        /// so unescaped Windows paths stay intact.
        /// </summary>
        internal string Text(Token token)
        {
            string s = _text.Substring(token.Start, token.Length);
            if (token.Kind != TokenKind.String || s.IndexOf('\\') < 0)
                return s;
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length && (s[i + 1] == '"' || s[i + 1] == '\\'))
                    i++;
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private static bool IsDelimiter(char c)
        {
            return c <= ' ' || c == ',' || c == '"' || c == '#' || c == '[' || c == ']' || c == '{' || c == '}';
        }

        private Token Scan()
        {
            string t = _text;
            while (_pos < t.Length)
            {
                char c = t[_pos];
                if (c == '\n')
                {
                    _line++;
                    _pos++;
                }
                else if (c <= ' ' || c == ',')
                {
                    _pos++;
                }
                else if (c == '#')
                {
                    while (_pos < t.Length && t[_pos] != '\n')
                        _pos++;
                }
                else
                {
                    break;
                }
            }
            if (_pos >= t.Length)
                return new Token(TokenKind.End, _pos, 0, _line);

            int start = _pos;
            switch (t[_pos])
            {
                case '[': _pos++; return new Token(TokenKind.OpenBracket, start, 1, _line);
                case ']': _pos++; return new Token(TokenKind.CloseBracket, start, 1, _line);
                case '{': _pos++; return new Token(TokenKind.OpenBrace, start, 1, _line);
                case '}': _pos++; return new Token(TokenKind.CloseBrace, start, 1, _line);
                case '"':
                    int line = _line;
                    _pos++;
                    while (_pos < t.Length && t[_pos] != '"')
                    {
                        if (t[_pos] == '\\' && _pos + 1 < t.Length && (t[_pos + 1] == '"' || t[_pos + 1] == '\\'))
                            _pos++;
                        else if (t[_pos] == '\n')
                            _line++;
                        _pos++;
                    }
                    if (_pos >= t.Length)
                        throw new InvalidDataException("VRML line " + line + ": unterminated string");
                    _pos++;
                    return new Token(TokenKind.String, start + 1, _pos - start - 2, line);
            }
            while (_pos < t.Length && !IsDelimiter(t[_pos]))
                _pos++;
            return new Token(TokenKind.Word, start, _pos - start, _line);
        }
    }
}
