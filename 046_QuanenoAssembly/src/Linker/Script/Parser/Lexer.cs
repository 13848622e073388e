/*
 * A hand-written scanner that feeds the generated parser through the ScanBase interface. The whole
 * script is read into a string up front. Each yylex call skips blanks and comments, records where
 * the token starts, and classifies the next character as a keyword or identifier, a number, a
 * string or a punctuation token. It then sets yylval and yylloc before returning the token code.
 * Position, line and column advance only through Next, so locations stay consistent with the text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using QUT.Gppg;

namespace Quaneno.Assembly.Linker.Script.Parser
{
    /// <summary>
    /// Scanner of the link script (MEMORY, SEGMENTS, SYMBOLS and FEATURES blocks of
    /// "name: option = value, ...;" entries). Keywords are matched without regard to case; numbers
    /// are decimal, $hex, 0xhex or %binary; '#' starts a comment. A syntax error stops the parse
    /// with a LinkerException (E13014).
    /// </summary>
    internal class Lexer : ScanBase
    {
        /// <summary>
        /// A word not found here is returned as an identifier.
        /// </summary>
        private static readonly Dictionary<string, Token> Keywords = new Dictionary<string, Token>(StringComparer.OrdinalIgnoreCase)
        {
            { "memory", Token.MEMORY }, { "segments", Token.SEGMENTS }, { "features", Token.FEATURES },
            { "symbols", Token.SYMBOLS }, { "start", Token.START }, { "size", Token.SIZE },
            { "fill", Token.FILL }, { "fillval", Token.FILLVAL }, { "type", Token.TYPE },
            { "define", Token.DEFINE }, { "file", Token.FILE }, { "pagesize", Token.PAGESIZE },
            { "load", Token.LOAD }, { "run", Token.RUN }, { "offset", Token.OFFSET },
            { "output", Token.OUTPUT }, { "omission", Token.OMISSION }, { "condes", Token.CONDES },
            { "segment", Token.SEGMENT }, { "label", Token.LABEL }, { "count", Token.COUNT },
            { "rw", Token.RW }, { "ro", Token.RO }, { "zp", Token.ZP }, { "bss", Token.BSS },
            { "scale", Token.SCALE }, { "yes", Token.YES }, { "no", Token.NO },
            { "constructor", Token.CONSTURCTOR }, { "destructor", Token.DESTRUCTOR },
            { "interruptor", Token.INTERRUPTOR }, { "addrsize", Token.ADDRSIZE },
            { "dword", Token.DWORD }, { "direct", Token.DIRECT }, { "long", Token.LONG },
            { "far", Token.FAR }, { "abs", Token.ABS }, { "near", Token.NEAR },
            { "export", Token.EXPORT }, { "import", Token.IMPORT }, { "weak", Token.WEAK },
            { "value", Token.VALUE },
        };

        /// <summary>
        /// _pos indexes _text, and _line and _column give the one-based line and column of the
        /// character at _pos.
        /// </summary>
        private readonly string _text;
        private int _pos;
        private int _line;
        private int _column;

        public Lexer(Stream stream)
        {
            // The reader detects a byte-order mark and leaves the caller's stream open, and the
            // whole script is then held in memory.
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                _text = reader.ReadToEnd();
            }
            Init();
        }

        /// <summary>
        /// Starts again at the beginning of the script.
        /// </summary>
        public void Init()
        {
            _pos = 0;
            _line = 1;
            _column = 1;
        }

        public override void yyerror(string format, params object[] args)
        {
            // Errors are raised as exceptions at the last token's location. The message is
            // formatted only when arguments are given, so a message containing braces passes
            // through unchanged when there are none.
            throw new ErrorException(yylloc, args != null && args.Length > 0 ? string.Format(format, args) : format);
        }

        public override int yylex()
        {
            SkipBlanksAndComments();
            var startLine = _line;
            var startColumn = _column;
            // A fresh value object is created for each token, so a token never carries the string
            // or number of the one before.
            yylval = new ValueType();

            if (_pos >= _text.Length)
            {
                // Once the text is used up, EOF is returned again on every further call.
                return Emit((int)Token.EOF, startLine, startColumn);
            }

            var c = _text[_pos];
            // A word may start with a letter, underscore or dot and continue with letters, digits,
            // underscores and dots, so "seg_1.a" is a single token.
            if (char.IsLetter(c) || c == '_' || c == '.')
            {
                var word = ReadWhile(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '.');
                Token keyword;
                if (Keywords.TryGetValue(word, out keyword))
                {
                    // A keyword also keeps its original spelling in yylval.s.
                    yylval.s = word;
                    return Emit((int)keyword, startLine, startColumn);
                }
                yylval.s = word;
                return Emit((int)Token.ID, startLine, startColumn);
            }

            // '$' and '%' start a number only when a hex or binary digit follows. Otherwise they
            // fall through to the default case and become single-character tokens.
            if (char.IsDigit(c) || (c == '$' && IsHex(Peek(1))) || (c == '%' && (Peek(1) == '0' || Peek(1) == '1')))
            {
                return ScanNumber(startLine, startColumn);
            }

            switch (c)
            {
                case '"':
                    Next();
                    // A string runs to the closing quote or the end of the line. An unterminated
                    // string stops at the newline without an error, and quotes cannot be escaped.
                    yylval.s = ReadWhile(ch => ch != '"' && ch != '\n');
                    if (Peek(0) == '"')
                    {
                        Next();
                    }
                    return Emit((int)Token.STRING, startLine, startColumn);
                case ':':
                    Next();
                    return Emit((int)Token.COLON, startLine, startColumn);
                case ';':
                    Next();
                    return Emit((int)Token.SEMICOLON, startLine, startColumn);
                case ',':
                    Next();
                    return Emit((int)Token.COMMA, startLine, startColumn);
                case '=':
                    Next();
                    return Emit((int)Token.EQU, startLine, startColumn);
                default:
                    // Braces and any other character are their own tokens.
                    Next();
                    return Emit(c, startLine, startColumn);
            }
        }

        private int ScanNumber(int startLine, int startColumn)
        {
            var c = _text[_pos];
            long value;
            bool ok;
            if (c == '$' || c == '%')
            {
                Next();
                // The prefix is skipped and the rest of the alphanumeric run is parsed, so $1F
                // gives 31 and %101 gives 5. A character that is not a digit of the radix makes
                // the whole number invalid.
                ok = TryParse(ReadWhile(char.IsLetterOrDigit), c == '$' ? 16 : 2, out value);
            }
            else
            {
                // Decimal and 0x forms are read as one lower-cased alphanumeric run. "0x1F" gives
                // 31, while "12ab" fails as decimal instead of splitting into two tokens.
                var text = ReadWhile(char.IsLetterOrDigit).ToLowerInvariant();
                ok = text.StartsWith("0x", StringComparison.Ordinal)
                    ? TryParse(text.Substring(2), 16, out value)
                    : TryParse(text, 10, out value);
            }
            if (!ok)
            {
                throw new ErrorException(new LexLocation(startLine, startColumn, _line, _column), "bad number");
            }
            // Only the low 32 bits are kept, so $FFFFFFFF becomes -1.
            yylval.n = unchecked((int)value);
            return Emit((int)Token.NUMBER, startLine, startColumn);
        }

        private static bool TryParse(string digits, int radix, out long value)
        {
            value = 0;
            if (digits.Length == 0)
            {
                return false;
            }
            foreach (var ch in digits.ToLowerInvariant())
            {
                // Any character outside 0-9 and a-f maps to 99, which is larger than every radix
                // used, so it rejects the number.
                var d = ch >= '0' && ch <= '9' ? ch - '0' : ch >= 'a' && ch <= 'f' ? ch - 'a' + 10 : 99;
                if (d >= radix)
                {
                    return false;
                }
                value = value * radix + d;
            }
            return true;
        }

        private static bool IsHex(char c)
        {
            return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }

        private void SkipBlanksAndComments()
        {
            while (_pos < _text.Length)
            {
                var c = _text[_pos];
                if (c == '#')
                {
                    // A comment runs up to the newline, and the newline itself is left for the
                    // whitespace branch to consume.
                    ReadWhile(ch => ch != '\n');
                }
                else if (char.IsWhiteSpace(c))
                {
                    Next();
                }
                else
                {
                    break;
                }
            }
        }

        private char Peek(int offset)
        {
            // Past the end of the text, Peek returns '\0', which begins no token.
            return _pos + offset < _text.Length ? _text[_pos + offset] : '\0';
        }

        private void Next()
        {
            // Moving over a newline starts a new line at column 1. Every other character, tab
            // included, counts as one column.
            if (_text[_pos] == '\n')
            {
                _line++;
                _column = 1;
            }
            else
            {
                _column++;
            }
            _pos++;
        }

        private string ReadWhile(Func<char, bool> predicate)
        {
            var start = _pos;
            while (_pos < _text.Length && predicate(_text[_pos]))
            {
                Next();
            }
            return _text.Substring(start, _pos - start);
        }

        private int Emit(int token, int startLine, int startColumn)
        {
            // The location spans from the token's first character to the position just after its
            // last one.
            yylloc = new LexLocation(startLine, startColumn, _line, _column);
            return token;
        }
    }
}
