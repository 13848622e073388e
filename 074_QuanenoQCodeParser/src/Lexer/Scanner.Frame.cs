using System;
using System.Collections.Generic;
using System.Globalization;
using QUT.Gppg;

namespace Quaneno.QCode.Parser.Lexer
{
    /// <summary>
    /// The scanner's frame: input buffer, token positions, start conditions and the user code of
    /// its specification that the actions in Scanner.cs call.
    /// </summary>
    /// <remarks>
    /// The DFA tables of this scanner were generated from a lex specification that the project
    /// does not hold. In their place each start condition has a list of patterns (Scanner.Rules.cs),
    /// each naming the accept state whose action in Scanner.cs handles the match; NextState walks
    /// the longest match (the first pattern on a tie) through to that state.
    /// </remarks>
    public sealed partial class Scanner
    {
        #region start conditions

        const int INITIAL = 0;
        const int ACTION_SECTION = 1;
        const int ACTION_FILE_SECTION = 2;
        const int ENVELOPE_FILE_SECTION = 3;
        const int I2C_SECTION = 4;
        const int INPUT_STATE_SECTION = 5;
        const int INSTRUMENT_SECTION = 6;
        const int IR_RECEIVE_SECTION = 7;
        const int IO_SECTION = 8;
        const int MARK_STATE_SECTION = 9;
        const int IOPIN_SECTION = 10;
        const int IOEXPANDER_SECTION = 11;
        const int MUSIC_FILE_SECTION = 12;
        const int MELODY_DATABASE_SECTION = 13;
        const int TOUCHKEY_FILE_SECTION = 14;
        const int LED_STRING_SECTION = 15;
        const int NULL_SECTION = 16;
        const int PATH_SECTION = 17;
        const int OPTION_SECTION = 18;
        const int OUTPUT_STATE_SECTION = 19;
        const int VARIABLE_SECTION = 20;
        const int TABLE_SECTION = 21;
        const int VOICE_FILE_SECTION = 22;
        const int LED_STRIP_SECTION = 23;
        const int GENERIC_PATH_SECTION = 24;
        const int PWMIO_SECTION = 25;
        const int QFID_SECTION = 26;
        const int QIO_SECTION = 27;
        const int RECORD_SECTION = 28;
        const int SPI_FLASH_SECTION = 29;
        const int MEMORY_SECTION = 30;
        const int SPI_SECTION = 31;
        const int STORAGE_VARIABLE_SECTION = 32;
        const int SYMBOL_SECTION = 33;
        const int VR_SECTION = 34;
        const int C_CODE_SECTION = 35;
        const int C_COMMENT_ML = 36;
        const int VARIABLE_STATEMENT = 37;
        const int FILE_PATH_EXPRESSION = 38;
        const int FILE_PATH_ARGS_EXPRESSION = 39;
        const int ERROR_VARIABLE_STATEMENT = 40;
        const int MATRIX_STATEMENT = 41;
        const int MATRIX_EXPRESSION = 42;
        const int IOPUT_MODE_STATEMENT = 43;
        const int IOPUT_MODE_EXPRESSION = 44;
        const int IO_MODE_ARRAY_EXPRESSION = 45;
        const int TABLE_STATEMENT = 46;
        const int TABLE_EXPRESSION = 47;
        const int VARIABLE_EXPRESSION = 48;
        const int ARRAY_EXPRESSION = 49;
        const int PATH_STATEMENT = 50;
        const int GENERIC_PATH_STATEMENT = 51;
        const int I2C_STATEMENT = 52;
        const int IR_RECEIVE_STATEMENT = 53;
        const int MARK_STATE_STATEMENT = 54;
        const int SPI_STATEMENT = 55;
        const int QFID_SECTION_OPTION_VALUE = 56;
        const int StartConditionCount = 57;

        #endregion

        #region frame

        const int maxAccept = 941;
        const int eofNum = 0;
        const int goStart = -1;
        const int EndOfFile = -1;

