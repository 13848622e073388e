/*
 * Turns NY4/NY5 assembly source into the token stream that NY45Parser pulls through yylex, setting
 * yylval for names, numbers and strings and yylloc for each token's source span. Each call loops
 * until it has a token. It skips blanks and comments, then reads one word, number, string,
 * character constant or operator. A word that names a string define makes the input read that
 * define's text in its place. Which path is taken depends on the state on top of _states, which
 * the parser and the assembling context push and pop between calls. All emitted texts collect in
 * ProcessingToken, and the last one is kept for error reports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.NY45.Parse
{
    /// <summary>
    /// Scanner of the NY4/NY5 assembly language for NY45Parser.
    /// <para>
    /// It works in states kept on a stack: the normal state, where an identifier that names a
    /// string define (#define NAME text) is replaced by its text; the no-replace state, pushed by
    /// the parser after #define, #undefine, #ifdef and #ifndef so the names that follow are read
    /// as written; and the if-false state, pushed by the context (StartIfFalse) for a conditional
    /// branch that is not taken. In the if-false state lines are skipped, and only the
    /// conditional directives at the start of a line give tokens: if, ifdef and ifndef as their
    /// _SKIP forms (so the nesting is kept), else as PSEUDO_ELSE_SKIP and endif as itself.
    /// </para>
    /// </summary>
    internal class NY45Lexer : ScanBase
    {
        /// <summary>
        /// How deep replaced defines may nest before a name is taken as written (a define that
        /// names itself).
        /// </summary>
        private const int MaxReplacementDepth = 32;

        /// <summary>
        /// Maps words to tokens without regard to case, so ORG, Org and org all give PSEUDO_ORG,
        /// and several spellings share one token, such as if and #if. yylex looks here before any
        /// define lookup, so a keyword is never replaced by a define of the same name.
        /// </summary>
        private static readonly Dictionary<string, Token> Keywords = new Dictionary<string, Token>(StringComparer.OrdinalIgnoreCase)
        {
            { "align2", Token.PSEUDO_ALIGN2 }, { ".align2", Token.PSEUDO_ALIGN2 },
            { "cblock", Token.PSEUDO_CBLOCK },
            { "endc", Token.PSEUDO_ENDC },
            { "#define", Token.PSEUDO_DEFINE },
            { "#undefine", Token.PSEUDO_UNDEFINE }, { "#undef", Token.PSEUDO_UNDEFINE },
            { "if", Token.PSEUDO_IF }, { "#if", Token.PSEUDO_IF },
            { "else", Token.PSEUDO_ELSE }, { "#else", Token.PSEUDO_ELSE },
            { "endif", Token.PSEUDO_ENDIF }, { "#endif", Token.PSEUDO_ENDIF },
            { "ifdef", Token.PSEUDO_IFDEF }, { "#ifdef", Token.PSEUDO_IFDEF },
            { "ifndef", Token.PSEUDO_IFNDEF }, { "#ifndef", Token.PSEUDO_IFNDEF },
            { "end", Token.PSEUDO_END },
            { "endm", Token.PSEUDO_ENDMACRO },
            { "ends", Token.PSEUDO_ENDS },
            { "equ", Token.PSEUDO_EQUAL },
            { "error", Token.PSEUDO_ERROR }, { "#error", Token.PSEUDO_ERROR },
            { "messg", Token.PSEUDO_MESSG },
            { "exitm", Token.PSEUDO_EXITM },
            { "extern", Token.PSEUDO_EXTERN },
            { "weak", Token.PSEUDO_WEAKSYM },
            { "#includata", Token.PSEUDO_INCBIN }, { "incbin", Token.PSEUDO_INCBIN },
            { "#include", Token.PSEUDO_INCLUDE }, { "include", Token.PSEUDO_INCLUDE },
            { "local", Token.PSEUDO_LOCAL },
            { "macro", Token.PSEUDO_MACRO },
            { "org", Token.PSEUDO_ORG },
            { "orgalign", Token.PSEUDO_ORGALIGN },
            { "segment", Token.PSEUDO_SEGMENT },
            { "code", Token.SEG_CODE },
            { "variable", Token.PSEUDO_VARIABLE },
            { "constant", Token.PSEUDO_CONSTANT },
            { "dw", Token.PSEUDO_WORD },
            { "string", Token.PSEUDO_STRING },
            { "banksel", Token.PSEUDO_BANKSEL },
            { "deflabel", Token.PSEUDO_DEFLABEL },
            { "defined", Token.PSEUDO_DEFINED },
            { "res", Token.PSEUDO_RES },
            { "list", Token.LIST },
            { ".list", Token.PSEUDO_LISTOUT },
            { ".file", Token.PSEUDO_FILE },
            { ".line", Token.PSEUDO_LINE },
            { ".debuginfo", Token.PSEUDO_DEBUGINFO },
            { "#pragma", Token.PSEUDO_PRAGMA },
            { "high", Token.OP_HIGH }, { "high0", Token.OP_HIGH0 }, { "high1", Token.OP_HIGH1 },
            { "mid", Token.OP_MID }, { "mid0", Token.OP_MID0 }, { "mid1", Token.OP_MID1 },
            { "low", Token.OP_LOW }, { "low0", Token.OP_LOW0 }, { "low1", Token.OP_LOW1 },
            { "round", Token.OP_ROUND },
            { "ceil", Token.OP_CEIL },
            { "floor", Token.OP_FLOOR },
            { "abs", Token.OP_ABS },
            { "for", Token.FOR }, { "endfor", Token.ENDFOR },
            { "to", Token.TO }, { "step", Token.STEP },
            { "repeat", Token.REPEAT }, { "until", Token.UNTIL },
            { "while", Token.WHILE }, { "endw", Token.ENDW },
            { "switch", Token.SWITCH }, { "endsw", Token.ENDSW },
            { "case", Token.CASE }, { "default", Token.DEFAULT },
            { "break", Token.BREAK }, { ".break", Token.BREAK },
            { "continue", Token.CONTINUE }, { ".continue", Token.CONTINUE },
        };

        private enum LexState
        {
            Normal,
            NoReplaceDefine,
            IfFalse
        }

        /// <summary>
        /// May be null; TryReplaceDefine then replaces nothing.
        /// </summary>
        private readonly NY45AssemblingContext _context;
        /// <summary>
        /// File number put into every ParsingLocation this lexer builds.
        /// </summary>
        private readonly int _file;
        private readonly LexerInput _input;
        /// <summary>
        /// Stack of lexer states. PopState never removes the Normal entry at the bottom, so State
        /// always has a top entry to read.
        /// </summary>
        private readonly List<LexState> _states = new List<LexState> { LexState.Normal };

        /// <summary>
        /// True until the first token of the line; a line that had tokens ends with CR.
        /// </summary>
        private bool _lineStart = true;

        /// <summary>
        /// Set once an if-false line has begun with a conditional directive. The next ScanIfFalse
        /// call discards the rest of that line up to, but not including, its line break. Only
        /// ScanIfFalse reads and clears it.
        /// </summary>
        private bool _skipToLineEnd;
        /// <summary>
        /// Set by the string and defined keywords so that the next identifier skips define
        /// replacement. It is cleared by that identifier or by the line break.
        /// </summary>
        private bool _noReplaceNextIdentifier;
        /// <summary>
        /// Text of the token emitted last, kept for yyerror; it is empty after EOF.
        /// </summary>
        private string _lastTokenText = "";

        public NY45Lexer(Stream stream, int file, NY45AssemblingContext context)
        {
            _input = new LexerInput(stream);
            _file = file;
            _context = context;
            ProcessingToken = new List<string>();
            CurrentErrorToken = "";
        }

        /// <summary>
        /// The texts read since the last accepted statement, whitespace runs included (except the
        /// indentation of the line), e.g. for "#define A b c": "#define", " ", "A", " ", "b", " ",
        /// "c", "\n".
        /// </summary>
        public List<string> ProcessingToken { get; private set; }

        /// <summary>
        /// The token the parser stopped at in its last syntax error.
        /// </summary>
        public string CurrentErrorToken { get; private set; }

        private LexState State
        {
            get { return _states[_states.Count - 1]; }
        }

        /// <summary>
        /// Called by the parser after each statement.
        /// </summary>
        public void AcceptToken()
        {
            // Assigns a new list instead of clearing the old one, so a list a caller took from
            // ProcessingToken earlier keeps its texts.
            ProcessingToken = new List<string>();
            CurrentErrorToken = "";
        }

        public void BeginNoReplaceDefine()
        {
            // While this state is on top, identifiers are not replaced by defines, but keywords
            // are still recognised. It lasts until a matching PopState.
            _states.Add(LexState.NoReplaceDefine);
        }

        public void BeginIfFalse()
        {
            // From the next yylex call on, input goes through ScanIfFalse until this state is
            // popped.
            _states.Add(LexState.IfFalse);
        }

        /// <summary>
        /// Leaves the state entered last; the normal state at the bottom stays.
        /// </summary>
        public void PopState()
        {
            // Keeps the Normal entry at the bottom, so a pop with nothing pushed does nothing.
            if (_states.Count > 1)
            {
                _states.RemoveAt(_states.Count - 1);
            }
        }

        /// <summary>
        /// Enters the current state once more, so that the PopState at the end of the line leaves
        /// the state that was current before.
        /// </summary>
        public void DoubleState()
        {
            _states.Add(State);
        }

        public double GetPercentage()
        {
            return _input.Percentage;
        }

        public override void yyerror(string format, params object[] args)
        {
            // The message and its arguments are not used. Only the text of the last emitted token
            // is kept, and AcceptToken clears it.
            CurrentErrorToken = _lastTokenText;
        }

        public override int yylex()
        {
            while (true)
            {
                // A fresh semantic value on every pass, so a value set for an earlier token does
                // not carry over to one that sets none.
                yylval = new ValueType();
                if (State == LexState.IfFalse)
                {
                    var skipped = ScanIfFalse();
                    // Null means a line, or the rest of one, was skipped without a token, so the
                    // loop scans on.
                    if (skipped.HasValue)
                    {
                        return skipped.Value;
                    }
                    continue;
                }

                SkipBlanks();
                // The location is taken after the blanks, so it starts at the token's first
                // character.
                var startLine = _input.Line;
                var startColumn = _input.Column;
                var c = _input.Peek();

                // Peek returns a negative value at end of input.
                if (c < 0)
                {
                    return EndOfInput(startLine, startColumn);
                }

                // In this state every line break gives CR, even on a line that held only blanks or
                // a comment. The position is taken before the read moves on to the next line.
                if (c == '\n')
                {
                    _input.Read();
                    return NewLine(startLine, startColumn);
                }

                // A comment runs from ';' or '//' to the line end. Its text is not added to
                // ProcessingToken, and the line break is left for the next pass so the line still
                // gets its CR.
                if (c == ';' || (c == '/' && _input.Peek(1) == '/'))
                {
                    _input.ReadWhile(ch => ch != '\n');
                    continue;
                }

                // From here on the line has content: later blanks are recorded, and end of input
                // gives a CR before EOF.
                _lineStart = false;

                // '#' starts a word too, so '#define' is read as one word even though '#' cannot
                // continue one.
                if (IsIdentifierStart(c) || c == '#')
                {
                    var word = ReadWord();
                    Token keyword;
                    if (Keywords.TryGetValue(word, out keyword))
                    {
                        // After string or defined the next identifier is taken as written. For
                        // example, in 'defined FOO' the token is IDENTIFIER FOO even if FOO is a
                        // string define.
                        if (keyword == Token.PSEUDO_STRING || keyword == Token.PSEUDO_DEFINED)
                        {
                            _noReplaceNextIdentifier = true;
                        }
                        return Emit(keyword, word, startLine, startColumn);
                    }
                    // Only a lone '$' is NOW_PC; '$1' or 'a$' are read as identifiers.
                    if (word == "$")
                    {
                        return Emit(Token.NOW_PC, word, startLine, startColumn);
                    }
                    // A '#' word that is not in the table becomes UNKNOWN and is never looked up
                    // as a define.
                    if (word.StartsWith("#", StringComparison.Ordinal))
                    {
                        return Emit(Token.UNKNOWN, word, startLine, startColumn);
                    }
                    // A replacement emits nothing itself. The loop goes on and reads the define's
                    // text from the input before the rest of the line.
                    if (TryReplaceDefine(word))
                    {
                        // The tokens of the replacement text are located at the name they replace.
                        yylloc = new ParsingLocation(_file, startLine, startColumn, _input.Line, _input.Column);
                        continue;
                    }
                    // The name as written is the semantic value.
                    yylval.s = word;
                    return Emit(Token.IDENTIFIER, word, startLine, startColumn);
                }

                // Only a digit starts a number. '.5' begins with '.', an identifier character, so
                // it is read as a word.
                if (char.IsDigit((char)c))
                {
                    return ScanNumber(startLine, startColumn);
                }

                if (c == '"')
                {
                    return ScanString(startLine, startColumn);
                }

                if (c == '\'')
                {
                    return ScanCharacter(startLine, startColumn);
                }

                // Anything else is an operator, or an UNKNOWN token of one character.
                return ScanOperator(startLine, startColumn);
            }
        }

        #region if-false state

        /// <summary>
        /// Skips input in the if-false state; returns a token, or null when a line was skipped and
        /// scanning goes on (possibly in another state).
        /// </summary>
        private int? ScanIfFalse()
        {
            // Finishes the line of a conditional directive so that only its line break is left.
            // That break gives CR because _lineStart was cleared when the directive was emitted.
            if (_skipToLineEnd)
            {
                _input.ReadWhile(ch => ch != '\n');
                _skipToLineEnd = false;
            }

            SkipBlanks();
            var startLine = _input.Line;
            var startColumn = _input.Column;
            var c = _input.Peek();
            // EndOfInput still ends a started line with CR before giving EOF.
            if (c < 0)
            {
                return EndOfInput(startLine, startColumn);
            }
            if (c == '\n')
            {
                _input.Read();
                // No directive began this line, so it yields no token at all.
                if (_lineStart)
                {
                    // A skipped line gives no token.
                    return null;
                }
                return NewLine(startLine, startColumn);
            }

            // A line that starts with a non-word character gets an empty word, which matches no
            // keyword, and nothing is read for it here.
            var word = IsIdentifierStart(c) || c == '#' ? ReadWord() : "";
            Token keyword;
            Keywords.TryGetValue(word, out keyword);

            if (_lineStart)
            {
                // Only the first word of a line can be a directive. if, ifdef and ifndef set
                // _skipToLineEnd so their conditions are never scanned, while else and endif leave
                // the rest of their line to the branch below.
                switch (keyword)
                {
                    case Token.PSEUDO_IF:
                        _lineStart = false;
                        _skipToLineEnd = true;
                        return Emit(Token.PSEUDO_IF_SKIP, word, startLine, startColumn);
                    case Token.PSEUDO_IFDEF:
                        _lineStart = false;
                        _skipToLineEnd = true;
                        return Emit(Token.PSEUDO_IFDEF_SKIP, word, startLine, startColumn);
                    case Token.PSEUDO_IFNDEF:
                        _lineStart = false;
                        _skipToLineEnd = true;
                        return Emit(Token.PSEUDO_IFNDEF_SKIP, word, startLine, startColumn);
                    case Token.PSEUDO_ELSE:
                        _lineStart = false;
                        return Emit(Token.PSEUDO_ELSE_SKIP, word, startLine, startColumn);
                    case Token.PSEUDO_ENDIF:
                        _lineStart = false;
                        return Emit(Token.PSEUDO_ENDIF, word, startLine, startColumn);
                }
                // Any other line is skipped whole.
                _input.ReadWhile(ch => ch != '\n');
                // The line break stays unread; the next call finds it with _lineStart still true,
                // so no CR is given either.
                return null;
            }

            // Rest of a line that began with a conditional directive: an "if" after a skipped
            // else is given (else if), everything else is skipped up to the end of the line.
            _skipToLineEnd = true;
            // Since _skipToLineEnd is now set, only this one word after the directive is examined.
            // For example, 'else if X' gives PSEUDO_ELSE_SKIP then PSEUDO_IF, and 'endif ; x'
            // gives only PSEUDO_ENDIF before its CR.
            if (keyword == Token.PSEUDO_IF)
            {
                return Emit(Token.PSEUDO_IF, word, startLine, startColumn);
            }
            // The word is already consumed; the next call drops the rest of the line.
            return null;
        }

        #endregion

        #region token scanning

        private void SkipBlanks()
        {
            // A carriage return counts as a blank, so a CR-LF line end gives a single CR token at
            // the line feed.
            var blanks = _input.ReadWhile(ch => ch == ' ' || ch == '\t' || ch == '\r' || ch == '\f' || ch == '\v');
            // Indentation is not recorded: blanks go into ProcessingToken only after the line's
            // first token.
            if (blanks.Length > 0 && !_lineStart)
            {
                ProcessingToken.Add(blanks);
            }
        }

        private static bool IsIdentifierStart(int c)
        {
            // Digits cannot start a name, which sends numbers to ScanNumber. '.', '$', '?', '@'
            // and '_' may start one.
            return char.IsLetter((char)c) || c == '_' || c == '@' || c == '.' || c == '?' || c == '$';
        }

        private static bool IsIdentifierPart(int c)
        {
            return char.IsLetterOrDigit((char)c) || c == '_' || c == '@' || c == '.' || c == '?' || c == '$';
        }

        private string ReadWord()
        {
            var sb = new StringBuilder();
            // The first character is taken without a check, which is how '#' gets into a word.
            sb.Append((char)_input.Read());
            sb.Append(_input.ReadWhile(IsIdentifierPart));
            return sb.ToString();
        }

        /// <summary>
        /// Puts the text of a string define in place of its name, in the normal state only.
        /// </summary>
        private bool TryReplaceDefine(string name)
        {
            // The flag is spent on the first identifier that reaches here, whether or not that
            // identifier would have been replaced.
            if (_noReplaceNextIdentifier)
            {
                _noReplaceNextIdentifier = false;
                return false;
            }
            // No replacement happens in the no-replace or if-false states, once
            // MaxReplacementDepth nested replacements are open, or without a service provider.
            if (State != LexState.Normal || _input.ReplacementDepth >= MaxReplacementDepth || _context?.ServiceProvider == null)
            {
                return false;
            }
            var symbols = _context.ServiceProvider.GetService<ISymbolService>();
            ISymbol symbol;
            // A name that is unknown, or that is a symbol of another kind, stays an identifier.
            if (symbols == null || !symbols.TryLookupSymbol(_context.ServiceProvider, name, out symbol))
            {
                return false;
            }
            var define = symbol as DefineStringSymbol;
            if (define == null)
            {
                return false;
            }
            // The define's text is read before the rest of the current input, so names inside it
            // can be replaced in turn until the depth limit.
            _input.Push(define.DefineString);
            return true;
        }

        private int ScanNumber(int startLine, int startColumn)
        {
            // Letters and underscores are read together with the digits, so forms such as 0x1F,
            // 1Fh and 1_000 stay in one text.
            var text = _input.ReadWhile(ch => char.IsLetterOrDigit((char)ch) || ch == '_');

            // A fraction makes a float: 1.5, 2.0e3.
            if (_input.Peek() == '.' && char.IsDigit((char)Math.Max(0, _input.Peek(1))) && IsDecimal(text))
            {
                // A fraction is taken only after an all-decimal text followed by '.' and a digit,
                // so neither '1.' nor '0x1.5' is a float. Math.Max turns end of input (-1) into
                // '\0', which is no digit.
                var sb = new StringBuilder(text);
                sb.Append((char)_input.Read());
                sb.Append(_input.ReadWhile(ch => char.IsDigit((char)ch)));
                // An exponent needs a digit after 'e' or after its sign. '2.0e3' gives 2000, while
                // in '1.5e' the 'e' is left to be read as a word.
                if ((_input.Peek() == 'e' || _input.Peek() == 'E') &&
                    (char.IsDigit((char)Math.Max(0, _input.Peek(1))) ||
                     ((_input.Peek(1) == '+' || _input.Peek(1) == '-') && char.IsDigit((char)Math.Max(0, _input.Peek(2))))))
                {
                    sb.Append((char)_input.Read());
                    if (_input.Peek() == '+' || _input.Peek() == '-')
                    {
                        sb.Append((char)_input.Read());
                    }
                    sb.Append(_input.ReadWhile(ch => char.IsDigit((char)ch)));
                }
                var floatText = sb.ToString();
                // Parsed with the invariant culture, so '.' is the decimal point whatever the
                // system locale.
                yylval.f = double.Parse(floatText, CultureInfo.InvariantCulture);
                return Emit(Token.FLOAT, floatText, startLine, startColumn);
            }

            long value;
            if (!TryParseInteger(text, out value))
            {
                // Text that is not a valid number, such as '12ab', becomes a single UNKNOWN token.
                return Emit(Token.UNKNOWN, text, startLine, startColumn);
            }
            // The value is cut to 32 bits without a check: 0xFFFFFFFF gives -1 and 0x100000000
            // gives 0.
            yylval.n = unchecked((int)value);
            return Emit(Token.NUMBER, text, startLine, startColumn);
        }

        /// <summary>
        /// Also true for an empty text; ScanNumber never passes one, since its text starts with a
        /// digit.
        /// </summary>
        private static bool IsDecimal(string text)
        {
            foreach (var ch in text)
            {
                if (!char.IsDigit(ch))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decimal by default; 0x1F and 1Fh are hexadecimal, 0b101 and 101b binary.
        /// </summary>
        private static bool TryParseInteger(string text, out long value)
        {
            // Underscores are dropped and case is folded first, so 0X1_F and 0x1f read the same.
            var lower = text.Replace("_", "").ToLowerInvariant();
            value = 0;
            if (lower.StartsWith("0x", StringComparison.Ordinal))
            {
                return TryParseRadix(lower.Substring(2), 16, out value);
            }
            // A text such as 0b1h is hexadecimal, not binary. It skips this branch, and the 'h'
            // branch parses '0b1' in base 16, giving 177.
            if (lower.StartsWith("0b", StringComparison.Ordinal) && lower.Length > 2 && !lower.EndsWith("h", StringComparison.Ordinal))
            {
                return TryParseRadix(lower.Substring(2), 2, out value);
            }
            if (lower.EndsWith("h", StringComparison.Ordinal))
            {
                return TryParseRadix(lower.Substring(0, lower.Length - 1), 16, out value);
            }
            // A 'b' suffix means binary only if every character before it is 0 or 1. So 101b is 5,
            // while 12b falls through to decimal and fails on the 'b'.
            if (lower.EndsWith("b", StringComparison.Ordinal) && lower.Length > 1 && lower.Substring(0, lower.Length - 1).Trim('0', '1').Length == 0)
            {
                return TryParseRadix(lower.Substring(0, lower.Length - 1), 2, out value);
            }
            // Plain digits are decimal, so 42 is 42.
            return TryParseRadix(lower, 10, out value);
        }

        private static bool TryParseRadix(string digits, int radix, out long value)
        {
            value = 0;
            // An empty digit part, as in '0x', is not a number.
            if (digits.Length == 0)
            {
                return false;
            }
            foreach (var ch in digits)
            {
                // Characters other than 0-9 and a-f get 99, which fails every radix. a-f count as
                // 10 to 15, so they also fail in base 10.
                var d = ch >= '0' && ch <= '9' ? ch - '0' : ch >= 'a' && ch <= 'f' ? ch - 'a' + 10 : 99;
                if (d >= radix)
                {
                    return false;
                }
                // Past 64 bits the arithmetic wraps instead of throwing. For example, 0x1F is
                // 1*16+15 = 31.
                value = unchecked(value * radix + d);
            }
            return true;
        }

        /// <summary>
        /// The raw text, quotes and backslashes included, goes to ProcessingToken and the token
        /// text. The unescaped text goes to yylval.s; for example, a backslash followed by t inside
        /// the quotes becomes a tab.
        /// </summary>
        private int ScanString(int startLine, int startColumn)
        {
            var raw = new StringBuilder();
            var text = new StringBuilder();
            raw.Append((char)_input.Read());
            // The string ends at the closing quote, at a line break or at end of input. A line
            // break is left for the CR token.
            while (_input.Peek() >= 0 && _input.Peek() != '\n' && _input.Peek() != '"')
            {
                var ch = (char)_input.Read();
                raw.Append(ch);
                // An escaped character goes through Unescape, so a backslash before a double quote
                // puts the quote into the value instead of ending the string. A backslash just
                // before the line end is kept as itself.
                if (ch == '\\' && _input.Peek() >= 0 && _input.Peek() != '\n')
                {
                    var esc = (char)_input.Read();
                    raw.Append(esc);
                    text.Append(Unescape(esc));
                }
                else
                {
                    text.Append(ch);
                }
            }
            // The closing quote is added to the raw text only when it is present.
            if (_input.Peek() == '"')
            {
                raw.Append((char)_input.Read());
            }
            yylval.s = text.ToString();
            return Emit(Token.STRING, raw.ToString(), startLine, startColumn);
        }

        /// <summary>
        /// A character in single quotes is its code: 'A' is 65.
        /// </summary>
        private int ScanCharacter(int startLine, int startColumn)
        {
            var raw = new StringBuilder();
            raw.Append((char)_input.Read());
            var value = 0;
            // An escaped constant takes its value from Unescape: backslash n gives 10 and
            // backslash quote gives 39.
            if (_input.Peek() == '\\')
            {
                raw.Append((char)_input.Read());
                if (_input.Peek() >= 0 && _input.Peek() != '\n')
                {
                    var esc = (char)_input.Read();
                    raw.Append(esc);
                    value = Unescape(esc);
                }
            }
            else if (_input.Peek() >= 0 && _input.Peek() != '\n' && _input.Peek() != '\'')
            {
                var ch = (char)_input.Read();
                raw.Append(ch);
                value = ch;
            }
            // Without a closing quote right after one character, the constant is UNKNOWN. An empty
            // pair '' still passes and gives 0.
            if (_input.Peek() != '\'')
            {
                return Emit(Token.UNKNOWN, raw.ToString(), startLine, startColumn);
            }
            raw.Append((char)_input.Read());
            yylval.n = value;
            return Emit(Token.NUMBER, raw.ToString(), startLine, startColumn);
        }

        /// <summary>
        /// Only n, t, r and 0 have a special meaning. Any other character after a backslash stands
        /// for itself, such as a backslash or a quote.
        /// </summary>
        private static char Unescape(char esc)
        {
            switch (esc)
            {
                case 'n': return '\n';
                case 't': return '\t';
                case 'r': return '\r';
                case '0': return '\0';
                default: return esc;
            }
        }

        private int ScanOperator(int startLine, int startColumn)
        {
            // Called only when input is left, so this read returns a real character.
            var c = (char)_input.Read();
            var next = _input.Peek();
            Token token;
            string text = c.ToString();
            // Each case decides on the next character without reading it; the second switch reads
            // it for the two-character tokens.
            switch (c)
            {
                case '+': token = Token.OP_ADD; break;
                case '-': token = Token.OP_SUB; break;
                case '*': token = Token.OP_MUL; break;
                case '/': token = Token.OP_DIV; break;
                case '%': token = Token.OP_MOD; break;
                case '~': token = Token.OP_BIT_NOT; break;
                // '=' has no two-character form, so '==' gives two OP_EQUAL tokens.
                case '=': token = Token.OP_EQUAL; break;
                case ',': token = Token.COMMA; break;
                case ':': token = Token.COLON; break;
                case '(': token = Token.LQUOTE; break;
                case ')': token = Token.RQUOTE; break;
                case '&':
                    token = next == '&' ? Token.OP_BOOL_AND : Token.OP_BIT_AND;
                    break;
                case '|':
                    token = next == '|' ? Token.OP_BOOL_OR : Token.OP_BIT_OR;
                    break;
                case '^':
                    token = next == '^' ? Token.OP_BOOL_XOR : Token.OP_BIT_XOR;
                    break;
                case '!':
                    token = next == '=' ? Token.OP_NOT_EQUAL : Token.OP_BOOL_NOT;
                    break;
                case '<':
                    token = next == '<' ? Token.OP_LSHIFT : next == '=' ? Token.OP_LESS_EQUAL : Token.OP_LESS;
                    break;
                case '>':
                    token = next == '>' ? Token.OP_RSHIFT : next == '=' ? Token.OP_GREATER_EQUAL : Token.OP_GREATER;
                    break;
                default:
                    token = Token.UNKNOWN;
                    break;
            }
            switch (token)
            {
                case Token.OP_BOOL_AND:
                case Token.OP_BOOL_OR:
                case Token.OP_BOOL_XOR:
                case Token.OP_NOT_EQUAL:
                case Token.OP_LSHIFT:
                case Token.OP_LESS_EQUAL:
                case Token.OP_RSHIFT:
                case Token.OP_GREATER_EQUAL:
                    // The second character is read only here, once the token is known to span two
                    // characters.
                    text += (char)_input.Read();
                    break;
            }
            return Emit(token, text, startLine, startColumn);
        }

        private int NewLine(int line, int column)
        {
            _lineStart = true;
            // A pending no-replace flag from string or defined does not carry across the line end.
            _noReplaceNextIdentifier = false;
            return Emit(Token.CR, "\n", line, column);
        }

        /// <summary>
        /// A last line without a line break still ends with CR before EOF.
        /// </summary>
        private int EndOfInput(int line, int column)
        {
            // A line with tokens but no final line break gets its CR here. The next call reaches
            // end of input again, now at line start, and returns EOF; later calls keep returning
            // EOF.
            if (!_lineStart)
            {
                return NewLine(line, column);
            }
            // EOF gets an empty span at the end of input.
            yylloc = new ParsingLocation(_file, line, column, line, column);
            _lastTokenText = "";
            return (int)Token.EOF;
        }

        private int Emit(Token token, string text, int startLine, int startColumn)
        {
            // Locations are updated only while the source itself is being read (depth 0); inside
            // define text yylloc is left untouched.
            if (_input.ReplacementDepth == 0)
            {
                var endLine = _input.Line;
                var endColumn = _input.Column;
                // After the line feed is read the input is already on the next line, so a CR spans
                // one column at its own position.
                if (token == Token.CR)
                {
                    endLine = startLine;
                    endColumn = startColumn + 1;
                }
                yylloc = new ParsingLocation(_file, startLine, startColumn, endLine, endColumn);
            }
            // Every token text, replaced ones included, goes into ProcessingToken and becomes the
            // text yyerror keeps.
            _lastTokenText = text;
            ProcessingToken.Add(text);
            return (int)token;
        }

        #endregion
    }
}
