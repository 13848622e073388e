/*
 * Enumerates every section kind a script can hold. Each member is tagged with a header text
 * attribute and a Supports attribute, which takes either a plain true or false or lists of target
 * families, groups and mask ROM bodies. Values 1 to 53 carry header text; 54, 55 and 58 to 99
 * carry none. Every member after 99 equals an earlier one and adds no new value. Attributes sit on
 * each named field rather than on the value, so an alias has a header or target list only where
 * one is written on it again.
 */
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
		/// each section it should accept. NY4 and NY5 (068) build voice files too.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF, Quaneno.Core.ChipFamily.NY4A, Quaneno.Core.ChipFamily.NY5A })]
		[QcText("[Voice File]")]
		VOICE_FILE = 3,

		/// <summary>
		/// MUSIC_FILE, INSTRUMENT_FILE and ENVELOPE_FILE each list only the group NY5AA, with no
		/// families.
		/// </summary>
		[Supports(TargetGroups = new[] { ChipGroup.NY5AA })]
		[QcText("[Music File]")]
		MUSIC_FILE = 4,

		/// <summary>
		/// INSTRUMENT_SECTION near the end repeats this group and header on its own field.
		/// </summary>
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

		/// <summary>
		/// NY2PB, F2L and F2LF are the same three families as IO_EXPANDER and its eight state
		/// sections; PWMIO_MARK_STATE lists NY2PB alone.
		/// </summary>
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

		/// <summary>
		/// This is the only member naming group NY9TA; no alias repeats it, so this field is its
		/// only name.
		/// </summary>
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

		/// <summary>
		/// F2L and F2LF appear together in every list in this enum that names either of them;
		/// MEMORY lists that pair and nothing else.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Memory]")]
		MEMORY = 13,

		/// <summary>
		/// Io and IO_SECTION repeat this header; IO_SETTING (74) and IOPORT (75) further down are
		/// values of their own, not aliases of 14.
		/// </summary>
		[Supports(true)]
		[QcText("[I/O]")]
		IO = 14,

		/// <summary>
		/// Disabled like CORE, even though the IO section before it is open to every target.
		/// </summary>
		[Supports(false)]
		[QcText("[I/O Pin]")]
		IO_PIN = 15,

		/// <summary>
		/// Each expander pairs with four input state and four output state sections, Exp0 to Exp3,
		/// at values 18 to 21 and 25 to 28.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[I/O Expander]")]
		IO_EXPANDER = 16,

		/// <summary>
		/// The plain input and output state sections take Supports(true), while each expander
		/// variant lists three families.
		/// </summary>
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

		/// <summary>
		/// Exp1 to Exp3 copy Exp0's attribute exactly; only the header digit and the value change.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Input State Exp1]")]
		INPUT_STATE_EXP1 = 19,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Input State Exp2]")]
		INPUT_STATE_EXP2 = 20,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Input State Exp3]")]
		INPUT_STATE_EXP3 = 21,

		/// <summary>
		/// LED_STRING (22) and LED_STRIP (23) are separate values with the same two families, and
		/// no alias names either.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[LED String]")]
		LED_STRING = 22,

		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[LED Strip]")]
		LED_STRIP = 23,

		/// <summary>
		/// Values 24 to 28 mirror the input block 17 to 21: one base section, then four expanders.
		/// </summary>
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

		/// <summary>
		/// This list has six families. MELODYMARK_STATE repeats it exactly, while WAVEMARK_STATE
		/// has NY2LB and NY2LC in place of F2 and NY2PD.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Note On]")]
		NOTEON_STATE = 29,

		/// <summary>
		/// As a result, NY2LB and NY2LC are listed for wave marks but appear in neither the note on
		/// list nor the melody mark list.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Wave Mark]")]
		WAVEMARK_STATE = 30,

		/// <summary>
		/// The header text is lower case, unlike the other section headers.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[melody mark]")]
		MELODYMARK_STATE = 31,

		/// <summary>
		/// These are the same nine families as ACTION_IO; NY2LF is named only here, in ACTION_IO,
		/// in ASM and in their aliases.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Action Mark]")]
		ACTIONMARK_STATE = 32,

		/// <summary>
		/// This list is narrower than PWM_IO's: NY2PB alone, without F2L or F2LF.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB })]
		[QcText("[PWM-IO Mark]")]
		PWMIO_MARK_STATE = 33,

		/// <summary>
		/// 這個Section的優先級，《必須要低於》ACTION_IO, ACTION_MARK, MELODY_MARK
		/// </summary>
		[Supports(true)]
		[QcText("[Path]")]
		PATH = 34,

		/// <summary>
		/// Only F2L and F2LF are listed, as for MEMORY, the LED sections, BACKGROUND3, C_CODE,
		/// RECORD, STORAGE_VARIABLE, VARIABLE and VR.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[Interrupt]")]
		INTERRUPT = 35,

		/// <summary>
		/// Background1 and Background2 take Supports(true) and each has four aliases below;
		/// BACKGROUND3 lists only F2L and F2LF and has no aliases.
		/// </summary>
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

		/// <summary>
		/// Together with ASM's seven families, these two lists cover every family named in this
		/// enum except NY4A and NY5A, which appear only in the voice file lists.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[C-Code]")]
		C_CODE = 40,

		/// <summary>
		/// This is ACTION_IO's list without NY2LF: eight families, repeated by both IR aliases.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[IR Receive]")]
		IR_RECEIVE = 41,

		/// <summary>
		/// Subroutine, Macro, Sentence, Symbol and Table all take Supports(true), and each has two
		/// aliases near the end, one plain and one ending in _SECTION.
		/// </summary>
		[Supports(true)]
		[QcText("[Subroutine]")]
		SUBROUTINE = 42,

		[Supports(true)]
		[QcText("[Macro]")]
		MACRO = 43,

		[Supports(true)]
		[QcText("[Sentence]")]
		SENTENCE = 44,

		/// <summary>
		/// QIO_CUSTOM and QIO share only NY2LB, NY2PC and NY2PB: NY2LC is only in this list, and
		/// F2L and F2LF are only in QIO's.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB })]
		[QcText("[QIO Custom]")]
		QIO_CUSTOM = 45,

		//qio
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[QIO]")]
		QIO = 46,

		/// <summary>
		/// The record, storage variable, variable and VR sections share the F2L and F2LF pair and
		/// have no aliases.
		/// </summary>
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

		/// <summary>
		/// Four families: NY2PB and NY2PD plus the F2L pair; the Qfid alias repeats them.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })]
		[QcText("[QFID]")]
		QFID = 53,

		/// <summary>
		/// Carries no header text and no Supports attribute, so it never matches a script header;
		/// it only groups the path sections.
		/// </summary>
		PATH_LIKE = 54, // 只是個prefix，把所有的path區段統整起來
		// Names the chip compilers (068-072) and the editor (076) use.
		[Supports(true)] _service_order = 55,
		/// <summary>
		/// Setting a member to another member's name gives it that member's value: ACTION_SECTION
		/// is 7, and SectionId.ACTION_SECTION == SectionId.ACTION_FILE is true. Two such names can
		/// never both be case labels in one switch, because C# rejects a repeated case value.
		/// </summary>
		ACTION_SECTION = ACTION_FILE,
		/// <summary>
		/// AIO is 8, ACTION_IO's value; this field has no attributes, so reading them through the
		/// AIO name finds neither a header nor targets.
		/// </summary>
		AIO = ACTION_IO,
		/// <summary>
		/// The explicit numbers count each member line from 55, aliases included, so 56, 57, 59,
		/// 60, 63 and 88 belong to no member.
		/// </summary>
		[Supports(true)] AUDIO_ASSIGN_SECTION = 58,
		/// <summary>
		/// Bg1Paths and Bg2Paths are 36 and 37, the first two background values, with no attributes
		/// of their own.
		/// </summary>
		Bg1Paths = BACKGROUND1,
		Bg2Paths = BACKGROUND2,
		/// <summary>
		/// The members numbered 58 to 99 take Supports(true) and no header text, and none of them
		/// equals any value from 1 to 55.
		/// </summary>
		[Supports(true)] BGM = 61,
		[Supports(true)] CHIP = 62,
		/// <summary>
		/// CODE is OPTION's value 1, not a new number; the attributes on OPTION do not carry over
		/// to the CODE field.
		/// </summary>
		CODE = OPTION,
		[Supports(true)] ConstIn = 64,
		[Supports(true)] Debug = 65,
		[Supports(true)] DirectInput = 66,
		[Supports(true)] DirectSetting = 67,
		[Supports(true)] Extend = 68,
		[Supports(true)] GLOBAL_LABEL = 69,
		[Supports(true)] GLOBAL_VARIABLE = 70,
		[Supports(true)] GroupSection = 71,
		[Supports(true)] INITIAL = 72,
		[Supports(true)] Input = 73,
		/// <summary>
		/// IO_SETTING is its own value, 74; the IOSetting alias below equals it rather than IO at
		/// 14.
		/// </summary>
		[Supports(true)] IO_SETTING = 74,
		[Supports(true)] IOPORT = 75,
		[Supports(true)] Library = 76,
		[Supports(true)] Main = 77,
		[Supports(true)] Mark = 78,
		[Supports(true)] MediaPath = 79,
		[Supports(true)] MST = 80,
		[Supports(true)] Nothing = 81,
		[Supports(true)] Nv = 82,
		[Supports(true)] NvReader = 83,
		[Supports(true)] NvSetting = 84,
		[Supports(true)] Oscillator = 85,
		[Supports(true)] Output = 86,
		[Supports(true)] Override = 87,
		/// <summary>
		/// Paths sits where 88 would fall in the count, which is why PowerOn is 89 and 88 is
		/// unused.
		/// </summary>
		Paths = PATH,
		[Supports(true)] PowerOn = 89,
		[Supports(true)] Procedure = 90,
		[Supports(true)] Ram = 91,
		[Supports(true)] Require = 92,
		[Supports(true)] Reset = 93,
		[Supports(true)] S0015 = 94,
		[Supports(true)] SEC_IC = 95,
		[Supports(true)] State = 96,
		[Supports(true)] TOO_MANY_BG2_PATHS = 97,
		[Supports(true)] TOO_MANY_BG_PATHS = 98,
		/// <summary>
		/// Translate at 99 is the highest value; every member after it is an alias of an earlier
		/// one.
		/// </summary>
		[Supports(true)] Translate = 99,
		/// <summary>
		/// VoiceDatabase is 3, VOICE_FILE's value, with no attributes; VOICE_SECTION and VoiceFile
		/// below are the aliases that repeat them.
		/// </summary>
		VoiceDatabase = VOICE_FILE,
		/// <summary>
		/// Action equals ACTION_SECTION, which equals ACTION_FILE, so it is 7 through two steps; C#
		/// resolves such chains at compile time.
		/// </summary>
		Action = ACTION_SECTION,
		/// <summary>
		/// ActionFile repeats ACTION_FILE's Supports(true) and header, so reflection on either
		/// field gives the same result.
		/// </summary>
		[Supports(true)] [QcText("[Action File]")] ActionFile = ACTION_FILE,
		/// <summary>
		/// ActionIo and ACTIONIO_SECTION copy ACTION_IO's nine-family list word for word; any
		/// change to that list must be made on each copy for the three fields to agree.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Action]")] ActionIo = ACTION_IO,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Action]")] ACTIONIO_SECTION = ACTION_IO,
		/// <summary>
		/// These are three aliases of ACTIONMARK_STATE at 32, each with the same nine families and
		/// header.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Action Mark]")] ActionMark = ACTIONMARK_STATE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Action Mark]")] ACTIONMARK_STATE_SECTION = ACTIONMARK_STATE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Action Mark]")] ActionmarkState = ACTIONMARK_STATE,
		/// <summary>
		/// Asm and ASM_SECTION keep ASM's seven families, still without F2L or F2LF.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF })] [QcText("[ASM]")] Asm = ASM,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.NY2LF })] [QcText("[ASM]")] ASM_SECTION = ASM,
		/// <summary>
		/// Five names share 36: BACKGROUND1, Bg1Paths, Background1, BACKGROUND1_SECTION and Bg1.
		/// Enum.ToString on that value returns one of them, and .NET does not promise which.
		/// </summary>
		[Supports(true)] [QcText("[Background1]")] Background1 = BACKGROUND1,
		[Supports(true)] [QcText("[Background1]")] BACKGROUND1_SECTION = BACKGROUND1,
		/// <summary>
		/// The same five-name pattern holds for 37, with Background2, BACKGROUND2_SECTION, Bg2 and
		/// Bg2Paths.
		/// </summary>
		[Supports(true)] [QcText("[Background2]")] Background2 = BACKGROUND2,
		[Supports(true)] [QcText("[Background2]")] BACKGROUND2_SECTION = BACKGROUND2,
		[Supports(true)] [QcText("[Background1]")] Bg1 = BACKGROUND1,
		[Supports(true)] [QcText("[Background2]")] Bg2 = BACKGROUND2,
		/// <summary>
		/// Keeps CORE's Supports(false) and header, so this alias field reads the same as CORE.
		/// </summary>
		[Supports(false)] [QcText("[Core]")] CORE_SECTION = CORE,
		[Supports(TargetGroups = new[] { ChipGroup.NY5AA })] [QcText("[Envelope File]")] ENVELOPE_SECTION = ENVELOPE_FILE,
		/// <summary>
		/// INPUT_STATE_SECTION, InputState, Inputstate and STATE_IN all equal 17 and repeat its
		/// header and Supports(true).
		/// </summary>
		[Supports(true)] [QcText("[Input State]")] INPUT_STATE_SECTION = INPUT_STATE,
		[Supports(true)] [QcText("[Input State]")] InputState = INPUT_STATE,
		/// <summary>
		/// InputState and Inputstate differ only in letter case; C# names are case-sensitive, so
		/// both are separate fields with one value.
		/// </summary>
		[Supports(true)] [QcText("[Input State]")] Inputstate = INPUT_STATE,
		[Supports(TargetGroups = new[] { ChipGroup.NY5AA })] [QcText("[Instrument]")] INSTRUMENT_SECTION = INSTRUMENT_FILE,
		[Supports(true)] [QcText("[I/O]")] Io = IO,
		/// <summary>
		/// IO_PIN_SECTION, IOPin and IoPin keep IO_PIN's Supports(false), unlike the I/O aliases on
		/// either side of them.
		/// </summary>
		[Supports(false)] [QcText("[I/O Pin]")] IO_PIN_SECTION = IO_PIN,
		[Supports(true)] [QcText("[I/O]")] IO_SECTION = IO,
		[Supports(false)] [QcText("[I/O Pin]")] IOPin = IO_PIN,
		[Supports(false)] [QcText("[I/O Pin]")] IoPin = IO_PIN,
		/// <summary>
		/// IOSetting is 74, the IO_SETTING value, not 14; it repeats no header.
		/// </summary>
		IOSetting = IO_SETTING,
		/// <summary>
		/// Both IR aliases keep IR_RECEIVE's eight-family list.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[IR Receive]")] IR_RECEIVE_SECTION = IR_RECEIVE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[IR Receive]")] IrReceive = IR_RECEIVE,
		[Supports(true)] [QcText("[Macro]")] Macro = MACRO,
		[Supports(true)] [QcText("[Macro]")] MACRO_SECTION = MACRO,
		/// <summary>
		/// MDB, MDB_SECTION and MelodyDatabase repeat both MELODY_DATABASE lists: five families and
		/// eight groups.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF }, TargetGroups = new[] { ChipGroup.NY5AB, ChipGroup.NY5BX, ChipGroup.NY5PJ, ChipGroup.NY5PJ_2, ChipGroup.NY5CX, ChipGroup.NY5PJ_3, ChipGroup.NY5CX_2, ChipGroup.NY5PJ_4 } )] [QcText("[Melody Database]")] MDB = MELODY_DATABASE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF }, TargetGroups = new[] { ChipGroup.NY5AB, ChipGroup.NY5BX, ChipGroup.NY5PJ, ChipGroup.NY5PJ_2, ChipGroup.NY5CX, ChipGroup.NY5PJ_3, ChipGroup.NY5CX_2, ChipGroup.NY5PJ_4 } )] [QcText("[Melody Database]")] MDB_SECTION = MELODY_DATABASE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF }, TargetGroups = new[] { ChipGroup.NY5AB, ChipGroup.NY5BX, ChipGroup.NY5PJ, ChipGroup.NY5PJ_2, ChipGroup.NY5CX, ChipGroup.NY5PJ_3, ChipGroup.NY5CX_2, ChipGroup.NY5PJ_4 } )] [QcText("[Melody Database]")] MelodyDatabase = MELODY_DATABASE,
		/// <summary>
		/// The three melody mark aliases copy MELODYMARK_STATE's header exactly, letters included.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[melody mark]")] MelodyMark = MELODYMARK_STATE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[melody mark]")] MELODYMARK_STATE_SECTION = MELODYMARK_STATE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[melody mark]")] MelodymarkState = MELODYMARK_STATE,
		[Supports(TargetGroups = new[] { ChipGroup.NY5AA })] [QcText("[Music File]")] MUSIC_SECTION = MUSIC_FILE,
		/// <summary>
		/// NOTEON_STATE_SECTION, NoteOnState and NoteonState share 29 and NOTEON_STATE's six-family
		/// list.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Note On]")] NOTEON_STATE_SECTION = NOTEON_STATE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Note On]")] NoteOnState = NOTEON_STATE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Note On]")] NoteonState = NOTEON_STATE,
		/// <summary>
		/// Option, OPTION_SECTION and Options equal 1 and repeat its header, while CODE, also 1,
		/// carries nothing.
		/// </summary>
		[Supports(true)] [QcText("[Option]")] Option = OPTION,
		[Supports(true)] [QcText("[Option]")] OPTION_SECTION = OPTION,
		[Supports(true)] [QcText("[Option]")] Options = OPTION,
		[Supports(true)] [QcText("[Output State]")] OUTPUT_STATE_SECTION = OUTPUT_STATE,
		[Supports(true)] [QcText("[Output State]")] OutputState = OUTPUT_STATE,
		[Supports(true)] [QcText("[Output State]")] Outputstate = OUTPUT_STATE,
		/// <summary>
		/// Path and PATH_SECTION repeat PATH's header; Paths, the third name for 34, has none.
		/// </summary>
		[Supports(true)] [QcText("[Path]")] Path = PATH,
		[Supports(true)] [QcText("[Path]")] PATH_SECTION = PATH,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[QFID]")] Qfid = QFID,
		/// <summary>
		/// QIO_SECTION keeps QIO's five families and QIOCUSTOM_SECTION keeps QIO_CUSTOM's four; the
		/// two stay different, at 46 and 45.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[QIO]")] QIO_SECTION = QIO,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB })] [QcText("[QIO Custom]")] QIOCUSTOM_SECTION = QIO_CUSTOM,
		[Supports(true)] [QcText("[Sentence]")] Sentence = SENTENCE,
		[Supports(true)] [QcText("[Sentence]")] SENTENCE_SECTION = SENTENCE,
		/// <summary>
		/// Repeats all three of SPI_FLASH's lists, including the single body LD02CP_33.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF }, TargetGroups = new[] { ChipGroup.NY6BX, ChipGroup.NY6CX }, TargetBodies = new[] { Quaneno.Core.MaskRomId.LD02CP_33 })] [QcText("[Spi Flash]")] SpiFlash = SPI_FLASH,
		/// <summary>
		/// STATE_IN is 17 and STATE_OUT is 24, the base input and output state sections, not any
		/// expander.
		/// </summary>
		[Supports(true)] [QcText("[Input State]")] STATE_IN = INPUT_STATE,
		[Supports(true)] [QcText("[Output State]")] STATE_OUT = OUTPUT_STATE,
		/// <summary>
		/// Each of the five Supports(true) sections from Subroutine to Table gets its plain and
		/// _SECTION aliases here.
		/// </summary>
		[Supports(true)] [QcText("[Subroutine]")] Subroutine = SUBROUTINE,
		[Supports(true)] [QcText("[Subroutine]")] SUBROUTINE_SECTION = SUBROUTINE,
		[Supports(true)] [QcText("[Symbol]")] Symbol = SYMBOL,
		[Supports(true)] [QcText("[Symbol]")] SYMBOL_SECTION = SYMBOL,
		[Supports(true)] [QcText("[Table]")] Table = TABLE,
		[Supports(true)] [QcText("[Table]")] TABLE_SECTION = TABLE,
		/// <summary>
		/// Apart from VOICE_FILE itself, VOICE_SECTION and VoiceFile carry the only lists with NY4A
		/// and NY5A.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF, Quaneno.Core.ChipFamily.NY4A, Quaneno.Core.ChipFamily.NY5A })] [QcText("[Voice File]")] VOICE_SECTION = VOICE_FILE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2, Quaneno.Core.ChipFamily.NY2PD, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF, Quaneno.Core.ChipFamily.NY4A, Quaneno.Core.ChipFamily.NY5A })] [QcText("[Voice File]")] VoiceFile = VOICE_FILE,
		/// <summary>
		/// WaveMark and WAVEMARK_STATE_SECTION close the enum with WAVEMARK_STATE's six families;
		/// C# allows the comma after this last member.
		/// </summary>
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Wave Mark]")] WaveMark = WAVEMARK_STATE,
		[Supports(TargetFamilies = new[] { Quaneno.Core.ChipFamily.NY2LB, Quaneno.Core.ChipFamily.NY2LC, Quaneno.Core.ChipFamily.NY2PC, Quaneno.Core.ChipFamily.NY2PB, Quaneno.Core.ChipFamily.F2L, Quaneno.Core.ChipFamily.F2LF })] [QcText("[Wave Mark]")] WAVEMARK_STATE_SECTION = WAVEMARK_STATE,
	}
}