        /// <summary>
        /// First state of each start condition, and of each start condition at the beginning of a
        /// line: numbers above the accept states, so a start state never runs an action.
        /// </summary>
        const int firstStartState = 1000;
        const int inTokenState = 999;
        static readonly int[] startState = CreateStartStates();
        static readonly int[] anchorState = CreateStartStates();

        struct Context
        {
            public int bPos;
            public int rPos;
            public int cCol;
            public int lNum;
            public int state;
            public int cChr;
        }

        readonly string buffer;
        int bufferPos;
        int readPos;
        int code;
        int cCol = -1;
        int lNum = 1;
        int state;
        int currentScOrd;
        int currentStart = startState[0];
        bool eofFlag;
        Context ctx;

        int tokPos;
        int tokCol;
        int tokLin;
        int tokEPos;
        int tokECol;
        int tokELin;

        string yytextOverride;

        readonly Stack<int> scStack = new Stack<int>();

        public Scanner(string source)
        {
            buffer = source ?? string.Empty;
            GetCode();
        }

        /// <summary>
        /// The parser that errors of the scan go to.
        /// </summary>
        internal QCodeParser Parser { get; set; }

        static int[] CreateStartStates()
        {
            var states = new int[StartConditionCount];
            for (int i = 0; i < states.Length; i++)
            {
                states[i] = firstStartState + i;
            }
            return states;
        }

        /// <summary>
        /// The token returned last, and the brackets open in the statement.
        /// </summary>
        int lastToken;
        int bracketDepth;

        public override int yylex()
        {
            lastToken = Scan();
            if (lastToken == '[')
            {
                bracketDepth++;
            }
            else if (lastToken == ']' && bracketDepth > 0)
            {
                bracketDepth--;
            }
            else if (lastToken == (int)Tokens.LABEL || lastToken > (int)Tokens.Number && lastToken <= (int)Tokens.WaveMarkSectionName)
            {
                bracketDepth = 0;
            }
            return lastToken;
        }

        /// <summary>
        /// Characters of the matched token still to be walked, and the state it ends in.
        /// </summary>
        int tokenRest;
        int tokenAccept;

        int NextState()
        {
            if (state >= firstStartState)
            {
                if (code == EndOfFile)
                {
                    return eofNum;
                }
                int length = Match(currentScOrd, readPos, out tokenAccept);
                if (length == 0)
                {
                    return goStart;
                }
                tokenRest = length - 1;
                return tokenRest == 0 ? tokenAccept : inTokenState;
            }
            if (tokenRest > 0)
            {
                tokenRest--;
                return tokenRest == 0 ? tokenAccept : inTokenState;
            }
            return goStart;
        }

        void GetCode()
        {
            if (code == '\n')
            {
                cCol = -1;
                lNum++;
            }
            readPos = bufferPos;
            if (bufferPos < buffer.Length)
            {
                code = buffer[bufferPos++];
                cCol++;
            }
            else
            {
                code = EndOfFile;
            }
        }

        void MarkToken()
        {
            tokPos = readPos;
            tokLin = lNum;
            tokCol = cCol;
            yytextOverride = null;
        }

        void MarkEnd()
        {
            tokEPos = readPos;
            tokELin = lNum;
            tokECol = cCol;
        }

        void SaveStateAndPos(ref Context ctx)
        {
            ctx.bPos = bufferPos;
            ctx.rPos = readPos;
            ctx.cCol = cCol;
            ctx.lNum = lNum;
            ctx.state = state;
            ctx.cChr = code;
        }

        void RestoreStateAndPos(ref Context ctx)
        {
            bufferPos = ctx.bPos;
            readPos = ctx.rPos;
            cCol = ctx.cCol;
            lNum = ctx.lNum;
            state = ctx.state;
            code = ctx.cChr;
        }

