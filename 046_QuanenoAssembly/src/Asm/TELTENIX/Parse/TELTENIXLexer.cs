/*
 * Turns a TELTENIX source stream into tokens for the parser, one token per yylex call, and keeps
 * per-line flags so the same word can scan differently depending on its position. yylex skips
 * blanks and ';' comments, then picks ScanWord, ScanNumber, ScanString, ScanCharacter or
 * ScanOperator by the first character. Every branch ends in Emit, which sets yylloc and yylval,
 * remembers the text for error reports and appends it to ProcessingToken. NewLine resets the flags
 * at each line end, so _statementStart, _inInstructionOperand and _afterDbg only ever describe the
 * current line. The parser calls AcceptToken after each statement to start a fresh ProcessingToken
 * list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.TELTENIX.Parse
{
    /// <summary>
    /// Scanner of the TELTENIX assembly language for TELTENIXParser. Each token's value is an
    /// element: an IdToken for names and quoted strings, a NumberToken or FloatNumberToken for
    /// numbers, a ReservedWordToken for directives and operators.
    /// <para>
    /// The first word of a statement is an INSTRUCTION when the instruction processor knows it,
    /// a directive when it starts with a dot, and a COMMAND otherwise (a macro call, or the name
    /// in "name = value"). "name:" is a LABEL, and "name?:" defines the cheap local label that
    /// "name?" refers to. In the operand of an instruction A, X and Y are the registers.
    /// Conditional branches are skipped by the statements, not here, so every line is scanned.
    /// </para>
    /// </summary>
    internal class TELTENIXLexer : ScanBase
    {
        /// <summary>
        /// Any word that starts with a dot is looked up here, ignoring case. Several spellings
        /// share one token (".byt" and ".byte"; ".import", ".export" and ".global"), and a dotted
        /// word missing from the table is emitted as UNKNOWN rather than as an identifier.
        /// </summary>
        private static readonly Dictionary<string, Tokens> Keywords = new Dictionary<string, Tokens>(StringComparer.OrdinalIgnoreCase)
        {
            { ".autoimport", Tokens.PSEUDO_AUTOIMPORT },
            { ".bss", Tokens.PSEUDO_BSS },
            { ".byte", Tokens.PSEUDO_BYTE }, { ".byt", Tokens.PSEUDO_BYTE },
            { ".case", Tokens.PSEUDO_CASE },
            { ".code", Tokens.PSEUDO_CODE },
            { ".cpu", Tokens.PSEUDO_CPU },
            { ".data", Tokens.PSEUDO_DATA },
            { ".dbg", Tokens.PSEUDO_DBG },
            { ".debuginfo", Tokens.PSEUDO_DEBUGINFO },
            { ".define", Tokens.PSEUDO_DEFINE },
            { ".dword", Tokens.PSEUDO_DWORD },
            { ".else", Tokens.PSEUDO_ELSE },
            { ".elseif", Tokens.PSEUDO_ELSEIF },
            { ".endif", Tokens.PSEUDO_ENDIF },
            { ".endmacro", Tokens.PSEUDO_ENDMACRO }, { ".endmac", Tokens.PSEUDO_ENDMACRO },
            { ".endproc", Tokens.PSEUDO_ENDPROC },
            { ".endrepeat", Tokens.PSEUDO_ENDREPEAT }, { ".endrep", Tokens.PSEUDO_ENDREPEAT },
            { ".endscope", Tokens.PSEUDO_ENDSCOPE },
            { ".endstruct", Tokens.PSEUDO_ENDSTRUCT },
            { ".set", Tokens.PSEUDO_LABEL_EQU },
            { ".error", Tokens.PSEUDO_ERROR },
            { ".import", Tokens.PSEUDO_EXTERN }, { ".export", Tokens.PSEUDO_EXTERN }, { ".global", Tokens.PSEUDO_EXTERN },
            { ".importzp", Tokens.PSEUDO_EXTERNZP }, { ".exportzp", Tokens.PSEUDO_EXTERNZP }, { ".globalzp", Tokens.PSEUDO_EXTERNZP },
            { ".fopt", Tokens.PSEUDO_FOPT },
            { ".forceimport", Tokens.PSEUDO_FORCEIMPORT },
            { ".if", Tokens.PSEUDO_IF },
            { ".ifblank", Tokens.PSEUDO_IFBLANK },
            { ".ifdef", Tokens.PSEUDO_IFDEF },
            { ".ifnblank", Tokens.PSEUDO_IFNBLANK },
            { ".ifndef", Tokens.PSEUDO_IFNDEF },
            { ".incbin", Tokens.PSEUDO_INCBIN },
            { ".include", Tokens.PSEUDO_INCLUDE },
            { ".local", Tokens.PSEUDO_LOCAL },
            { ".macpack", Tokens.PSEUDO_MACPACK },
            { ".macro", Tokens.PSEUDO_MACRO }, { ".mac", Tokens.PSEUDO_MACRO },
            { ".org", Tokens.PSEUDO_ORG },
            { ".proc", Tokens.PSEUDO_PROC },
            { ".repeat", Tokens.PSEUDO_REPEAT },
            { ".res", Tokens.PSEUDO_RES },
            { ".scope", Tokens.PSEUDO_SCOPE },
            { ".segment", Tokens.PSEUDO_SEGMENT },
            { ".setcpu", Tokens.PSEUDO_SETCPU },
            { ".smart", Tokens.PSEUDO_SMART },
            { ".string", Tokens.PSEUDO_STRING },
            { ".struct", Tokens.PSEUDO_STRUCT },
            { ".tag", Tokens.PSEUDO_TAG },
            { ".word", Tokens.PSEUDO_WORD }, { ".addr", Tokens.PSEUDO_WORD },
            { ".zeropage", Tokens.PSEUDO_ZEROPAGE },
            { ".list", Tokens.PSEUDO_LISTOUT },
            { ".unlockrsvmem", Tokens.PSEUDO_UNLOCKRSVMEM },
            { ".nocfgblk", Tokens.PSEUDO_NOCFGBLK },
            { ".bankbyte", Tokens.FUNC_BANKBYTE },
            { ".defined", Tokens.FUNC_DEFINED },
            { ".hibyte", Tokens.FUNC_HIBYTE },
            { ".lobyte", Tokens.FUNC_LOBYTE },
            { ".paramcount", Tokens.FUNC_PARAMCOUNT },
            { ".blank", Tokens.FUNC_BLANK },
            { ".mod", Tokens.OP_MOD },
            { ".bitand", Tokens.OP_BIT_AND },
            { ".bitor", Tokens.OP_BIT_OR },
            { ".bitxor", Tokens.OP_BIT_XOR },
            { ".bitnot", Tokens.OP_BIT_NOT },
            { ".shl", Tokens.OP_LSHIFT },
            { ".shr", Tokens.OP_RSHIFT },
            { ".and", Tokens.OP_BOOL_AND },
            { ".or", Tokens.OP_BOOL_OR },
            { ".xor", Tokens.OP_BOOL_XOR },
            { ".not", Tokens.OP_BOOL_NOT },
            { ".round", Tokens.OP_ROUND },
            { ".floor", Tokens.OP_FLOOR },
            { ".ceil", Tokens.OP_CEIL },
        };

        /// <summary>
        /// Words that follow .dbg.
        /// </summary>
        private static readonly Dictionary<string, Tokens> DebugWords = new Dictionary<string, Tokens>(StringComparer.OrdinalIgnoreCase)
        {
            { "file", Tokens.DBG_FILE },
            { "func", Tokens.DBG_FUNC },
            { "line", Tokens.DBG_LINE },
            { "sym", Tokens.DBG_SYM },
        };

        /// <summary>
        /// Consulted only for its instruction processor. It may be null, and then no word is ever
        /// an instruction and every statement's first word becomes a COMMAND.
        /// </summary>
        private readonly TELTENIXAssemblingContext _context;
        /// <summary>
        /// File index stored in every ParsingLocation this scanner builds.
        /// </summary>
        private readonly int _file;
        private readonly LexerInput _input;

        /// <summary>
        /// True until the first word of the statement; a label leaves it true.
        /// </summary>
        private bool _statementStart = true;

        /// <summary>
        /// True until the first token of the line; a line that had tokens ends with CR.
        /// </summary>
        private bool _lineStart = true;

        /// <summary>
        /// Set when the statement's first word is an instruction, so that A, X and Y later on the
        /// same line become register tokens; NewLine clears it.
        /// </summary>
        private bool _inInstructionOperand;
        /// <summary>
        /// Set by the .dbg keyword. The very next word is tried against DebugWords, and the flag is
        /// cleared whether or not it matches.
        /// </summary>
        private bool _afterDbg;
        /// <summary>
        /// Text of the last emitted token, copied into CurrentErrorToken when the parser reports an
        /// error; empty after EOF.
        /// </summary>
        private string _lastTokenText = "";

        /// <summary>
        /// The stream is wrapped in a LexerInput that tracks line, column and progress.
        /// ProcessingToken and CurrentErrorToken start empty so the parser can read them before the
        /// first token.
        /// </summary>
        public TELTENIXLexer(Stream stream, int file, TELTENIXAssemblingContext context)
        {
            _input = new LexerInput(stream);
            _file = file;
            _context = context;
            ProcessingToken = new List<string>();
            CurrentErrorToken = "";
        }

        /// <summary>
        /// The texts read since the last accepted statement, whitespace runs included (except the
        /// indentation of the line).
        /// </summary>
        public List<string> ProcessingToken { get; private set; }

        /// <summary>
        /// The token the parser stopped at in its last syntax error.
        /// </summary>
        public string CurrentErrorToken { get; private set; }

        /// <summary>
        /// Called by the parser after each statement.
        /// </summary>
        public void AcceptToken()
        {
            // A new list is assigned rather than the old one cleared, so a list the caller already
            // holds keeps the finished statement's texts.
            ProcessingToken = new List<string>();
            CurrentErrorToken = "";
        }

        /// <summary>
        /// Share of the file read so far, from 0 to 1, for the progress report.
        /// </summary>
        public double GetPercentage()
        {
            return _input.Percentage;
        }

        /// <summary>
        /// The format and arguments are ignored; only the text of the token emitted last is kept,
        /// for the caller to show beside its own message.
        /// </summary>
        public override void yyerror(string format, params object[] args)
        {
            CurrentErrorToken = _lastTokenText;
        }

        public override int yylex()
        {
            // The loop repeats only after a comment; every other branch returns a token.
            while (true)
            {
                // Cleared so that EOF, the one token not built through Emit, carries no value.
                yylval = null;
                // Blanks are consumed before the position is taken, so a token starts at its first
                // character and not at the whitespace before it.
                SkipBlanks();
                var startLine = _input.Line;
                var startColumn = _input.Column;
                var c = _input.Peek();

                // At end of input, a last line with tokens but no trailing newline first gets a
                // synthesized CR. NewLine then sets _lineStart, so the next call returns EOF. For
                // "nop" with no newline the parser sees INSTRUCTION, CR, EOF.
                if (c < 0)
                {
                    if (!_lineStart)
                    {
                        return NewLine(startLine, startColumn);
                    }
                    yylloc = new ParsingLocation(_file, startLine, startColumn, startLine, startColumn);
                    _lastTokenText = "";
                    return (int)Tokens.EOF;
                }

                // Every newline yields CR, even on an empty or comment-only line, because this
                // branch does not look at _lineStart.
                if (c == '\n')
                {
                    _input.Read();
                    return NewLine(startLine, startColumn);
                }

                // The comment is read up to the newline but the newline is left unread, so the
                // next pass emits this line's CR. The comment text never reaches ProcessingToken.
                if (c == ';')
                {
                    _input.ReadWhile(ch => ch != '\n');
                    continue;
                }

                // Set only after the comment check, so a line of blanks and a comment still counts
                // as having no tokens at end of input. From here on, blanks on this line are kept
                // in ProcessingToken.
                _lineStart = false;

                if (IsIdentifierStart(c))
                {
                    return ScanWord(startLine, startColumn);
                }

                // A '$' or '%' starts a number only when a fitting digit follows. Otherwise '%'
                // goes to ScanOperator as OP_MOD, and '$' as UNKNOWN.
                if (char.IsDigit((char)c) || (c == '$' && IsHexDigit(_input.Peek(1))) || (c == '%' && (_input.Peek(1) == '0' || _input.Peek(1) == '1')))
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

                return ScanOperator(startLine, startColumn);
            }
        }

        private void SkipBlanks()
        {
            // '\n' is left out because it ends the line and is scanned as CR.
            var blanks = _input.ReadWhile(ch => ch == ' ' || ch == '\t' || ch == '\r' || ch == '\f' || ch == '\v');
            // Indentation is dropped because _lineStart is still true before the line's first
            // token. Blanks between tokens are kept so ProcessingToken rebuilds the statement
            // text.
            if (blanks.Length > 0 && !_lineStart)
            {
                ProcessingToken.Add(blanks);
            }
        }

        private static bool IsIdentifierStart(int c)
        {
            // Dot and '@' are allowed, so directives such as ".byte" arrive here as words and
            // names like "a.b" or "@x" stay one word. Digits are excluded so that numbers go to
            // ScanNumber.
            return char.IsLetter((char)c) || c == '_' || c == '.' || c == '@';
        }

        private static bool IsIdentifierPart(int c)
        {
            return char.IsLetterOrDigit((char)c) || c == '_' || c == '.' || c == '@';
        }

        private static bool IsHexDigit(int c)
        {
            return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }

        /// <summary>
        /// Reads the whole word, then classifies it by the line state. After .dbg it may be a debug
        /// word; a dotted word is a directive or UNKNOWN; at the statement start it is a LABEL,
        /// INSTRUCTION or COMMAND; later it is a cheap label reference, a register or an
        /// IDENTIFIER.
        /// </summary>
        private int ScanWord(int startLine, int startColumn)
        {
            var sb = new StringBuilder();
            sb.Append((char)_input.Read());
            sb.Append(_input.ReadWhile(IsIdentifierPart));
            var word = sb.ToString();

            // A word after .dbg that is not in DebugWords falls through and is classified like any
            // other word.
            if (_afterDbg)
            {
                _afterDbg = false;
                Tokens dbg;
                if (DebugWords.TryGetValue(word, out dbg))
                {
                    return EmitReserved(dbg, word, startLine, startColumn);
                }
            }

            Tokens keyword;
            if (word.StartsWith(".", StringComparison.Ordinal))
            {
                // A directive ends the statement start, so in ".byte x" the x is an identifier,
                // and no word after a dotted word is taken as an instruction.
                _statementStart = false;
                if (Keywords.TryGetValue(word, out keyword))
                {
                    // Only .dbg sets the flag, so that just its next word is checked against
                    // DebugWords.
                    _afterDbg = keyword == Tokens.PSEUDO_DBG;
                    return EmitReserved(keyword, word, startLine, startColumn);
                }
                return EmitReserved(Tokens.UNKNOWN, word, startLine, startColumn);
            }

            // A trailing '?' makes a cheap local label.
            var cheap = false;
            // The '?' must follow the word directly. In "loop ?" the '?' is left for ScanOperator,
            // which emits it as UNKNOWN.
            if (_input.Peek() == '?')
            {
                sb.Append((char)_input.Read());
                cheap = true;
            }

            // Still true after a label, so in "loop: lda #1" the word lda is tested as an
            // instruction.
            if (_statementStart)
            {
                // "name:" defines a label and "name?:" a cheap local label; ":=" is an assignment.
                if (_input.Peek() == ':' && _input.Peek(1) != '=')
                {
                    // The colon is consumed here. The token's name is the bare word, while its
                    // text keeps any '?' and the ':' so that ProcessingToken matches the source.
                    _input.Read();
                    var text = sb.ToString() + ":";
                    return EmitId(cheap ? Tokens.CHEAPLABEL : Tokens.LABEL, word, text, startLine, startColumn);
                }
                // Cleared before the instruction test, so no later word on this line counts as the
                // statement start.
                _statementStart = false;
                // A word ending in '?' is never an instruction. It becomes a COMMAND, as does any
                // first word the processor does not know, such as the name in "count = 3".
                if (!cheap && IsInstruction(word))
                {
                    _inInstructionOperand = true;
                    return EmitId(Tokens.INSTRUCTION, word, word, startLine, startColumn);
                }
                return EmitId(Tokens.COMMAND, sb.ToString(), sb.ToString(), startLine, startColumn);
            }

            // Past the statement start, a word with '?' is a reference to a cheap local label.
            if (cheap)
            {
                return EmitId(Tokens.CHEAPLABEL, sb.ToString(), sb.ToString(), startLine, startColumn);
            }

            if (_inInstructionOperand)
            {
                // Case is ignored, so "a" and "A" both give the A register, but only in an
                // instruction's operand; in "count = a" the a is an IDENTIFIER.
                switch (word.ToLowerInvariant())
                {
                    case "a":
                        return EmitReserved(Tokens.A, word, startLine, startColumn);
                    case "x":
                        return EmitReserved(Tokens.X, word, startLine, startColumn);
                    case "y":
                        return EmitReserved(Tokens.Y, word, startLine, startColumn);
                }
            }
            return EmitId(Tokens.IDENTIFIER, word, word, startLine, startColumn);
        }

        private bool IsInstruction(string word)
        {
            // False when there is no context or no instruction processor.
            var processor = _context?.InstructionProcessor;
            return processor != null && processor.IsInstruction(word);
        }

        /// <summary>
        /// Decimal by default; $1F and 0x1F are hexadecimal, %101 binary.
        /// </summary>
        private int ScanNumber(int startLine, int startColumn)
        {
            var c = _input.Peek();
            string text;
            long value = 0;
            var ok = true;
            if (c == '$' || c == '%')
            {
                var prefix = (char)_input.Read();
                // Letters are read along with digits, so "$1G" becomes one UNKNOWN token rather
                // than a number followed by a word.
                var digits = _input.ReadWhile(ch => char.IsLetterOrDigit((char)ch));
                text = prefix + digits;
                // $1F gives 31 and %101 gives 5.
                ok = TryParseRadix(digits, prefix == '$' ? 16 : 2, out value);
            }
            else
            {
                // The same letter-and-digit run, so "0x1F" and "1Fh" are read whole before the
                // prefix or suffix is examined.
                text = _input.ReadWhile(ch => char.IsLetterOrDigit((char)ch));
                // A float needs a decimal integer part, a dot and a digit right after the dot:
                // "1.5" becomes FLOAT 1.5. "0x1.5" fails the decimal test and stays hexadecimal
                // 0x1, leaving ".5" for the next word. Math.Max keeps the end-of-input value -1
                // from being cast to a char.
                if (_input.Peek() == '.' && char.IsDigit((char)Math.Max(0, _input.Peek(1))) && TryParseRadix(text, 10, out value))
                {
                    var sb = new StringBuilder(text);
                    sb.Append((char)_input.Read());
                    sb.Append(_input.ReadWhile(ch => char.IsDigit((char)ch)));
                    var floatText = sb.ToString();
                    // The invariant culture makes the dot the decimal separator whatever the
                    // machine's locale.
                    var number = double.Parse(floatText, CultureInfo.InvariantCulture);
                    return Emit(Tokens.FLOAT, floatText, new FloatNumberToken(null, floatText, number), startLine, startColumn);
                }
                var lower = text.ToLowerInvariant();
                // "0x" is tested before the "h" suffix, and anything else is decimal. "0x1F" and
                // "1fh" give 31, "12h" gives 18, "12" gives 12, and "12a" fails and becomes
                // UNKNOWN.
                if (lower.StartsWith("0x", StringComparison.Ordinal))
                {
                    ok = TryParseRadix(lower.Substring(2), 16, out value);
                }
                else if (lower.EndsWith("h", StringComparison.Ordinal))
                {
                    ok = TryParseRadix(lower.Substring(0, lower.Length - 1), 16, out value);
                }
                else
                {
                    ok = TryParseRadix(lower, 10, out value);
                }
            }
            if (!ok)
            {
                // A digit outside its radix is not reported here; the literal reaches the parser
                // as one UNKNOWN token carrying its source text.
                return EmitReserved(Tokens.UNKNOWN, text, startLine, startColumn);
            }
            // The cast keeps only the low 32 bits, so a wider literal wraps: $100000000 gives 0.
            return Emit(Tokens.NUMBER, text, new NumberToken(null, text, unchecked((int)value)), startLine, startColumn);
        }

        /// <summary>
        /// Accumulates digit by digit in the given radix: "1f" in radix 16 is 1*16+15 = 31. Empty
        /// text fails, so "0x" with no digits is UNKNOWN.
        /// </summary>
        private static bool TryParseRadix(string digits, int radix, out long value)
        {
            value = 0;
            if (digits.Length == 0)
            {
                return false;
            }
            foreach (var ch in digits.ToLowerInvariant())
            {
                // Any character other than 0-9 or a-f maps to 99, which is above every radix used
                // here (2, 10 and 16), so it always fails the check below.
                var d = ch >= '0' && ch <= '9' ? ch - '0' : ch >= 'a' && ch <= 'f' ? ch - 'a' + 10 : 99;
                if (d >= radix)
                {
                    return false;
                }
                // A value beyond the range of long wraps instead of throwing.
                value = unchecked(value * radix + d);
            }
            return true;
        }

        /// <summary>
        /// The contents run to the next double quote with no escape handling, so a string cannot
        /// contain '"'. An unterminated string stops before the newline and is still a STRING
        /// token. The token's name is the contents without quotes, while its text keeps them.
        /// </summary>
        private int ScanString(int startLine, int startColumn)
        {
            var raw = new StringBuilder();
            raw.Append((char)_input.Read());
            var text = _input.ReadWhile(ch => ch != '"' && ch != '\n');
            raw.Append(text);
            if (_input.Peek() == '"')
            {
                raw.Append((char)_input.Read());
            }
            return EmitId(Tokens.STRING, text, raw.ToString(), startLine, startColumn);
        }

        /// <summary>
        /// A character in single quotes is its code: 'A' is 65.
        /// </summary>
        private int ScanCharacter(int startLine, int startColumn)
        {
            var raw = new StringBuilder();
            raw.Append((char)_input.Read());
            // Exactly one character must sit between the quotes. For 'AB', or an opening quote at
            // the line end, only the opening quote is consumed and emitted as UNKNOWN, and
            // scanning resumes at the next character.
            if (_input.Peek() < 0 || _input.Peek() == '\n' || _input.Peek(1) != '\'')
            {
                return EmitReserved(Tokens.UNKNOWN, raw.ToString(), startLine, startColumn);
            }
            var ch = (char)_input.Read();
            raw.Append(ch);
            raw.Append((char)_input.Read());
            // The token text keeps both quotes, so 'A' is recorded as three characters with the
            // value 65.
            return Emit(Tokens.NUMBER, raw.ToString(), new NumberToken(null, raw.ToString(), ch), startLine, startColumn);
        }

        private int ScanOperator(int startLine, int startColumn)
        {
            var c = (char)_input.Read();
            var next = _input.Peek();
            var text = c.ToString();
            Tokens token;
            var twoChars = false;
            switch (c)
            {
                case '+': token = Tokens.OP_ADD; break;
                case '-': token = Tokens.OP_SUB; break;
                case '*': token = Tokens.OP_MUL; break;
                case '/': token = Tokens.OP_DIV; break;
                case '%': token = Tokens.OP_MOD; break;
                case '~': token = Tokens.OP_BIT_NOT; break;
                case '^': token = Tokens.OP_BIT_XOR; break;
                case '=': token = Tokens.OP_EQUAL; break;
                case ',': token = Tokens.COMMA; break;
                case '(': token = Tokens.LQUOTE; break;
                case ')': token = Tokens.RQUOTE; break;
                case '#': token = Tokens.IMMEDIATE_PREFIX; break;
                // ":=" is an assignment. A lone colon, as in "name :" with a blank before it, is
                // COLON.
                case ':':
                    twoChars = next == '=';
                    token = twoChars ? Tokens.PSEUDO_EQU : Tokens.COLON;
                    break;
                case '&':
                    twoChars = next == '&';
                    token = twoChars ? Tokens.OP_BOOL_AND : Tokens.OP_BIT_AND;
                    break;
                case '|':
                    twoChars = next == '|';
                    token = twoChars ? Tokens.OP_BOOL_OR : Tokens.OP_BIT_OR;
                    break;
                // '!' never pairs, so "!=" scans as OP_BOOL_NOT followed by OP_EQUAL.
                case '!':
                    token = Tokens.OP_BOOL_NOT;
                    break;
                case '<':
                    // "<>" means not-equal, alongside "<<" and "<="; "<" alone is OP_LESS.
                    twoChars = next == '<' || next == '=' || next == '>';
                    token = next == '<' ? Tokens.OP_LSHIFT : next == '=' ? Tokens.OP_LESS_EQUAL : next == '>' ? Tokens.OP_NOT_EQUAL : Tokens.OP_LESS;
                    break;
                case '>':
                    twoChars = next == '>' || next == '=';
                    token = next == '>' ? Tokens.OP_RSHIFT : next == '=' ? Tokens.OP_GREATER_EQUAL : Tokens.OP_GREATER;
                    break;
                // Any other character, including a lone '$', is consumed and emitted as a
                // one-character UNKNOWN, so scanning always moves forward.
                default:
                    token = Tokens.UNKNOWN;
                    break;
            }
            // The second character is read only now, after the token is chosen, because the
            // lookahead above only peeked.
            if (twoChars)
            {
                text += (char)_input.Read();
            }
            return EmitReserved(token, text, startLine, startColumn);
        }

        /// <summary>
        /// Resets every per-line flag, so each new line starts at the statement start, with no
        /// instruction operand and no pending .dbg.
        /// </summary>
        private int NewLine(int line, int column)
        {
            _lineStart = true;
            _statementStart = true;
            _inInstructionOperand = false;
            _afterDbg = false;
            return EmitReserved(Tokens.CR, "\n", line, column);
        }

        /// <summary>
        /// The IdToken carries the name the parser uses (a label without its colon, a string
        /// without quotes). The text is the source spelling kept for error reports and
        /// ProcessingToken.
        /// </summary>
        private int EmitId(Tokens token, string name, string text, int startLine, int startColumn)
        {
            return Emit(token, text, new IdToken(null, name), startLine, startColumn);
        }

        private int EmitReserved(Tokens token, string text, int startLine, int startColumn)
        {
            return Emit(token, text, new ReservedWordToken(null, text), startLine, startColumn);
        }

        private int Emit(Tokens token, string text, IElement value, int startLine, int startColumn)
        {
            var endLine = _input.Line;
            var endColumn = _input.Column;
            // CR gets a one-column span at its own start; otherwise its end would point into the
            // next line, since the newline was already read.
            if (token == Tokens.CR)
            {
                endLine = startLine;
                endColumn = startColumn + 1;
            }
            yylloc = new ParsingLocation(_file, startLine, startColumn, endLine, endColumn);
            value.Location = yylloc;
            yylval = value;
            _lastTokenText = text;
            // Every token's text is appended, CR included, so ProcessingToken holds the
            // statement's source pieces in order until AcceptToken replaces the list.
            ProcessingToken.Add(text);
            return (int)token;
        }
    }
}
