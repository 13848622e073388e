using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;

using System.IO;
using System.CodeDom.Compiler;
using Quaneno.QCode.Syntax;

namespace  Quaneno.QCode.Syntax.Parser 
{
	[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7.2")]
	[System.CLSCompliant(false)]
        public partial class QCodeLexer : Lexer 
	{
        
        public const int OPTION_V30 = 1, OPTION_V45 = 2, OPTION_FD = 3, OPTION_PW = 4, OPTION_PS = 5, OPTION_FREQ_38 = 6, 
            OPTION_FREQ_55 = 7, OPTION_FREQ_125 = 8, C_RAW_TEXT = 9, PORT = 10, PIN = 11, TIME_S = 12, TIME_MS = 13, 
            TIME_US = 14, TIME_SEC = 15, SIZE = 16, MHZ = 17, KHZ = 18, HZ = 19, PERCENT = 20, NUMBER = 21, FLOAT = 22, 
            CH = 23, ID_BIT = 24, SIMPLE_FILENAME = 25, GND = 26, VDD = 27, IR_PATH_NAME = 28, SWITCH = 29, FOR = 30, 
            IF = 31, ELSE = 32, STEP = 33, IN = 34, DO = 35, WHILE = 36, PATH_NOTE = 37, ID = 38, ALIASSUB = 39, ALIAS = 40, 
            AT = 41, COMMA = 42, FROM_TO = 43, COLON = 44, EQU = 45, ADD = 46, SUB = 47, AND = 48, OR = 49, XOR = 50, 
            NOT = 51, NOT_EQU = 52, GREATER = 53, GREATER_EQUAL = 54, LESS = 55, LESS_EQUAL = 56, QUESTION = 57, 
            LSHIFT = 58, RSHIFT = 59, STAR = 60, SLASH = 61, MODULO = 62, ADDEQU = 63, SUBEQU = 64, INC = 65, DEC = 66, 
            LBRACE = 67, RBRACE = 68, LQUOTE = 69, RQUOTE = 70, LBRACKET = 71, RBRACKET = 72, STRING = 73, WS = 74, 
            NL = 75, COMMENT = 76, OTHER = 77, ACTION_SECTION = 78, ACTIONIO_SECTION = 79, ACTIONMARK_SECTION = 80, 
            ASM_SECTION = 81, BACKGROUND1_SECTION = 82, BACKGROUND2_SECTION = 83, BACKGROUND3_SECTION = 84, CORE_SECTION = 85, 
            ENVELOPE_SECTION = 86, IO_SECTION = 87, IO_EXPANDER_SECTION = 88, IOPIN_SECTION = 89, INPUT_STATE_SECTION = 90, 
            INPUT_STATE_EXP0_SECTION = 91, INPUT_STATE_EXP1_SECTION = 92, INPUT_STATE_EXP2_SECTION = 93, INPUT_STATE_EXP3_SECTION = 94, 
            INSTRUMENT_SECTION = 95, INTERRUPT_SECTION = 96, IR_RECEIVE_SECTION = 97, LEDSTRING_SECTION = 98, LEDSTRIP_SECTION = 99, 
            MACRO_SECTION = 100, MDB_SECTION = 101, MELODYMARK_STATE_SECTION = 102, MEMORY_SECTION = 103, MUSIC_SECTION = 104, 
            NOTEON_SECTION = 105, OPTION_SECTION = 106, OUTPUT_STATE_SECTION = 107, OUTPUT_STATE_EXP0_SECTION = 108, OUTPUT_STATE_EXP1_SECTION = 109, 
            OUTPUT_STATE_EXP2_SECTION = 110, OUTPUT_STATE_EXP3_SECTION = 111, PATH_SECTION = 112, PWMIO_SECTION = 113, 
            PWMIO_MARK_SECTION = 114, QIO_SECTION = 115, QIO_CUSTOM_SECTION = 116, RECORD_SECTION = 117, SENTENCE_SECTION = 118, 
            SPI_FLASH_SECTION = 119, SUBROUTINE_SECTION = 120, STORAGE_VARIABLE_SECTION = 121, SYMBOL_SECTION = 122, 
            TABLE_SECTION = 123, TOUCHKEY_FILE_SECTION = 124, VARIABLE_SECTION = 125, VOICE_FILE_SECTION = 126, VR_SECTION = 127, 
            WAVE_MARK_SECTION = 128, C_CODE_SECTION = 129, QFID_SECTION = 130, OPTION_WS = 131, OPTION_NL = 132, OPTION_COMMENT = 133, 
            STATE_COMMENT = 134, STATE_UNKNOWN = 135, VF_WS = 136, VF_COMMENT = 137, VF_OTHER = 138, 
            VR_WS = 139, VR_NL = 140, VR_COMMENT = 141, VFP_WS = 142, VFP_COMMENT = 143, VFP_UNKNOWN = 144, ASM_WS = 145, 
            ASM_LINE = 146, ASM_NL = 147, LS_WS = 148, LS_COMMENT = 149, LS_OTHER = 150, LSF_WS = 151, LSF_COMMENT = 152, 
            LSF_UNKNOWN = 153;

        public const int
            NEWLINE = 2, WHITE = 3;

        public const int
            OPTION_RAW_TEXT = 1, STATE_PATH = 2, VOICE_FILE = 3, VR_VALUE = 4, VOICE_FILE_PARAM = 5, ASM_BODY = 6, 
            LEDSTR_VALUE = 7, LEDSTRIP_FILE_PARAM = 8;
        public static string[] channelNames = {
		"DEFAULT_TOKEN_CHANNEL", "HIDDEN"
	};

        public static string[] modeNames = {
		"DEFAULT_MODE", "NEWLINE", "WHITE", "OPTION_RAW_TEXT", "STATE_PATH", 
		"VOICE_FILE", "VR_VALUE", "VOICE_FILE_PARAM", "ASM_BODY", "LEDSTR_VALUE", 
		"LEDSTRIP_FILE_PARAM"
	};

        private int currentSection;

        private bool isOptionSection()
        {
            return currentSection == OPTION_SECTION;
        }

        private bool isFileSection()
        {
            return currentSection == VOICE_FILE_SECTION
                || currentSection == ACTION_SECTION
                || currentSection == MUSIC_SECTION
                || currentSection == ENVELOPE_SECTION
                || currentSection == MEMORY_SECTION
                || currentSection == INSTRUMENT_SECTION
                || currentSection == LEDSTRING_SECTION
                || currentSection == CORE_SECTION;
        }

        private bool isVrSection()
        {
            return currentSection == VR_SECTION;
        }

        private bool isIoSection()
        {
            return currentSection == IO_SECTION
                || currentSection == IO_EXPANDER_SECTION;
        }
        private bool isIoPinSection()
        {
            return currentSection == IOPIN_SECTION;
        }

        private bool isIrReceiveSection()
        {
            return currentSection == IR_RECEIVE_SECTION;
        }

        private bool isCCodeSection()
        {
            return currentSection == C_CODE_SECTION;
        }

        private bool isAsmSection()
        {
            return currentSection == ASM_SECTION
                || currentSection == QIO_CUSTOM_SECTION;
        }

        private bool isRecordSection()
        {
            return currentSection == RECORD_SECTION;
        }

        private bool isPathSection()
        {
            return currentSection == PATH_SECTION
                || currentSection == INTERRUPT_SECTION 
                || currentSection == BACKGROUND1_SECTION 
                || currentSection == BACKGROUND2_SECTION 
                || currentSection == BACKGROUND3_SECTION 
                || currentSection == IR_RECEIVE_SECTION 
                || currentSection == SENTENCE_SECTION
                || currentSection == SUBROUTINE_SECTION
                || currentSection == MACRO_SECTION;
        }

        private bool isFileNameSection()
        {
            return currentSection == MDB_SECTION
                || currentSection == SPI_FLASH_SECTION 
                || currentSection == TOUCHKEY_FILE_SECTION;
        }


        private bool isStateSection()
        {
            return currentSection == QFID_SECTION
                || currentSection == INPUT_STATE_SECTION;
        }

        private bool isLedStripSection()
        {
            return currentSection == LEDSTRIP_SECTION;
        }

        public static readonly string[] ruleNames = {
		"OPTION_V30", "OPTION_V45", "OPTION_FD", "OPTION_PW", "OPTION_PS", "OPTION_FREQ_38", 
		"OPTION_FREQ_55", "OPTION_FREQ_125", "C_RAW_TEXT", "PORT", "PIN", "TIME_S", 
		"TIME_MS", "TIME_US", "TIME_SEC", "SIZE", "MHZ", "KHZ", "HZ", "PERCENT", 
		"NUMBER", "FLOAT", "CH", "ID_BIT", "SIMPLE_FILENAME", "GND", "VDD", "IR_PATH_NAME", 
		"SWITCH", "FOR", "IF", "ELSE", "STEP", "IN", "DO", "WHILE", "PATH_NOTE", 
		"ID", "ALIASSUB", "ALIAS", "AT", "COMMA", "FROM_TO", "COLON", "EQU", "ADD", 
		"SUB", "AND", "OR", "XOR", "NOT", "NOT_EQU", "GREATER", "GREATER_EQUAL", 
		"LESS", "LESS_EQUAL", "QUESTION", "LSHIFT", "RSHIFT", "STAR", "SLASH", 
		"MODULO", "ADDEQU", "SUBEQU", "INC", "DEC", "LBRACE", "RBRACE", "LQUOTE", 
		"RQUOTE", "LBRACKET", "RBRACKET", "STRING", "WS", "NL", "COMMENT", "OTHER", 
		"ACTION_SECTION", "ACTIONIO_SECTION", "ACTIONMARK_SECTION", "ASM_SECTION", 
		"BACKGROUND1_SECTION", "BACKGROUND2_SECTION", "BACKGROUND3_SECTION", "CORE_SECTION", 
		"ENVELOPE_SECTION", "IO_SECTION", "IO_EXPANDER_SECTION", "IOPIN_SECTION", 
		"INPUT_STATE_SECTION", "INPUT_STATE_EXP0_SECTION", "INPUT_STATE_EXP1_SECTION", 
		"INPUT_STATE_EXP2_SECTION", "INPUT_STATE_EXP3_SECTION", "INSTRUMENT_SECTION", 
		"INTERRUPT_SECTION", "IR_RECEIVE_SECTION", "LEDSTRING_SECTION", "LEDSTRIP_SECTION", 
		"MACRO_SECTION", "MDB_SECTION", "MELODYMARK_STATE_SECTION", "MEMORY_SECTION", 
		"MUSIC_SECTION", "NOTEON_SECTION", "OPTION_SECTION", "OUTPUT_STATE_SECTION", 
		"OUTPUT_STATE_EXP0_SECTION", "OUTPUT_STATE_EXP1_SECTION", "OUTPUT_STATE_EXP2_SECTION", 
		"OUTPUT_STATE_EXP3_SECTION", "PATH_SECTION", "PWMIO_SECTION", "PWMIO_MARK_SECTION", 
		"QIO_SECTION", "QIO_CUSTOM_SECTION", "RECORD_SECTION", "SENTENCE_SECTION", 
		"SPI_FLASH_SECTION", "SUBROUTINE_SECTION", "STORAGE_VARIABLE_SECTION", 
		"SYMBOL_SECTION", "TABLE_SECTION", "TOUCHKEY_FILE_SECTION", "VARIABLE_SECTION", 
		"VOICE_FILE_SECTION", "VR_SECTION", "WAVE_MARK_SECTION", "C_CODE_SECTION", 
		"QFID_SECTION", "OPTION_WS", "OPTION_NL", "OPTION_COMMENT", "STATE_COMMENT", 
		"STATE_UNKNOWN", "VF_WS", "VF_COMMENT", "VF_OTHER", "VR_WS", "VR_NL", 
		"VR_COMMENT", "VFP_WS", "VFP_COMMENT", "VFP_UNKNOWN", "ASM_WS", "ASM_LINE", 
		"ASM_NL", "LS_WS", "LS_COMMENT", "LS_OTHER", "LSF_WS", "LSF_COMMENT", 
		"LSF_UNKNOWN"
	};


	    private static readonly string[] _LiteralNames = {
		null, null, null, null, null, null, null, null, null, null, null, null, 
		null, null, null, null, null, null, null, null, null, null, null, null, 
		null, null, null, null, null, null, "'for'", "'if'", "'else'", "'step'", "'in'", 
		"'do'", "'while'", null, null, null, "alias", "'@'", "','", "'..'", "':'", "'='", 
		"'+'", "'-'", "'&'", "'|'", "'^'", "'!'", "'!='", "'>'", "'>='", "'<'", 
		"'<='", "'?'", "'<<'", "'>>'", "'*'", "'/'", "'%'", "'+='", "'-='", "'++'", 
		"'--'", "'{'", "'}'", "'('", "')'", "'['", "']'"
	};
	    private static readonly string[] _SymbolicNames = {
		null, "OPTION_V30", "OPTION_V45", "OPTION_FD", "OPTION_PW", "OPTION_PS", 
		"OPTION_FREQ_38", "OPTION_FREQ_55", "OPTION_FREQ_125", "C_RAW_TEXT", "PORT", 
		"PIN", "TIME_S", "TIME_MS", "TIME_US", "TIME_SEC", "SIZE", "MHZ", "KHZ", 
		"HZ", "PERCENT", "NUMBER", "FLOAT", "CH", "ID_BIT", "SIMPLE_FILENAME", 
		"GND", "VDD", "IR_PATH_NAME", "SWITCH", "FOR", "IF", "ELSE", "STEP", "IN", 
		"DO", "WHILE", "PATH_NOTE", "ID", "ALIASSUB", "ALIAS", "AT", "COMMA", 
		"FROM_TO", "COLON", "EQU", "ADD", "SUB", "AND", "OR", "XOR", "NOT", "NOT_EQU", 
		"GREATER", "GREATER_EQUAL", "LESS", "LESS_EQUAL", "QUESTION", "LSHIFT", 
		"RSHIFT", "STAR", "SLASH", "MODULO", "ADDEQU", "SUBEQU", "INC", "DEC", 
		"LBRACE", "RBRACE", "LQUOTE", "RQUOTE", "LBRACKET", "RBRACKET", "STRING", 
		"WS", "NL", "COMMENT", "OTHER", "ACTION_SECTION", "ACTIONIO_SECTION", 
		"ACTIONMARK_SECTION", "ASM_SECTION", "BACKGROUND1_SECTION", "BACKGROUND2_SECTION", 
		"BACKGROUND3_SECTION", "CORE_SECTION", "ENVELOPE_SECTION", "IO_SECTION", 
		"IO_EXPANDER_SECTION", "IOPIN_SECTION", "INPUT_STATE_SECTION", "INPUT_STATE_EXP0_SECTION", 
		"INPUT_STATE_EXP1_SECTION", "INPUT_STATE_EXP2_SECTION", "INPUT_STATE_EXP3_SECTION", 
		"INSTRUMENT_SECTION", "INTERRUPT_SECTION", "IR_RECEIVE_SECTION", "LEDSTRING_SECTION", 
		"LEDSTRIP_SECTION", "MACRO_SECTION", "MDB_SECTION", "MELODYMARK_STATE_SECTION", 
		"MEMORY_SECTION", "MUSIC_SECTION", "NOTEON_SECTION", "OPTION_SECTION", 
		"OUTPUT_STATE_SECTION", "OUTPUT_STATE_EXP0_SECTION", "OUTPUT_STATE_EXP1_SECTION", 
		"OUTPUT_STATE_EXP2_SECTION", "OUTPUT_STATE_EXP3_SECTION", "PATH_SECTION", 
		"PWMIO_SECTION", "PWMIO_MARK_SECTION", "QIO_SECTION", "QIO_CUSTOM_SECTION", 
		"RECORD_SECTION", "SENTENCE_SECTION", "SPI_FLASH_SECTION", "SUBROUTINE_SECTION", 
		"STORAGE_VARIABLE_SECTION", "SYMBOL_SECTION", "TABLE_SECTION", "TOUCHKEY_FILE_SECTION", 
		"VARIABLE_SECTION", "VOICE_FILE_SECTION", "VR_SECTION", "WAVE_MARK_SECTION", 
		"C_CODE_SECTION", "QFID_SECTION", "OPTION_WS", "OPTION_NL", "OPTION_COMMENT", 
		"STATE_COMMENT", "STATE_UNKNOWN", "VF_WS", "VF_COMMENT", "VF_OTHER", "VR_WS", 
		"VR_NL", "VR_COMMENT", "VFP_WS", "VFP_COMMENT", "VFP_UNKNOWN", "ASM_WS", 
		"ASM_LINE", "ASM_NL", "LS_WS", "LS_COMMENT", "LS_OTHER", "LSF_WS", "LSF_COMMENT", 
		"LSF_UNKNOWN"
	};
	    public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

		[NotNull]
		public override IVocabulary Vocabulary
		{
			get
			{
				return DefaultVocabulary;
			}
		}
        public QCodeLexer(ICharStream input)
		: this(input, Console.Out, Console.Error) { }

		public QCodeLexer(ICharStream input, TextWriter output, TextWriter errorOutput)
		: base(input, output, errorOutput)
	{
		Interpreter = new LexerATNSimulator(this, _ATN, decisionToDFA, sharedContextCache);
	}

	public override string GrammarFileName { get { return "QCodeLexer.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string[] ChannelNames { get { return channelNames; } }

	public override string[] ModeNames { get { return modeNames; } }

	public override string SerializedAtn { get { return new string(_serializedATN); } }

	protected static Antlr4.Runtime.Dfa.DFA[] decisionToDFA;
	protected static PredictionContextCache sharedContextCache = new PredictionContextCache();
	private static char[] _serializedATN;
	public static readonly ATN _ATN;
}
} // namespace Quaneno.QCode.Syntax.Parser