        /// <summary>
        /// Text of the current token; actions may trim it.
        /// </summary>
        public string yytext
        {
            get
            {
                if (yytextOverride == null)
                {
                    yytextOverride = buffer.Substring(tokPos, Math.Max(0, tokEPos - tokPos));
                }
                return yytextOverride;
            }
            set { yytextOverride = value; }
        }

        public int yyleng
        {
            get { return tokEPos - tokPos; }
        }

        /// <summary>
        /// Keeps the first n characters of the token and gives the rest back to the input.
        /// </summary>
        void yyless(int n)
        {
            bufferPos = tokPos;
            cCol = tokCol - 1;
            lNum = tokLin;
            code = '\0';
            for (int i = 0; i <= n; i++)
            {
                GetCode();
            }
            MarkEnd();
            yytextOverride = null;
        }

        int YY_START
        {
            get { return currentScOrd; }
            set
            {
                currentScOrd = value;
                currentStart = startState[value];
            }
        }

        void BEGIN(int next)
        {
            YY_START = next;
        }

        void yy_push_state(int next)
        {
            scStack.Push(currentScOrd);
            BEGIN(next);
        }

        void yy_pop_state()
        {
            if (scStack.Count > 0)
            {
                BEGIN(scStack.Pop());
            }
        }

        #endregion

        #region user code

        /// <summary>
        /// Brace depth inside a [C_Code] section; only the outermost braces reach the parser.
        /// </summary>
        int c_brace_level;

        /// <summary>
        /// Start condition of the section being scanned; statements return to it at their end.
        /// </summary>
        int currentSectionState = NULL_SECTION;

        /// <summary>
        /// A section header: its name, without the brackets, is the token's value and the section's
        /// start condition begins.
        /// </summary>
        int DoSectionToken(Tokens token, int sectionState)
        {
            yylval.sval = yytext.Trim().TrimStart('[').TrimEnd(']').Trim();
            currentSectionState = sectionState;
            BEGIN(sectionState);
            return (int)token;
        }

        int DecimalToken(Tokens token)
        {
            var value = ParseHexaDec(yytext);
            yylval.dval = (int)value;
            yylval.number = new Quaneno.CodeDom.Number(value, yytext);
            return (int)token;
        }

        int FloatToken(Tokens token)
        {
            double value;
            double.TryParse(yytext, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            yylval.fval = (float)value;
            yylval.number = new Quaneno.CodeDom.Number(value, yytext);
            return (int)token;
        }

        /// <summary>
        /// Reads a number written as 0x1F, 1Fh or decimal.
        /// </summary>
        static long ParseHexaDec(string text)
        {
            var s = text.Trim();
            long value;
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                long.TryParse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
                return value;
            }
            if (s.Length > 1 && (s.EndsWith("h") || s.EndsWith("H")))
            {
                long.TryParse(s.Substring(0, s.Length - 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
                return value;
            }
            long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>
        /// Drops the blanks and the quotes around the token.
        /// </summary>
        void TrimYYText()
        {
            yytext = yytext.Trim().Trim('"').Trim();
        }

        int Label(string text, out string name)
        {
            name = text.TrimEnd(':', ' ', '\t');
            return (int)Tokens.LABEL;
        }

        void HandleComment()
        {
            yylval.sval = yytext.Trim().TrimStart(';', '/').Trim();
        }

        /// <summary>
        /// Comments are statements of their own in path bodies, so the editor keeps them there;
        /// elsewhere they are skipped, as is a comment after a ',' that carries the statement on
        /// to the next line.
        /// </summary>
        bool CommentSupports(int startCondition)
        {
            return (startCondition == PATH_STATEMENT || startCondition == GENERIC_PATH_STATEMENT) && lastToken != ',';
        }

        LexLocation TokenSpan()
        {
            return new LexLocation(tokLin, tokCol, tokELin, tokECol);
        }

        void Error(ParserErrorCodes code, LexLocation span)
        {
            Parser?.Error(code, span);
        }

        #endregion
    }
}
