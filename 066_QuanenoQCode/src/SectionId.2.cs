using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode
{
	/// <summary>
	/// Each section kind carries its script header text and the chip families, groups or mask ROM
	/// bodies that accept it; numeric values are fixed, so insert new kinds without renumbering
	/// existing ones.
	/// </summary>
	public enum SectionId
	{
		/// <summary>
		/// Zero is the default for an unset field, so no header text maps to it.
		/// </summary>
		UNKNOWN = 0,

		/// <summary>
		/// 這個Section優先級必須高於ACTION_IO及PATH, IO_PIN
		/// 順序完全看 Assther.cs
		/// </summary>
		[Supports(true)]
		[QcText("[Option]")]
		OPTION = 1,

		/// <summary>
		/// Sections limited by TargetGroups are accepted only by chips in the listed groups, not by
		/// whole families.
		/// </summary>
		[Supports(TargetGroups = new[] { ChipGroup.NY5AA })]
		[QcText("[Envelope File]")]
		ENVELOPE_FILE = 2,

		/// <summary>
		/// The family list is matched member by member, so adding a chip family means adding it to
		/// each section it should accept.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Voice File]")]
		VOICE_FILE = 3,

		[Supports(TargetGroups = new[] { ChipGroup.NY5AA })]
		[QcText("[Music File]")]
		MUSIC_FILE = 4,

		[Supports(TargetGroups = new[] { ChipGroup.NY5AA })]
		[QcText("[Instrument]")]
		INSTRUMENT_FILE = 5,

		/// <summary>
		/// Families and groups are both listed here; either list can make a chip accept this
		/// section.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF },
			TargetGroups = new[] { ChipGroup.NY5AB, ChipGroup.NY5BX, ChipGroup.NY5PJ, ChipGroup.NY5PJ_2, ChipGroup.NY5CX, ChipGroup.NY5PJ_3, ChipGroup.NY5CX_2, ChipGroup.NY5PJ_4 }
		)]
		[QcText("[Melody Database]")]
		MELODY_DATABASE = 6,

		/// <summary>
		/// Supports(true) marks a section every target accepts, with no family or group check.
		/// </summary>
		[Supports(true)]
		[QcText("[Action File]")]
		ACTION_FILE = 7,

		/// <summary>
		/// 這個Section的優先級，《必須要高於PATH, 包括PATH的子類別》
		/// 順序完全看 Assther.cs
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Action]")]
		ACTION_IO = 8,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[PWM-IO]")]
		PWM_IO = 9,

		/// <summary>
		/// Supports(false) means no target accepts this header, even though the script text is
		/// still recognised.
		/// </summary>
		[Supports(false)]
		[QcText("[Core]")]
		CORE = 10,

		[Supports(TargetGroups = new[] { ChipGroup.NY9TA })]
		[QcText("[Touchkey File]")]
		TOUCHKEY_FILE = 11,

		/// <summary>
		/// This is the only section that also lists a single mask ROM body, so that one chip
		/// accepts it outside its family or group.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF }, TargetGroups = new[] { ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new[] { Quaneno.Core.MaskRomId.LD02CP_33 })]
		[QcText("[Spi Flash]")]
		SPI_FLASH = 12,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Memory]")]
		MEMORY = 13,

		[Supports(true)]
		[QcText("[I/O]")]
		IO = 14,

		/// <summary>
		/// Disabled like CORE, even though the IO section before it is open to every target.
		/// </summary>
		[Supports(false)]
		[QcText("[I/O Pin]")]
		IO_PIN = 15,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[I/O Expander]")]
		IO_EXPANDER = 16,

		[Supports(true)]
		[QcText("[Input State]")]
		INPUT_STATE = 17,

		/// <summary>
		/// The four expander input and output state sections share one family list; change them
		/// together so each expander stays paired with its state sections.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Input State Exp0]")]
		INPUT_STATE_EXP0 = 18,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Input State Exp1]")]
		INPUT_STATE_EXP1 = 19,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Input State Exp2]")]
		INPUT_STATE_EXP2 = 20,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Input State Exp3]")]
		INPUT_STATE_EXP3 = 21,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[LED String]")]
		LED_STRING = 22,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[LED Strip]")]
		LED_STRIP = 23,

		[Supports(true)]
		[QcText("[Output State]")]
		OUTPUT_STATE = 24,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Output State Exp0]")]
		OUTPUT_STATE_EXP0 = 25,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Output State Exp1]")]
		OUTPUT_STATE_EXP1 = 26,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Output State Exp2]")]
		OUTPUT_STATE_EXP2 = 27,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Output State Exp3]")]
		OUTPUT_STATE_EXP3 = 28,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Note On]")]
		NOTEON_STATE = 29,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Wave Mark]")]
		WAVEMARK_STATE = 30,

		/// <summary>
		/// The header text is lower case, unlike the other section headers.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[melody mark]")]
		MELODYMARK_STATE = 31,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Action Mark]")]
		ACTIONMARK_STATE = 32,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB })]
		[QcText("[PWM-IO Mark]")]
		PWMIO_MARK_STATE = 33,

		/// <summary>
		/// 這個Section的優先級，《必須要低於》ACTION_IO, ACTION_MARK, MELODY_MARK
		/// </summary>
		[Supports(true)]
		[QcText("[Path]")]
		PATH = 34,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Interrupt]")]
		INTERRUPT = 35,

		[Supports(true)]
		[QcText("[Background1]")]
		BACKGROUND1 = 36,

		[Supports(true)]
		[QcText("[Background2]")]
		BACKGROUND2 = 37,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Background3]")]
		BACKGROUND3 = 38,

		/// <summary>
		/// ASM and C_CODE have disjoint family lists, so a target accepts at most one of the two
		/// code sections.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF })]
		[QcText("[ASM]")]
		ASM = 39,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[C-Code]")]
		C_CODE = 40,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[IR Receive]")]
		IR_RECEIVE = 41,

		[Supports(true)]
		[QcText("[Subroutine]")]
		SUBROUTINE = 42,

		[Supports(true)]
		[QcText("[Macro]")]
		MACRO = 43,

		[Supports(true)]
		[QcText("[Sentence]")]
		SENTENCE = 44,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB })]
		[QcText("[QIO Custom]")]
		QIO_CUSTOM = 45,

		//qio
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[QIO]")]
		QIO = 46,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Record]")]
		RECORD = 47,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Storage Variable]")]
		STORAGE_VARIABLE = 48,

		[Supports(true)]
		[QcText("[Symbol]")]
		SYMBOL = 49,

		[Supports(true)]
		[QcText("[Table]")]
		TABLE = 50,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Variable]")]
		VARIABLE = 51,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[VR]")]
		VR = 52,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[QFID]")]
		QFID = 53,

		/// <summary>
		/// Carries no header text and no Supports attribute, so it never matches a script header;
		/// it only groups the path sections.
		/// </summary>
		PATH_LIKE = 54, // 只是個prefix，把所有的path區段統整起來
		// Names the chip compilers (068-072) and the editor (076) use.
		_service_order = 55,
		ACTION_SECTION = 56,
		AIO = 57,
		AUDIO_ASSIGN_SECTION = 58,
		Bg1Paths = 59,
		Bg2Paths = 60,
		BGM = 61,
		CHIP = 62,
		CODE = 63,
		ConstIn = 64,
		Debug = 65,
		DirectInput = 66,
		DirectSetting = 67,
		Extend = 68,
		GLOBAL_LABEL = 69,
		GLOBAL_VARIABLE = 70,
		GroupSection = 71,
		INITIAL = 72,
		Input = 73,
		IO_SETTING = 74,
		IOPORT = 75,
		Library = 76,
		Main = 77,
		Mark = 78,
		MediaPath = 79,
		MST = 80,
		Nothing = 81,
		Nv = 82,
		NvReader = 83,
		NvSetting = 84,
		Oscillator = 85,
		Output = 86,
		Override = 87,
		Paths = 88,
		PowerOn = 89,
		Procedure = 90,
		Ram = 91,
		Require = 92,
		Reset = 93,
		S0015 = 94,
		SEC_IC = 95,
		State = 96,
		TOO_MANY_BG2_PATHS = 97,
		TOO_MANY_BG_PATHS = 98,
		Translate = 99,
		VoiceDatabase = 100,
		Action = ACTION_SECTION,
		ActionFile = ACTION_FILE,
		ActionIo = ACTION_IO,
		ACTIONIO_SECTION = ACTION_IO,
		ActionMark = ACTIONMARK_STATE,
		ACTIONMARK_STATE_SECTION = ACTIONMARK_STATE,
		ActionmarkState = ACTIONMARK_STATE,
		Asm = ASM,
		ASM_SECTION = ASM,
		Background1 = BACKGROUND1,
		BACKGROUND1_SECTION = BACKGROUND1,
		Background2 = BACKGROUND2,
		BACKGROUND2_SECTION = BACKGROUND2,
		Bg1 = BACKGROUND1,
		Bg2 = BACKGROUND2,
		CORE_SECTION = CORE,
		ENVELOPE_SECTION = ENVELOPE_FILE,
		INPUT_STATE_SECTION = INPUT_STATE,
		InputState = INPUT_STATE,
		Inputstate = INPUT_STATE,
		INSTRUMENT_SECTION = INSTRUMENT_FILE,
		Io = IO,
		IO_PIN_SECTION = IO_PIN,
		IO_SECTION = IO,
		IOPin = IO_PIN,
		IoPin = IO_PIN,
		IOSetting = IO_SETTING,
		IR_RECEIVE_SECTION = IR_RECEIVE,
		IrReceive = IR_RECEIVE,
		Macro = MACRO,
		MACRO_SECTION = MACRO,
		MDB = MELODY_DATABASE,
		MDB_SECTION = MELODY_DATABASE,
		MelodyDatabase = MELODY_DATABASE,
		MelodyMark = MELODYMARK_STATE,
		MELODYMARK_STATE_SECTION = MELODYMARK_STATE,
		MelodymarkState = MELODYMARK_STATE,
		MUSIC_SECTION = MUSIC_FILE,
		NOTEON_STATE_SECTION = NOTEON_STATE,
		NoteOnState = NOTEON_STATE,
		NoteonState = NOTEON_STATE,
		Option = OPTION,
		OPTION_SECTION = OPTION,
		Options = OPTION,
		OUTPUT_STATE_SECTION = OUTPUT_STATE,
		OutputState = OUTPUT_STATE,
		Outputstate = OUTPUT_STATE,
		Path = PATH,
		PATH_SECTION = PATH,
		Qfid = QFID,
		QIO_SECTION = QIO,
		QIOCUSTOM_SECTION = QIO_CUSTOM,
		Sentence = SENTENCE,
		SENTENCE_SECTION = SENTENCE,
		SpiFlash = SPI_FLASH,
		STATE_IN = INPUT_STATE,
		STATE_OUT = OUTPUT_STATE,
		Subroutine = SUBROUTINE,
		SUBROUTINE_SECTION = SUBROUTINE,
		Symbol = SYMBOL,
		SYMBOL_SECTION = SYMBOL,
		Table = TABLE,
		TABLE_SECTION = TABLE,
		VOICE_SECTION = VOICE_FILE,
		VoiceFile = VOICE_FILE,
		WaveMark = WAVEMARK_STATE,
		WAVEMARK_STATE_SECTION = WAVEMARK_STATE,
	}
}
