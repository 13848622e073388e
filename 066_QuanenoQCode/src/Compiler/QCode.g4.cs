/*
 * Maps each error the compiler can report to a fixed int identifier and, through the ErrorMessage
 * attribute on every declared member, to an English message template whose {0}, {1} and {2}
 * placeholders mark where caller-supplied details go. The declared members run without gaps from 0
 * to 1833, so a code stored or logged as a plain int leads back to one attributed member and its
 * message. A trailing block of extra names reuses values from that run and has no attributes of
 * its own, so one int can have several names. Comparing by value treats an extra name and its
 * target as the same error. Looking up an attribute by field name finds a message only on the
 * numbered member.
 */
using Quaneno.QCode.Compiler.Util;
namespace Quaneno.QCode.Compiler {
#pragma warning disable 162
	internal enum QCodeErrorId : int {
		/// <summary>
		/// Zero is the default value of any field, local or array element of this enum type, so an
		/// error id that was never assigned reads as NO_ERROR rather than as a real failure. Code
		/// that treats "not NO_ERROR" as "something went wrong" relies on this member keeping zero.
		/// The message takes no placeholder, so any argument passed while formatting it is ignored.
		/// </summary>
		[ErrorMessage("No error.")]
		NO_ERROR = 0,
		/// <summary>
		/// Values run in one unbroken sequence from 0. A new code should take the next free
		/// number at the end, rather than being inserted in the middle and shifting every later
		/// value.
		/// </summary>
		[ErrorMessage("Build error.")]
		BUILD_ERROR = 1,
		/// <summary>
		/// Value 2. E0002 in the block of extra names at the end is declared as this member, so
		/// both names are the int 2 and compare equal. Only this field carries an ErrorMessage;
		/// reflecting over E0002's own field finds none. The digits in E0002 match this value only
		/// while this member keeps the number 2, because the extra name follows the member, not the
		/// literal.
		/// </summary>
		[ErrorMessage("Config bidir OD.")]
		CONFIG_BIDIR_OD = 2,
		/// <summary>
		/// Value 3, formatted with one argument: passing "abc" gives "Config client invalid: abc."
		/// The extra name Err3 resolves to this same 3. A call that formats this template with no
		/// argument at all cannot fill {0}; string.Format then throws a FormatException rather than
		/// printing the braces.
		/// </summary>
		[ErrorMessage("Config client invalid: {0}.")]
		CONFIG_CLIENT_INVALID = 3,
		/// <summary>
		/// Value 4, shared with the extra name E0004 declared at the end of the enum. The message
		/// has no placeholder, so formatting it with details leaves them out of the text.
		/// </summary>
		[ErrorMessage("Config client too long.")]
		CONFIG_CLIENT_TOO_LONG = 4,
		[ErrorMessage("Config DAC with standby.")]
		CONFIG_DAC_WITH_STANDBY = 5,
		[ErrorMessage("Config debounce conflict option.")]
		CONFIG_DEBOUNCE_CONFLICT_OPTION = 6,
		[ErrorMessage("Config debounce less than timebase.")]
		CONFIG_DEBOUNCE_LESS_THAN_TIMEBASE = 7,
		[ErrorMessage("Config debounce time invalid.")]
		CONFIG_DEBOUNCE_TIME_INVALID = 8,
		[ErrorMessage("Config debounce time out of range.")]
		CONFIG_DEBOUNCE_TIME_OUT_OF_RANGE = 9,
		[ErrorMessage("Config define limit.")]
		CONFIG_DEFINE_LIMIT = 10,
		[ErrorMessage("Config irwakeup stable active.")]
		CONFIG_IRWAKEUP_STABLE_ACTIVE = 11,
		[ErrorMessage("Config pin not support ADC.")]
		CONFIG_PIN_NOT_SUPPORT_ADC = 12,
		[ErrorMessage("Config record DRC type clock.")]
		CONFIG_RECORD_DRC_TYPE_CLOCK = 13,
		[ErrorMessage("Config record DRC type clock SR.")]
		CONFIG_RECORD_DRC_TYPE_CLOCK_SR = 14,
		[ErrorMessage("Config duplicate statement.")]
		CONFIG_DUPLICATE_STATEMENT = 15,
		[ErrorMessage("Config DRCTYPE1 eqtype not support.")]
		CONFIG_DRCTYPE1_EQTYPE_NOT_SUPPORT = 16,
		/// <summary>
		/// Value 17, shared with E0017 further down. A switch over QCodeErrorId can hold a case
		/// label for only one of these two names, because both are the constant 17 and C# rejects
		/// duplicate case labels.
		/// </summary>
		[ErrorMessage("Config framerate invalid.")]
		CONFIG_FRAMERATE_INVALID = 17,
		[ErrorMessage("Config framerate option conflict SPI.")]
		CONFIG_FRAMERATE_OPTION_CONFLICT_SPI = 18,
		[ErrorMessage("Config I2C master with address.")]
		CONFIG_I2C_MASTER_WITH_ADDRESS = 19,
		[ErrorMessage("Config I2C pin diff port.")]
		CONFIG_I2C_PIN_DIFF_PORT = 20,
		[ErrorMessage("Config icbody invalid.")]
		CONFIG_ICBODY_INVALID = 21,
		/// <summary>
		/// Value 22 with two placeholders: arguments "x" and "y" give "Config icbody not support by
		/// tool: x, y." Err22 in the block of extra names is this same 22; its digits equal this
		/// value.
		/// </summary>
		[ErrorMessage("Config icbody not support by tool: {0}, {1}.")]
		CONFIG_ICBODY_NOT_SUPPORT_BY_TOOL = 22,
		[ErrorMessage("Config input pin mode exceed.")]
		CONFIG_INPUT_PIN_MODE_EXCEED = 23,
		[ErrorMessage("Config int conflict 5BC.")]
		CONFIG_INT_CONFLICT_5BC = 24,
		[ErrorMessage("Config IO exp pin diff port.")]
		CONFIG_IO_EXP_PIN_DIFF_PORT = 25,
		[ErrorMessage("Config IO NX1 set GPIO.")]
		CONFIG_IO_NX1_SET_GPIO = 26,
		[ErrorMessage("Config IO pin exceed.")]
		CONFIG_IO_PIN_EXCEED = 27,
		[ErrorMessage("Config IO pin setting invalid.")]
		CONFIG_IO_PIN_SETTING_INVALID = 28,
		[ErrorMessage("Config IO pin useless.")]
		CONFIG_IO_PIN_USELESS = 29,
		[ErrorMessage("Config ioexp ID duplicate.")]
		CONFIG_IOEXP_ID_DUPLICATE = 30,
		[ErrorMessage("Config iopin matrix.")]
		CONFIG_IOPIN_MATRIX = 31,
		[ErrorMessage("Config iopin OD.")]
		CONFIG_IOPIN_OD = 32,
		/// <summary>
		/// Value 33, one placeholder; Err33 near the end of the enum is the same 33. Formatting
		/// with "5" yields "Config IR CRC exceed max: 5."
		/// </summary>
		[ErrorMessage("Config IR CRC exceed max: {0}.")]
		CONFIG_IR_CRC_EXCEED_MAX = 33,
		/// <summary>
		/// Value 34, shared with Err34. It sits directly after the member holding 33, so the two
		/// extra names Err33 and Err34 stay next to each other in number as long as neither member
		/// moves.
		/// </summary>
		[ErrorMessage("Config irxxx without IR.")]
		CONFIG_IRXXX_WITHOUT_IR = 34,
		/// <summary>
		/// From here on some templates, such as this one, take the form "Error NAME." and only
		/// restate the member name. For these codes a user sees the identifier and no description
		/// of the condition, so any detail has to travel in the message's surrounding context and
		/// not in the formatted text.
		/// </summary>
		[ErrorMessage("Error CONFIG_LEDSTR_CLOCK_12.")]
		CONFIG_LEDSTR_CLOCK_12 = 35,
		[ErrorMessage("Error CONFIG_LEDSTR_CLOCK_UNDER_16.")]
		CONFIG_LEDSTR_CLOCK_UNDER_16 = 36,
		[ErrorMessage("Config ledstr code.")]
		CONFIG_LEDSTR_CODE = 37,
		[ErrorMessage("Config ledstr code same.")]
		CONFIG_LEDSTR_CODE_SAME = 38,
		[ErrorMessage("Config ledstr pin must same port.")]
		CONFIG_LEDSTR_PIN_MUST_SAME_PORT = 39,
		[ErrorMessage("Config ledstr text pin count not match.")]
		CONFIG_LEDSTR_TEXT_PIN_COUNT_NOT_MATCH = 40,
		[ErrorMessage("Config ledstr text pin must consecutive.")]
		CONFIG_LEDSTR_TEXT_PIN_MUST_CONSECUTIVE = 41,
		[ErrorMessage("Config ledstr text XIP.")]
		CONFIG_LEDSTR_TEXT_XIP = 42,
		[ErrorMessage("Config LVR halt non hatl mode.")]
		CONFIG_LVR_HALT_NON_HATL_MODE = 43,
		[ErrorMessage("Config non input pin short debounce.")]
		CONFIG_NON_INPUT_PIN_SHORT_DEBOUNCE = 44,
		[ErrorMessage("Invalid NX1 PIO QIO.")]
		INVALID_NX1_PIO_QIO = 45,
		[ErrorMessage("Error CONFIG_NON_PULLHIGH_PIN_PULLHIGH_4.")]
		CONFIG_NON_PULLHIGH_PIN_PULLHIGH_4 = 46,
		[ErrorMessage("Config NX1 speaker PWM.")]
		CONFIG_NX1_SPEAKER_PWM = 47,
		[ErrorMessage("Config NX1 SPI code access mode.")]
		CONFIG_NX1_SPI_CODE_ACCESS_MODE = 48,
		[ErrorMessage("Config NX1F sleep XIP.")]
		CONFIG_NX1F_SLEEP_XIP = 49,
		[ErrorMessage("Config NY9T001A PA0 not touch.")]
		CONFIG_NY9T001A_PA0_NOT_TOUCH = 50,
		[ErrorMessage("Config option echo userdefine.")]
		CONFIG_OPTION_ECHO_USERDEFINE = 51,
		/// <summary>
		/// Value 52 with two placeholders, so a formatter needs at least two arguments: "a" and "b"
		/// produce "Config option exclusive: a, b." Two extra names, E0052 and Err52, both resolve
		/// to this 52. An Enum.ToString on the value may therefore print any of the three names,
		/// because .NET does not define which name it returns for a value that several names share.
		/// </summary>
		[ErrorMessage("Config option exclusive: {0}, {1}.")]
		CONFIG_OPTION_EXCLUSIVE = 52,
		/// <summary>
		/// Value 53, one placeholder. COMPILER_ERROR_53, E0053 and EC0053 further down are all this
		/// 53, so code that receives any of them sees the same int and, when it resolves the
		/// message by value through this field, this template.
		/// </summary>
		[ErrorMessage("Config option invalid: {0}.")]
		CONFIG_OPTION_INVALID = 53,
		/// <summary>
		/// Value 54, one placeholder. COMPILING_STAGE1_54, E0054 and Err54 all resolve here.
		/// Formatting with "X" prints "Config option not set: X." A dictionary keyed by
		/// QCodeErrorId and filled with Add from Enum.GetValues would meet 54 four times and throw
		/// on the second.
		/// </summary>
		[ErrorMessage("Config option not set: {0}.")]
		CONFIG_OPTION_NOT_SET = 54,
		/// <summary>
		/// Value 55, one placeholder, shared with E0055 at the end of the enum.
		/// </summary>
		[ErrorMessage("Config option not supported: {0}.")]
		CONFIG_OPTION_NOT_SUPPORTED = 55,
		/// <summary>
		/// Value 56, one placeholder, shared with Err56. The adjacent members 55, 56 and 58 each
		/// have a single extra name, while 57 has none.
		/// </summary>
		[ErrorMessage("Config option value expected: {0}.")]
		CONFIG_OPTION_VALUE_EXPECTED = 56,
		[ErrorMessage("Config option depends on option value.")]
		CONFIG_OPTION_DEPENDS_ON_OPTION_VALUE = 57,
		/// <summary>
		/// Value 58 with two placeholders: "k" and "v" yield "Config option value invalid: k, v."
		/// E0058, EC0058 and Err58 in the block of extra names are all 58, so all four names share
		/// this message and this argument count.
		/// </summary>
		[ErrorMessage("Config option value invalid: {0}, {1}.")]
		CONFIG_OPTION_VALUE_INVALID = 58,
		[ErrorMessage("Config option value not recognized.")]
		CONFIG_OPTION_VALUE_NOT_RECOGNIZED = 59,
		[ErrorMessage("Config option value without unit.")]
		CONFIG_OPTION_VALUE_WITHOUT_UNIT = 60,
		[ErrorMessage("Error CONFIG_OUTPUT_NORMAL_4.")]
		CONFIG_OUTPUT_NORMAL_4 = 61,
		[ErrorMessage("Config output pin mode exceed.")]
		CONFIG_OUTPUT_PIN_MODE_EXCEED = 62,
		/// <summary>
		/// Value 63, one placeholder, shared with MM00063. That name's trailing digits equal this
		/// value only while this member stays at 63.
		/// </summary>
		[ErrorMessage("Config output pin PWM: {0}.")]
		CONFIG_OUTPUT_PIN_PWM = 63,
		[ErrorMessage("Config PB vdd sleep disable.")]
		CONFIG_PB_VDD_SLEEP_DISABLE = 64,
		[ErrorMessage("Config PH r not the same.")]
		CONFIG_PH_R_NOT_THE_SAME = 65,
		[ErrorMessage("Config pin const drive.")]
		CONFIG_PIN_CONST_DRIVE = 66,
		[ErrorMessage("Config pin misused.")]
		CONFIG_PIN_MISUSED = 67,
		[ErrorMessage("Config pin must be touch.")]
		CONFIG_PIN_MUST_BE_TOUCH = 68,
		[ErrorMessage("Error CONFIG_PIN_PULLHIGH_5.")]
		CONFIG_PIN_PULLHIGH_5 = 69,
		[ErrorMessage("Error CONFIG_PIN_PWM_FRAMERATE_4K.")]
		CONFIG_PIN_PWM_FRAMERATE_4K = 70,
		[ErrorMessage("Error CONFIG_PIN_PWM_FRAMERATE_66K.")]
		CONFIG_PIN_PWM_FRAMERATE_66K = 71,
		[ErrorMessage("Config pin reserved.")]
		CONFIG_PIN_RESERVED = 72,
		/// <summary>
		/// Value 73 with two placeholders, shared with EC0073. Its neighbour CONFIG_PIN_RESERVED at
		/// 72 takes no argument, so the two cannot be swapped without also changing how many
		/// arguments the caller supplies.
		/// </summary>
		[ErrorMessage("Config pin reserved usage: {0}, {1}.")]
		CONFIG_PIN_RESERVED_USAGE = 73,
		[ErrorMessage("Config pin setting.")]
		CONFIG_PIN_SETTING = 74,
		[ErrorMessage("Config pin used.")]
		CONFIG_PIN_USED = 75,
		[ErrorMessage("Config PIO config out of range.")]
		CONFIG_PIO_CONFIG_OUT_OF_RANGE = 76,
		[ErrorMessage("Config PIO pins too few.")]
		CONFIG_PIO_PINS_TOO_FEW = 77,
		[ErrorMessage("Config port reserved.")]
		CONFIG_PORT_RESERVED = 78,
		[ErrorMessage("Config port reserved usage.")]
		CONFIG_PORT_RESERVED_USAGE = 79,
		[ErrorMessage("Config QFID IR carrier.")]
		CONFIG_QFID_IR_CARRIER = 80,
		[ErrorMessage("Config QFID IR freq.")]
		CONFIG_QFID_IR_FREQ = 81,
		[ErrorMessage("Config QFID tag exceed.")]
		CONFIG_QFID_TAG_EXCEED = 82,
		[ErrorMessage("Config QIO config out of range.")]
		CONFIG_QIO_CONFIG_OUT_OF_RANGE = 83,
		[ErrorMessage("Config QIO index out of range.")]
		CONFIG_QIO_INDEX_OUT_OF_RANGE = 84,
		[ErrorMessage("Config QIO used.")]
		CONFIG_QIO_USED = 85,
		/// <summary>
		/// Value 86, no placeholder, shared with E0086 further down.
		/// </summary>
		[ErrorMessage("Config ramp PWM.")]
		CONFIG_RAMP_PWM = 86,
		/// <summary>
		/// Value 87 with two placeholders: "1" and "9" give "Config random out of range: 1, 9."
		/// E0087 is this same 87.
		/// </summary>
		[ErrorMessage("Config random out of range: {0}, {1}.")]
		CONFIG_RANDOM_OUT_OF_RANGE = 87,
		[ErrorMessage("Config release PB4PB5 not supported quad.")]
		CONFIG_RELEASE_PB4PB5_NOT_SUPPORTED_QUAD = 88,
		[ErrorMessage("Config SC pin diff port.")]
		CONFIG_SC_PIN_DIFF_PORT = 89,
		/// <summary>
		/// Value 90, no placeholder, shared with E0090.
		/// </summary>
		[ErrorMessage("Config SC rx data clock port.")]
		CONFIG_SC_RX_DATA_CLOCK_PORT = 90,
		[ErrorMessage("Error CONFIG_SC_RX_REQUIRE_IR_BIT16.")]
		CONFIG_SC_RX_REQUIRE_IR_BIT16 = 91,
		[ErrorMessage("Config sctx mode auto not exclusive.")]
		CONFIG_SCTX_MODE_AUTO_NOT_EXCLUSIVE = 92,
		[ErrorMessage("Config soundloc clock NX1OTP.")]
		CONFIG_SOUNDLOC_CLOCK_NX1OTP = 93,
		[ErrorMessage("Config SPI2 not enable SPI1.")]
		CONFIG_SPI2_NOT_ENABLE_SPI1 = 94,
		[ErrorMessage("Error CONFIG_TIMEBASE_OPTION_CONFLICT_SPI_NX1.")]
		CONFIG_TIMEBASE_OPTION_CONFLICT_SPI_NX1 = 95,
		[ErrorMessage("Error CONFIG_TIMEBASE_OPTION_CONFLICT_SPI_NY6.")]
		CONFIG_TIMEBASE_OPTION_CONFLICT_SPI_NY6 = 96,
		[ErrorMessage("Config touch pwma conflict with action.")]
		CONFIG_TOUCH_PWMA_CONFLICT_WITH_ACTION = 97,
		[ErrorMessage("Config touchgroup DIFFCOUNT1 invalid.")]
		CONFIG_TOUCHGROUP_DIFFCOUNT1_INVALID = 98,
		[ErrorMessage("Config touchgroup num not match.")]
		CONFIG_TOUCHGROUP_NUM_NOT_MATCH = 99,
		[ErrorMessage("Config touchkey diff not match.")]
		CONFIG_TOUCHKEY_DIFF_NOT_MATCH = 100,
		[ErrorMessage("Config touchkey out of range.")]
		CONFIG_TOUCHKEY_OUT_OF_RANGE = 101,
		[ErrorMessage("Config touchkey pin not match.")]
		CONFIG_TOUCHKEY_PIN_NOT_MATCH = 102,
		[ErrorMessage("Config UART pin diff port.")]
		CONFIG_UART_PIN_DIFF_PORT = 103,
		[ErrorMessage("Config UART stopbit not rx.")]
		CONFIG_UART_STOPBIT_NOT_RX = 104,
		/// <summary>
		/// Value 105, one placeholder; COMPILER_ERROR_105 and E0105 are the same 105.
		/// UnknownOption, much further down at 1740, has a nearly identical template but is a
		/// different int, so a check for one code does not match the other.
		/// </summary>
		[ErrorMessage("Config unknown option: {0}.")]
		CONFIG_UNKNOWN_OPTION = 105,
		[ErrorMessage("Config unknown option pkgtest.")]
		CONFIG_UNKNOWN_OPTION_PKGTEST = 106,
		[ErrorMessage("Config voicetag count out of range.")]
		CONFIG_VOICETAG_COUNT_OUT_OF_RANGE = 107,
		[ErrorMessage("Config VR adapt not match SPI cvr.")]
		CONFIG_VR_ADAPT_NOT_MATCH_SPI_CVR = 108,
		[ErrorMessage("Config VR RAM saving not match SPI cvr.")]
		CONFIG_VR_RAM_SAVING_NOT_MATCH_SPI_CVR = 109,
		[ErrorMessage("Config waveid count out of range.")]
		CONFIG_WAVEID_COUNT_OUT_OF_RANGE = 110,
		[ErrorMessage("Config waveid require 32MHZ.")]
		CONFIG_WAVEID_REQUIRE_32MHZ = 111,
		[ErrorMessage("Error CONFIG_WAVEID_REQUIRE_INTERPOLATION4.")]
		CONFIG_WAVEID_REQUIRE_INTERPOLATION4 = 112,
		[ErrorMessage("Encoding action error.")]
		ENCODING_ACTION_ERROR = 113,
		[ErrorMessage("Encoding QIO error.")]
		ENCODING_QIO_ERROR = 114,
		[ErrorMessage("Encoding voice error.")]
		ENCODING_VOICE_ERROR = 115,
		[ErrorMessage("Encoding udr error.")]
		ENCODING_UDR_ERROR = 116,
		[ErrorMessage("Error FILE_BODY_NOT_SUPPORT_THIS_T9X.")]
		FILE_BODY_NOT_SUPPORT_THIS_T9X = 117,
		[ErrorMessage("File not found.")]
		FILE_NOT_FOUND = 118,
		[ErrorMessage("File not found action.")]
		FILE_NOT_FOUND_ACTION = 119,
		[ErrorMessage("File not found envelope.")]
		FILE_NOT_FOUND_ENVELOPE = 120,
		[ErrorMessage("File not found instrument.")]
		FILE_NOT_FOUND_INSTRUMENT = 121,
		/// <summary>
		/// Value 122, one placeholder, shared with E0122. E544_MdbFileEntryNotFound is not this
		/// code: it resolves to NOT_FOUND_MUSIC, which holds 544.
		/// </summary>
		[ErrorMessage("File not found music: {0}.")]
		FILE_NOT_FOUND_MUSIC = 122,
		/// <summary>
		/// Value 123, one placeholder, shared with ID0123 from the block of extra names.
		/// </summary>
		[ErrorMessage("File not found SPI: {0}.")]
		FILE_NOT_FOUND_SPI = 123,
		[ErrorMessage("File not found SPI VR.")]
		FILE_NOT_FOUND_SPI_VR = 124,
		[ErrorMessage("Error FILE_NOT_FOUND_T9X.")]
		FILE_NOT_FOUND_T9X = 125,
		[ErrorMessage("File not found user lib file.")]
		FILE_NOT_FOUND_USER_LIB_FILE = 126,
		/// <summary>
		/// Value 127, one placeholder; E0127 and NY6_0127 both resolve to this 127.
		/// </summary>
		[ErrorMessage("File not found voice: {0}.")]
		FILE_NOT_FOUND_VOICE = 127,
		/// <summary>
		/// Value 128, no placeholder, shared with NY6_0128.
		/// </summary>
		[ErrorMessage("File NYW split mute too long.")]
		FILE_NYW_SPLIT_MUTE_TOO_LONG = 128,
		[ErrorMessage("File T9X pin count not match.")]
		FILE_T9X_PIN_COUNT_NOT_MATCH = 129,
		[ErrorMessage("Internal compile load error.")]
		INTERNAL_COMPILE_LOAD_ERROR = 130,
		[ErrorMessage("Internal sram exhaust.")]
		INTERNAL_SRAM_EXHAUST = 131,
		/// <summary>
		/// Value 132, no placeholder, shared with QCDE0132.
		/// </summary>
		[ErrorMessage("Invalid 5B PD3.")]
		INVALID_5B_PD3 = 132,
		/// <summary>
		/// Value 133, no placeholder. EC0133_NO_VIO_FILES and NO_133 are both this 133, so
		/// whichever of the three names a caller raises, a handler comparing against any one of
		/// them matches.
		/// </summary>
		[ErrorMessage("Invalid action command without file.")]
		INVALID_ACTION_COMMAND_WITHOUT_FILE = 133,
		[ErrorMessage("Invalid action label.")]
		INVALID_ACTION_LABEL = 134,
		[ErrorMessage("Invalid action pin non output.")]
		INVALID_ACTION_PIN_NON_OUTPUT = 135,
		[ErrorMessage("Invalid action PWM signal too few.")]
		INVALID_ACTION_PWM_SIGNAL_TOO_FEW = 136,
		/// <summary>
		/// Value 137, one placeholder, shared with E0137. The next member, 138, takes two
		/// placeholders, so these neighbouring VDX label codes need different argument counts.
		/// </summary>
		[ErrorMessage("Invalid action VDX label conflict: {0}.")]
		INVALID_ACTION_VDX_LABEL_CONFLICT = 137,
		/// <summary>
		/// Value 138 with two placeholders: "L" and "F" produce "Invalid action VDX label not
		/// defined: L, F." The extra name E138_ActionMustBeUsed is declared as this member and so
		/// equals 138, whatever its wording suggests.
		/// </summary>
		[ErrorMessage("Invalid action VDX label not defined: {0}, {1}.")]
		INVALID_ACTION_VDX_LABEL_NOT_DEFINED = 138,
		[ErrorMessage("Invalid action with VDX.")]
		INVALID_ACTION_WITH_VDX = 139,
		[ErrorMessage("Invalid actionmark without playa.")]
		INVALID_ACTIONMARK_WITHOUT_PLAYA = 140,
		[ErrorMessage("Invalid ADC pin not included.")]
		INVALID_ADC_PIN_NOT_INCLUDED = 141,
		[ErrorMessage("Invalid adm loop usage.")]
		INVALID_ADM_LOOP_USAGE = 142,
		[ErrorMessage("Invalid adpcm loop usage.")]
		INVALID_ADPCM_LOOP_USAGE = 143,
		/// <summary>
		/// Value 144, one placeholder, shared with NO_144.
		/// </summary>
		[ErrorMessage("Invalid ambiguity name: {0}.")]
		INVALID_AMBIGUITY_NAME = 144,
		[ErrorMessage("Invalid animaltalks non adpcm.")]
		INVALID_ANIMALTALKS_NON_ADPCM = 145,
		[ErrorMessage("Error INVALID_ANIMALTALKS_SR_8K.")]
		INVALID_ANIMALTALKS_SR_8K = 146,
		[ErrorMessage("Invalid anticopy not enabled.")]
		INVALID_ANTICOPY_NOT_ENABLED = 147,
		[ErrorMessage("Invalid anticopy not supported.")]
		INVALID_ANTICOPY_NOT_SUPPORTED = 148,
		[ErrorMessage("Invalid BG command parameter.")]
		INVALID_BG_COMMAND_PARAMETER = 149,
		/// <summary>
		/// Value 150, no placeholder, shared with QC0150; the next member, 151, pairs with QC0151
		/// in the same way.
		/// </summary>
		[ErrorMessage("Invalid BG rampdn.")]
		INVALID_BG_RAMPDN = 150,
		[ErrorMessage("Invalid BG rampup.")]
		INVALID_BG_RAMPUP = 151,
		[ErrorMessage("Invalid BG1 step contain BGPATH1.")]
		INVALID_BG1_STEP_CONTAIN_BGPATH1 = 152,
		[ErrorMessage("Invalid BG1 step contain BGPATH2.")]
		INVALID_BG1_STEP_CONTAIN_BGPATH2 = 153,
		[ErrorMessage("Invalid BG2 step contain BGPATH1.")]
		INVALID_BG2_STEP_CONTAIN_BGPATH1 = 154,
		[ErrorMessage("Invalid BG2 step contain BGPATH2.")]
		INVALID_BG2_STEP_CONTAIN_BGPATH2 = 155,
		[ErrorMessage("Invalid bgpath not BG1PATH.")]
		INVALID_BGPATH_NOT_BG1PATH = 156,
		[ErrorMessage("Invalid bgpath not BG2PATH.")]
		INVALID_BGPATH_NOT_BG2PATH = 157,
		[ErrorMessage("Invalid bgpath used in int and normal.")]
		INVALID_BGPATH_USED_IN_INT_AND_NORMAL = 158,
		[ErrorMessage("Invalid BGPATH1 too much.")]
		INVALID_BGPATH1_TOO_MUCH = 159,
		[ErrorMessage("Invalid BGPATH2 too much.")]
		INVALID_BGPATH2_TOO_MUCH = 160,
		/// <summary>
		/// Value 161 with two placeholders: "9" and "0..7" give "Invalid bit out of range: 9,
		/// 0..7." QCODE0161 is this same 161.
		/// </summary>
		[ErrorMessage("Invalid bit out of range: {0}, {1}.")]
		INVALID_BIT_OUT_OF_RANGE = 161,
		[ErrorMessage("Invalid call path from interrupt path.")]
		INVALID_CALL_PATH_FROM_INTERRUPT_PATH = 162,
		[ErrorMessage("Invalid c code comment.")]
		INVALID_C_CODE_COMMENT = 163,
		/// <summary>
		/// Value 164, one placeholder. Err164_CHANNEL_11_INVALID is declared as this member and so
		/// is the int 164; the other number inside that name plays no part in its value.
		/// </summary>
		[ErrorMessage("Invalid channel out of range: {0}.")]
		INVALID_CHANNEL_OUT_OF_RANGE = 164,
		/// <summary>
		/// Value 165, no placeholder, shared with Error165. INVALID_CONDITIONAL_COMPOSITE_IN_MACRO
		/// at 168 has almost the same wording but is a separate int, reached by Err168.
		/// </summary>
		[ErrorMessage("Invalid composite conditional in macro.")]
		INVALID_COMPOSITE_CONDITIONAL_IN_MACRO = 165,
		[ErrorMessage("Invalid condition without meaning.")]
		INVALID_CONDITION_WITHOUT_MEANING = 166,
		[ErrorMessage("Invalid conditional.")]
		INVALID_CONDITIONAL = 167,
		/// <summary>
		/// Value 168, no placeholder, shared with Err168. See the member at 165 for the near-twin
		/// with a different value.
		/// </summary>
		[ErrorMessage("Invalid conditional composite in macro.")]
		INVALID_CONDITIONAL_COMPOSITE_IN_MACRO = 168,
		/// <summary>
		/// Value 169, no placeholder, shared with E0169. The next member, 170, has two extra names,
		/// E0170 and ID0170.
		/// </summary>
		[ErrorMessage("Invalid conditional composite in sentence.")]
		INVALID_CONDITIONAL_COMPOSITE_IN_SENTENCE = 169,
		/// <summary>
		/// Value 170, no placeholder; E0170 and ID0170 both resolve here.
		/// </summary>
		[ErrorMessage("Invalid conditional composite in subroutine.")]
		INVALID_CONDITIONAL_COMPOSITE_IN_SUBROUTINE = 170,
		/// <summary>
		/// Value 171, no placeholder, shared with ERR0171.
		/// </summary>
		[ErrorMessage("Invalid conditional jump not support subroutine.")]
		INVALID_CONDITIONAL_JUMP_NOT_SUPPORT_SUBROUTINE = 171,
		[ErrorMessage("Invalid conditional operand.")]
		INVALID_CONDITIONAL_OPERAND = 172,
		[ErrorMessage("Invalid core name.")]
		INVALID_CORE_NAME = 173,
		[ErrorMessage("Invalid custom filter file.")]
		INVALID_CUSTOM_FILTER_FILE = 174,
		[ErrorMessage("Invalid custom filter without file.")]
		INVALID_CUSTOM_FILTER_WITHOUT_FILE = 175,
		[ErrorMessage("Invalid debounce range.")]
		INVALID_DEBOUNCE_RANGE = 176,
		[ErrorMessage("Invalid delay range.")]
		INVALID_DELAY_RANGE = 177,
		/// <summary>
		/// Value 178, no placeholder, shared with E178; the following member, 179, likewise pairs
		/// with E179.
		/// </summary>
		[ErrorMessage("Invalid drum empty.")]
		INVALID_DRUM_EMPTY = 178,
		[ErrorMessage("Invalid drum not defined.")]
		INVALID_DRUM_NOT_DEFINED = 179,
		[ErrorMessage("Invalid duplicate qmd both ROM SPI.")]
		INVALID_DUPLICATE_QMD_BOTH_ROM_SPI = 180,
		[ErrorMessage("Invalid enforce wakeup without RTC2HZ.")]
		INVALID_ENFORCE_WAKEUP_WITHOUT_RTC2HZ = 181,
		[ErrorMessage("Invalid envelope filename.")]
		INVALID_ENVELOPE_FILENAME = 182,
		[ErrorMessage("Invalid envelope name.")]
		INVALID_ENVELOPE_NAME = 183,
		[ErrorMessage("Invalid file coc format.")]
		INVALID_FILE_COC_FORMAT = 184,
		[ErrorMessage("Invalid file cvr no mod.")]
		INVALID_FILE_CVR_NO_MOD = 185,
		[ErrorMessage("Invalid I2C command master only.")]
		INVALID_I2C_COMMAND_MASTER_ONLY = 186,
		[ErrorMessage("Invalid instate pin exceed.")]
		INVALID_INSTATE_PIN_EXCEED = 187,
		[ErrorMessage("Invalid instate too much.")]
		INVALID_INSTATE_TOO_MUCH = 188,
		[ErrorMessage("Invalid instrument bit format.")]
		INVALID_INSTRUMENT_BIT_FORMAT = 189,
		[ErrorMessage("Invalid instrument element 5BC.")]
		INVALID_INSTRUMENT_ELEMENT_5BC = 190,
		/// <summary>
		/// Value 191, no placeholder, shared with E191.
		/// </summary>
		[ErrorMessage("Invalid instrument empty.")]
		INVALID_INSTRUMENT_EMPTY = 191,
		/// <summary>
		/// Value 192, no placeholder, shared with Err192. INVALID_INSTRUMENT_FILENAME directly
		/// below is 193 and has no extra name, so the two spellings of "file name" are distinct
		/// codes.
		/// </summary>
		[ErrorMessage("Invalid instrument file name.")]
		INVALID_INSTRUMENT_FILE_NAME = 192,
		[ErrorMessage("Invalid instrument filename.")]
		INVALID_INSTRUMENT_FILENAME = 193,
		[ErrorMessage("Invalid instrument name.")]
		INVALID_INSTRUMENT_NAME = 194,
		[ErrorMessage("Invalid instrument non 1CH.")]
		INVALID_INSTRUMENT_NON_1CH = 195,
		[ErrorMessage("Invalid instrument non WAV.")]
		INVALID_INSTRUMENT_NON_WAV = 196,
		/// <summary>
		/// Value 197, no placeholder, shared with E197.
		/// </summary>
		[ErrorMessage("Invalid instrument not defined.")]
		INVALID_INSTRUMENT_NOT_DEFINED = 197,
		/// <summary>
		/// Value 198 with two placeholders: "piano" and "bank1" yield "Invalid instrument not
		/// found: piano, bank1." E0198 is this same 198.
		/// </summary>
		[ErrorMessage("Invalid instrument not found: {0}, {1}.")]
		INVALID_INSTRUMENT_NOT_FOUND = 198,
		[ErrorMessage("Invalid instrument V5X compress level.")]
		INVALID_INSTRUMENT_V5X_COMPRESS_LEVEL = 199,
		/// <summary>
		/// Value 200, no placeholder, shared with InvalidIntInterval from the block of extra names.
		/// The members at 201 and 202 have similar names but no extra names.
		/// </summary>
		[ErrorMessage("Invalid int interval.")]
		INVALID_INT_INTERVAL = 200,
		[ErrorMessage("Error INVALID_INT_INTERVAL_0128.")]
		INVALID_INT_INTERVAL_0128 = 201,
		[ErrorMessage("Invalid int interval valratra.")]
		INVALID_INT_INTERVAL_VALRATRA = 202,
		/// <summary>
		/// Value 203, one placeholder. Four extra names resolve here: _203, F203,
		/// EC0203_NOT_ALLOW_IN_INTERRUPT and QCE_203_STEP_NOT_SUPPORTS_IN_SPECIAL_STREAM. All five
		/// names are the constant 203, so a switch can list only one of them. Formatting with
		/// "PLAY" gives "Invalid interrupt step: PLAY."
		/// </summary>
		[ErrorMessage("Invalid interrupt step: {0}.")]
		INVALID_INTERRUPT_STEP = 203,
		[ErrorMessage("Invalid ioexp error path.")]
		INVALID_IOEXP_ERROR_PATH = 204,
		[ErrorMessage("Invalid ioexp matrix pin.")]
		INVALID_IOEXP_MATRIX_PIN = 205,
		/// <summary>
		/// Value 206, no placeholder. C0206, NY6_0206 and QC0206 are all 206.
		/// </summary>
		[ErrorMessage("Invalid irrx.")]
		INVALID_IRRX = 206,
		[ErrorMessage("Invalid irrx path.")]
		INVALID_IRRX_PATH = 207,
		[ErrorMessage("Invalid irrx path name.")]
		INVALID_IRRX_PATH_NAME = 208,
		/// <summary>
		/// Value 209, no placeholder, shared with QC0209.
		/// </summary>
		[ErrorMessage("Invalid irtx.")]
		INVALID_IRTX = 209,
		/// <summary>
		/// Value 210, one placeholder. E0210, Err210 and NY6_0210 all resolve here, so a
		/// reserved-keyword report made under any of those names carries this same template and
		/// needs one argument.
		/// </summary>
		[ErrorMessage("Invalid keyword reserved: {0}.")]
		INVALID_KEYWORD_RESERVED = 210,
		[ErrorMessage("Invalid krecord storage.")]
		INVALID_KRECORD_STORAGE = 211,
		[ErrorMessage("Invalid krecord without MDB.")]
		INVALID_KRECORD_WITHOUT_MDB = 212,
		[ErrorMessage("Invalid ledstr count out of range.")]
		INVALID_LEDSTR_COUNT_OUT_OF_RANGE = 213,
		[ErrorMessage("Invalid ledstr file.")]
		INVALID_LEDSTR_FILE = 214,
		[ErrorMessage("Invalid ledstr file not match.")]
		INVALID_LEDSTR_FILE_NOT_MATCH = 215,
		[ErrorMessage("Error INVALID_LEDSTR_ON_LEDSTRING_SPI0.")]
		INVALID_LEDSTR_ON_LEDSTRING_SPI0 = 216,
		[ErrorMessage("Invalid ledstr single count out of range.")]
		INVALID_LEDSTR_SINGLE_COUNT_OUT_OF_RANGE = 217,
		[ErrorMessage("Invalid ledstr single LED counts no pin.")]
		INVALID_LEDSTR_SINGLE_LED_COUNTS_NO_PIN = 218,
		[ErrorMessage("Invalid ledstr parameter pin not set.")]
		INVALID_LEDSTR_PARAMETER_PIN_NOT_SET = 219,
		[ErrorMessage("Invalid ledstr without file.")]
		INVALID_LEDSTR_WITHOUT_FILE = 220,
		[ErrorMessage("Invalid LED string with LED strip.")]
		INVALID_LED_STRING_WITH_LED_STRIP = 221,
		[ErrorMessage("Invalid LED string with SPI LED string file.")]
		INVALID_LED_STRING_WITH_SPI_LED_STRING_FILE = 222,
		[ErrorMessage("Invalid loop usage.")]
		INVALID_LOOP_USAGE = 223,
		/// <summary>
		/// Value 224, no placeholder, shared with QCE_224_ERROR_LOCATION_CHAIN.
		/// </summary>
		[ErrorMessage("Invalid macro step not support in special path.")]
		INVALID_MACRO_STEP_NOT_SUPPORT_IN_SPECIAL_PATH = 224,
		/// <summary>
		/// Value 225, no placeholder, shared with Err225.
		/// </summary>
		[ErrorMessage("Invalid macro in macro.")]
		INVALID_MACRO_IN_MACRO = 225,
		/// <summary>
		/// Value 226, one placeholder; E0226 and Err226 both resolve here. Formatting with "3"
		/// gives "Invalid mark state path count: 3."
		/// </summary>
		[ErrorMessage("Invalid mark state path count: {0}.")]
		INVALID_MARK_STATE_PATH_COUNT = 226,
		/// <summary>
		/// Value 227, one placeholder, shared with Err227.
		/// </summary>
		[ErrorMessage("Invalid MDB file: {0}.")]
		INVALID_MDB_FILE = 227,
		[ErrorMessage("Invalid MDB not enable pitchshift.")]
		INVALID_MDB_NOT_ENABLE_PITCHSHIFT = 228,
		[ErrorMessage("Error INVALID_MELODY_DATABASE_5A.")]
		INVALID_MELODY_DATABASE_5A = 229,
		[ErrorMessage("Invalid melody database not match.")]
		INVALID_MELODY_DATABASE_NOT_MATCH = 230,
		[ErrorMessage("Invalid mic not available.")]
		INVALID_MIC_NOT_AVAILABLE = 231,
		[ErrorMessage("Error INVALID_MIX_5.")]
		INVALID_MIX_5 = 232,
		[ErrorMessage("Invalid mix 5A CH3.")]
		INVALID_MIX_5A_CH3 = 233,
		/// <summary>
		/// Value 234, no placeholder, shared with CS0234. The neighbouring INVALID_MIX_* members at
		/// 232, 233, 235 and 236 have no extra names.
		/// </summary>
		[ErrorMessage("Invalid mix setting.")]
		INVALID_MIX_SETTING = 234,
		[ErrorMessage("Error INVALID_MIX_V5X.")]
		INVALID_MIX_V5X = 235,
		[ErrorMessage("Invalid mix V5X other.")]
		INVALID_MIX_V5X_OTHER = 236,
		/// <summary>
		/// Value 237, no placeholder, shared with E0237.
		/// </summary>
		[ErrorMessage("Invalid music filename tone.")]
		INVALID_MUSIC_FILENAME_TONE = 237,
		[ErrorMessage("Invalid no poweron path.")]
		INVALID_NO_POWERON_PATH = 238,
		/// <summary>
		/// Value 239, no placeholder. Five extra names resolve here: CHGR239, CS0239, e0239, P239
		/// and QCS0239. With six names on one value, Enum.ToString on 239 may return any of them.
		/// </summary>
		[ErrorMessage("Invalid not support command.")]
		INVALID_NOT_SUPPORT_COMMAND = 239,
		[ErrorMessage("Invalid not support command with DAC.")]
		INVALID_NOT_SUPPORT_COMMAND_WITH_DAC = 240,
		[ErrorMessage("Error INVALID_NOT_SUPPORT_ENV_FILE_4P.")]
		INVALID_NOT_SUPPORT_ENV_FILE_4P = 241,
		[ErrorMessage("Error INVALID_NOT_SUPPORT_INSTRUMENT_FILE_4P.")]
		INVALID_NOT_SUPPORT_INSTRUMENT_FILE_4P = 242,
		/// <summary>
		/// Value 243, no placeholder, shared with E0243.
		/// </summary>
		[ErrorMessage("Invalid not support step in sentence.")]
		INVALID_NOT_SUPPORT_STEP_IN_SENTENCE = 243,
		[ErrorMessage("Invalid not support step in special path.")]
		INVALID_NOT_SUPPORT_STEP_IN_SPECIAL_PATH = 244,
		/// <summary>
		/// Value 245, one placeholder, shared with CS0245.
		/// </summary>
		[ErrorMessage("Invalid not supported audiomode: {0}.")]
		INVALID_NOT_SUPPORTED_AUDIOMODE = 245,
		/// <summary>
		/// Value 246, one placeholder, shared with E246. The next member, 247, also takes one
		/// placeholder and pairs with E247.
		/// </summary>
		[ErrorMessage("Invalid note: {0}.")]
		INVALID_NOTE = 246,
		[ErrorMessage("Invalid note out of range: {0}.")]
		INVALID_NOTE_OUT_OF_RANGE = 247,
		[ErrorMessage("Invalid noteon state.")]
		INVALID_NOTEON_STATE = 248,
		/// <summary>
		/// Value 249, one placeholder, shared with Err249. The member at 250 below, which pairs
		/// with Err250, takes none.
		/// </summary>
		[ErrorMessage("Invalid noteon state path count: {0}.")]
		INVALID_NOTEON_STATE_PATH_COUNT = 249,
		[ErrorMessage("Invalid noteon without melody database.")]
		INVALID_NOTEON_WITHOUT_MELODY_DATABASE = 250,
		[ErrorMessage("Invalid noteon without playm.")]
		INVALID_NOTEON_WITHOUT_PLAYM = 251,
		/// <summary>
		/// Values 252 to 256 cover widths named 12, 16, 1, 4 and 8 bits. Four of them have
		/// QC-prefixed extra names: QC0252, QC0253, QC0255 and QC0256. The 1-bit member at 254 has
		/// none, so no QC0254 name exists.
		/// </summary>
		[ErrorMessage("Invalid number out of range 12BIT.")]
		INVALID_NUMBER_OUT_OF_RANGE_12BIT = 252,
		[ErrorMessage("Invalid number out of range 16BIT.")]
		INVALID_NUMBER_OUT_OF_RANGE_16BIT = 253,
		[ErrorMessage("Invalid number out of range 1BIT.")]
		INVALID_NUMBER_OUT_OF_RANGE_1BIT = 254,
		[ErrorMessage("Invalid number out of range 4BIT.")]
		INVALID_NUMBER_OUT_OF_RANGE_4BIT = 255,
		[ErrorMessage("Invalid number out of range 8BIT.")]
		INVALID_NUMBER_OUT_OF_RANGE_8BIT = 256,
		[ErrorMessage("Invalid NX1 algorithm max.")]
		INVALID_NX1_ALGORITHM_MAX = 257,
		[ErrorMessage("Invalid NX1 algorithm max record.")]
		INVALID_NX1_ALGORITHM_MAX_RECORD = 258,
		[ErrorMessage("Invalid NX1 auto var undefined.")]
		INVALID_NX1_AUTO_VAR_UNDEFINED = 259,
		[ErrorMessage("Invalid NX1 background count.")]
		INVALID_NX1_BACKGROUND_COUNT = 260,
		[ErrorMessage("Invalid NX1 before poweron step.")]
		INVALID_NX1_BEFORE_POWERON_STEP = 261,
		[ErrorMessage("Invalid NX1 both VR file SPI.")]
		INVALID_NX1_BOTH_VR_FILE_SPI = 262,
		[ErrorMessage("Invalid NX1 call interrupt path.")]
		INVALID_NX1_CALL_INTERRUPT_PATH = 263,
		[ErrorMessage("Invalid NX1 change BG duplicate.")]
		INVALID_NX1_CHANGE_BG_DUPLICATE = 264,
		[ErrorMessage("Invalid NX1 change BG order.")]
		INVALID_NX1_CHANGE_BG_ORDER = 265,
		[ErrorMessage("Invalid NX1 channel command without channel.")]
		INVALID_NX1_CHANNEL_COMMAND_WITHOUT_CHANNEL = 266,
		[ErrorMessage("Invalid NX1 clock less than qmd.")]
		INVALID_NX1_CLOCK_LESS_THAN_QMD = 267,
		[ErrorMessage("Invalid NX1 command be repeat.")]
		INVALID_NX1_COMMAND_BE_REPEAT = 268,
		[ErrorMessage("Invalid NX1 common ROM not match ref bin.")]
		INVALID_NX1_COMMON_ROM_NOT_MATCH_REF_BIN = 269,
		[ErrorMessage("Invalid NX1 common ROM without XIP.")]
		INVALID_NX1_COMMON_ROM_WITHOUT_XIP = 270,
		[ErrorMessage("Invalid NX1 cvr on SPI1.")]
		INVALID_NX1_CVR_ON_SPI1 = 271,
		[ErrorMessage("Invalid NX1 HW PWM not supported.")]
		INVALID_NX1_HW_PWM_NOT_SUPPORTED = 272,
		[ErrorMessage("Invalid NX1 INT500MS rename to 500MS.")]
		INVALID_NX1_INT500MS_RENAME_TO_500MS = 273,
		[ErrorMessage("Invalid NX1 interrupt path in path section.")]
		INVALID_NX1_INTERRUPT_PATH_IN_PATH_SECTION = 274,
		[ErrorMessage("Invalid NX1 keyboard multi channel.")]
		INVALID_NX1_KEYBOARD_MULTI_CHANNEL = 275,
		[ErrorMessage("Invalid NX1 keyboard non MIDI.")]
		INVALID_NX1_KEYBOARD_NON_MIDI = 276,
		[ErrorMessage("Invalid NX1 keyboard voice.")]
		INVALID_NX1_KEYBOARD_VOICE = 277,
		[ErrorMessage("Invalid NX1 krecord voice block.")]
		INVALID_NX1_KRECORD_VOICE_BLOCK = 278,
		[ErrorMessage("Invalid NX1 krecord with realtime erasing.")]
		INVALID_NX1_KRECORD_WITH_REALTIME_ERASING = 279,
		[ErrorMessage("Invalid NX1 krecord size.")]
		INVALID_NX1_KRECORD_SIZE = 280,
		[ErrorMessage("Invalid NX1 matrix 128 keys.")]
		INVALID_NX1_MATRIX_128_KEYS = 281,
		[ErrorMessage("Invalid NX1 matrix input pin continuous.")]
		INVALID_NX1_MATRIX_INPUT_PIN_CONTINUOUS = 282,
		[ErrorMessage("Invalid NX1 mcp flash size not match.")]
		INVALID_NX1_MCP_FLASH_SIZE_NOT_MATCH = 283,
		[ErrorMessage("Invalid NX1 multiple cvr.")]
		INVALID_NX1_MULTIPLE_CVR = 284,
		[ErrorMessage("Invalid NX1 noninterrupt path in interrupt.")]
		INVALID_NX1_NONINTERRUPT_PATH_IN_INTERRUPT = 285,
		[ErrorMessage("Invalid NX1 number out of range.")]
		INVALID_NX1_NUMBER_OUT_OF_RANGE = 286,
		[ErrorMessage("Invalid NX1 pin reserved.")]
		INVALID_NX1_PIN_RESERVED = 287,
		[ErrorMessage("Invalid NX1 pitchchange out off range.")]
		INVALID_NX1_PITCHCHANGE_OUT_OFF_RANGE = 288,
		[ErrorMessage("Invalid NX1 playm not support storage.")]
		INVALID_NX1_PLAYM_NOT_SUPPORT_STORAGE = 289,
		[ErrorMessage("Invalid NX1 QFID state name format.")]
		INVALID_NX1_QFID_STATE_NAME_FORMAT = 290,
		[ErrorMessage("Invalid NX1 QIO without play.")]
		INVALID_NX1_QIO_WITHOUT_PLAY = 291,
		[ErrorMessage("Invalid NX1 record clock.")]
		INVALID_NX1_RECORD_CLOCK = 292,
		[ErrorMessage("Invalid NX1 record krecord block.")]
		INVALID_NX1_RECORD_KRECORD_BLOCK = 293,
		[ErrorMessage("Invalid NX1 record play diff ch.")]
		INVALID_NX1_RECORD_PLAY_DIFF_CH = 294,
		[ErrorMessage("Invalid NX1 record time out of range.")]
		INVALID_NX1_RECORD_TIME_OUT_OF_RANGE = 295,
		[ErrorMessage("Invalid NX1 record time too short.")]
		INVALID_NX1_RECORD_TIME_TOO_SHORT = 296,
		[ErrorMessage("Invalid NX1 record without spiprj.")]
		INVALID_NX1_RECORD_WITHOUT_SPIPRJ = 297,
		[ErrorMessage("Invalid NX1 path special normal usage.")]
		INVALID_NX1_PATH_SPECIAL_NORMAL_USAGE = 298,
		[ErrorMessage("Invalid NX1 redundant parameter.")]
		INVALID_NX1_REDUNDANT_PARAMETER = 299,
		[ErrorMessage("Invalid NX1 robotsound out off range.")]
		INVALID_NX1_ROBOTSOUND_OUT_OFF_RANGE = 300,
		[ErrorMessage("Invalid NX1 sfx algorithm.")]
		INVALID_NX1_SFX_ALGORITHM = 301,
		[ErrorMessage("Invalid NX1 speedchange out off range.")]
		INVALID_NX1_SPEEDCHANGE_OUT_OFF_RANGE = 302,
		[ErrorMessage("Invalid NX1 speedchange pitchchange use diff ch.")]
		INVALID_NX1_SPEEDCHANGE_PITCHCHANGE_USE_DIFF_CH = 303,
		[ErrorMessage("Invalid NX1 step count in path.")]
		INVALID_NX1_STEP_COUNT_IN_PATH = 304,
		[ErrorMessage("Invalid NX1 timer not available.")]
		INVALID_NX1_TIMER_NOT_AVAILABLE = 305,
		[ErrorMessage("Invalid NX1 timer no tmr on.")]
		INVALID_NX1_TIMER_NO_TMR_ON = 306,
		[ErrorMessage("Invalid NX1 timer usage.")]
		INVALID_NX1_TIMER_USAGE = 307,
		[ErrorMessage("Invalid NX1 touch input output same.")]
		INVALID_NX1_TOUCH_INPUT_OUTPUT_SAME = 308,
		[ErrorMessage("Invalid NX1 usagescenario case number.")]
		INVALID_NX1_USAGESCENARIO_CASE_NUMBER = 309,
		[ErrorMessage("Invalid NX1 usagescenario max eight item.")]
		INVALID_NX1_USAGESCENARIO_MAX_EIGHT_ITEM = 310,
		[ErrorMessage("Invalid NX1 usagescenario must one item.")]
		INVALID_NX1_USAGESCENARIO_MUST_ONE_ITEM = 311,
		[ErrorMessage("Invalid NX1 usagescenario must two item.")]
		INVALID_NX1_USAGESCENARIO_MUST_TWO_ITEM = 312,
		[ErrorMessage("Invalid NX1 usagescenario need.")]
		INVALID_NX1_USAGESCENARIO_NEED = 313,
		[ErrorMessage("Invalid NX1 usagescenario not support.")]
		INVALID_NX1_USAGESCENARIO_NOT_SUPPORT = 314,
		[ErrorMessage("Invalid NX1 variable collision auto.")]
		INVALID_NX1_VARIABLE_COLLISION_AUTO = 315,
		[ErrorMessage("Invalid NX1 variable type.")]
		INVALID_NX1_VARIABLE_TYPE = 316,
		[ErrorMessage("Invalid NX1 voice bandwidth with clock 16M.")]
		INVALID_NX1_VOICE_BANDWIDTH_WITH_CLOCK_16M = 317,
		[ErrorMessage("Invalid NX1 voice change use diff ch.")]
		INVALID_NX1_VOICE_CHANGE_USE_DIFF_CH = 318,
		[ErrorMessage("Invalid NX1 voicetag command without option.")]
		INVALID_NX1_VOICETAG_COMMAND_WITHOUT_OPTION = 319,
		[ErrorMessage("Invalid NX1 voicetag cvr OTP.")]
		INVALID_NX1_VOICETAG_CVR_OTP = 320,
		[ErrorMessage("Invalid NX1 VR app 32BIT.")]
		INVALID_NX1_VR_APP_32BIT = 321,
		[ErrorMessage("Invalid NX1 VR cmd without state.")]
		INVALID_NX1_VR_CMD_WITHOUT_STATE = 322,
		[ErrorMessage("Invalid NX1 VR energy threshold voicetag password.")]
		INVALID_NX1_VR_ENERGY_THRESHOLD_VOICETAG_PASSWORD = 323,
		[ErrorMessage("Invalid NX1 VR file no group.")]
		INVALID_NX1_VR_FILE_NO_GROUP = 324,
		[ErrorMessage("Invalid NX1 VR fr 32BIT.")]
		INVALID_NX1_VR_FR_32BIT = 325,
		[ErrorMessage("Invalid NX1 VR path without state.")]
		INVALID_NX1_VR_PATH_WITHOUT_STATE = 326,
		[ErrorMessage("Invalid NX1 VR ROM vrgc option.")]
		INVALID_NX1_VR_ROM_VRGC_OPTION = 327,
		[ErrorMessage("Invalid NX1 VR ROM timeout path.")]
		INVALID_NX1_VR_ROM_TIMEOUT_PATH = 328,
		[ErrorMessage("Invalid NX1 VR ROM vrgc.")]
		INVALID_NX1_VR_ROM_VRGC = 329,
		[ErrorMessage("Invalid NX1 VR not support SPI.")]
		INVALID_NX1_VR_NOT_SUPPORT_SPI = 330,
		[ErrorMessage("Invalid NX1 VR SPI need quad mode.")]
		INVALID_NX1_VR_SPI_NEED_QUAD_MODE = 331,
		[ErrorMessage("Invalid NX1 VR SR 32BIT.")]
		INVALID_NX1_VR_SR_32BIT = 332,
		[ErrorMessage("Invalid NX1 VR state group out of range.")]
		INVALID_NX1_VR_STATE_GROUP_OUT_OF_RANGE = 333,
		[ErrorMessage("Invalid NX1 VR state name format.")]
		INVALID_NX1_VR_STATE_NAME_FORMAT = 334,
		[ErrorMessage("Invalid NX1 VR state too many.")]
		INVALID_NX1_VR_STATE_TOO_MANY = 335,
		[ErrorMessage("Invalid NX1 VR state without VR file.")]
		INVALID_NX1_VR_STATE_WITHOUT_VR_FILE = 336,
		[ErrorMessage("Invalid NX1 vrgc group LESS2.")]
		INVALID_NX1_VRGC_GROUP_LESS2 = 337,
		[ErrorMessage("Invalid NX1 vrgc group name.")]
		INVALID_NX1_VRGC_GROUP_NAME = 338,
		[ErrorMessage("Invalid NX1 vrgc group too many.")]
		INVALID_NX1_VRGC_GROUP_TOO_MANY = 339,
		[ErrorMessage("Invalid NX1 vrgc path with play step.")]
		INVALID_NX1_VRGC_PATH_WITH_PLAY_STEP = 340,
		[ErrorMessage("Invalid NX1 vrgc state without group.")]
		INVALID_NX1_VRGC_STATE_WITHOUT_GROUP = 341,
		[ErrorMessage("Invalid NX1 vrgc timeout clr without path.")]
		INVALID_NX1_VRGC_TIMEOUT_CLR_WITHOUT_PATH = 342,
		[ErrorMessage("Invalid NX1 vrgc timeout path without option.")]
		INVALID_NX1_VRGC_TIMEOUT_PATH_WITHOUT_OPTION = 343,
		[ErrorMessage("Invalid NX1 vrgc vtg not last.")]
		INVALID_NX1_VRGC_VTG_NOT_LAST = 344,
		[ErrorMessage("Invalid NX1 vt state name format.")]
		INVALID_NX1_VT_STATE_NAME_FORMAT = 345,
		[ErrorMessage("Invalid NX1 XIP SPI flash command.")]
		INVALID_NX1_XIP_SPI_FLASH_COMMAND = 346,
		/// <summary>
		/// Value 347, no placeholder, shared with P347.
		/// </summary>
		[ErrorMessage("Invalid NY5PJ DAC not support vol.")]
		INVALID_NY5PJ_DAC_NOT_SUPPORT_VOL = 347,
		/// <summary>
		/// Value 348, no placeholder, shared with E0348.
		/// </summary>
		[ErrorMessage("Invalid NY9T001A PE3.")]
		INVALID_NY9T001A_PE3 = 348,
		[ErrorMessage("Invalid telrevan.")]
		INVALID_TELREVAN = 349,
		/// <summary>
		/// Value 350, no placeholder, shared with Err350.
		/// </summary>
		[ErrorMessage("Invalid open file with error.")]
		INVALID_OPEN_FILE_WITH_ERROR = 350,
		[ErrorMessage("Invalid operand reserved NY9T001 NY9T004.")]
		INVALID_OPERAND_RESERVED_NY9T001_NY9T004 = 351,
		/// <summary>
		/// Value 352 with three placeholders, so a formatter needs at least three arguments: "a",
		/// "b" and "c" give "Error INVALID_OPERAND_RESERVED1: a, b, c." QCODE0352 resolves here.
		/// The sibling members 353, 354 and 355 take two, one and one arguments, so they are not
		/// interchangeable.
		/// </summary>
		[ErrorMessage("Error INVALID_OPERAND_RESERVED1: {0}, {1}, {2}.")]
		INVALID_OPERAND_RESERVED1 = 352,
		/// <summary>
		/// Value 353 with two placeholders, shared with QCODE0353.
		/// </summary>
		[ErrorMessage("Error INVALID_OPERAND_RESERVED2: {0}, {1}.")]
		INVALID_OPERAND_RESERVED2 = 353,
		/// <summary>
		/// Value 354, one placeholder, shared with QCODE0354; 355 below pairs with QCODE0355 and
		/// also takes one.
		/// </summary>
		[ErrorMessage("Error INVALID_OPERAND_RESERVED3: {0}.")]
		INVALID_OPERAND_RESERVED3 = 354,
		[ErrorMessage("Error INVALID_OPERAND_RESERVED4: {0}.")]
		INVALID_OPERAND_RESERVED4 = 355,
		[ErrorMessage("Invalid option conflict.")]
		INVALID_OPTION_CONFLICT = 356,
		[ErrorMessage("Invalid option duplicate.")]
		INVALID_OPTION_DUPLICATE = 357,
		[ErrorMessage("Invalid option group not match.")]
		INVALID_OPTION_GROUP_NOT_MATCH = 358,
		/// <summary>
		/// Value 359, one placeholder. This value has the most extra names after 503: E0359,
		/// Err359, MM00359, NY6_0359, P359, Q0359 and QCODE0359, eight names in all. Formatting
		/// with "SPI" gives "Invalid option not enabled: SPI."
		/// </summary>
		[ErrorMessage("Invalid option not enabled: {0}.")]
		INVALID_OPTION_NOT_ENABLED = 359,
		[ErrorMessage("Invalid output a without AIO.")]
		INVALID_OUTPUT_A_WITHOUT_AIO = 360,
		[ErrorMessage("Invalid output not supported.")]
		INVALID_OUTPUT_NOT_SUPPORTED = 361,
		[ErrorMessage("Invalid output p without PIO.")]
		INVALID_OUTPUT_P_WITHOUT_PIO = 362,
		[ErrorMessage("Invalid output PWM pin.")]
		INVALID_OUTPUT_PWM_PIN = 363,
		[ErrorMessage("Invalid output q without QIO file.")]
		INVALID_OUTPUT_Q_WITHOUT_QIO_FILE = 364,
		[ErrorMessage("Invalid output with allport PWM.")]
		INVALID_OUTPUT_WITH_ALLPORT_PWM = 365,
		[ErrorMessage("Invalid outstate pin exceed.")]
		INVALID_OUTSTATE_PIN_EXCEED = 366,
		[ErrorMessage("Invalid overrun iram size.")]
		INVALID_OVERRUN_IRAM_SIZE = 367,
		[ErrorMessage("Invalid overrun RAM size.")]
		INVALID_OVERRUN_RAM_SIZE = 368,
		[ErrorMessage("Invalid overrun ROM size.")]
		INVALID_OVERRUN_ROM_SIZE = 369,
		[ErrorMessage("Invalid overrun ROM XIP size.")]
		INVALID_OVERRUN_ROM_XIP_SIZE = 370,
		/// <summary>
		/// Value 371, no placeholder, shared with ID0371.
		/// </summary>
		[ErrorMessage("Invalid overrun SPI flash size.")]
		INVALID_OVERRUN_SPI_FLASH_SIZE = 371,
		[ErrorMessage("Invalid package single pin both in out.")]
		INVALID_PACKAGE_SINGLE_PIN_BOTH_IN_OUT = 372,
		[ErrorMessage("Invalid package test not enabled.")]
		INVALID_PACKAGE_TEST_NOT_ENABLED = 373,
		[ErrorMessage("Invalid package test pin not input.")]
		INVALID_PACKAGE_TEST_PIN_NOT_INPUT = 374,
		[ErrorMessage("Error INVALID_PACKAGE_TEST_PIN_NOT_INPUT_NY5.")]
		INVALID_PACKAGE_TEST_PIN_NOT_INPUT_NY5 = 375,
		[ErrorMessage("Invalid package test pin not output.")]
		INVALID_PACKAGE_TEST_PIN_NOT_OUTPUT = 376,
		[ErrorMessage("Error INVALID_PACKAGE_TEST_PIN_NOT_OUTPUT_NY5.")]
		INVALID_PACKAGE_TEST_PIN_NOT_OUTPUT_NY5 = 377,
		[ErrorMessage("Invalid package test pin NY5 not allowed.")]
		INVALID_PACKAGE_TEST_PIN_NY5_NOT_ALLOWED = 378,
		/// <summary>
		/// Value 379, one placeholder. E0379, ERR0379, InvalidParameter, QC0379 and QCDE0379 are
		/// all 379. INVALID_PARAMETER_TYPE and INVALID_PARAMETER_VALUE, much further down, are
		/// separate ints with no placeholder.
		/// </summary>
		[ErrorMessage("Invalid parameter: {0}.")]
		INVALID_PARAMETER = 379,
		[ErrorMessage("Invalid parameter out of range.")]
		INVALID_PARAMETER_OUT_OF_RANGE = 380,
		[ErrorMessage("Invalid path contain break.")]
		INVALID_PATH_CONTAIN_BREAK = 381,
		[ErrorMessage("Invalid path exclusive.")]
		INVALID_PATH_EXCLUSIVE = 382,
		[ErrorMessage("Invalid path name not recognized: {0}.")]
		INVALID_PATH_NAME_NOT_RECOGNIZED = 383,
		/// <summary>
		/// Value 384, one placeholder, shared with QCE_384_CLASSIC_TYPE_PATH_NOT_SUPPORT_TRAD.
		/// </summary>
		[ErrorMessage("Invalid path not supported: {0}.")]
		INVALID_PATH_NOT_SUPPORTED = 384,
		[ErrorMessage("Invalid pcm loop usage.")]
		INVALID_PCM_LOOP_USAGE = 385,
		/// <summary>
		/// Value 386, one placeholder. Six extra names resolve here: E0386,
		/// E386_IOPinNotSupportedByThis, EC0386, MM00386, QC0386 and QCODE0386. Formatting with
		/// "PA3" yields "Invalid pin: PA3."
		/// </summary>
		[ErrorMessage("Invalid pin: {0}.")]
		INVALID_PIN = 386,
		[ErrorMessage("Invalid pin not support hwpwm.")]
		INVALID_PIN_NOT_SUPPORT_HWPWM = 387,
		[ErrorMessage("Invalid pin not support PWM.")]
		INVALID_PIN_NOT_SUPPORT_PWM = 388,
		[ErrorMessage("Invalid pinswrite number not match.")]
		INVALID_PINSWRITE_NUMBER_NOT_MATCH = 389,
		/// <summary>
		/// Value 390, no placeholder, shared with QCodeError500390, whose last three digits equal
		/// this value.
		/// </summary>
		[ErrorMessage("Invalid play speed range.")]
		INVALID_PLAY_SPEED_RANGE = 390,
		/// <summary>
		/// Value 391, one placeholder, shared with NO_391. The next member, 392, also takes one
		/// placeholder and pairs with NO_392.
		/// </summary>
		[ErrorMessage("Invalid playa with pin: {0}.")]
		INVALID_PLAYA_WITH_PIN = 391,
		[ErrorMessage("Invalid playa without pin: {0}.")]
		INVALID_PLAYA_WITHOUT_PIN = 392,
		/// <summary>
		/// Value 393, no placeholder, shared with E393_CommandRequiresMdb.
		/// </summary>
		[ErrorMessage("Invalid playm without melody database.")]
		INVALID_PLAYM_WITHOUT_MELODY_DATABASE = 393,
		/// <summary>
		/// Values 394 to 397 each have one MM-prefixed extra name, MM00394 through MM00397, in the
		/// same order. None of the four templates takes a placeholder.
		/// </summary>
		[ErrorMessage("Invalid playpwm r without multi.")]
		INVALID_PLAYPWM_R_WITHOUT_MULTI = 394,
		[ErrorMessage("Invalid playpwm r without single.")]
		INVALID_PLAYPWM_R_WITHOUT_SINGLE = 395,
		[ErrorMessage("Invalid playpwm require multi.")]
		INVALID_PLAYPWM_REQUIRE_MULTI = 396,
		[ErrorMessage("Invalid playpwm require single.")]
		INVALID_PLAYPWM_REQUIRE_SINGLE = 397,
		[ErrorMessage("Invalid playpwm without PWM pin.")]
		INVALID_PLAYPWM_WITHOUT_PWM_PIN = 398,
		[ErrorMessage("Invalid playtr without tone.")]
		INVALID_PLAYTR_WITHOUT_TONE = 399,
		/// <summary>
		/// Value 400, no placeholder, shared with QCodeError500400.
		/// </summary>
		[ErrorMessage("Invalid playv V5X without speed.")]
		INVALID_PLAYV_V5X_WITHOUT_SPEED = 400,
		[ErrorMessage("Invalid playv with ch.")]
		INVALID_PLAYV_WITH_CH = 401,
		[ErrorMessage("Invalid playv without ch.")]
		INVALID_PLAYV_WITHOUT_CH = 402,
		/// <summary>
		/// Value 403, one placeholder, shared with ERROR_403. The next member, 404, takes none and
		/// pairs with ERROR_404.
		/// </summary>
		[ErrorMessage("Invalid playvr split: {0}.")]
		INVALID_PLAYVR_SPLIT = 403,
		[ErrorMessage("Invalid playvr without voice.")]
		INVALID_PLAYVR_WITHOUT_VOICE = 404,
		/// <summary>
		/// Value 405, no placeholder, shared with QCodeError500405.
		/// </summary>
		[ErrorMessage("Invalid playvs split.")]
		INVALID_PLAYVS_SPLIT = 405,
		/// <summary>
		/// Value 406, one placeholder. E0406, Err406_PORT_NOT_AVAILABLE and QCODE0406 all resolve
		/// here.
		/// </summary>
		[ErrorMessage("Invalid port: {0}.")]
		INVALID_PORT = 406,
		[ErrorMessage("Invalid port contains no touch.")]
		INVALID_PORT_CONTAINS_NO_TOUCH = 407,
		[ErrorMessage("Invalid port output target.")]
		INVALID_PORT_OUTPUT_TARGET = 408,
		[ErrorMessage("Invalid project without function.")]
		INVALID_PROJECT_WITHOUT_FUNCTION = 409,
		[ErrorMessage("Invalid pwmio config empty.")]
		INVALID_PWMIO_CONFIG_EMPTY = 410,
		[ErrorMessage("Invalid pwmio config same.")]
		INVALID_PWMIO_CONFIG_SAME = 411,
		[ErrorMessage("Error INVALID_PWMIO_MULTI_LESS_THAN_2.")]
		INVALID_PWMIO_MULTI_LESS_THAN_2 = 412,
		[ErrorMessage("Invalid pwmio name not match.")]
		INVALID_PWMIO_NAME_NOT_MATCH = 413,
		[ErrorMessage("Invalid pwmio single too more.")]
		INVALID_PWMIO_SINGLE_TOO_MORE = 414,
		[ErrorMessage("Invalid PWM pin not match.")]
		INVALID_PWM_PIN_NOT_MATCH = 415,
		/// <summary>
		/// Value 416, one placeholder, shared with _416. The leading underscore is there because a
		/// C# identifier cannot begin with a digit.
		/// </summary>
		[ErrorMessage("Invalid PWM step out of range: {0}.")]
		INVALID_PWM_STEP_OUT_OF_RANGE = 416,
		[ErrorMessage("Invalid pwmmarkstate without playpwm.")]
		INVALID_PWMMARKSTATE_WITHOUT_PLAYPWM = 417,
		[ErrorMessage("Invalid pwmout pxen reg not match.")]
		INVALID_PWMOUT_PXEN_REG_NOT_MATCH = 418,
		[ErrorMessage("Invalid QFID group not support input.")]
		INVALID_QFID_GROUP_NOT_SUPPORT_INPUT = 419,
		[ErrorMessage("Invalid QFID no input.")]
		INVALID_QFID_NO_INPUT = 420,
		/// <summary>
		/// Value 421, no placeholder, shared with E0421.
		/// </summary>
		[ErrorMessage("Invalid QFID states too much.")]
		INVALID_QFID_STATES_TOO_MUCH = 421,
		[ErrorMessage("Invalid QIO config empty.")]
		INVALID_QIO_CONFIG_EMPTY = 422,
		[ErrorMessage("Invalid QIO not defined in QIO.")]
		INVALID_QIO_NOT_DEFINED_IN_QIO = 423,
		[ErrorMessage("Invalid QIO not supported on pin.")]
		INVALID_QIO_NOT_SUPPORTED_ON_PIN = 424,
		[ErrorMessage("Invalid QIO require algorithm.")]
		INVALID_QIO_REQUIRE_ALGORITHM = 425,
		/// <summary>
		/// Value 426, no placeholder. Err426_OPT_FIX_PAGE_NEEDED_FOR_RANDOM, Error426 and QCDE0426
		/// are all 426.
		/// </summary>
		[ErrorMessage("Invalid random.")]
		INVALID_RANDOM = 426,
		/// <summary>
		/// Value 427, no placeholder. Err427_OPT_FIX_PAGE_ONLY_FIRST_PAGE, Error427, Q0427 and
		/// QCDE0427 all resolve here. Both this member and 426 have several names, so comparisons
		/// should be by value, never by name string.
		/// </summary>
		[ErrorMessage("Invalid random out of range.")]
		INVALID_RANDOM_OUT_OF_RANGE = 427,
		[ErrorMessage("Invalid record duration too large.")]
		INVALID_RECORD_DURATION_TOO_LARGE = 428,
		[ErrorMessage("Invalid record erase.")]
		INVALID_RECORD_ERASE = 429,
		[ErrorMessage("Invalid record erase XIP.")]
		INVALID_RECORD_ERASE_XIP = 430,
		[ErrorMessage("Invalid record storage not supported.")]
		INVALID_RECORD_STORAGE_NOT_SUPPORTED = 431,
		/// <summary>
		/// Value 432, no placeholder, shared with Error432.
		/// </summary>
		[ErrorMessage("Invalid repeat num.")]
		INVALID_REPEAT_NUM = 432,
		/// <summary>
		/// Value 433, one placeholder, shared with E433_UsedReservedPin.
		/// </summary>
		[ErrorMessage("Invalid reserved pin output: {0}.")]
		INVALID_RESERVED_PIN_OUTPUT = 433,
		[ErrorMessage("Invalid resumepwm pin no pausepwm.")]
		INVALID_RESUMEPWM_PIN_NO_PAUSEPWM = 434,
		[ErrorMessage("Invalid rtvol without command.")]
		INVALID_RTVOL_WITHOUT_COMMAND = 435,
		/// <summary>
		/// Value 436, no placeholder; E0436 and NY6_0436 both resolve here.
		/// INVALID_SAMPLE_RATE_RANGE_NY6 directly below is 437, and no extra name points to it.
		/// </summary>
		[ErrorMessage("Invalid sample rate range.")]
		INVALID_SAMPLE_RATE_RANGE = 436,
		[ErrorMessage("Error INVALID_SAMPLE_RATE_RANGE_NY6.")]
		INVALID_SAMPLE_RATE_RANGE_NY6 = 437,
		[ErrorMessage("Invalid sbc loop usage.")]
		INVALID_SBC_LOOP_USAGE = 438,
		[ErrorMessage("Invalid sctx mode option not enabled.")]
		INVALID_SCTX_MODE_OPTION_NOT_ENABLED = 439,
		[ErrorMessage("Invalid sctx mode unknown.")]
		INVALID_SCTX_MODE_UNKNOWN = 440,
		[ErrorMessage("Invalid sctx without option.")]
		INVALID_SCTX_WITHOUT_OPTION = 441,
		[ErrorMessage("Invalid sdelay range.")]
		INVALID_SDELAY_RANGE = 442,
		[ErrorMessage("Invalid section: {0}.")]
		INVALID_SECTION = 443,
		[ErrorMessage("Invalid section IO with iopin.")]
		INVALID_SECTION_IO_WITH_IOPIN = 444,
		/// <summary>
		/// Value 445, no placeholder, shared with E0445.
		/// </summary>
		[ErrorMessage("Invalid serialrx and irrx.")]
		INVALID_SERIALRX_AND_IRRX = 445,
		/// <summary>
		/// Value 446, one placeholder; _446 and E446 both resolve here.
		/// </summary>
		[ErrorMessage("Invalid singlenote without melody database: {0}.")]
		INVALID_SINGLENOTE_WITHOUT_MELODY_DATABASE = 446,
		[ErrorMessage("Invalid singlenote without tone.")]
		INVALID_SINGLENOTE_WITHOUT_TONE = 447,
		/// <summary>
		/// Value 448, one placeholder, shared with E448. The next member, 449, takes no argument
		/// and pairs with NY6_0449.
		/// </summary>
		[ErrorMessage("Invalid special path command: {0}.")]
		INVALID_SPECIAL_PATH_COMMAND = 448,
		[ErrorMessage("Invalid special path not in path section.")]
		INVALID_SPECIAL_PATH_NOT_IN_PATH_SECTION = 449,
		/// <summary>
		/// Value 450, no placeholder. E0450, ERR0450 and QCDE0450 are all 450.
		/// </summary>
		[ErrorMessage("Invalid special path usage.")]
		INVALID_SPECIAL_PATH_USAGE = 450,
		/// <summary>
		/// Value 451, no placeholder, shared with ID0451.
		/// </summary>
		[ErrorMessage("Invalid SPI action step not only one.")]
		INVALID_SPI_ACTION_STEP_NOT_ONLY_ONE = 451,
		[ErrorMessage("Invalid SPI command without SPI flash.")]
		INVALID_SPI_COMMAND_WITHOUT_SPI_FLASH = 452,
		[ErrorMessage("Invalid SPI contains mark.")]
		INVALID_SPI_CONTAINS_MARK = 453,
		[ErrorMessage("Invalid SPI disabled.")]
		INVALID_SPI_DISABLED = 454,
		/// <summary>
		/// Value 455, one placeholder, shared with ID0455.
		/// </summary>
		[ErrorMessage("Invalid SPI file: {0}.")]
		INVALID_SPI_FILE = 455,
		[ErrorMessage("Invalid SPI series not match.")]
		INVALID_SPI_SERIES_NOT_MATCH = 456,
		[ErrorMessage("Invalid SPI filename confliict.")]
		INVALID_SPI_FILENAME_CONFLIICT = 457,
		/// <summary>
		/// Value 458 with three placeholders: "a", "b" and "c" give "Invalid SPI flash erase
		/// section non alignment: a, b, c." ID0458 resolves here and needs the same three
		/// arguments.
		/// </summary>
		[ErrorMessage("Invalid SPI flash erase section non alignment: {0}, {1}, {2}.")]
		INVALID_SPI_FLASH_ERASE_SECTION_NON_ALIGNMENT = 458,
		[ErrorMessage("Invalid SPI without option.")]
		INVALID_SPI_WITHOUT_OPTION = 459,
		[ErrorMessage("Invalid SPI1 disabled.")]
		INVALID_SPI1_DISABLED = 460,
		[ErrorMessage("Invalid SPI2 not enable.")]
		INVALID_SPI2_NOT_ENABLE = 461,
		[ErrorMessage("Invalid spichecksum with anticopy.")]
		INVALID_SPICHECKSUM_WITH_ANTICOPY = 462,
		[ErrorMessage("Invalid spiplay with realtime erasing.")]
		INVALID_SPIPLAY_WITH_REALTIME_ERASING = 463,
		/// <summary>
		/// Value 464, one placeholder; InvalidStatus and QCODE0464 both resolve here.
		/// </summary>
		[ErrorMessage("Invalid status: {0}.")]
		INVALID_STATUS = 464,
		[ErrorMessage("Invalid storage not supported.")]
		INVALID_STORAGE_NOT_SUPPORTED = 465,
		/// <summary>
		/// Value 466, no placeholder; E0466 and ID0466 both resolve here. The member at 468 has the
		/// same pair of prefixes, E0468 and ID0468.
		/// </summary>
		[ErrorMessage("Invalid subroutine call self.")]
		INVALID_SUBROUTINE_CALL_SELF = 466,
		/// <summary>
		/// Value 467, no placeholder, shared with
		/// E467_INVALID_DIREC_MANY_LEVEL_ROUTINE_IN_SAME_TARGET.
		/// </summary>
		[ErrorMessage("Invalid subroutine conflict.")]
		INVALID_SUBROUTINE_CONFLICT = 467,
		[ErrorMessage("Invalid subroutine in subroutine.")]
		INVALID_SUBROUTINE_IN_SUBROUTINE = 468,
		/// <summary>
		/// Value 469, no placeholder, shared with Error469.
		/// </summary>
		[ErrorMessage("Invalid switch operand.")]
		INVALID_SWITCH_OPERAND = 469,
		/// <summary>
		/// Values 470, 471 and 472 each have an E-prefixed and a QCDE-prefixed extra name, E0470
		/// and QCDE0470 and so on. The member at 470 takes no argument, while 471 and 472 each take
		/// one.
		/// </summary>
		[ErrorMessage("Invalid switch path empty.")]
		INVALID_SWITCH_PATH_EMPTY = 470,
		[ErrorMessage("Invalid switch path not found: {0}.")]
		INVALID_SWITCH_PATH_NOT_FOUND = 471,
		[ErrorMessage("Invalid switch path number: {0}.")]
		INVALID_SWITCH_PATH_NUMBER = 472,
		[ErrorMessage("Invalid syntax conditional.")]
		INVALID_SYNTAX_CONDITIONAL = 473,
		/// <summary>
		/// Value 474, one placeholder, shared with QCODE0474.
		/// </summary>
		[ErrorMessage("Invalid sysvar: {0}.")]
		INVALID_SYSVAR = 474,
		/// <summary>
		/// Value 475, one placeholder, shared with E0475.
		/// </summary>
		[ErrorMessage("Invalid T5X not supported: {0}.")]
		INVALID_T5X_NOT_SUPPORTED = 475,
		[ErrorMessage("Invalid T9X deprecated.")]
		INVALID_T9X_DEPRECATED = 476,
		/// <summary>
		/// Values 477, 478, 480 and 485 each have both an E0-prefixed and an NY6_-prefixed extra
		/// name. Of these four, only 485 takes a placeholder.
		/// </summary>
		[ErrorMessage("Invalid table data only number.")]
		INVALID_TABLE_DATA_ONLY_NUMBER = 477,
		[ErrorMessage("Invalid table empty.")]
		INVALID_TABLE_EMPTY = 478,
		/// <summary>
		/// Value 479 with two placeholders, shared with P479: "7" and "4" give "Invalid table index
		/// out of range: 7, 4." The members at 481, 482 and 487 each have a P-prefixed extra name
		/// too.
		/// </summary>
		[ErrorMessage("Invalid table index out of range: {0}, {1}.")]
		INVALID_TABLE_INDEX_OUT_OF_RANGE = 479,
		[ErrorMessage("Invalid table out of range.")]
		INVALID_TABLE_OUT_OF_RANGE = 480,
		[ErrorMessage("Invalid table parameter.")]
		INVALID_TABLE_PARAMETER = 481,
		[ErrorMessage("Invalid table parameter mix.")]
		INVALID_TABLE_PARAMETER_MIX = 482,
		[ErrorMessage("Invalid table result too few.")]
		INVALID_TABLE_RESULT_TOO_FEW = 483,
		[ErrorMessage("Invalid table result too many.")]
		INVALID_TABLE_RESULT_TOO_MANY = 484,
		/// <summary>
		/// Value 485, one placeholder; E0485 and NY6_0485 both resolve here.
		/// </summary>
		[ErrorMessage("Invalid table value out of range: {0}.")]
		INVALID_TABLE_VALUE_OUT_OF_RANGE = 485,
		[ErrorMessage("Invalid tablem bigtable.")]
		INVALID_TABLEM_BIGTABLE = 486,
		/// <summary>
		/// Value 487, no placeholder, shared with P487.
		/// </summary>
		[ErrorMessage("Error INVALID_TABLEM_RETURNS_REG8.")]
		INVALID_TABLEM_RETURNS_REG8 = 487,
		[ErrorMessage("Invalid talkback non adpcm.")]
		INVALID_TALKBACK_NON_ADPCM = 488,
		[ErrorMessage("Error INVALID_TALKBACK_RECORD_CH0.")]
		INVALID_TALKBACK_RECORD_CH0 = 489,
		[ErrorMessage("Invalid tempo value.")]
		INVALID_TEMPO_VALUE = 490,
		[ErrorMessage("Invalid timer not supported.")]
		INVALID_TIMER_NOT_SUPPORTED = 491,
		[ErrorMessage("Invalid timer path TIMEBASE2 4S.")]
		INVALID_TIMER_PATH_TIMEBASE2_4S = 492,
		[ErrorMessage("Invalid timer with counter.")]
		INVALID_TIMER_WITH_COUNTER = 493,
		[ErrorMessage("Invalid timer without tmron ch.")]
		INVALID_TIMER_WITHOUT_TMRON_CH = 494,
		[ErrorMessage("Invalid tone duration range.")]
		INVALID_TONE_DURATION_RANGE = 495,
		[ErrorMessage("Invalid tone frequency.")]
		INVALID_TONE_FREQUENCY = 496,
		[ErrorMessage("Invalid tone timebase.")]
		INVALID_TONE_TIMEBASE = 497,
		[ErrorMessage("Invalid touchkey not set.")]
		INVALID_TOUCHKEY_NOT_SET = 498,
		[ErrorMessage("Invalid txir range.")]
		INVALID_TXIR_RANGE = 499,
		[ErrorMessage("Invalid udr file.")]
		INVALID_UDR_FILE = 500,
		/// <summary>
		/// Value 501, no placeholder. _501, CS0501, E501_WrongArglist and QCDE0501 are all 501.
		/// </summary>
		[ErrorMessage("Invalid unknown command.")]
		INVALID_UNKNOWN_COMMAND = 501,
		/// <summary>
		/// Value 502, one placeholder; E0502, NY6_0502 and QCODE0502 all resolve here.
		/// </summary>
		[ErrorMessage("Invalid unknown operand: {0}.")]
		INVALID_UNKNOWN_OPERAND = 502,
		/// <summary>
		/// Value 503, one placeholder, and the most-named value in the enum. _503, E503,
		/// E503_MdfnMultipleExcecutionsError, EC0503_STEPX_OP_REQ_AIO, Err503,
		/// Err503_FORBIDDEN_PATHTYPE, QC0503 and QCS0503 all equal 503, nine names with this one.
		/// Enum.GetValues lists 503 once per name.
		/// </summary>
		[ErrorMessage("Invalid usage without command: {0}.")]
		INVALID_USAGE_WITHOUT_COMMAND = 503,
		[ErrorMessage("Invalid var target reg tuple.")]
		INVALID_VAR_TARGET_REG_TUPLE = 504,
		/// <summary>
		/// Value 505, no placeholder, shared with P505.
		/// </summary>
		[ErrorMessage("Invalid varop.")]
		INVALID_VAROP = 505,
		[ErrorMessage("Invalid varop assign to number.")]
		INVALID_VAROP_ASSIGN_TO_NUMBER = 506,
		[ErrorMessage("Invalid varop dec operand.")]
		INVALID_VAROP_DEC_OPERAND = 507,
		[ErrorMessage("Invalid varop inc operand.")]
		INVALID_VAROP_INC_OPERAND = 508,
		[ErrorMessage("Invalid varop out of range.")]
		INVALID_VAROP_OUT_OF_RANGE = 509,
		[ErrorMessage("Invalid vio format.")]
		INVALID_VIO_FORMAT = 510,
		[ErrorMessage("Invalid voice algorithm mark.")]
		INVALID_VOICE_ALGORITHM_MARK = 511,
		/// <summary>
		/// Value 512, one placeholder; E0512 and NY6_0512 both resolve here. The NY6_-prefixed
		/// extra names continue through 527 and cover most of the INVALID_VOICE_* members between
		/// here and there.
		/// </summary>
		[ErrorMessage("Invalid voice argument: {0}.")]
		INVALID_VOICE_ARGUMENT = 512,
		[ErrorMessage("Invalid voice bandwidth: {0}.")]
		INVALID_VOICE_BANDWIDTH = 513,
		[ErrorMessage("Invalid voice bit format.")]
		INVALID_VOICE_BIT_FORMAT = 514,
		/// <summary>
		/// Value 515 with two placeholders, shared with NY6_0515: "3" and "1..2" yield "Invalid
		/// voice compress level: 3, 1..2."
		/// </summary>
		[ErrorMessage("Invalid voice compress level: {0}, {1}.")]
		INVALID_VOICE_COMPRESS_LEVEL = 515,
		[ErrorMessage("Invalid voice EQ value: {0}.")]
		INVALID_VOICE_EQ_VALUE = 516,
		[ErrorMessage("Invalid voice file: {0}.")]
		INVALID_VOICE_FILE = 517,
		/// <summary>
		/// Value 518 with two placeholders, shared with NY6_0518. It is the only other two-argument
		/// code among the NY6_-named voice members besides 515.
		/// </summary>
		[ErrorMessage("Invalid voice file too short: {0}, {1}.")]
		INVALID_VOICE_FILE_TOO_SHORT = 518,
		[ErrorMessage("Invalid voice filename.")]
		INVALID_VOICE_FILENAME = 519,
		[ErrorMessage("Invalid voice frame size.")]
		INVALID_VOICE_FRAME_SIZE = 520,
		[ErrorMessage("Invalid voice interpolation.")]
		INVALID_VOICE_INTERPOLATION = 521,
		[ErrorMessage("Invalid voice loop sbc only.")]
		INVALID_VOICE_LOOP_SBC_ONLY = 522,
		[ErrorMessage("Invalid voice loop split.")]
		INVALID_VOICE_LOOP_SPLIT = 523,
		/// <summary>
		/// Value 524, no placeholder, shared with ID0524.
		/// </summary>
		[ErrorMessage("Invalid voice mix with timer.")]
		INVALID_VOICE_MIX_WITH_TIMER = 524,
		[ErrorMessage("Invalid voice non 1CH.")]
		INVALID_VOICE_NON_1CH = 525,
		[ErrorMessage("Invalid voice non WAV.")]
		INVALID_VOICE_NON_WAV = 526,
		[ErrorMessage("Invalid voice split.")]
		INVALID_VOICE_SPLIT = 527,
		[ErrorMessage("Invalid voice unknown.")]
		INVALID_VOICE_UNKNOWN = 528,
		[ErrorMessage("Invalid voicetag without cvr file.")]
		INVALID_VOICETAG_WITHOUT_CVR_FILE = 529,
		[ErrorMessage("Error INVALID_VOL_NY4.")]
		INVALID_VOL_NY4 = 530,
		[ErrorMessage("Invalid vol range.")]
		INVALID_VOL_RANGE = 531,
		[ErrorMessage("Invalid wavemark no support voices.")]
		INVALID_WAVEMARK_NO_SUPPORT_VOICES = 532,
		/// <summary>
		/// Value 533, one placeholder; E533_VDXSignalNotDefined and NO_533 both resolve here.
		/// </summary>
		[ErrorMessage("Not found action: {0}.")]
		NOT_FOUND_ACTION = 533,
		[ErrorMessage("Not found ASM.")]
		NOT_FOUND_ASM = 534,
		/// <summary>
		/// Value 535, one placeholder, shared with CS0535. The next member, 536, is shared with
		/// CS0536 and also takes one argument.
		/// </summary>
		[ErrorMessage("Not found BG1PATH: {0}.")]
		NOT_FOUND_BG1PATH = 535,
		[ErrorMessage("Not found BG2PATH: {0}.")]
		NOT_FOUND_BG2PATH = 536,
		[ErrorMessage("Not found bgpath.")]
		NOT_FOUND_BGPATH = 537,
		/// <summary>
		/// Value 538, one placeholder; e538StepStepNameNotDefined and NO_538 both resolve here. The
		/// first of those names starts with a lower-case e, and C# names are case-sensitive.
		/// </summary>
		[ErrorMessage("Not found identifier: {0}.")]
		NOT_FOUND_IDENTIFIER = 538,
		[ErrorMessage("Not found input state.")]
		NOT_FOUND_INPUT_STATE = 539,
		[ErrorMessage("Not found input state path.")]
		NOT_FOUND_INPUT_STATE_PATH = 540,
		[ErrorMessage("Not found label.")]
		NOT_FOUND_LABEL = 541,
		[ErrorMessage("Not found ledstring.")]
		NOT_FOUND_LEDSTRING = 542,
		/// <summary>
		/// Value 543, one placeholder, shared with Err543.
		/// </summary>
		[ErrorMessage("Not found MDB: {0}.")]
		NOT_FOUND_MDB = 543,
		/// <summary>
		/// Value 544, one placeholder, shared with E544_MdbFileEntryNotFound.
		/// </summary>
		[ErrorMessage("Not found music: {0}.")]
		NOT_FOUND_MUSIC = 544,
		[ErrorMessage("Not found output state.")]
		NOT_FOUND_OUTPUT_STATE = 545,
		/// <summary>
		/// Value 546, one placeholder. E0546, ERR0546 and Err546 all resolve here. PATH_NOT_FOUND,
		/// much further down at 1372, has similar wording but is a different int.
		/// </summary>
		[ErrorMessage("Not found path: {0}.")]
		NOT_FOUND_PATH = 546,
		/// <summary>
		/// Value 547, one placeholder, shared with MM00547.
		/// </summary>
		[ErrorMessage("Not found pwmio: {0}.")]
		NOT_FOUND_PWMIO = 547,
		[ErrorMessage("Not found pwmio mark.")]
		NOT_FOUND_PWMIO_MARK = 548,
		[ErrorMessage("Not found record.")]
		NOT_FOUND_RECORD = 549,
		/// <summary>
		/// Value 550, one placeholder, shared with E0550_UNDEFINED_PATH. Whatever that name says,
		/// its value is this sentence code, 550, and it reports this template.
		/// </summary>
		[ErrorMessage("Not found sentence: {0}.")]
		NOT_FOUND_SENTENCE = 550,
		/// <summary>
		/// Value 551, one placeholder, shared with Error551. SubroutineNotFound at 1681 and
		/// QCE_SUBROUTINE_NOT_FOUND at 1486 are separate ints with similar text.
		/// </summary>
		[ErrorMessage("Not found subroutine: {0}.")]
		NOT_FOUND_SUBROUTINE = 551,
		/// <summary>
		/// Value 552, one placeholder, shared with P552.
		/// </summary>
		[ErrorMessage("Not found table: {0}.")]
		NOT_FOUND_TABLE = 552,
		/// <summary>
		/// Value 553, one placeholder. e0553, ERROR_553 and QCodeError500553 all resolve here.
		/// VoiceNotFound at 1811 and ERROR_HAVE_NO_SUCH_VOICE at 918 are other ints with similar
		/// text.
		/// </summary>
		[ErrorMessage("Not found voice: {0}.")]
		NOT_FOUND_VOICE = 553,
		[ErrorMessage("Not support cvr file.")]
		NOT_SUPPORT_CVR_FILE = 554,
		[ErrorMessage("Not support NX1 24M VDD30.")]
		NOT_SUPPORT_NX1_24M_VDD30 = 555,
		[ErrorMessage("Not support NX1 32M VDD30.")]
		NOT_SUPPORT_NX1_32M_VDD30 = 556,
		[ErrorMessage("Not support NX1 play reg tuple.")]
		NOT_SUPPORT_NX1_PLAY_REG_TUPLE = 557,
		[ErrorMessage("Not support NX1 random 4BIT.")]
		NOT_SUPPORT_NX1_RANDOM_4BIT = 558,
		[ErrorMessage("Not support NX1 sd command.")]
		NOT_SUPPORT_NX1_SD_COMMAND = 559,
		[ErrorMessage("Not support NX1 SPI0 V18 clock 32 24M.")]
		NOT_SUPPORT_NX1_SPI0_V18_CLOCK_32_24M = 560,
		[ErrorMessage("Not support NX1 sys path.")]
		NOT_SUPPORT_NX1_SYS_PATH = 561,
		[ErrorMessage("Not support NX1 VR file 32BIT.")]
		NOT_SUPPORT_NX1_VR_FILE_32BIT = 562,
		[ErrorMessage("Not support touch by body.")]
		NOT_SUPPORT_TOUCH_BY_BODY = 563,
		[ErrorMessage("Not support voice output DAC.")]
		NOT_SUPPORT_VOICE_OUTPUT_DAC = 564,
		[ErrorMessage("Parse error.")]
		PARSE_ERROR = 565,
		[ErrorMessage("Parse error empty args.")]
		PARSE_ERROR_EMPTY_ARGS = 566,
		[ErrorMessage("Parse error with extra comma.")]
		PARSE_ERROR_WITH_EXTRA_COMMA = 567,
		[ErrorMessage("Parse error unexpected and.")]
		PARSE_ERROR_UNEXPECTED_AND = 568,
		[ErrorMessage("Parse error unexpected token.")]
		PARSE_ERROR_UNEXPECTED_TOKEN = 569,
		[ErrorMessage("Parse error with reason: {0}.")]
		PARSE_ERROR_WITH_REASON = 570,
		[ErrorMessage("Parse error at eof.")]
		PARSE_ERROR_AT_EOF = 571,
		[ErrorMessage("Q code need upgrade.")]
		Q_CODE_NEED_UPGRADE = 572,
		[ErrorMessage("Redefined file: {0}.")]
		REDEFINED_FILE = 573,
		[ErrorMessage("Redefined label: {0}.")]
		REDEFINED_LABEL = 574,
		/// <summary>
		/// Value 575, one placeholder; COMPILING_STAGE1_575 and E0575 both resolve here.
		/// </summary>
		[ErrorMessage("Redefined option: {0}.")]
		REDEFINED_OPTION = 575,
		[ErrorMessage("Redefined section: {0}.")]
		REDEFINED_SECTION = 576,
		[ErrorMessage("Sys file locked.")]
		SYS_FILE_LOCKED = 577,
		[ErrorMessage("Sys file locked by.")]
		SYS_FILE_LOCKED_BY = 578,
		[ErrorMessage("Toolchain midi converter.")]
		TOOLCHAIN_MidiConverter = 579,
		[ErrorMessage("Toolchain NX1 fw not support body.")]
		TOOLCHAIN_NX1_FW_NOT_SUPPORT_BODY = 580,
		[ErrorMessage("Toolchain NX1 gen lib.")]
		TOOLCHAIN_NX1_GEN_LIB = 581,
		[ErrorMessage("Toolchain NX1 not found.")]
		TOOLCHAIN_NX1_NOT_FOUND = 582,
		[ErrorMessage("Toolchain nyasm not found.")]
		TOOLCHAIN_NYASM_NOT_FOUND = 583,
		[ErrorMessage("Toolchain gcc empty error.")]
		TOOLCHAIN_GCC_EMPTY_ERROR = 584,
		[ErrorMessage("Toolchain RAM calc error.")]
		TOOLCHAIN_RAM_CALC_ERROR = 585,
		[ErrorMessage("Toolchain SPI encoder msg.")]
		TOOLCHAIN_SPI_ENCODER_MSG = 586,
		[ErrorMessage("Toolchain SPI encoder not found.")]
		TOOLCHAIN_SPI_ENCODER_NOT_FOUND = 587,
		[ErrorMessage("Toolchain SPI encoder please open project.")]
		TOOLCHAIN_SPI_ENCODER_PLEASE_OPEN_PROJECT = 588,
		[ErrorMessage("Toolchain SPI encoder timeout.")]
		TOOLCHAIN_SPI_ENCODER_TIMEOUT = 589,
		/// <summary>
		/// Value 590, no placeholder, shared with ID0590. It is the highest value that any prefixed
		/// numeric extra name points at.
		/// </summary>
		[ErrorMessage("Toolchain SPI encoder version too old.")]
		TOOLCHAIN_SPI_ENCODER_VERSION_TOO_OLD = 590,
		/// <summary>
		/// This template and ToolChainMsg two lines below contain no placeholder. Formatting either
		/// one with string.Format and a detail argument returns only the fixed text, because
		/// string.Format ignores surplus arguments.
		/// </summary>
		[ErrorMessage("Toolchain voice encoder msg.")]
		TOOLCHAIN_VOICE_ENCODER_MSG = 591,
		[ErrorMessage("Tool chain msg.")]
		ToolChainMsg = 592,
		/// <summary>
		/// Value 593 with one placeholder that carries all the detail: "disk full" becomes
		/// "Unknown: disk full."
		/// </summary>
		[ErrorMessage("Unknown: {0}.")]
		UNKNOWN = 593,
		/// <summary>
		/// Value 594, the last value of the first run before the two members commented below, which
		/// take 595 and 596.
		/// </summary>
		[ErrorMessage("Unknown render.")]
		UNKNOWN_RENDER = 594,
		/// <summary>
		/// The codes after this one continue the sequence from 596.
		/// </summary>
		[ErrorMessage("X invalid if statment not moatch.")]
		x_INVALID_IF_STATMENT_NOT_MOATCH = 595,
		// Names the chip compilers (068-072) and the editor (076) use.
		[ErrorMessage("9T errors occured.")]
		_9T_ERRORS_OCCURED = 596,
		/// <summary>
		/// Value 597. This member and _9T_ERRORS_OCCURED just above start with an underscore
		/// because a C# identifier cannot begin with a digit.
		/// </summary>
		[ErrorMessage("9T nyasm require version.")]
		_9T_NYASM_REQUIRE_VERSION = 597,
		/// <summary>
		/// Value 598 with two placeholders: "L1" and "f" give "Acn miss label: L1, f."
		/// </summary>
		[ErrorMessage("Acn miss label: {0}, {1}.")]
		AcnMissLabel = 598,
		[ErrorMessage("Act mark is undefined in q: {0}.")]
		ACT_MARK_IS_UNDEFINED_IN_Q = 599,
		[ErrorMessage("Action alloc register failed.")]
		ACTION_ALLOC_REGISTER_FAILED = 600,
		[ErrorMessage("Action file empty.")]
		ACTION_FILE_EMPTY = 601,
		[ErrorMessage("Action not found: {0}.")]
		ACTION_NOT_FOUND = 602,
		[ErrorMessage("Action not need param: {0}.")]
		ACTION_NOT_NEED_PARAM = 603,
		[ErrorMessage("Action config multi but short 1 line alone warning.")]
		ActionConfigMultiButShort1LineAloneWarning = 604,
		[ErrorMessage("Action file not found: {0}.")]
		ActionFileNotFound = 605,
		[ErrorMessage("Action IO item error: {0}.")]
		ActionIOItemError = 606,
		[ErrorMessage("Action label must match existed action file format: {0}.")]
		ActionLabelMustMatchExistedActionFileFormat = 607,
		[ErrorMessage("Action list too large: {0}.")]
		ActionListTooLarge = 608,
		[ErrorMessage("Action multi should be same with pin count: {0}.")]
		ActionMultiShouldBeSameWithPinCount = 609,
		[ErrorMessage("Action multi should have more than 2 mappings.")]
		ActionMultiShouldHaveMoreThan2Mappings = 610,
		[ErrorMessage("Action no config items.")]
		ActionNoConfigItems = 611,
		[ErrorMessage("Action not played before use command: {0}.")]
		ActionNotPlayedBeforeUseCommand = 612,
		[ErrorMessage("Action not supported for chip.")]
		ActionNotSupportedForChip = 613,
		/// <summary>
		/// Value 614 with two placeholders, so it needs two arguments even though its text only
		/// restates its name.
		/// </summary>
		[ErrorMessage("Error ADD_REG_CHIPMASK_FAIL_2: {0}, {1}.")]
		ADD_REG_CHIPMASK_FAIL_2 = 614,
		[ErrorMessage("Add instrument first.")]
		AddInstrumentFirst = 615,
		[ErrorMessage("ADVANCED2 CPU option not use.")]
		ADVANCED2_CPU_OPTION_NOT_USE = 616,
		[ErrorMessage("AIO output needs xxxxxx xxxxxx but none of the action declarations has xxxxxxxxxx.")]
		AIO_OUTPUT_needs_XXXXXX_XXXXXX_but_none_of_the_action_declarations_has_XXXXXXXXXX = 617,
		[ErrorMessage("AIO voice file.")]
		AIO_VOICE_FILE = 618,
		[ErrorMessage("All ram have been used register: {0}.")]
		AllRamHaveBeenUsedRegister = 619,
		[ErrorMessage("Amode hardware unsupported: {0}.")]
		AMODE_HARDWARE_UNSUPPORTED = 620,
		[ErrorMessage("Amz action reference no multi button.")]
		AmzActionReferenceNoMultiButton = 621,
		[ErrorMessage("Aready exists value: {0}.")]
		AreadyExistsValue = 622,
		[ErrorMessage("Armbios IR must be NY5 regards receive.")]
		ARMBIOS_IR_MUST_BE_NY5_REGARDS_RECEIVE = 623,
		[ErrorMessage("ASM is undefined: {0}.")]
		ASM_IS_UNDEFINED = 624,
		[ErrorMessage("Asm function not found: {0}.")]
		AsmFunctionNotFound = 625,
		[ErrorMessage("Asmname reserved as register.")]
		ASMNAME_RESERVED_AS_REGISTER = 626,
		[ErrorMessage("Error ASSIGN_NOT_EXIST_PIN_1: {0}.")]
		ASSIGN_NOT_EXIST_PIN_1 = 627,
		[ErrorMessage("Assign pxm to an invalid port: {0}.")]
		AssignPxmToAnInvalidPort = 628,
		[ErrorMessage("Attempt to assign to constant.")]
		ATTEMPT_TO_ASSIGN_TO_CONSTANT = 629,
		[ErrorMessage("Audio file not found: {0}.")]
		AudioFileNotFound = 630,
		[ErrorMessage("Audio file type mismatch.")]
		AudioFileTypeMismatch = 631,
		[ErrorMessage("B BG1 path missing: {0}.")]
		B_BG1_PATH_MISSING = 632,
		[ErrorMessage("B BG2 path missing: {0}.")]
		B_BG2_PATH_MISSING = 633,
		/// <summary>
		/// AreadyExistsValue and the other second-run members are independent ints. An extra name
		/// from the end of the enum points into this run only for a handful of camel-case names
		/// such as DelayOutOfRange and PathNotFound.
		/// </summary>
		[ErrorMessage("Background 2 doesnot exist: {0}.")]
		Background2DoesnotExist = 634,
		[ErrorMessage("Background doesnot exist: {0}.")]
		BackgroundDoesnotExist = 635,
		[ErrorMessage("Error BackgroundTooManyPaths1.")]
		BackgroundTooManyPaths1 = 636,
		[ErrorMessage("Error BackgroundTooManyPaths2.")]
		BackgroundTooManyPaths2 = 637,
		[ErrorMessage("Bad repeat.")]
		BAD_REPEAT = 638,
		[ErrorMessage("Error Base04.")]
		Base04 = 639,
		[ErrorMessage("Below invalid time.")]
		BelowInvalidTime = 640,
		[ErrorMessage("Below output states: {0}, {1}.")]
		BelowOutputStates = 641,
		[ErrorMessage("BG1 bad parameter.")]
		BG1_BAD_PARAMETER = 642,
		[ErrorMessage("BG1 play error.")]
		BG1_PLAY_ERROR = 643,
		[ErrorMessage("BG1 undefined 0: {0}.")]
		BG1_Undefined_0 = 644,
		[ErrorMessage("Bg 1 no more.")]
		Bg1NoMore = 645,
		[ErrorMessage("Bg 1 not allowed.")]
		Bg1NotAllowed = 646,
		[ErrorMessage("Bg 1 path name not exist: {0}.")]
		Bg1PathNameNotExist = 647,
		[ErrorMessage("BG1X cmd not allow bg 2 1 param in bg 2.")]
		BG1X_Cmd_Not_Allow_Bg2_1param_In_Bg2 = 648,
		[ErrorMessage("BG2 bad parameter.")]
		BG2_BAD_PARAMETER = 649,
		[ErrorMessage("BG2 play error.")]
		BG2_PLAY_ERROR = 650,
		[ErrorMessage("BG2 play error no exist: {0}.")]
		BG2_PLAY_ERROR_NO_EXIST = 651,
		[ErrorMessage("BG2 undefined 0: {0}.")]
		BG2_Undefined_0 = 652,
		[ErrorMessage("Bg 2 no more.")]
		Bg2NoMore = 653,
		[ErrorMessage("Bg 2 not allowed.")]
		Bg2NotAllowed = 654,
		[ErrorMessage("Bg 2 path name not exist: {0}.")]
		Bg2PathNameNotExist = 655,
		[ErrorMessage("Bg 2 specified.")]
		Bg2Specified = 656,
		[ErrorMessage("Bg 2 specified 2.")]
		Bg2Specified2 = 657,
		[ErrorMessage("BG play error no exist: {0}.")]
		BG_PLAY_ERROR_NO_EXIST = 658,
		[ErrorMessage("Bg pin not set: {0}.")]
		BgPinNotSet = 659,
		[ErrorMessage("Error BgShouldNotEndWithBg1.")]
		BgShouldNotEndWithBg1 = 660,
		/// <summary>
		/// The BG1 and BG2 members come in pairs with consecutive values, here 660 and 661.
		/// Matching one does not match its partner, so code that treats both backgrounds alike has
		/// to test both values.
		/// </summary>
		[ErrorMessage("Error BgShouldNotEndWithBg2.")]
		BgShouldNotEndWithBg2 = 661,
		[ErrorMessage("Bidirect.")]
		BIDIRECT = 662,
		[ErrorMessage("Bit value must be 0 or 1.")]
		BitValueMustBe0Or1 = 663,
		[ErrorMessage("Body x not support by y: {0}, {1}.")]
		BODY_X_NOT_SUPPORT_BY_Y = 664,
		[ErrorMessage("Body not supported e: {0}, {1}.")]
		BodyNotSupported_E = 665,
		[ErrorMessage("Break FG in FG: {0}.")]
		BreakFG_InFG = 666,
		[ErrorMessage("Break FG in BG: {0}.")]
		BreakFGInBG = 667,
		[ErrorMessage("Break step not allowed place.")]
		BreakStepNotAllowedPlace = 668,
		[ErrorMessage("Build in ID user name.")]
		BUILD_IN_ID_USER_NAME = 669,
		[ErrorMessage("Callback not supported.")]
		CallbackNotSupported = 670,
		[ErrorMessage("Can not use in nonsub: {0}.")]
		CAN_NOT_USE_IN_NONSUB = 671,
		[ErrorMessage("Cannot enable split: {0}.")]
		CANNOT_ENABLE_SPLIT = 672,
		[ErrorMessage("Cannot find nyasm tool.")]
		CANNOT_FIND_NYASM_TOOL = 673,
		[ErrorMessage("Cannot use same time pullhighresist.")]
		CANNOT_USE_SAME_TIME_PULLHIGHRESIST = 674,
		[ErrorMessage("Cannot assign drum number by register variable.")]
		CannotAssignDrumNumberByRegisterVariable = 675,
		[ErrorMessage("Cannot convert audio file with details: {0}.")]
		CannotConvertAudioFile_WithDetails = 676,
		[ErrorMessage("Cannot find file e: {0}.")]
		CannotFindFile_E = 677,
		[ErrorMessage("Cannot find implement step.")]
		CannotFindImplementStep = 678,
		[ErrorMessage("Can not find register: {0}.")]
		CanNotFindRegister = 679,
		[ErrorMessage("Cannot find SP icontrolport option on: {0}.")]
		CannotFindSPIcontrolportOptionOn = 680,
		[ErrorMessage("Can not find table: {0}.")]
		CanNotFindTable = 681,
		[ErrorMessage("Cannot inside interrupt: {0}.")]
		CannotInsideInterrupt = 682,
		[ErrorMessage("Cannot perse instrument: {0}.")]
		CannotPerseInstrument = 683,
		[ErrorMessage("Cannot perse mdb: {0}.")]
		CannotPerseMdb = 684,
		[ErrorMessage("Cannot perse vd.")]
		CannotPerseVd = 685,
		[ErrorMessage("Cannot resolve name: {0}.")]
		CannotResolveName = 686,
		[ErrorMessage("Can not set reserve io pin: {0}.")]
		CanNotSetReserveIoPin = 687,
		[ErrorMessage("Cannot setup already configured pin: {0}.")]
		CannotSetupAlreadyConfiguredPin = 688,
		[ErrorMessage("Can not supported: {0}.")]
		CanNotSupported = 689,
		[ErrorMessage("Cannot use melody mark without melody setting: {0}.")]
		CannotUseMelodyMarkWithoutMelodySetting = 690,
		[ErrorMessage("Cannot use pin qualifier for write: {0}.")]
		CannotUsePinQualifierForWrite = 691,
		[ErrorMessage("Cannot use reserved name: {0}.")]
		CannotUseReservedName = 692,
		[ErrorMessage("Cannot write pad direction register: {0}.")]
		CannotWritePadDirectionRegister = 693,
		[ErrorMessage("Cant assign reg to nonexist pin: {0}.")]
		CANT_ASSIGN_REG_TO_NONEXIST_PIN = 694,
		[ErrorMessage("Cant use step: {0}.")]
		CANT_USE_STEP = 695,
		[ErrorMessage("Cant control output: {0}.")]
		CantControlOutput = 696,
		[ErrorMessage("Cause overflow.")]
		CauseOverflow = 697,
		[ErrorMessage("Error Cfg05: {0}.")]
		Cfg05 = 698,
		[ErrorMessage("Cfg invalid audio mode: {0}.")]
		CFG_INVALID_AUDIO_MODE = 699,
		[ErrorMessage("Cfg invalid slow command.")]
		CFG_INVALID_SLOW_COMMAND = 700,
		[ErrorMessage("Cfg too many debounce time.")]
		CFG_TOO_MANY_DEBOUNCE_TIME = 701,
		[ErrorMessage("Cfgreq missing option: {0}.")]
		CFGREQ_MISSING_OPTION = 702,
		[ErrorMessage("Cfgreq missing step: {0}.")]
		CFGREQ_MISSING_STEP = 703,
		[ErrorMessage("Ch could not use on ML 620 xx.")]
		CH_COULD_NOT_USE_ON_ML620xx = 704,
		[ErrorMessage("Ch mandate on ML 621 xx.")]
		CH_MANDATE_ON_ML621xx = 705,
		[ErrorMessage("Changeinputstate state not define: {0}.")]
		CHANGEINPUTSTATE_STATE_NOT_DEFINE = 706,
		[ErrorMessage("Changeoutputst soperator state not define: {0}.")]
		CHANGEOUTPUTST_SOPERATOR_STATE_NOT_DEFINE = 707,
		[ErrorMessage("Channel should be set.")]
		CHANNEL_SHOULD_BE_SET = 708,
		[ErrorMessage("Channel note usable since wrong channel: {0}.")]
		ChannelNoteUsableSinceWrongChannel = 709,
		[ErrorMessage("Channel parameter not supported.")]
		ChannelParameterNotSupported = 710,
		[ErrorMessage("Channel param missing.")]
		ChannelParamMissing = 711,
		[ErrorMessage("Chip not supported: {0}.")]
		ChipNotSupported = 712,
		[ErrorMessage("Ch must in range: {0}.")]
		ChMustInRange = 713,
		[ErrorMessage("Clause name localization failed: {0}.")]
		ClauseNameLocalizationFailed = 714,
		[ErrorMessage("Client name not support x: {0}.")]
		CLIENT_NAME_NOT_SUPPORT_X = 715,
		[ErrorMessage("Clk below 2 mhz but int is set 125 us.")]
		ClkBelow2MhzButIntIsSet125us = 716,
		[ErrorMessage("Cmd not allow BG1 in BG1.")]
		Cmd_Not_Allow_BG1_In_BG1 = 717,
		[ErrorMessage("Cmd not allowed in interrupt: {0}.")]
		Cmd_Not_Allowed_In_Interrupt = 718,
		[ErrorMessage("Error CNT001.")]
		CNT001 = 719,
		[ErrorMessage("Codegen fail: {0}.")]
		CodegenFail = 720,
		[ErrorMessage("COM1 play checker statement not found: {0}.")]
		COM1_PLAY_CHECKER_STATEMENT_NOT_FOUND = 721,
		[ErrorMessage("COM1 step not found: {0}.")]
		COM1_STEP_NOT_FOUND = 722,
		[ErrorMessage("Command require: {0}.")]
		COMMAND_REQUIRE = 723,
		[ErrorMessage("Command forbidden by option: {0}.")]
		CommandForbiddenByOption = 724,
		[ErrorMessage("Command need i 2 c m option: {0}.")]
		CommandNeedI2cMOption = 725,
		[ErrorMessage("Command not used: {0}.")]
		CommandNotUsed = 726,
		[ErrorMessage("Command required configuration 0 1: {0}.")]
		CommandRequiredConfiguration_0_1 = 727,
		[ErrorMessage("Command requires mdbmini 3 setting inconfig f: {0}.")]
		CommandRequiresMdbmini3SettingInconfigF = 728,
		[ErrorMessage("Command requires option: {0}.")]
		CommandRequiresOption = 729,
		[ErrorMessage("Command restriction optional configuration required: {0}.")]
		CommandRestriction_OptionalConfigurationRequired = 730,
		[ErrorMessage("Error Compile9: {0}.")]
		Compile9 = 731,
		[ErrorMessage("Compile check generate files exception: {0}, {1}.")]
		Compile_checkGenerateFilesException = 732,
		[ErrorMessage("Compile invalid asm: {0}.")]
		CompileInvalidAsm = 733,
		[ErrorMessage("Compiler circal ref body.")]
		COMPILER_CIRCAL_REF_BODY = 734,
		[ErrorMessage("Compiler invalid FG path.")]
		COMPILER_INVALID_FG_PATH = 735,
		[ErrorMessage("Compiler proj inconsistent path: {0}.")]
		COMPILER_PROJ_INCONSISTENT_PATH = 736,
		[ErrorMessage("Compiler proj restrict use system function: {0}.")]
		COMPILER_PROJ_RESTRICT_USE_SYSTEM_FUNCTION = 737,
		[ErrorMessage("Compiler undeclared subroutine: {0}.")]
		COMPILER_UNDECLARED_SUBROUTINE = 738,
		[ErrorMessage("Compiler validate operand index area: {0}, {1}.")]
		COMPILER_VALIDATE_OPERAND_INDEX_AREA = 739,
		[ErrorMessage("Compiler validate path not found: {0}.")]
		COMPILER_VALIDATE_PATH_NOT_FOUND = 740,
		[ErrorMessage("Compiler validate port index not exist: {0}.")]
		COMPILER_VALIDATE_PORT_INDEX_NOT_EXIST = 741,
		[ErrorMessage("Conditional composite: {0}.")]
		ConditionalComposite = 742,
		[ErrorMessage("Conditional not only support timer step.")]
		ConditionalNotOnlySupportTimerStep = 743,
		[ErrorMessage("Config must contain one output.")]
		ConfigMustContainOneOutput = 744,
		[ErrorMessage("Config name item no match: {0}.")]
		ConfigNameItemNoMatch = 745,
		[ErrorMessage("Config required: {0}.")]
		ConfigRequired = 746,
		[ErrorMessage("Config setting required message format: {0}.")]
		ConfigSettingRequiredMessageFormat = 747,
		[ErrorMessage("Configuration not found: {0}.")]
		ConfigurationNotFound = 748,
		[ErrorMessage("Configuration required: {0}.")]
		ConfigurationRequired = 749,
		[ErrorMessage("Conflict option.")]
		CONFLICT_OPTION = 750,
		[ErrorMessage("Constant drive cannot work with pullup or pulldown.")]
		CONSTANT_DRIVE_CANNOT_WORK_WITH_PULLUP_OR_PULLDOWN = 751,
		[ErrorMessage("Conversion failed: {0}.")]
		CONVERSION_FAILED = 752,
		[ErrorMessage("Core abort.")]
		Core_Abort = 753,
		[ErrorMessage("Error CX1017.")]
		CX1017 = 754,
		[ErrorMessage("Error CX1025: {0}.")]
		CX1025 = 755,
		[ErrorMessage("Error CX1029.")]
		CX1029 = 756,
		[ErrorMessage("Error CX1222: {0}.")]
		CX1222 = 757,
		[ErrorMessage("Error CX1721.")]
		CX1721 = 758,
		[ErrorMessage("Error CX2403.")]
		CX2403 = 759,
		[ErrorMessage("Error CX3009.")]
		CX3009 = 760,
		[ErrorMessage("Error CX305E: {0}.")]
		CX305E = 761,
		[ErrorMessage("Error CX4107.")]
		CX4107 = 762,
		[ErrorMessage("Error CX4108.")]
		CX4108 = 763,
		[ErrorMessage("Error CX4110.")]
		CX4110 = 764,
		[ErrorMessage("Error CX4114: {0}.")]
		CX4114 = 765,
		[ErrorMessage("Error CX4220.")]
		CX4220 = 766,
		[ErrorMessage("Error CX5002: {0}.")]
		CX5002 = 767,
		[ErrorMessage("Error CX9300.")]
		CX9300 = 768,
		[ErrorMessage("Error CX9302.")]
		CX9302 = 769,
		[ErrorMessage("Cyclic macro reference.")]
		CYCLIC_MACRO_REFERENCE = 770,
		[ErrorMessage("Deboncetime out range.")]
		DEBONCETIME_OUT_RANGE = 771,
		[ErrorMessage("Debounce out of multiply.")]
		DebounceOutOfMultiply = 772,
		[ErrorMessage("Debounce out of range.")]
		DebounceOutOfRange = 773,
		[ErrorMessage("Debounce time too big.")]
		DebounceTimeTooBig = 774,
		/// <summary>
		/// Value 775, no placeholder, shared with DelayOutOfRange from the block of extra names.
		/// Delay_Range_Error at 776, DelayTimeOutOfRange at 777 and INVALID_DELAY_RANGE at 177 are
		/// separate ints with similar wording.
		/// </summary>
		[ErrorMessage("Delay out of range.")]
		DELAY_OUT_OF_RANGE = 775,
		[ErrorMessage("Delay range error.")]
		Delay_Range_Error = 776,
		[ErrorMessage("Delay time out of range.")]
		DelayTimeOutOfRange = 777,
		[ErrorMessage("Deprecated function.")]
		DEPRECATED_FUNCTION = 778,
		[ErrorMessage("Deprecated option: {0}.")]
		DeprecatedOption = 779,
		[ErrorMessage("Deprecated option w: {0}, {1}.")]
		DeprecatedOption_W = 780,
		[ErrorMessage("Error DeprectatedOption2: {0}, {1}.")]
		DeprectatedOption2 = 781,
		[ErrorMessage("Different type argument error: {0}.")]
		DifferentTypeArgumentError = 782,
		[ErrorMessage("Direct output pin is required: {0}.")]
		DirectOutputPinIsRequired = 783,
		[ErrorMessage("Disabled IR tx because of IR option.")]
		DISABLED_IR_TX_BECAUSE_OF_IR_OPTION = 784,
		[ErrorMessage("Disabled rx because IR option.")]
		DISABLED_RX_BECAUSE_IR_OPTION = 785,
		[ErrorMessage("Doubling label: {0}.")]
		Doubling_label = 786,
		[ErrorMessage("Dowhile not allowed.")]
		DowhileNotAllowed = 787,
		[ErrorMessage("Dup label def: {0}.")]
		DupLabelDef = 788,
		[ErrorMessage("Duplicated mst section.")]
		DUPLICATED_MST_SECTION = 789,
		[ErrorMessage("Duplicated io setting: {0}, {1}.")]
		DuplicatedIoSetting = 790,
		[ErrorMessage("Duplicated path: {0}.")]
		DuplicatedPath = 791,
		[ErrorMessage("Duplicated pin property.")]
		DuplicatedPinProperty = 792,
		[ErrorMessage("Duplicate mdb e.")]
		DuplicateMdb_E = 793,
		[ErrorMessage("Duplicate option: {0}, {1}.")]
		DuplicateOption = 794,
		[ErrorMessage("Duplicate qio mapping: {0}.")]
		DuplicateQioMapping = 795,
		[ErrorMessage("Duplicate step state name: {0}.")]
		DuplicateStepStateName = 796,
		[ErrorMessage("Error E1001: {0}.")]
		E1001 = 797,
		[ErrorMessage("Error E1003.")]
		E1003 = 798,
		[ErrorMessage("Error E1011.")]
		E1011 = 799,
		[ErrorMessage("Error E1016: {0}.")]
		E1016 = 800,
		[ErrorMessage("Error E1022: {0}.")]
		E1022 = 801,
		[ErrorMessage("Error E1038: {0}.")]
		E1038 = 802,
		/// <summary>
		/// Value 803 with one placeholder. Its message text leaves out the E135 from its name, so
		/// the identifier cannot be recovered from the formatted text alone.
		/// </summary>
		[ErrorMessage("Used reserved io pin: {0}.")]
		E135_UsedReservedIoPin = 803,
		[ErrorMessage("E150 reserved word.")]
		E150_RESERVED_WORD = 804,
		[ErrorMessage("E2010 system function usage wrong: {0}.")]
		E2010_SYSTEM_FUNCTION_USAGE_WRONG = 805,
		[ErrorMessage("There is no port or feet: {0}.")]
		E361_ThereIsNoPortOrFeet = 806,
		[ErrorMessage("E434 not enough IO available: {0}, {1}.")]
		E434_NOT_ENOUGH_IO_AVAILABLE = 807,
		[ErrorMessage("E action frame rate out of range.")]
		E_ActionFrameRateOutOfRange = 808,
		[ErrorMessage("E action item count exceed pin count: {0}.")]
		E_ActionItemCountExceedPinCount = 809,
		[ErrorMessage("E action label no output in item.")]
		E_ActionLabelNoOutputInItem = 810,
		[ErrorMessage("E action multi label item count not enough.")]
		E_ActionMultiLabelItemCountNotEnough = 811,
		[ErrorMessage("E action target voice not found: {0}.")]
		E_ActionTargetVoiceNotFound = 812,
		[ErrorMessage("E action vio count not equal to pin count: {0}.")]
		E_ActionVioCountNotEqualToPinCount = 813,
		[ErrorMessage("E arg length.")]
		E_ARG_LENGTH = 814,
		[ErrorMessage("E direct input pins dup: {0}.")]
		E_DirectInputPinsDup = 815,
		[ErrorMessage("E duplicate file define: {0}.")]
		E_DuplicateFileDefine = 816,
		[ErrorMessage("E envelope definition file not exist: {0}.")]
		E_EnvelopeDefinitionFileNotExist = 817,
		[ErrorMessage("E envelope definition invalid file extension.")]
		E_EnvelopeDefinitionInvalidFileExtension = 818,
		[ErrorMessage("E envelope definition invalid label.")]
		E_EnvelopeDefinitionInvalidLabel = 819,
		[ErrorMessage("E ID conflict with keyword: {0}.")]
		E_ID_CONFLICT_WITH_KEYWORD = 820,
		[ErrorMessage("E instruction not expect in current project: {0}.")]
		E_InstructionNotExpectInCurrentProject = 821,
		[ErrorMessage("E instrument definition file not exist: {0}.")]
		E_InstrumentDefinitionFileNotExist = 822,
		[ErrorMessage("E instrument definition invalid file extension.")]
		E_InstrumentDefinitionInvalidFileExtension = 823,
		[ErrorMessage("E instrument definition invalid label.")]
		E_InstrumentDefinitionInvalidLabel = 824,
		[ErrorMessage("E instrument instrument sample rate not integer frequency.")]
		E_InstrumentInstrumentSampleRateNotIntegerFrequency = 825,
		[ErrorMessage("E instrument invalid instrument sample rate.")]
		E_InstrumentInvalidInstrumentSampleRate = 826,
		[ErrorMessage("E instrument vnx factor need be blank: {0}.")]
		E_InstrumentVnxFactorNeedBeBlank = 827,
		[ErrorMessage("E IO output pin notsup: {0}.")]
		E_IO_OUTPUT_PIN_NOTSUP = 828,
		[ErrorMessage("E micron mr action pin not direct input.")]
		E_MicronMrActionPinNotDirectInput = 829,
		[ErrorMessage("E N64 not support channel for waitvn.")]
		E_N64_NOT_SUPPORT_CHANNEL_FOR_WAITVN = 830,
		[ErrorMessage("E NY5P00 not allow env.")]
		E_NY5P00_NOT_ALLOW_ENV = 831,
		[ErrorMessage("E NY5P00 not allow instrument.")]
		E_NY5P00_NOT_ALLOW_INSTRUMENT = 832,
		[ErrorMessage("E NY6 WAV channel invalid.")]
		E_NY6_WAV_CHANNEL_INVALID = 833,
		[ErrorMessage("E path name not exist: {0}.")]
		E_PATH_NAME_NOT_EXIST = 834,
		[ErrorMessage("E pin not foun: {0}.")]
		E_PIN_NOT_FOUN = 835,
		[ErrorMessage("E pin path name not exist: {0}.")]
		E_PIN_PATH_NAME_NOT_EXIST = 836,
		[ErrorMessage("E POON2 notsupport channel for stopv.")]
		E_POON2_NOTSUPPORT_CHANNEL_FOR_STOPV = 837,
		[ErrorMessage("Error E_QC_12F: {0}.")]
		E_QC_12F = 838,
		[ErrorMessage("Error E_QC_170.")]
		E_QC_170 = 839,
		[ErrorMessage("Error E_QC_1B4.")]
		E_QC_1B4 = 840,
		[ErrorMessage("Error E_QC_200: {0}.")]
		E_QC_200 = 841,
		[ErrorMessage("Error E_QC_203: {0}, {1}.")]
		E_QC_203 = 842,
		[ErrorMessage("Error E_QC_20F.")]
		E_QC_20F = 843,
		[ErrorMessage("Error E_QC_210: {0}.")]
		E_QC_210 = 844,
		[ErrorMessage("Error E_QC_24D.")]
		E_QC_24D = 845,
		[ErrorMessage("Error E_QC_24E.")]
		E_QC_24E = 846,
		[ErrorMessage("Error E_QC_250.")]
		E_QC_250 = 847,
		[ErrorMessage("Error E_QC_255: {0}.")]
		E_QC_255 = 848,
		[ErrorMessage("Error E_QC_300.")]
		E_QC_300 = 849,
		[ErrorMessage("Error E_QC_302.")]
		E_QC_302 = 850,
		[ErrorMessage("Error E_QC_502: {0}.")]
		E_QC_502 = 851,
		[ErrorMessage("E register not allow.")]
		E_RegisterNotAllow = 852,
		[ErrorMessage("E too many path for state: {0}.")]
		E_TOO_MANY_PATH_FOR_STATE = 853,
		[ErrorMessage("E too many pin path: {0}.")]
		E_TOO_MANY_PIN_PATH = 854,
		[ErrorMessage("E two option conflict: {0}, {1}.")]
		E_TwoOptionConflict = 855,
		[ErrorMessage("E vdx pin conflict with action.")]
		E_VdxPinConflictWithAction = 856,
		[ErrorMessage("E vio invalud sample bits.")]
		E_VioInvaludSampleBits = 857,
		[ErrorMessage("Either ir rx or package test in pin must be fixed.")]
		EitherIrRxOrPackageTestInPinMustBeFixed = 858,
		[ErrorMessage("Either ir tx or package test out pin must be fixed.")]
		EitherIrTxOrPackageTestOutPinMustBeFixed = 859,
		[ErrorMessage("Empty conditional step block error.")]
		EmptyConditionalStepBlockError = 860,
		[ErrorMessage("Entry not found in mdb: {0}.")]
		EntryNotFoundInMdb = 861,
		[ErrorMessage("Er invalid action in interrupt: {0}.")]
		ER_INVALID_ACTION_IN_INTERRUPT = 862,
		[ErrorMessage("Er invalid port: {0}.")]
		ER_INVALID_PORT = 863,
		[ErrorMessage("Er no ASM definition: {0}.")]
		ER_NO_ASM_DEFINITION = 864,
		[ErrorMessage("Er no inputstate: {0}.")]
		ER_NO_INPUTSTATE = 865,
		[ErrorMessage("Er no outputstate: {0}.")]
		ER_NO_OUTPUTSTATE = 866,
		[ErrorMessage("Er opt SPI disabled: {0}.")]
		ER_OPT_SPI_DISABLED = 867,
		[ErrorMessage("Er opt SPI not supported.")]
		ER_OPT_SPI_NOT_SUPPORTED = 868,
		[ErrorMessage("Er syntax error.")]
		ER_SYNTAX_ERROR = 869,
		[ErrorMessage("Er unsupported in current prj cfg: {0}.")]
		ER_UNSUPPORTED_IN_CURRENT_PRJ_CFG = 870,
		[ErrorMessage("Er wrong portno: {0}.")]
		ER_WRONG_PORTNO = 871,
		[ErrorMessage("Mandatory option missed: {0}.")]
		ERR_033_MandatoryOptionMissed = 872,
		[ErrorMessage("No need to set option: {0}.")]
		ERR_055_NoNeedToSetOption = 873,
		[ErrorMessage("Exceed valid bound: {0}.")]
		ERR_056_ExceedValidBound = 874,
		[ErrorMessage("Not avaiable pin: {0}, {1}.")]
		ERR_058_NotAvaiablePin = 875,
		/// <summary>
		/// Values 876 and 877 carry the same template, "Related pin should not equal: {0}.", so
		/// formatted text alone cannot tell them apart; only the int does.
		/// </summary>
		[ErrorMessage("Related pin should not equal: {0}.")]
		ERR_072_RelatedPinShouldNotEqual = 876,
		[ErrorMessage("Related pin should not equal: {0}.")]
		ERR_078_RelatedPinShouldNotEqual = 877,
		[ErrorMessage("Not allow same test pin.")]
		ERR_124_NotAllow_SameTestPin = 878,
		[ErrorMessage("Test pin should set input pin.")]
		ERR_127_TestPinShould_SetInputPin = 879,
		[ErrorMessage("Test pin should set output pin.")]
		ERR_129_TestPinShould_SetOutputPin = 880,
		[ErrorMessage("Test pin not available.")]
		ERR_130_TestPin_Not_Available = 881,
		[ErrorMessage("Need setting as master option on: {0}.")]
		ERR_359_NeedSettingAsMasterOptionOn = 882,
		[ErrorMessage("Err compile.")]
		ERR_COMPILE = 883,
		[ErrorMessage("Err duplicated pin: {0}.")]
		ERR_DUPLICATED_PIN = 884,
		[ErrorMessage("Err error on io allocation: {0}.")]
		Err_ErrorOnIoAllocation = 885,
		[ErrorMessage("Err ID inv type op expected sysvar or flag or var but recived.")]
		ERR_ID_INV_TYPE_OP_EXPECTED_SYSVAR_OR_FLAG_OR_VAR_BUT_RECIVED = 886,
		[ErrorMessage("Err invalid condition not support composite in repeat or cond func.")]
		ERR_INVALID_CONDITION_NOT_SUPPORT_COMPOSITE_IN_REPEAT_OR_COND_FUNC = 887,
		/// <summary>
		/// Value 888 with two placeholders. INVALID_OPTION_VALUE at 1041 and
		/// CONFIG_OPTION_VALUE_INVALID at 58 also take two, but all three are different ints.
		/// </summary>
		[ErrorMessage("Err invalid option value: {0}, {1}.")]
		ERR_INVALID_OPTION_VALUE = 888,
		[ErrorMessage("Err invalid port format: {0}.")]
		ERR_INVALID_PORT_FORMAT = 889,
		[ErrorMessage("Err invalid statement.")]
		ERR_INVALID_STATEMENT = 890,
		[ErrorMessage("Err invalid symbol: {0}.")]
		ERR_INVALID_SYMBOL = 891,
		[ErrorMessage("Err invalid symbol combination: {0}, {1}.")]
		ERR_INVALID_SYMBOL_COMBINATION = 892,
		/// <summary>
		/// Value 893 with no placeholder; the range stated in its name is part of the fixed text
		/// and is never filled in from arguments.
		/// </summary>
		[ErrorMessage("Err macro repeat must be 1 until 15.")]
		ERR_MACRO_REPEAT_MUST_BE_1_UNTIL_15 = 893,
		[ErrorMessage("Err multiple dufined.")]
		ERR_MULTIPLE_DUFINED = 894,
		[ErrorMessage("Err multiple IO section exists.")]
		ERR_MULTIPLE_IO_SECTION_EXISTS = 895,
		[ErrorMessage("Err need config: {0}.")]
		ERR_NEED_CONFIG = 896,
		[ErrorMessage("Err need firmware: {0}.")]
		ERR_NEED_FIRMWARE = 897,
		[ErrorMessage("Err no power on path.")]
		Err_NoPowerOnPath = 898,
		[ErrorMessage("Err option not given: {0}.")]
		ERR_OPTION_NOT_GIVEN = 899,
		[ErrorMessage("Err rnd switch max rnd value.")]
		ERR_RND_SWITCH_MAX_RND_VALUE = 900,
		[ErrorMessage("Err rnd switch value low.")]
		ERR_RND_SWITCH_VALUE_LOW = 901,
		[ErrorMessage("Error Err_SP00019.")]
		Err_SP00019 = 902,
		[ErrorMessage("Err SPI channel not configured.")]
		ERR_SPI_CHANNEL_NOT_CONFIGURED = 903,
		[ErrorMessage("Err sp x old v 5 xmode with v 5 x.")]
		Err_SpXOldV5xmode_with_V5x = 904,
		[ErrorMessage("Err sp XV 5 xmode with v 5 x.")]
		Err_SpXV5xmode_with_V5x = 905,
		[ErrorMessage("Err subroutine not def: {0}.")]
		ERR_SUBROUTINE_NOT_DEF = 906,
		[ErrorMessage("Err too many bg 1 paths.")]
		Err_TooManyBg1Paths = 907,
		[ErrorMessage("Err too many bg 2 paths.")]
		Err_TooManyBg2Paths = 908,
		[ErrorMessage("Err too many input states.")]
		Err_TooManyInputStates = 909,
		[ErrorMessage("Err using register as path name: {0}.")]
		Err_UsingRegisterAsPathName = 910,
		[ErrorMessage("Err missing function: {0}.")]
		ErrMissingFunction = 911,
		[ErrorMessage("Err option required: {0}.")]
		ErrOptionRequired = 912,
		/// <summary>
		/// Value 913, a template that only wraps its one argument: "bad input" gives "Error: bad
		/// input." Whatever the caller passes is the whole description the user sees.
		/// </summary>
		[ErrorMessage("Error: {0}.")]
		Error = 913,
		[ErrorMessage("Error 05 expr 01.")]
		ERROR_05_EXPR_01 = 914,
		[ErrorMessage("Error 06 impossbile code.")]
		ERROR_06_IMPOSSBILE_CODE = 915,
		[ErrorMessage("Error 50 unsupport cmd: {0}.")]
		ERROR_50_UNSUPPORT_CMD = 916,
		[ErrorMessage("Error generate only for 822NS 882C.")]
		ERROR_GENERATE_ONLY_FOR_822NS_882C = 917,
		[ErrorMessage("Error have no such voice: {0}.")]
		ERROR_HAVE_NO_SUCH_VOICE = 918,
		[ErrorMessage("Error ERROR_MSG_SEMANTIC_490: {0}.")]
		ERROR_MSG_SEMANTIC_490 = 919,
		[ErrorMessage("Error ERROR_MSG_SEMANTIC_609.")]
		ERROR_MSG_SEMANTIC_609 = 920,
		[ErrorMessage("Error ERROR_MSG_SEMANTIC_627: {0}.")]
		ERROR_MSG_SEMANTIC_627 = 921,
		[ErrorMessage("Error ERROR_MSG_SYNTAX_000.")]
		ERROR_MSG_SYNTAX_000 = 922,
		[ErrorMessage("Error only for ns 822 NS view.")]
		ERROR_ONLY_FOR_NS_822NSView = 923,
		[ErrorMessage("Error option setting conflict: {0}.")]
		ERROR_OPTION_SETTING_CONFLICT = 924,
		[ErrorMessage("Error periphery config is required: {0}.")]
		Error_PeripheryConfigIsRequired = 925,
		[ErrorMessage("Error PWM duty must be GT pwm freq: {0}.")]
		Error_PWMDutyMustBeGTPwmFreq = 926,
		[ErrorMessage("Error QFID must be set: {0}.")]
		Error_QFIDMustBeSet = 927,
		[ErrorMessage("Error QFID tag data command bits mode.")]
		Error_QFIDTagDataCommandBitsMode = 928,
		[ErrorMessage("Error step qci use in interrupt: {0}.")]
		ERROR_STEP_QCI_USE_IN_INTERRUPT = 929,
		[ErrorMessage("Error step play a vio does not exists: {0}.")]
		Error_StepPlayA_VioDoesNotExists = 930,
		[ErrorMessage("Error access undefined symbol: {0}.")]
		ErrorAccessUndefinedSymbol = 931,
		[ErrorMessage("Error api in interrupt: {0}.")]
		ErrorApiInInterrupt = 932,
		[ErrorMessage("Error invalid or missing voice channel.")]
		ErrorInvalidOrMissingVoiceChannel = 933,
		[ErrorMessage("Error label ambiguous: {0}.")]
		ErrorLabelAmbiguous = 934,
		[ErrorMessage("Error must be via.")]
		ErrorMustBeVia = 935,
		[ErrorMessage("Error no command: {0}.")]
		ErrorNoCommand = 936,
		[ErrorMessage("Error no sample freq specified.")]
		ErrorNoSampleFreqSpecified = 937,
		[ErrorMessage("Error out of samprate.")]
		ErrorOutOfSamprate = 938,
		/// <summary>
		/// Value 939 with no placeholder; every number in this member's message is fixed text, not
		/// an argument slot.
		/// </summary>
		[ErrorMessage("Error pause resume t not 2048 by 1536 by 20 m hz.")]
		ErrorPauseResumeTNot2048By1536By20MHz = 939,
		[ErrorMessage("Error repeat option: {0}.")]
		ErrorRepeatOption = 940,
		[ErrorMessage("Error wait TN.")]
		ErrorWaitTN = 941,
		[ErrorMessage("Err out of range: {0}, {1}.")]
		ErrOutOfRange = 942,
		[ErrorMessage("Err port body inconsistent: {0}.")]
		ErrPortBodyInconsistent = 943,
		[ErrorMessage("Err pwm too high: {0}.")]
		ErrPwmTooHigh = 944,
		[ErrorMessage("Err unsupported chip.")]
		ErrUnsupportedChip = 945,
		[ErrorMessage("Error EvaError54.")]
		EvaError54 = 946,
		[ErrorMessage("Error EvaError55.")]
		EvaError55 = 947,
		[ErrorMessage("Error EvaError7: {0}.")]
		EvaError7 = 948,
		[ErrorMessage("Error EvaError71: {0}.")]
		EvaError71 = 949,
		[ErrorMessage("Error EvaError8: {0}.")]
		EvaError8 = 950,
		[ErrorMessage("Error EvaError9.")]
		EvaError9 = 951,
		[ErrorMessage("Exceed limit: {0}.")]
		ExceedLimit = 952,
		[ErrorMessage("Exists label same name: {0}.")]
		EXISTS_LABEL_SAME_NAME = 953,
		[ErrorMessage("External exception.")]
		EXTERNAL_EXCEPTION = 954,
		[ErrorMessage("Feature n is not supported.")]
		Feature_N_Is_Not_Supported = 955,
		[ErrorMessage("Feature not supported: {0}.")]
		FEATURE_NOT_SUPPORTED = 956,
		[ErrorMessage("Feature not support in interrupt: {0}.")]
		Feature_NotSupport_In_Interrupt = 957,
		[ErrorMessage("FG BG1 bad parameter: {0}.")]
		FG_BG1_BAD_PARAMETER = 958,
		[ErrorMessage("FG BG2 bad parameter: {0}.")]
		FG_BG2_BAD_PARAMETER = 959,
		[ErrorMessage("FGX0 cmd not allow bg 2 1 param in bg 1.")]
		FGX0_Cmd_Not_Allow_Bg2_1param_In_Bg1 = 960,
		[ErrorMessage("FGX0 first param 0 illegal in fg: {0}.")]
		FGX0_First_Param_0_Illegal_In_Fg = 961,
		[ErrorMessage("FGX0 second param 0 illegal in fg as bg 2: {0}.")]
		FGX0_Second_Param_0_Illegal_In_Fg_As_Bg2 = 962,
		[ErrorMessage("Fill pins for something over: {0}, {1}.")]
		FillPinsForSomethingOver = 963,
		[ErrorMessage("Forbidden step in path: {0}.")]
		FORBIDDEN_STEP_IN_PATH = 964,
		[ErrorMessage("Forbidden in current mdb 0 1: {0}.")]
		ForbiddenInCurrentMdb_0_1 = 965,
		[ErrorMessage("Forbidden macrocall.")]
		ForbiddenMacrocall = 966,
		[ErrorMessage("Forbidden signal on direct output pin: {0}.")]
		ForbiddenSignalOnDirectOutputPin = 967,
		[ErrorMessage("Forbidden step in special path: {0}.")]
		ForbiddenStepInSpecialPath = 968,
		[ErrorMessage("Freq out of range.")]
		FREQ_OUT_OF_RANGE = 969,
		[ErrorMessage("Fuction can only appear in saturn.")]
		FuctionCanOnlyAppearInSaturn = 970,
		[ErrorMessage("Error FUN013: {0}.")]
		FUN013 = 971,
		[ErrorMessage("Func not supported.")]
		FUNC_NOT_SUPPORTED = 972,
		[ErrorMessage("Function cannot use in interrupt: {0}.")]
		FUNCTION_CANNOT_USE_IN_INTERRUPT = 973,
		[ErrorMessage("Function call unsupported.")]
		FunctionCallUnsupported = 974,
		[ErrorMessage("Function cant use because: {0}.")]
		FunctionCantUseBecause = 975,
		[ErrorMessage("Function needs: {0}.")]
		FunctionNeeds = 976,
		[ErrorMessage("Function needs property: {0}.")]
		FunctionNeedsProperty = 977,
		[ErrorMessage("Function not supported on this model.")]
		FunctionNotSupportedOnThisModel = 978,
		[ErrorMessage("Function not used: {0}.")]
		FunctionNotUsed = 979,
		[ErrorMessage("Function parameter out of range: {0}, {1}.")]
		FunctionParameterOutOfRange = 980,
		[ErrorMessage("Function play need mdb.")]
		FunctionPlayNeedMdb = 981,
		[ErrorMessage("Function related option not set: {0}.")]
		FunctionRelatedOptionNotSet = 982,
		[ErrorMessage("Function requires active context: {0}.")]
		FunctionRequiresActiveContext = 983,
		[ErrorMessage("Function table cordinate not match.")]
		FunctionTableCordinateNotMatch = 984,
		[ErrorMessage("Function table name not found: {0}.")]
		FunctionTableNameNotFound = 985,
		[ErrorMessage("Future function.")]
		FutureFunction = 986,
		[ErrorMessage("Generic messages open file failed.")]
		GenericMessages_OpenFileFailed = 987,
		[ErrorMessage("Generic variable operation command parameter error.")]
		GenericVariableOperationCommandParameterError = 988,
		[ErrorMessage("Gen invalid result type.")]
		GenInvalidResultType = 989,
		[ErrorMessage("Gen variable assign to ROM.")]
		GenVariableAssignToROM = 990,
		[ErrorMessage("Hardware not supported: {0}.")]
		HARDWARE_NOT_SUPPORTED = 991,
		[ErrorMessage("Hardware not supported value: {0}, {1}.")]
		HARDWARE_NOT_SUPPORTED_VALUE = 992,
		[ErrorMessage("Error HexNumberMax255.")]
		HexNumberMax255 = 993,
		[ErrorMessage("HW expander not have CPU pin: {0}.")]
		HW_EXPANDER_NOT_HAVE_CPU_PIN = 994,
		[ErrorMessage("HW pin not support PIO: {0}.")]
		HW_PIN_NOT_SUPPORT_PIO = 995,
		[ErrorMessage("I2C pin must with in same port.")]
		I2C_PIN_MUST_WITH_IN_SAME_PORT = 996,
		[ErrorMessage("I 2 c can be used only when mode is i 2 CM.")]
		I2CCanBeUsedOnlyWhenModeIsI2CM = 997,
		[ErrorMessage("I o pin setting is not available: {0}, {1}.")]
		I_O_PIN_SETTING_IS_NOT_AVAILABLE = 998,
		[ErrorMessage("I o pin should not larger then number: {0}, {1}.")]
		I_O_PIN_SHOULD_NOT_LARGER_THEN_NUMBER = 999,
		[ErrorMessage("Identifier not path e: {0}.")]
		IdentifierNotPath_E = 1000,
		[ErrorMessage("Id tag unssuporeted by family: {0}.")]
		IdTagUnssuporetedByFamily = 1001,
		[ErrorMessage("Ie error occured: {0}.")]
		IE_ERROR_OCCURED = 1002,
		[ErrorMessage("Iinput out of range: {0}, {1}.")]
		IINPUT_OUT_OF_RANGE = 1003,
		[ErrorMessage("Illegal pin setting.")]
		ILLEGAL_PIN_SETTING = 1004,
		[ErrorMessage("Illegal pin output pin: {0}.")]
		IllegalPin_OutputPin = 1005,
		[ErrorMessage("Illegal pwm pin usage: {0}.")]
		IllegalPwmPinUsage = 1006,
		[ErrorMessage("Incompatible matrix option.")]
		INCOMPATIBLE_MATRIX_OPTION = 1007,
		[ErrorMessage("Incompatible setting con IR can not be used with mod RC5 including toshiba and 38KHZ IR on IR on.")]
		Incompatible_setting__Con_IR_can_not_be_used_with_Mod_RC5_including_TOSHIBA__AND_38KHZ_IR_ON_IR_ON = 1008,
		[ErrorMessage("Incorrect variable type.")]
		INCORRECT_VARIABLE_TYPE = 1009,
		[ErrorMessage("Incorrect parameter.")]
		IncorrectParameter = 1010,
		[ErrorMessage("In interrupt: {0}.")]
		InInterrupt = 1011,
		[ErrorMessage("Input resistor type must be multiple value.")]
		INPUT_RESISTOR_TYPE_MUST_BE_MULTIPLE_VALUE = 1012,
		[ErrorMessage("Input state number exceeded.")]
		INPUT_STATE_NUMBER_EXCEEDED = 1013,
		[ErrorMessage("Input section 2 large.")]
		InputSection2Large = 1014,
		[ErrorMessage("Instruction can only use with instruction: {0}.")]
		InstructionCanOnlyUseWithInstruction = 1015,
		[ErrorMessage("Instruction not exist on chip.")]
		InstructionNotExistOnChip = 1016,
		[ErrorMessage("Instrument is not found in selected bank.")]
		InstrumentIsNotFoundInSelectedBank = 1017,
		[ErrorMessage("Instrument not found.")]
		InstrumentNotFound = 1018,
		[ErrorMessage("Instrument number is not specified in mdb.")]
		InstrumentNumberIsNotSpecifiedInMdb = 1019,
		/// <summary>
		/// Value 1020, one placeholder, shared with InternalError from the block of extra names.
		/// InternalCompilerError resolves to the next member, 1021, which takes no argument, so the
		/// two similarly named extra names need different argument counts.
		/// </summary>
		[ErrorMessage("Internal error: {0}.")]
		INTERNAL_ERROR = 1020,
		/// <summary>
		/// Value 1021, no placeholder, shared with InternalCompilerError. InternalErrorOccoured at
		/// 1023 is a separate int.
		/// </summary>
		[ErrorMessage("Internalcompiler error.")]
		INTERNALCOMPILER_ERROR = 1021,
		[ErrorMessage("Internal data error.")]
		InternalDataError = 1022,
		[ErrorMessage("Internal error occoured.")]
		InternalErrorOccoured = 1023,
		[ErrorMessage("Interrupt arg misused: {0}.")]
		INTERRUPT_ARG_MISUSED = 1024,
		[ErrorMessage("Interrupt fobidden statement: {0}.")]
		InterruptFobiddenStatement = 1025,
		[ErrorMessage("Invaild section option: {0}, {1}.")]
		INVAILD_SECTION_OPTION = 1026,
		[ErrorMessage("Invalid action file: {0}.")]
		Invalid_Action_File = 1027,
		[ErrorMessage("Invalid ASM: {0}.")]
		INVALID_ASM = 1028,
		[ErrorMessage("Invalid binary op type.")]
		INVALID_BINARY_OP_TYPE = 1029,
		[ErrorMessage("Invalid channel select.")]
		INVALID_CHANNEL_SELECT = 1030,
		[ErrorMessage("Invalid check call: {0}.")]
		INVALID_CHECK_CALL = 1031,
		[ErrorMessage("Invalid conditonal path or steps.")]
		Invalid_ConditonalPathOrSteps = 1032,
		[ErrorMessage("Invalid factor: {0}, {1}.")]
		INVALID_FACTOR = 1033,
		[ErrorMessage("Invalid flag fd: {0}.")]
		INVALID_FLAG_FD = 1034,
		[ErrorMessage("Invalid flag QIO.")]
		INVALID_FLAG_QIO = 1035,
		[ErrorMessage("Invalid input mode pin count.")]
		INVALID_INPUT_MODE_PIN_COUNT = 1036,
		/// <summary>
		/// Value 1037, one placeholder, shared with InvalidLabel. INVALID_ACTION_LABEL at 134 and
		/// SYNERR_INVALID_LABEL at 1692 are other ints.
		/// </summary>
		[ErrorMessage("Invalid label: {0}.")]
		INVALID_LABEL = 1037,
		[ErrorMessage("Invalid matrix pin count: {0}, {1}.")]
		INVALID_MATRIX_PIN_COUNT = 1038,
		[ErrorMessage("Invalid n value types: {0}.")]
		INVALID_N_VALUE_TYPES = 1039,
		[ErrorMessage("Invalid number range 0 1: {0}.")]
		Invalid_number_range__0__1 = 1040,
		/// <summary>
		/// Value 1041 with two placeholders, shared with InvalidOptionValue: "speed" and "9"
		/// produce "Invalid option value: speed, 9."
		/// </summary>
		[ErrorMessage("Invalid option value: {0}, {1}.")]
		INVALID_OPTION_VALUE = 1041,
		[ErrorMessage("Invalid output mode.")]
		INVALID_OUTPUT_MODE = 1042,
		[ErrorMessage("Invalid output mode pin count.")]
		INVALID_OUTPUT_MODE_PIN_COUNT = 1043,
		[ErrorMessage("Error Invalid_output_state_name_0: {0}.")]
		Invalid_output_state_name_0 = 1044,
		[ErrorMessage("Invalid parameter type.")]
		INVALID_PARAMETER_TYPE = 1045,
		[ErrorMessage("Invalid parameter value.")]
		INVALID_PARAMETER_VALUE = 1046,
		[ErrorMessage("Invalid query symbol for micom type: {0}.")]
		INVALID_QUERY_SYMBOL_FOR_MICOM_TYPE = 1047,
		[ErrorMessage("Invalid register address op: {0}.")]
		INVALID_REGISTER_ADDRESS_OP = 1048,
		[ErrorMessage("Invalid special path: {0}.")]
		INVALID_SPECIAL_PATH = 1049,
		[ErrorMessage("Invalid step name xxxxxx: {0}.")]
		Invalid_step_name_XXXXXX = 1050,
		[ErrorMessage("Invalid timer: {0}.")]
		INVALID_TIMER = 1051,
		[ErrorMessage("Invalid use of pr step.")]
		INVALID_USE_OF_PR_STEP = 1052,
		[ErrorMessage("Invalid used command in interrupt: {0}.")]
		invalid_used_command_in_interrupt = 1053,
		[ErrorMessage("Invalid value: {0}.")]
		INVALID_VALUE = 1054,
		[ErrorMessage("Invalid voice name: {0}.")]
		INVALID_VOICE_NAME = 1055,
		[ErrorMessage("Invalid WAV file.")]
		INVALID_WAV_FILE = 1056,
		[ErrorMessage("Invalid assignment incorrectly encoded value.")]
		InvalidAssignmentIncorrectlyEncodedValue = 1057,
		[ErrorMessage("Invalid bg.")]
		InvalidBg = 1058,
		[ErrorMessage("Error InvalidBg1: {0}.")]
		InvalidBg1 = 1059,
		[ErrorMessage("Invalid bg 1 path: {0}.")]
		InvalidBg1Path = 1060,
		[ErrorMessage("Error InvalidBg2: {0}.")]
		InvalidBg2 = 1061,
		[ErrorMessage("Invalid bg 2 path: {0}.")]
		InvalidBg2Path = 1062,
		[ErrorMessage("Invalid bit assignment value.")]
		InvalidBitAssignmentValue = 1063,
		[ErrorMessage("Invalid bit mask.")]
		InvalidBitMask = 1064,
		[ErrorMessage("Invalid function in FG: {0}.")]
		InvalidFunctionInFG = 1065,
		[ErrorMessage("Invalid input pin for package test mode e.")]
		InvalidInputPinForPackageTestMode_E = 1066,
		[ErrorMessage("Invalid io pin: {0}.")]
		InvalidIoPin = 1067,
		[ErrorMessage("Invalid ir code: {0}.")]
		InvalidIrCode = 1068,
		[ErrorMessage("Invalid mdb file e: {0}.")]
		InvalidMdbFile_E = 1069,
		[ErrorMessage("Error InvalidNoteFormat_0: {0}.")]
		InvalidNoteFormat_0 = 1070,
		[ErrorMessage("Invalid note specification: {0}.")]
		InvalidNoteSpecification = 1071,
		[ErrorMessage("Invalid operand: {0}.")]
		InvalidOperand = 1072,
		[ErrorMessage("Invalid operand type.")]
		InvalidOperandType = 1073,
		[ErrorMessage("Invalid operand type loose: {0}.")]
		InvalidOperandTypeLoose = 1074,
		[ErrorMessage("Invalid output pin for package test mode e.")]
		InvalidOutputPinForPackageTestMode_E = 1075,
		[ErrorMessage("Invalid path: {0}.")]
		InvalidPath = 1076,
		[ErrorMessage("Invalid pin setting: {0}, {1}.")]
		InvalidPinSetting = 1077,
		[ErrorMessage("Invalid ramp zone.")]
		InvalidRampZone = 1078,
		[ErrorMessage("Invalid step in interrupt: {0}.")]
		InvalidStepInInterrupt = 1079,
		[ErrorMessage("Invalid sys var name: {0}.")]
		InvalidSysVarName = 1080,
		[ErrorMessage("IO expander is not enabled: {0}.")]
		IO_EXPANDER_IS_NOT_ENABLED = 1081,
		[ErrorMessage("IO no IO port for statement: {0}.")]
		IO_NoIOPortForStatement_ = 1082,
		[ErrorMessage("IO pin must configured as touch to use as touch: {0}.")]
		IO_Pin_Must_Configured_As_Touch_To_Use_As_Touch = 1083,
		[ErrorMessage("IO pin special pin set duplicate: {0}, {1}.")]
		IO_PIN_Special_Pin_Set_Duplicate = 1084,
		[ErrorMessage("IO related step is present but no IO options present: {0}.")]
		IO_RELATED_STEP_IS_PRESENT_BUT_NO_IO_OPTIONS_PRESENT = 1085,
		[ErrorMessage("IO mode read on write only: {0}.")]
		IOModeReadOnWriteOnly = 1086,
		[ErrorMessage("Io option not supported: {0}.")]
		IoOptionNotSupported = 1087,
		[ErrorMessage("Iopin ilegal setting.")]
		IOPIN_ILEGAL_SETTING = 1088,
		[ErrorMessage("Io section non zero touchkey: {0}.")]
		IoSectionNonZeroTouchkey = 1089,
		[ErrorMessage("Io section option not supported by usage: {0}.")]
		IoSectionOptionNotSupportedByUsage = 1090,
		/// <summary>
		/// The values 1091 to 1094 and 1097 to 1100 both describe IR codes too wide for 4, 8, 12 or
		/// 16 bits. They are separate ints in a different width order, so a check written against
		/// one group does not match the other.
		/// </summary>
		[ErrorMessage("Ir 12 bit code too big.")]
		Ir12BitCodeTooBig = 1091,
		[ErrorMessage("Ir 16 bit code too big.")]
		Ir16BitCodeTooBig = 1092,
		[ErrorMessage("Ir 4 bit code too big.")]
		Ir4BitCodeTooBig = 1093,
		[ErrorMessage("Ir 8 bit code too big.")]
		Ir8BitCodeTooBig = 1094,
		[ErrorMessage("IR bit must be 4BIT in I2C mode.")]
		IR_BIT_MUST_BE_4BIT_IN_I2C_MODE = 1095,
		[ErrorMessage("IR options not take effect.")]
		IR_OPTIONS_NOT_TAKE_EFFECT = 1096,
		[ErrorMessage("IR value out of bound 12 bits.")]
		IR_VALUE_OUT_OF_BOUND_12Bits = 1097,
		[ErrorMessage("IR value out of bound 16 bits.")]
		IR_VALUE_OUT_OF_BOUND_16Bits = 1098,
		[ErrorMessage("IR value out of bound 4 bits.")]
		IR_VALUE_OUT_OF_BOUND_4Bits = 1099,
		[ErrorMessage("IR value out of bound 8 bits.")]
		IR_VALUE_OUT_OF_BOUND_8Bits = 1100,
		[ErrorMessage("IR x not support y: {0}.")]
		IR_X_NOT_SUPPORT_Y = 1101,
		[ErrorMessage("Ir code id not an integer: {0}.")]
		IrCodeIdNotAnInteger = 1102,
		[ErrorMessage("IR configuration TX ops.")]
		IRConfigurationTXOps = 1103,
		[ErrorMessage("IR configuration TX rx ops.")]
		IRConfigurationTXRxOps = 1104,
		[ErrorMessage("Ir conflict: {0}.")]
		IrConflict = 1105,
		[ErrorMessage("Error IrIdOptionNotSupport2.")]
		IrIdOptionNotSupport2 = 1106,
		[ErrorMessage("Ir id outside of range: {0}.")]
		IrIdOutsideOfRange = 1107,
		[ErrorMessage("Ir not used in.")]
		IrNotUsedIn = 1108,
		[ErrorMessage("Ir option requires IR e.")]
		IrOptionRequiresIR_E = 1109,
		[ErrorMessage("Ir rx not set can not use: {0}.")]
		IrRxNotSetCanNotUse = 1110,
		[ErrorMessage("Is local path.")]
		IsLocalPath = 1111,
		[ErrorMessage("Ixbezo audiofile must be quaneno file.")]
		IXBEZO_AUDIOFILE_MUST_BE_QUANENO_FILE = 1112,
		[ErrorMessage("J label missing: {0}.")]
		J_LABEL_MISSING = 1113,
		[ErrorMessage("Jump path is not main path.")]
		JumpPath_IsNot_MainPath = 1114,
		[ErrorMessage("Jump subroutine not support.")]
		JumpSubroutineNotSupport = 1115,
		[ErrorMessage("Just one path random.")]
		JUST_ONE_PATH_RANDOM = 1116,
		[ErrorMessage("Key word error.")]
		KeyWordError = 1117,
		[ErrorMessage("Label reserved: {0}.")]
		LABEL_RESERVED = 1118,
		[ErrorMessage("Label is not exists: {0}.")]
		LabelIsNotExists = 1119,
		[ErrorMessage("Least one register: {0}.")]
		LeastOneRegister = 1120,
		[ErrorMessage("Legacy twseq x NY5MODE.")]
		LEGACY_TWSEQ_X_NY5MODE = 1121,
		[ErrorMessage("Lgc using command without setup: {0}.")]
		LGC_UsingCommandWithoutSetup = 1122,
		[ErrorMessage("Low limit option not found.")]
		LowLimitOptionNotFound = 1123,
		[ErrorMessage("Low limit too small.")]
		LowLimitTooSmall = 1124,
		[ErrorMessage("LVD only.")]
		LVD_ONLY = 1125,
		[ErrorMessage("Lvd not supported: {0}.")]
		LvdNotSupported = 1126,
		[ErrorMessage("M4 no poweron named path found.")]
		M4_NO_POWERON_NAMED_PATH_FOUND = 1127,
		[ErrorMessage("M4 too many input states.")]
		M4_TOO_MANY_INPUT_STATES = 1128,
		[ErrorMessage("M5 IO pin mapping failure: {0}.")]
		M5_IO_PIN_MAPPING_FAILURE = 1129,
		[ErrorMessage("Conditional step not avaliable.")]
		M6030_ConditionalStepNotAvaliable = 1130,
		[ErrorMessage("Pb vdd value must be nomal.")]
		M6051_PbVddValueMustBeNomal = 1131,
		[ErrorMessage("Crc error: {0}.")]
		M6071_CrcError = 1132,
		[ErrorMessage("Machine multi prec is wrong encode type.")]
		MachineMultiPrecIsWrongEncodeType = 1133,
		[ErrorMessage("Macro used in define.")]
		MACRO_USED_IN_DEFINE = 1134,
		[ErrorMessage("Macro conditional invalid state e.")]
		MacroConditionalInvalidState_E = 1135,
		[ErrorMessage("Macro cyclic.")]
		MacroCyclic = 1136,
		[ErrorMessage("Macro not fund: {0}.")]
		MacroNotFund = 1137,
		[ErrorMessage("Macro recursive call.")]
		MacroRecursiveCall = 1138,
		[ErrorMessage("Macro used cyclic.")]
		MacroUsedCyclic = 1139,
		[ErrorMessage("Main melody db must be qmd: {0}.")]
		MainMelodyDbMustBeQmd = 1140,
		[ErrorMessage("Mandatory option needed: {0}.")]
		MandatoryOptionNeeded = 1141,
		[ErrorMessage("Mark state path too much: {0}.")]
		MARK_STATE_PATH_TOO_MUCH = 1142,
		[ErrorMessage("Mark condtion required e: {0}.")]
		MarkCondtionRequired_E = 1143,
		[ErrorMessage("Mark name is reserved word e: {0}.")]
		MarkNameIsReservedWord_E = 1144,
		[ErrorMessage("Matrix pins should not be empty.")]
		MATRIX_PINS_SHOULD_NOT_BE_EMPTY = 1145,
		[ErrorMessage("Matrix not defined.")]
		MatrixNotDefined = 1146,
		[ErrorMessage("Matrix pins must be used same port.")]
		MatrixPinsMustBeUsedSamePort = 1147,
		[ErrorMessage("Max duty template: {0}.")]
		MAX_DUTY_TEMPLATE = 1148,
		[ErrorMessage("Md 2 file not supported.")]
		Md2FileNotSupported = 1149,
		[ErrorMessage("Mdb family mismatch: {0}.")]
		Mdb_FamilyMismatch = 1150,
		[ErrorMessage("Mdb read failure: {0}.")]
		Mdb_ReadFailure = 1151,
		[ErrorMessage("Mdb file can not be null.")]
		MdbFileCanNotBeNull = 1152,
		[ErrorMessage("Mdb file type not supported: {0}.")]
		MdbFileTypeNotSupported = 1153,
		[ErrorMessage("Mdb not exists: {0}.")]
		MdbNotExists = 1154,
		[ErrorMessage("Mdb not used.")]
		MdbNotUsed = 1155,
		[ErrorMessage("Mdb required: {0}.")]
		MdbRequired = 1156,
		[ErrorMessage("Melody mark count over e: {0}.")]
		MelodyMarkCountOver_E = 1157,
		[ErrorMessage("Error MelodyMustNotOver16: {0}.")]
		MelodyMustNotOver16 = 1158,
		[ErrorMessage("Error MelodyMustNotOver255: {0}.")]
		MelodyMustNotOver255 = 1159,
		[ErrorMessage("Melody warning spi prj.")]
		MelodyWarning_SpiPrj = 1160,
		[ErrorMessage("Micon action pins length error.")]
		MiconActionPinsLengthError = 1161,
		[ErrorMessage("Micro link 2 did not found error.")]
		MicroLink2DidNotFoundError = 1162,
		[ErrorMessage("Mismatch pin and row count in multi mode error: {0}.")]
		MismatchPinAndRowCountInMultiModeError = 1163,
		[ErrorMessage("Missing AIO config.")]
		MISSING_AIO_CONFIG = 1164,
		[ErrorMessage("Missing implementation.")]
		MISSING_IMPLEMENTATION = 1165,
		[ErrorMessage("Missing option: {0}.")]
		MISSING_OPTION = 1166,
		[ErrorMessage("Error Missing_Param_0: {0}.")]
		Missing_Param_0 = 1167,
		[ErrorMessage("Missing PIO config.")]
		MISSING_PIO_CONFIG = 1168,
		[ErrorMessage("Missing action file error: {0}.")]
		MissingActionFileError = 1169,
		[ErrorMessage("Error MIXCTRL_USE_IN_NY5.")]
		MIXCTRL_USE_IN_NY5 = 1170,
		[ErrorMessage("Mix ctrl operation not supported in this model.")]
		MixCtrlOperationNotSupportedInThisModel = 1171,
		[ErrorMessage("Mixed invalid assignment.")]
		MIXED_INVALID_ASSIGNMENT = 1172,
		[ErrorMessage("Mix parameter not supported.")]
		MixParameterNotSupported = 1173,
		[ErrorMessage("Mix with four parameter not supported.")]
		MixWithFourParameterNotSupported = 1174,
		[ErrorMessage("Mm IO pin used twice: {0}.")]
		MM_IO_PIN_USED_TWICE = 1175,
		[ErrorMessage("Mm IO port not enabled: {0}.")]
		MM_IO_PORT_NOT_ENABLED = 1176,
		[ErrorMessage("Mm mm file referenced by state not found: {0}.")]
		MM_MM_FILE_REFERENCED_BY_STATE_NOT_FOUND = 1177,
		[ErrorMessage("Mm mm not referenced by sentence.")]
		MM_MM_NOT_REFERENCED_BY_SENTENCE = 1178,
		[ErrorMessage("Mm QIO empty setting.")]
		MM_QIO_EMPTY_SETTING = 1179,
		[ErrorMessage("Mm QIO HW PWM not supported: {0}.")]
		MM_QIO_HW_PWM_NOT_SUPPORTED = 1180,
		[ErrorMessage("Mm QIO index invalid range: {0}, {1}.")]
		MM_QIO_INDEX_INVALID_RANGE = 1181,
		[ErrorMessage("Mm QIO index used twice: {0}.")]
		MM_QIO_INDEX_USED_TWICE = 1182,
		[ErrorMessage("Mm QIO only one allowed.")]
		MM_QIO_ONLY_ONE_ALLOWED = 1183,
		[ErrorMessage("Mm state max path exceeded: {0}.")]
		MM_STATE_MAX_PATH_EXCEEDED = 1184,
		[ErrorMessage("Mm state name reserved: {0}.")]
		MM_STATE_NAME_RESERVED = 1185,
		[ErrorMessage("Mm VDX voice file must be unique: {0}.")]
		MM_VDX_VOICE_FILE_MUST_BE_UNIQUE = 1186,
		[ErrorMessage("Mm xp pin not supported: {0}.")]
		MM_XP_PIN_NOT_SUPPORTED = 1187,
		[ErrorMessage("Msg msg bank.")]
		Msg_MsgBank = 1188,
		[ErrorMessage("Multi need.")]
		MULTI_NEED = 1189,
		[ErrorMessage("Must write in err define path.")]
		MUST_WRITE_IN_ERR_DEFINE_PATH = 1190,
		[ErrorMessage("Must be in range: {0}.")]
		MustBeInRange = 1191,
		[ErrorMessage("Must in 2 nd level context un: {0}.")]
		MustIn2ndLevelContext_Un = 1192,
		[ErrorMessage("Name is undefined: {0}.")]
		NAME_IS_UNDEFINED = 1193,
		[ErrorMessage("Name cannot use reserved name: {0}.")]
		NameCannotUseReservedName = 1194,
		[ErrorMessage("Necessary option missing: {0}.")]
		NECESSARY_OPTION_MISSING = 1195,
		[ErrorMessage("Need min firmware: {0}.")]
		NEED_MIN_FIRMWARE = 1196,
		[ErrorMessage("Need include: {0}.")]
		NeedInclude = 1197,
		[ErrorMessage("Need interrupt infrared above 8 bit e: {0}.")]
		NeedInterruptInfraredAbove8Bit_E = 1198,
		[ErrorMessage("No enough RAM.")]
		NO_ENOUGH_RAM = 1199,
		[ErrorMessage("No found operand condition implement.")]
		NO_FOUND_OPERAND_CONDITION_IMPLEMENT = 1200,
		[ErrorMessage("No jmp operation selected.")]
		NO_JMP_OPERATION_SELECTED = 1201,
		[ErrorMessage("No on board IO.")]
		NO_ON_BOARD_IO = 1202,
		[ErrorMessage("No pin in this port: {0}.")]
		NO_PIN_IN_THIS_PORT = 1203,
		[ErrorMessage("No playv: {0}.")]
		NO_PLAYV = 1204,
		[ErrorMessage("No prerequisite command: {0}.")]
		NO_PREREQUISITE_COMMAND = 1205,
		[ErrorMessage("No pwmio available.")]
		NO_PWMIO_AVAILABLE = 1206,
		[ErrorMessage("No clips were found.")]
		NoClipsWereFound = 1207,
		[ErrorMessage("No command to pause: {0}.")]
		NoCommandToPause = 1208,
		[ErrorMessage("No label in aio warning.")]
		NoLabelInAioWarning = 1209,
		[ErrorMessage("No mdb drum for specified instrument number.")]
		NoMdbDrumForSpecifiedInstrumentNumber = 1210,
		[ErrorMessage("Nonport or reg in switch.")]
		NONPORT_OR_REG_IN_SWITCH = 1211,
		[ErrorMessage("No parameter on chip family family.")]
		NoParameterOnChipFamily_Family = 1212,
		[ErrorMessage("No param vio file.")]
		NoParamVioFile = 1213,
		[ErrorMessage("No pitch shift range in mdb.")]
		NoPitchShiftRangeInMdb = 1214,
		[ErrorMessage("No specified pin usage.")]
		NoSpecifiedPinUsage = 1215,
		[ErrorMessage("No such instruction with chip x: {0}.")]
		NoSuchInstructionWithChipX = 1216,
		[ErrorMessage("No switchable register: {0}.")]
		NoSwitchableRegister = 1217,
		[ErrorMessage("Not callback: {0}.")]
		NOT_CALLBACK = 1218,
		[ErrorMessage("Not choosed pin: {0}.")]
		NOT_CHOOSED_PIN = 1219,
		[ErrorMessage("Not defined path: {0}.")]
		NOT_DEFINED_PATH = 1220,
		[ErrorMessage("Not exist pin: {0}.")]
		NOT_EXIST_PIN = 1221,
		[ErrorMessage("Not implemented.")]
		NOT_IMPLEMENTED = 1222,
		[ErrorMessage("Not support option: {0}.")]
		NOT_SUPPORT_OPTION = 1223,
		[ErrorMessage("Not support qaudio.")]
		NOT_SUPPORT_QAUDIO = 1224,
		[ErrorMessage("Not supported in interrupt: {0}.")]
		NOT_SUPPORTED_IN_INTERRUPT = 1225,
		[ErrorMessage("Not supported option in pin statement: {0}.")]
		NOT_SUPPORTED_OPTION_IN_PIN_STATEMENT = 1226,
		[ErrorMessage("Not voice file: {0}.")]
		NOT_VOICE_FILE = 1227,
		[ErrorMessage("Not allowed without: {0}.")]
		NotAllowedWithout = 1228,
		[ErrorMessage("Not allow in interrupt: {0}.")]
		NotAllowInInterrupt = 1229,
		[ErrorMessage("Not an allowed function alternative is.")]
		NotAnAllowedFunctionAlternativeIs = 1230,
		[ErrorMessage("Not configured: {0}.")]
		NotConfigured = 1231,
		[ErrorMessage("Not defined.")]
		NotDefined = 1232,
		[ErrorMessage("Note be vio ground output: {0}.")]
		NoteBeVioGroundOutput = 1233,
		[ErrorMessage("Note client invaild: {0}.")]
		NoteClientInvaild = 1234,
		[ErrorMessage("Note not supported output type: {0}.")]
		NoteNotSupportedOutputType = 1235,
		[ErrorMessage("Not enough memory.")]
		NotEnoughMemory = 1236,
		[ErrorMessage("Not entry power on path.")]
		NotEntryPowerOnPath = 1237,
		[ErrorMessage("Note on mark count over e: {0}.")]
		NoteOnMarkCountOver_E = 1238,
		[ErrorMessage("Note on state cond over max: {0}.")]
		NoteOnStateCondOverMax = 1239,
		[ErrorMessage("Error NoteOnStateSupportOnlyOnNY4.")]
		NoteOnStateSupportOnlyOnNY4 = 1240,
		[ErrorMessage("Note q code toff zero: {0}.")]
		NoteQCodeToffZero = 1241,
		[ErrorMessage("Not exists: {0}.")]
		NotExists = 1242,
		[ErrorMessage("Not exists option: {0}.")]
		NotExistsOption = 1243,
		[ErrorMessage("Not ram register can be used register: {0}, {1}.")]
		NotRamRegisterCanBeUsedRegister = 1244,
		/// <summary>
		/// Value 1245 with three placeholders; a formatter must supply at least three arguments,
		/// while the member just above, 1244, needs only two.
		/// </summary>
		[ErrorMessage("Not ram register can be used register candidate: {0}, {1}, {2}.")]
		NotRamRegisterCanBeUsedRegisterCandidate = 1245,
		[ErrorMessage("Not set ir mode.")]
		NotSetIrMode = 1246,
		[ErrorMessage("Error NotSupport1.")]
		NotSupport1 = 1247,
		[ErrorMessage("Not supported body type: {0}, {1}.")]
		NotSupportedBodyType = 1248,
		[ErrorMessage("Not supported by converter.")]
		NotSupportedByConverter = 1249,
		[ErrorMessage("Not supported compsite in condition.")]
		NotSupportedCompsiteInCondition = 1250,
		[ErrorMessage("Not supported for current chip.")]
		NotSupportedForCurrentChip = 1251,
		[ErrorMessage("Not supported pin option: {0}.")]
		NotSupportedPinOption = 1252,
		[ErrorMessage("Not supported pin option value: {0}, {1}.")]
		NotSupportedPinOptionValue = 1253,
		[ErrorMessage("Not support path type.")]
		NotSupportPathType = 1254,
		[ErrorMessage("Notuse in interrupt: {0}.")]
		NOTUSE_IN_INTERRUPT = 1255,
		[ErrorMessage("No video asset included.")]
		NoVideoAssetIncluded = 1256,
		[ErrorMessage("No vio files found.")]
		NoVioFilesFound = 1257,
		[ErrorMessage("No voice file used.")]
		NoVoiceFileUsed = 1258,
		[ErrorMessage("Error NumberIsTooBigRequire01.")]
		NumberIsTooBigRequire01 = 1259,
		[ErrorMessage("Error NumberIsTooBigRequire15.")]
		NumberIsTooBigRequire15 = 1260,
		[ErrorMessage("Error NumPlayIs15.")]
		NumPlayIs15 = 1261,
		[ErrorMessage("NY4 ti must use P0F1.")]
		NY4_TI_MUST_USE_P0F1 = 1262,
		[ErrorMessage("NY4 to must use P0F0.")]
		NY4_TO_MUST_USE_P0F0 = 1263,
		[ErrorMessage("NY6 validate step reciprocal expr type wrong: {0}.")]
		NY6_VALIDATE_STEP_RECIPROCAL_EXPR_TYPE_WRONG = 1264,
		[ErrorMessage("NY6 validate switch case over max count: {0}.")]
		NY6_VALIDATE_SWITCH_CASE_OVER_MAX_COUNT = 1265,
		[ErrorMessage("NY6 validate switch FG must be callable from FG.")]
		NY6_VALIDATE_SWITCH_FG_MUST_BE_CALLABLE_FROM_FG = 1266,
		[ErrorMessage("NY6 validate switch step should have at least one path.")]
		NY6_VALIDATE_SWITCH_STEP_SHOULD_HAVE_AT_LEAST_ONE_PATH = 1267,
		[ErrorMessage("NY6 validate table input type wrong.")]
		NY6_VALIDATE_TABLE_INPUT_TYPE_WRONG = 1268,
		[ErrorMessage("NY6 validate table not exists: {0}.")]
		NY6_VALIDATE_TABLE_NOT_EXISTS = 1269,
		[ErrorMessage("NY6 validate table operand type wrong.")]
		NY6_VALIDATE_TABLE_OPERAND_TYPE_WRONG = 1270,
		[ErrorMessage("NY 6 output pin is reserved: {0}.")]
		NY6OutputPinIsReserved = 1271,
		[ErrorMessage("NY 6 output pin not found: {0}.")]
		NY6OutputPinNotFound = 1272,
		[ErrorMessage("NY 6 output via vdx not match usage: {0}.")]
		NY6OutputViaVdxNotMatchUsage = 1273,
		[ErrorMessage("Ny 6 same pin: {0}, {1}.")]
		Ny6SamePin = 1274,
		[ErrorMessage("NY 6 unknown pin output: {0}.")]
		NY6UnknownPinOutput = 1275,
		[ErrorMessage("NY 6 vdx signal not found: {0}.")]
		NY6VdxSignalNotFound = 1276,
		[ErrorMessage("NY 6 vdx signal not use in vdx action table: {0}, {1}.")]
		NY6VdxSignalNotUseInVdxActionTable = 1277,
		[ErrorMessage("NY9T cmd multiply in interrupt: {0}.")]
		NY9T_CMD_MULTIPLY_IN_INTERRUPT = 1278,
		[ErrorMessage("NY9T incorrect operand.")]
		NY9T_INCORRECT_OPERAND = 1279,
		[ErrorMessage("Nyasm invalid.")]
		NYASM_INVALID = 1280,
		[ErrorMessage("Nyasm version not match.")]
		NYASM_VERSION_NOT_MATCH = 1281,
		[ErrorMessage("Only allowed in async.")]
		ONLY_ALLOWED_IN_ASYNC = 1282,
		[ErrorMessage("Only input port pin.")]
		ONLY_INPUT_PORT_PIN = 1283,
		[ErrorMessage("Only direct input can used as short pin.")]
		OnlyDirectInputCanUsedAsShortPin = 1284,
		[ErrorMessage("Only pointer fg in switch.")]
		OnlyPointerFgInSwitch = 1285,
		[ErrorMessage("Only zero or one allowed to assign to register 8 bit.")]
		OnlyZeroOrOneAllowedToAssignToRegister8Bit = 1286,
		[ErrorMessage("Only zero or one allowed to assign to register bit.")]
		OnlyZeroOrOneAllowedToAssignToRegisterBit = 1287,
		[ErrorMessage("Error OP03: {0}.")]
		OP03 = 1288,
		[ErrorMessage("Op mod 3 argument has missing.")]
		op_mod_3argument_has_missing = 1289,
		[ErrorMessage("Error OPD004.")]
		OPD004 = 1290,
		[ErrorMessage("Error OPD005: {0}.")]
		OPD005 = 1291,
		[ErrorMessage("Error OPD006: {0}.")]
		OPD006 = 1292,
		[ErrorMessage("Error OPD019.")]
		OPD019 = 1293,
		[ErrorMessage("Error OPD020.")]
		OPD020 = 1294,
		[ErrorMessage("Operand unsupported remark: {0}.")]
		OPERAND_UNSUPPORTED_REMARK = 1295,
		[ErrorMessage("Operand mask pin not found: {0}.")]
		OperandMaskPinNotFound = 1296,
		[ErrorMessage("Operand number over limit: {0}, {1}.")]
		OperandNumberOverLimit = 1297,
		[ErrorMessage("Operation in interrupt: {0}.")]
		OPERATION_IN_INTERRUPT = 1298,
		[ErrorMessage("Operation not support in interrupt: {0}.")]
		OperationNotSupportInInterrupt = 1299,
		[ErrorMessage("Operator impl not exists.")]
		Operator_Impl_Not_Exists = 1300,
		[ErrorMessage("Error Opt09: {0}.")]
		Opt09 = 1301,
		[ErrorMessage("Opt need fd function: {0}.")]
		OPT_NEED_FD_FUNCTION = 1302,
		[ErrorMessage("Opt x need to enable y: {0}.")]
		OPT_X_NEED_TO_ENABLE_Y = 1303,
		[ErrorMessage("Opt x need to set y: {0}.")]
		OPT_X_NEED_TO_SET_Y = 1304,
		[ErrorMessage("Opt x not support by y: {0}, {1}.")]
		OPT_X_NOT_SUPPORT_BY_Y = 1305,
		[ErrorMessage("Opt x replaced by opt y: {0}, {1}.")]
		OPT_X_REPLACED_BY_OPT_Y = 1306,
		[ErrorMessage("Optdist random number not enabled.")]
		OptdistRandomNumberNotEnabled = 1307,
		[ErrorMessage("Optdist random number out of range.")]
		OptdistRandomNumberOutOfRange = 1308,
		[ErrorMessage("Option cannot omit: {0}.")]
		OPTION_CANNOT_OMIT = 1309,
		[ErrorMessage("Option invalid param: {0}.")]
		OPTION_INVALID_PARAM = 1310,
		[ErrorMessage("Option must write in slave mode.")]
		OPTION_MUST_WRITE_IN_SLAVE_MODE = 1311,
		[ErrorMessage("Option not set to correct level: {0}.")]
		OPTION_NOT_SET_TO_CORRECT_LEVEL = 1312,
		[ErrorMessage("Option only supportval: {0}, {1}.")]
		OPTION_ONLY_SUPPORTVAL = 1313,
		[ErrorMessage("Option require option: {0}.")]
		OPTION_REQUIRE_OPTION = 1314,
		[ErrorMessage("Error OPTION_VALUE_1: {0}.")]
		OPTION_VALUE_1 = 1315,
		[ErrorMessage("Error OPTION_VALUE_10.")]
		OPTION_VALUE_10 = 1316,
		[ErrorMessage("Error OPTION_VALUE_13: {0}.")]
		OPTION_VALUE_13 = 1317,
		[ErrorMessage("Error OPTION_VALUE_2: {0}, {1}.")]
		OPTION_VALUE_2 = 1318,
		[ErrorMessage("Error OPTION_VALUE_4.")]
		OPTION_VALUE_4 = 1319,
		[ErrorMessage("Option configuration required: {0}.")]
		OptionConfigurationRequired = 1320,
		[ErrorMessage("Option conflict: {0}, {1}.")]
		OptionConflict = 1321,
		[ErrorMessage("Option dependence: {0}.")]
		OptionDependence = 1322,
		[ErrorMessage("Option doubly defined: {0}, {1}.")]
		OptionDoublyDefined = 1323,
		[ErrorMessage("Option is already defined in option section error: {0}, {1}.")]
		OptionIsAlreadyDefinedInOptionSectionError = 1324,
		[ErrorMessage("Option is nessery: {0}.")]
		OptionIsNessery = 1325,
		[ErrorMessage("Option missed: {0}.")]
		OptionMissed = 1326,
		[ErrorMessage("Option must be set: {0}, {1}.")]
		OptionMustBeSet = 1327,
		[ErrorMessage("Option must be set as option be enable: {0}.")]
		OptionMustBeSetAsOptionBeEnable = 1328,
		[ErrorMessage("Option not enabled: {0}.")]
		OptionNotEnabled = 1329,
		[ErrorMessage("Option not found: {0}.")]
		OptionNotFound = 1330,
		[ErrorMessage("Error OptionNotFoundInCh1.")]
		OptionNotFoundInCh1 = 1331,
		[ErrorMessage("Option not match: {0}.")]
		OptionNotMatch = 1332,
		[ErrorMessage("Option not set: {0}.")]
		OptionNotSet = 1333,
		[ErrorMessage("Option not supported w: {0}.")]
		OptionNotSupported_W = 1334,
		[ErrorMessage("Option not supported by body e: {0}.")]
		OptionNotSupportedByBody_E = 1335,
		[ErrorMessage("Option not supported by pin e: {0}, {1}.")]
		OptionNotSupportedByPin_E = 1336,
		[ErrorMessage("Option required e: {0}.")]
		OptionRequired_E = 1337,
		[ErrorMessage("Option requires another option e: {0}.")]
		OptionRequiresAnotherOption_E = 1338,
		[ErrorMessage("Option temp disabled: {0}.")]
		OptionTempDisabled = 1339,
		[ErrorMessage("Option unsupported by body: {0}.")]
		OptionUnsupportedByBody = 1340,
		[ErrorMessage("Option value invalid: {0}.")]
		OptionValueInvalid = 1341,
		[ErrorMessage("Option value is invalid: {0}.")]
		OptionValueIsInvalid = 1342,
		[ErrorMessage("Option value must be in interval: {0}.")]
		OptionValueMustBeInInterval = 1343,
		[ErrorMessage("Option value not match reserved value: {0}, {1}.")]
		OptionValueNotMatchReservedValue = 1344,
		[ErrorMessage("Option value range: {0}.")]
		OptionValueRange = 1345,
		[ErrorMessage("Out 8 port required: {0}.")]
		Out8PortRequired = 1346,
		[ErrorMessage("Out of action frame rate range.")]
		OutOfActionFrameRateRange = 1347,
		[ErrorMessage("Out of drum number range.")]
		OutOfDrumNumberRange = 1348,
		[ErrorMessage("Out of option range: {0}, {1}.")]
		OutOfOptionRange = 1349,
		[ErrorMessage("Out of possibility.")]
		OutOfPossibility = 1350,
		[ErrorMessage("Out of range: {0}.")]
		OutOfRange = 1351,
		[ErrorMessage("Out of range e: {0}.")]
		OutOfRange_E = 1352,
		[ErrorMessage("Out of range option value: {0}, {1}.")]
		OutOfRangeOptionValue = 1353,
		[ErrorMessage("Out of range resend time error.")]
		OutOfRangeResendTimeError = 1354,
		[ErrorMessage("Output state is undefined: {0}.")]
		OUTPUT_STATE_IS_UNDEFINED = 1355,
		[ErrorMessage("Outputfd not use: {0}.")]
		OUTPUTFD_NOT_USE = 1356,
		[ErrorMessage("Output state name is reserved: {0}.")]
		OutputStateNameIsReserved = 1357,
		[ErrorMessage("Out state cannot fit: {0}, {1}.")]
		OutStateCannotFit = 1358,
		[ErrorMessage("Over script size.")]
		OVER_SCRIPT_SIZE = 1359,
		[ErrorMessage("P undefined path: {0}.")]
		P_UNDEFINED_PATH = 1360,
		/// <summary>
		/// Value 1361; its message text drops the PA064 part of the name, so the formatted text
		/// begins with a number.
		/// </summary>
		[ErrorMessage("32 VA0 output.")]
		PA064_32_VA0_Output = 1361,
		[ErrorMessage("Package test mode input must be different to output.")]
		PackageTestModeInputMustBeDifferentToOutput = 1362,
		[ErrorMessage("Par expect input register type.")]
		PAR_ExpectInputRegisterType = 1363,
		[ErrorMessage("Param invalid drum inst.")]
		PARAM_INVALID_DRUM_INST = 1364,
		[ErrorMessage("Param no drum instrument.")]
		PARAM_NO_DRUM_INSTRUMENT = 1365,
		[ErrorMessage("Parameter out of range: {0}.")]
		ParameterOutOfRange = 1366,
		[ErrorMessage("Parameter type not valid.")]
		ParameterTypeNotValid = 1367,
		[ErrorMessage("Param instruction unsupported.")]
		ParamInstructionUnsupported = 1368,
		[ErrorMessage("Path 0 is reserved variable name: {0}.")]
		Path__0__is_reserved_variable_name = 1369,
		[ErrorMessage("Path name BG.")]
		PATH_NAME_BG = 1370,
		[ErrorMessage("Path necessary option missing: {0}.")]
		PATH_NECESSARY_OPTION_MISSING = 1371,
		/// <summary>
		/// Value 1372, one placeholder, shared with PathNotFound. PathDoesNotExist at 1377 and
		/// PathNotExists at 1379 are separate ints.
		/// </summary>
		[ErrorMessage("Path not found: {0}.")]
		PATH_NOT_FOUND = 1372,
		[ErrorMessage("Path not support simple expression.")]
		PATH_NOT_SUPPORT_SIMPLE_EXPRESSION = 1373,
		[ErrorMessage("Path on FG.")]
		PATH_ON_FG = 1374,
		[ErrorMessage("Path built in reg used.")]
		PathBuiltInRegUsed = 1375,
		[ErrorMessage("Path count over limit: {0}.")]
		PathCountOverLimit = 1376,
		[ErrorMessage("Path does not exist: {0}.")]
		PathDoesNotExist = 1377,
		[ErrorMessage("Path name not found: {0}.")]
		PathNameNotFound = 1378,
		[ErrorMessage("Path not exists: {0}.")]
		PathNotExists = 1379,
		[ErrorMessage("Path not supported by soc: {0}.")]
		PathNotSupportedBySoc = 1380,
		[ErrorMessage("PC link function conflict.")]
		PCLinkFunctionConflict = 1381,
		[ErrorMessage("Pending bad subroutine.")]
		PENDING_BAD_SUBROUTINE = 1382,
		[ErrorMessage("Pin conflict with another: {0}.")]
		PIN_CONFLICT_WITH_ANOTHER = 1383,
		[ErrorMessage("Pin invalid: {0}.")]
		PIN_INVALID = 1384,
		[ErrorMessage("Pin is used multiple time: {0}, {1}.")]
		PIN_IS_USED_MULTIPLE_TIME = 1385,
		[ErrorMessage("Pin not allowed: {0}.")]
		PIN_NOT_ALLOWED = 1386,
		[ErrorMessage("Pin not output: {0}.")]
		PIN_NOT_OUTPUT = 1387,
		[ErrorMessage("Pin not support PWM: {0}.")]
		PIN_NOT_SUPPORT_PWM = 1388,
		[ErrorMessage("Pin prohibit for assigning matrix: {0}, {1}.")]
		PIN_PROHIBIT_FOR_ASSIGNING_MATRIX = 1389,
		[ErrorMessage("Pin body mismatched: {0}.")]
		PinBodyMismatched = 1390,
		[ErrorMessage("Pin cannt assign as output: {0}.")]
		PinCanntAssignAsOutput = 1391,
		[ErrorMessage("Pin constant reserved multiple times: {0}.")]
		PinConstantReservedMultipleTimes = 1392,
		[ErrorMessage("Pin defined in action io section error in NY 9 t is not direct output pin: {0}.")]
		PinDefinedInActionIoSectionErrorInNY9TIsNotDirectOutputPin = 1393,
		[ErrorMessage("Pin defined in action io section error in NY 9 t is not support pin: {0}.")]
		PinDefinedInActionIoSectionErrorInNY9TIsNotSupportPin = 1394,
		[ErrorMessage("Pin duplicated usage: {0}, {1}.")]
		PinDuplicatedUsage = 1395,
		[ErrorMessage("Pin is not supported for sin play: {0}.")]
		PinIsNotSupportedForSinPlay = 1396,
		[ErrorMessage("Pin is reserved: {0}.")]
		PinIsReserved = 1397,
		[ErrorMessage("Pin is set more one in action IO error: {0}.")]
		PinIsSetMoreOneInActionIOError = 1398,
		[ErrorMessage("Pin less than two.")]
		PinLessThanTwo = 1399,
		[ErrorMessage("Pin name is resolved e: {0}.")]
		PinNameIsResolved_E = 1400,
		[ErrorMessage("Pin name not exist: {0}.")]
		PinNameNotExist = 1401,
		[ErrorMessage("Pin not direct input: {0}.")]
		PinNotDirectInput = 1402,
		[ErrorMessage("Pin not found: {0}.")]
		PinNotFound = 1403,
		[ErrorMessage("Pin reserved: {0}.")]
		PinReserved = 1404,
		[ErrorMessage("Pin reserved for reset and cannot assign: {0}.")]
		PinReservedForResetAndCannotAssign = 1405,
		[ErrorMessage("Pio micron pin not support pwm: {0}.")]
		PioMicronPinNotSupportPwm = 1406,
		[ErrorMessage("Pio multi config exceed pin count: {0}.")]
		PioMultiConfigExceedPinCount = 1407,
		[ErrorMessage("Pio not compatible with body: {0}.")]
		PioNotCompatibleWithBody = 1408,
		[ErrorMessage("Pio not support pwm: {0}.")]
		PioNotSupportPwm = 1409,
		[ErrorMessage("Pio pin already exists: {0}.")]
		PioPinAlreadyExists = 1410,
		[ErrorMessage("Pio pin count less than two.")]
		PioPinCountLessThanTwo = 1411,
		[ErrorMessage("Play r mdbnotfound.")]
		PLAY_R_MDBNOTFOUND = 1412,
		[ErrorMessage("Play seamless.")]
		PLAY_SEAMLESS = 1413,
		[ErrorMessage("Playa require param: {0}.")]
		PLAYA_REQUIRE_PARAM = 1414,
		[ErrorMessage("Play an target not found: {0}.")]
		PlayAnTargetNotFound = 1415,
		[ErrorMessage("Play an with pulse action need pin: {0}.")]
		PlayAnWithPulseActionNeedPin = 1416,
		[ErrorMessage("Play an with vdx action no need pin: {0}.")]
		PlayAnWithVdxActionNoNeedPin = 1417,
		[ErrorMessage("Error PLAYF_ONLY_AVAILABLE_NY5.")]
		PLAYF_ONLY_AVAILABLE_NY5 = 1418,
		[ErrorMessage("Error PlayFreqOnlySupportInBg2.")]
		PlayFreqOnlySupportInBg2 = 1419,
		[ErrorMessage("Play repeat between 1 and 15.")]
		PlayRepeatBetween1And15 = 1420,
		[ErrorMessage("Play v fnf.")]
		PlayV_FNF = 1421,
		[ErrorMessage("Play v missing channel.")]
		PlayV_MissingChannel = 1422,
		[ErrorMessage("Playv notfound: {0}.")]
		PLAYV_NOTFOUND = 1423,
		[ErrorMessage("Play v split audio not support none: {0}.")]
		PlayV_SplitAudioNotSupport_None = 1424,
		[ErrorMessage("Play VCMD rule missing required command: {0}.")]
		PlayVCMDRule_MissingRequiredCommand = 1425,
		[ErrorMessage("Port invaild: {0}.")]
		PORT_INVAILD = 1426,
		[ErrorMessage("Port not present in mask: {0}.")]
		PORT_NOT_PRESENT_IN_MASK = 1427,
		[ErrorMessage("Port not found: {0}.")]
		Port_NotFound = 1428,
		[ErrorMessage("Port does not have new wave pin open: {0}.")]
		PortDoesNotHaveNewWavePinOpen = 1429,
		[ErrorMessage("Port name is resolved e: {0}.")]
		PortNameIsResolved_E = 1430,
		[ErrorMessage("Port not allowed: {0}.")]
		PortNotAllowed = 1431,
		[ErrorMessage("Portout invalid port: {0}.")]
		PORTOUT_INVALID_PORT = 1432,
		[ErrorMessage("Port pin not exist: {0}.")]
		PortPinNotExist = 1433,
		[ErrorMessage("Port value wrong: {0}.")]
		PortValueWrong = 1434,
		[ErrorMessage("Power on path required.")]
		POWER_ON_PATH_REQUIRED = 1435,
		[ErrorMessage("Poweroff must exists.")]
		PoweroffMustExists = 1436,
		[ErrorMessage("Program command used require: {0}.")]
		PROGRAM_COMMAND_USED_REQUIRE = 1437,
		[ErrorMessage("Program config is not any set: {0}.")]
		ProgramConfigIsNotAnySet = 1438,
		[ErrorMessage("Program covering global instruction must be present: {0}.")]
		ProgramCoveringGlobalInstructionMustBePresent = 1439,
		[ErrorMessage("Prohibited character in text block e: {0}.")]
		ProhibitedCharacterInTextBlock_E = 1440,
		[ErrorMessage("Push pull unsupported by body.")]
		PushPullUnsupportedByBody = 1441,
		[ErrorMessage("PWM 180 clash.")]
		PWM_180_CLASH = 1442,
		[ErrorMessage("PWM frame rate ambiguous.")]
		PWM_FRAME_RATE_AMBIGUOUS = 1443,
		[ErrorMessage("PWM framerate clash.")]
		PWM_FRAMERATE_CLASH = 1444,
		[ErrorMessage("PWM not support.")]
		PWM_NOT_SUPPORT = 1445,
		[ErrorMessage("PWM not used.")]
		PWM_NOT_USED = 1446,
		[ErrorMessage("Pwm config duplicated: {0}, {1}.")]
		PwmConfigDuplicated = 1447,
		[ErrorMessage("Pwm multi config needs multiple items.")]
		PwmMultiConfigNeedsMultipleItems = 1448,
		[ErrorMessage("Pwm output unsupported by ramp.")]
		PwmOutputUnsupportedByRamp = 1449,
		[ErrorMessage("Pwm single config has multiple items.")]
		PwmSingleConfigHasMultipleItems = 1450,
		[ErrorMessage("Q3017 step input state change using not defined inputstate: {0}.")]
		Q3017__STEP__INPUT_STATE__CHANGE_USING_NOT_DEFINED_INPUTSTATE = 1451,
		[ErrorMessage("Q3023 step output state change using not defined outputstate: {0}.")]
		Q3023__STEP__OUTPUT_STATE__CHANGE_USING_NOT_DEFINED_OUTPUTSTATE = 1452,
		[ErrorMessage("Q3074 can not run step in interrupt handling during not enable interrupt: {0}.")]
		Q3074__CAN_NOT_RUN_STEP_IN_INTERRUPT_HANDLING_DURING_NOT_ENABLE_INTERRUPT = 1453,
		[ErrorMessage("Error Q5397: {0}.")]
		Q5397 = 1454,
		[ErrorMessage("Error Q7429.")]
		Q7429 = 1455,
		[ErrorMessage("Error Q7677.")]
		Q7677 = 1456,
		[ErrorMessage("Q too much paths.")]
		Q_TOO_MUCH_PATHS = 1457,
		[ErrorMessage("Error QBodyNotSupportedW1: {0}, {1}.")]
		QBodyNotSupportedW1 = 1458,
		[ErrorMessage("Error QC2020: {0}.")]
		QC2020 = 1459,
		[ErrorMessage("Error QC2025.")]
		QC2025 = 1460,
		[ErrorMessage("Error QC2029.")]
		QC2029 = 1461,
		[ErrorMessage("Error QC2031: {0}.")]
		QC2031 = 1462,
		[ErrorMessage("Error QC2032: {0}.")]
		QC2032 = 1463,
		[ErrorMessage("Error QC2037: {0}, {1}.")]
		QC2037 = 1464,
		[ErrorMessage("Error QC2195: {0}.")]
		QC2195 = 1465,
		[ErrorMessage("Error QC2363: {0}, {1}.")]
		QC2363 = 1466,
		[ErrorMessage("Error QC2378: {0}.")]
		QC2378 = 1467,
		[ErrorMessage("Qcbpo comp NY9 option debounce limitation: {0}.")]
		QCBPO_COMP_NY9__OPTION_DEBOUNCE_LIMITATION = 1468,
		[ErrorMessage("Qcbpo comp NY9 option pin not defined: {0}.")]
		QCBPO_COMP_NY9__OPTION_PIN_NOT_DEFINED = 1469,
		[ErrorMessage("Qcbpo comp NY9 wkup unsafe.")]
		QCBPO_COMP_NY9__WKUP_UNSAFE = 1470,
		[ErrorMessage("Qcbpo comp NY9 option body range action framerate.")]
		QCBPO_COMP_NY9_OPTION_BODY_RANGE_ACTION_FRAMERATE = 1471,
		[ErrorMessage("Qcbpo comp NY9 option conflicts: {0}.")]
		QCBPO_COMP_NY9_OPTION_CONFLICTS = 1472,
		[ErrorMessage("Qcbpo comp NY9 option invalid: {0}.")]
		QCBPO_COMP_NY9_OPTION_INVALID = 1473,
		[ErrorMessage("Qcbpo comp NY9 option invalid for body: {0}, {1}.")]
		QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY = 1474,
		[ErrorMessage("Qcbpo comp NY9 option mfi together.")]
		QCBPO_COMP_NY9_OPTION_MFI_TOGETHER = 1475,
		[ErrorMessage("Qcbpo comp NY9 option micron not support: {0}.")]
		QCBPO_COMP_NY9_OPTION_MICRON_NOT_SUPPORT = 1476,
		[ErrorMessage("Qcbpo comp NY9 option missed: {0}.")]
		QCBPO_COMP_NY9_OPTION_MISSED = 1477,
		[ErrorMessage("Qcbpo comp NY9 option not supported: {0}.")]
		QCBPO_COMP_NY9_OPTION_NOT_SUPPORTED = 1478,
		[ErrorMessage("Qcbpo comp NY9 option range: {0}, {1}.")]
		QCBPO_COMP_NY9_OPTION_RANGE = 1479,
		[ErrorMessage("Qcbpo comp NY9 option serialcontrol more.")]
		QCBPO_COMP_NY9_OPTION_SERIALCONTROL_MORE = 1480,
		[ErrorMessage("Qcbpo comp NY9 option too longer.")]
		QCBPO_COMP_NY9_OPTION_TOO_LONGER = 1481,
		[ErrorMessage("Qcbpo comp NY9 serial not referenced: {0}.")]
		QCBPO_COMP_NY9_SERIAL_NOT_REFERENCED = 1482,
		[ErrorMessage("Qce duplicate expression.")]
		QCE_DUPLICATE_EXPRESSION = 1483,
		[ErrorMessage("Qce invalid operand type.")]
		QCE_INVALID_OPERAND_TYPE = 1484,
		[ErrorMessage("Qce repeat apply out of range.")]
		QCE_REPEAT_APPLY_OUT_OF_RANGE = 1485,
		[ErrorMessage("Qce subroutine not found: {0}.")]
		QCE_SUBROUTINE_NOT_FOUND = 1486,
		[ErrorMessage("Qce usage random range not enough.")]
		QCE_USAGE_RANDOM_RANGE_NOT_ENOUGH = 1487,
		[ErrorMessage("Qce usage random range not set.")]
		QCE_USAGE_RANDOM_RANGE_NOT_SET = 1488,
		[ErrorMessage("Error QCODE_022: {0}.")]
		QCODE_022 = 1489,
		[ErrorMessage("Qcode no enough pins: {0}, {1}.")]
		QCODE_NO_ENOUGH_PINS = 1490,
		[ErrorMessage("Q code voice compile voice type not match.")]
		QCode_VoiceCompile_VoiceTypeNotMatch = 1491,
		[ErrorMessage("Q code compile family all error.")]
		QCodeCompile_FamilyAllError = 1492,
		[ErrorMessage("Q code NY 6 compiler file is not qmd format: {0}.")]
		QCodeNY6Compiler_FileIsNotQmdFormat = 1493,
		[ErrorMessage("Qc option value pattern err: {0}.")]
		QcOptionValuePatternErr = 1494,
		[ErrorMessage("Qcp S403 need intvol: {0}.")]
		QCP_S403_NEED_INTVOL = 1495,
		[ErrorMessage("Qcp S833 need R1.")]
		QCP_S833_NEED_R1 = 1496,
		[ErrorMessage("QCR2E 2075.")]
		QCR2E_2075 = 1497,
		[ErrorMessage("QCR2E 2077.")]
		QCR2E_2077 = 1498,
		[ErrorMessage("QCR2E 2093.")]
		QCR2E_2093 = 1499,
		[ErrorMessage("QCR2E need option random.")]
		QCR2E_NEED_OPTION_RANDOM = 1500,
		[ErrorMessage("QCR2E option random is not high.")]
		QCR2E_OPTION_RANDOM_IS_NOT_HIGH = 1501,
		[ErrorMessage("Qc randon out.")]
		QcRandonOut = 1502,
		[ErrorMessage("Qfid can only have one state.")]
		QfidCanOnlyHaveOneState = 1503,
		[ErrorMessage("Qfid must contain qfid switch: {0}.")]
		QfidMustContainQfidSwitch = 1504,
		[ErrorMessage("Qfid not transition: {0}.")]
		QfidNotTransition = 1505,
		[ErrorMessage("Qfid only config available in switch on mode: {0}.")]
		QfidOnlyConfigAvailableInSwitchOnMode = 1506,
		[ErrorMessage("Qfid tag group exceed limitation: {0}.")]
		QfidTagGroupExceedLimitation = 1507,
		[ErrorMessage("Qfid tag group not enable.")]
		QfidTagGroupNotEnable = 1508,
		[ErrorMessage("QIO require QIO voicefile.")]
		QIO_REQUIRE_QIO_VOICEFILE = 1509,
		[ErrorMessage("Qio mapping index out of range: {0}, {1}.")]
		QioMappingIndexOutOfRange = 1510,
		[ErrorMessage("Qio mapping is empty.")]
		QioMappingIsEmpty = 1511,
		[ErrorMessage("Qio pin and option pin mismatch: {0}.")]
		QioPinAndOptionPinMismatch = 1512,
		[ErrorMessage("Q note output state on PWM: {0}.")]
		QNoteOutputStateOnPWM = 1513,
		[ErrorMessage("Tone pauset rfc registers: {0}.")]
		R169_Tone_pauset_rfc_Registers = 1514,
		[ErrorMessage("R 1 not declared: {0}.")]
		R1NotDeclared = 1515,
		[ErrorMessage("R 8 range error V2: {0}, {1}.")]
		R8RangeError_V2 = 1516,
		[ErrorMessage("Radio not supported on chip.")]
		RADIO_NOT_SUPPORTED_ON_CHIP = 1517,
		[ErrorMessage("Error RAMP_DEBOUNCE_2.")]
		RAMP_DEBOUNCE_2 = 1518,
		[ErrorMessage("Ramp parameter.")]
		RAMP_PARAMETER = 1519,
		[ErrorMessage("Error RAMP_RANDOM_1: {0}, {1}.")]
		RAMP_RANDOM_1 = 1520,
		[ErrorMessage("Ramp down not background.")]
		RampDown_NotBackground = 1521,
		[ErrorMessage("Random is too small.")]
		RandomIsTooSmall = 1522,
		[ErrorMessage("Random low max value.")]
		RandomLowMaxValue = 1523,
		[ErrorMessage("Random max not set.")]
		RandomMaxNotSet = 1524,
		[ErrorMessage("Random not defined.")]
		RandomNotDefined = 1525,
		[ErrorMessage("Rcc bmp opt not set: {0}.")]
		RCC_BMP_OPT_NOT_SET = 1526,
		[ErrorMessage("Rcc file not found: {0}.")]
		RCC_FILE_NOT_FOUND = 1527,
		[ErrorMessage("Rcc IR cannt set inext.")]
		RCC_IR_CANNT_SET_INEXT = 1528,
		[ErrorMessage("Rcc path cannt be register: {0}.")]
		RCC_PATH_CANNT_BE_REGISTER = 1529,
		[ErrorMessage("Rcc path rec path name invalid.")]
		RCC_PATH_REC_PATH_NAME_INVALID = 1530,
		[ErrorMessage("Rcc path rec path under ic: {0}.")]
		RCC_PATH_REC_PATH_UNDER_IC = 1531,
		[ErrorMessage("Rcc QFID IR freq only supports 75KHZ.")]
		RCC_QFID_IR_FREQ_ONLY_SUPPORTS_75KHZ = 1532,
		[ErrorMessage("Error RCC_SAMPLERATE_5: {0}.")]
		RCC_SAMPLERATE_5 = 1533,
		[ErrorMessage("Rcc sent do not supports grouploop.")]
		RCC_SENT_DO_NOT_SUPPORTS_GROUPLOOP = 1534,
		[ErrorMessage("Rcc sent step not supported.")]
		RCC_SENT_STEP_NOT_SUPPORTED = 1535,
		[ErrorMessage("Rcc special name as bgpath general.")]
		RCC_SPECIAL_NAME_AS_BGPATH_GENERAL = 1536,
		[ErrorMessage("Rcc symbol name conflict: {0}.")]
		RCC_SYMBOL_NAME_CONFLICT = 1537,
		[ErrorMessage("Rcc symbol table area overflow.")]
		RCC_SYMBOL_TABLE_AREA_OVERFLOW = 1538,
		[ErrorMessage("Rcc symbol table data overflow: {0}.")]
		RCC_SYMBOL_TABLE_DATA_OVERFLOW = 1539,
		[ErrorMessage("Rcc table no source.")]
		RCC_TABLE_NO_SOURCE = 1540,
		[ErrorMessage("Rcc table source not num.")]
		RCC_TABLE_SOURCE_NOT_NUM = 1541,
		[ErrorMessage("Rcc undeclared symbol: {0}.")]
		RCC_UNDECLARED_SYMBOL = 1542,
		[ErrorMessage("Rcc voice factor not supported: {0}, {1}.")]
		RCC_VOICE_FACTOR_NOT_SUPPORTED = 1543,
		[ErrorMessage("Rcc voice file type not vnx: {0}.")]
		RCC_VOICE_FILE_TYPE_NOT_VNX = 1544,
		[ErrorMessage("Rcc voice file type not WAV.")]
		RCC_VOICE_FILE_TYPE_NOT_WAV = 1545,
		[ErrorMessage("Rcc voice interpolation not supports.")]
		RCC_VOICE_INTERPOLATION_NOT_SUPPORTS = 1546,
		[ErrorMessage("Rcc voice noise reducre level not supports: {0}.")]
		RCC_VOICE_NOISE_REDUCRE_LEVEL_NOT_SUPPORTS = 1547,
		[ErrorMessage("Rcc voice param not supports: {0}.")]
		RCC_VOICE_PARAM_NOT_SUPPORTS = 1548,
		[ErrorMessage("Rcc voice silence length too long.")]
		RCC_VOICE_SILENCE_LENGTH_TOO_LONG = 1549,
		[ErrorMessage("Rcc voice split not supported.")]
		RCC_VOICE_SPLIT_NOT_SUPPORTED = 1550,
		[ErrorMessage("Rcc voice unknown type.")]
		RCC_VOICE_UNKNOWN_TYPE = 1551,
		[ErrorMessage("Rcc voice WAV 16BIT data not supported.")]
		RCC_VOICE_WAV_16BIT_DATA_NOT_SUPPORTED = 1552,
		[ErrorMessage("Rcc voice WAV 16BIT data too short: {0}, {1}.")]
		RCC_VOICE_WAV_16BIT_DATA_TOO_SHORT = 1553,
		[ErrorMessage("Rcc voice WAV none pcm not supported.")]
		RCC_VOICE_WAV_NONE_PCM_NOT_SUPPORTED = 1554,
		[ErrorMessage("Read table col high var false.")]
		ReadTableColHighVarFalse = 1555,
		[ErrorMessage("Read table invalid row.")]
		ReadTableInvalidRow = 1556,
		[ErrorMessage("Read table return medium var false.")]
		ReadTableReturnMediumVarFalse = 1557,
		[ErrorMessage("Error REF016: {0}.")]
		REF016 = 1558,
		[ErrorMessage("Error REF017: {0}, {1}.")]
		REF017 = 1559,
		[ErrorMessage("Error REF018.")]
		REF018 = 1560,
		[ErrorMessage("Ref bg 1 not existed: {0}.")]
		RefBg1NotExisted = 1561,
		[ErrorMessage("Ref bg 2 not existed: {0}.")]
		RefBg2NotExisted = 1562,
		[ErrorMessage("Refer non existing path: {0}.")]
		REFER_NON_EXISTING_PATH = 1563,
		[ErrorMessage("Refering with unset value: {0}.")]
		REFERING_WITH_UNSET_VALUE = 1564,
		[ErrorMessage("Register bit range invalid: {0}, {1}.")]
		REGISTER_BIT_RANGE_INVALID = 1565,
		[ErrorMessage("Register invalid: {0}.")]
		REGISTER_INVALID = 1566,
		[ErrorMessage("Error REGISTER_INVALID_2: {0}.")]
		REGISTER_INVALID_2 = 1567,
		[ErrorMessage("Error REGISTER_INVALID_3: {0}, {1}.")]
		REGISTER_INVALID_3 = 1568,
		/// <summary>
		/// Value 1569 with three placeholders; the related REGISTER_INVALID_2 and
		/// REGISTER_INVALID_3 above take one and two.
		/// </summary>
		[ErrorMessage("Error REGISTER_INVALID_4: {0}, {1}, {2}.")]
		REGISTER_INVALID_4 = 1569,
		[ErrorMessage("Register is deny to access: {0}.")]
		REGISTER_IS_DENY_TO_ACCESS = 1570,
		[ErrorMessage("Register is deny to set: {0}.")]
		REGISTER_IS_DENY_TO_SET = 1571,
		[ErrorMessage("Register value exceed size.")]
		REGISTER_VALUE_EXCEED_SIZE = 1572,
		[ErrorMessage("Register bit range error: {0}, {1}.")]
		RegisterBitRangeError = 1573,
		[ErrorMessage("Register expect but actuall: {0}, {1}.")]
		RegisterExpectButActuall = 1574,
		[ErrorMessage("Register name is builtin e.")]
		RegisterNameIsBuiltin_E = 1575,
		[ErrorMessage("Register range error: {0}, {1}.")]
		RegisterRangeError = 1576,
		/// <summary>
		/// Value 1577 with three placeholders: "R5", "0" and "3" give "Error RegisterRangeError_V2:
		/// R5, 0, 3." RegisterRangeError at 1576 takes two.
		/// </summary>
		[ErrorMessage("Error RegisterRangeError_V2: {0}, {1}, {2}.")]
		RegisterRangeError_V2 = 1577,
		[ErrorMessage("Registers 2 only r 0: {0}, {1}.")]
		Registers2OnlyR0 = 1578,
		/// <summary>
		/// Value 1579 with three placeholders, one of the few codes outside the 352, 458, 1245 and
		/// 1569 to 1577 group that needs three arguments.
		/// </summary>
		[ErrorMessage("Error Registers4: {0}, {1}, {2}.")]
		Registers4 = 1579,
		[ErrorMessage("Register should GTET: {0}, {1}.")]
		RegisterShouldGTET = 1580,
		[ErrorMessage("Register unavailable: {0}.")]
		RegisterUnavailable = 1581,
		[ErrorMessage("Render fatal: {0}.")]
		RenderFatal = 1582,
		[ErrorMessage("Repeat range.")]
		REPEAT_RANGE = 1583,
		[ErrorMessage("Repeat amount out of range.")]
		RepeatAmountOutOfRange = 1584,
		[ErrorMessage("Require: {0}.")]
		REQUIRE = 1585,
		[ErrorMessage("Require option: {0}.")]
		REQUIRE_OPTION = 1586,
		[ErrorMessage("Required config: {0}.")]
		REQUIRED_CONFIG = 1587,
		[ErrorMessage("Required MDB: {0}.")]
		REQUIRED_MDB = 1588,
		[ErrorMessage("Requirement not match: {0}.")]
		RequirementNotMatch = 1589,
		[ErrorMessage("Requires receive enabled.")]
		RequiresReceiveEnabled = 1590,
		[ErrorMessage("Reserved ID prohibit in pin statement: {0}.")]
		RESERVED_ID_PROHIBIT_IN_PIN_STATEMENT = 1591,
		[ErrorMessage("Reserved option not set: {0}.")]
		ReservedOptionNotSet = 1592,
		[ErrorMessage("Reserved word used: {0}.")]
		ReservedWordUsed = 1593,
		[ErrorMessage("Resistor is not enabled: {0}.")]
		RESISTOR_IS_NOT_ENABLED = 1594,
		[ErrorMessage("Resource not defined: {0}.")]
		RESOURCE_NOT_DEFINED = 1595,
		[ErrorMessage("Resource unknown.")]
		RESOURCE_UNKNOWN = 1596,
		[ErrorMessage("Restriction step need action file entry.")]
		Restriction_Step_NeedActionFileEntry = 1597,
		[ErrorMessage("Restriction step play a need pin: {0}.")]
		Restriction_StepPlayA_NeedPin = 1598,
		[ErrorMessage("Restriction step play a VDX is not compatible pin: {0}.")]
		Restriction_StepPlayA_VDXIsNotCompatiblePin = 1599,
		[ErrorMessage("ROM size overflow.")]
		ROM_SIZE_OVERFLOW = 1600,
		[ErrorMessage("Row col mustbe equal in I2C rw.")]
		ROW_COL_MUSTBE_EQUAL_IN_I2C_RW = 1601,
		[ErrorMessage("Rxand clockerror.")]
		RxandClockerror = 1602,
		[ErrorMessage("Rx on off without rx ir.")]
		RxOnOffWithoutRxIr = 1603,
		[ErrorMessage("7 reserved pin: {0}.")]
		Ry214_7_ReservedPin = 1604,
		[ErrorMessage("Error S01.")]
		S01 = 1605,
		[ErrorMessage("Sample count exceeded max sample count.")]
		SAMPLE_COUNT_EXCEEDED_MAX_SAMPLE_COUNT = 1606,
		[ErrorMessage("Sample count exceeded max sample count of encoengine: {0}, {1}.")]
		SAMPLE_COUNT_EXCEEDED_MAX_SAMPLE_COUNT_OF_ENCOENGINE = 1607,
		[ErrorMessage("Scriptpath invalid special name.")]
		SCRIPTPATH_INVALID_SPECIAL_NAME = 1608,
		[ErrorMessage("Sc rx on unsupported target: {0}.")]
		ScRxOnUnsupportedTarget = 1609,
		[ErrorMessage("S delay out of range: {0}, {1}.")]
		SDelayOutOfRange = 1610,
		[ErrorMessage("S delay range: {0}, {1}.")]
		SDelayRange = 1611,
		[ErrorMessage("Section must not duplicated.")]
		SectionMustNotDuplicated = 1612,
		[ErrorMessage("Section redefined: {0}.")]
		SectionRedefined = 1613,
		[ErrorMessage("See function: {0}.")]
		SeeFunction = 1614,
		[ErrorMessage("Sema err stmt not in interrupt: {0}.")]
		SemaErrStmtNotInInterrupt = 1615,
		[ErrorMessage("Semantic audio no tones.")]
		SemanticAudioNoTones = 1616,
		[ErrorMessage("Sentence doesnot exist: {0}.")]
		SentenceDoesnotExist = 1617,
		[ErrorMessage("Sentence is not defined: {0}.")]
		SentenceIsNotDefined = 1618,
		[ErrorMessage("Sentence not found: {0}.")]
		SentenceNotFound = 1619,
		[ErrorMessage("Serial mode inconsistent: {0}.")]
		SERIAL_MODE_INCONSISTENT = 1620,
		[ErrorMessage("Serial mode not set.")]
		SERIAL_MODE_NOT_SET = 1621,
		[ErrorMessage("Serial mode unknown.")]
		SERIAL_MODE_UNKNOWN = 1622,
		[ErrorMessage("Serial rx mode not 8 bit.")]
		SerialRxModeNot8bit = 1623,
		[ErrorMessage("Serial rx works in 4 bit e.")]
		SerialRxWorksIn4Bit_E = 1624,
		[ErrorMessage("Series calibrate.")]
		SERIES_CALIBRATE = 1625,
		[ErrorMessage("Error SFX_AnalogInpurNotDeclared5.")]
		SFX_AnalogInpurNotDeclared5 = 1626,
		[ErrorMessage("Error SFX_AnalogInpurNotDeclared6.")]
		SFX_AnalogInpurNotDeclared6 = 1627,
		[ErrorMessage("Short debounce input must direct e.")]
		ShortDebounceInputMustDirect_E = 1628,
		[ErrorMessage("Short debounce pins not supported: {0}.")]
		ShortDebouncePinsNotSupported = 1629,
		[ErrorMessage("Short debouncing too long should be DIS pin.")]
		ShortDebouncingTooLongShouldBeDISPin = 1630,
		[ErrorMessage("Error ShouldUseBg1: {0}.")]
		ShouldUseBg1 = 1631,
		[ErrorMessage("Error ShouldUseBg2: {0}.")]
		ShouldUseBg2 = 1632,
		[ErrorMessage("Signal label not found in action file: {0}, {1}.")]
		SignalLabelNotFoundInActionFile = 1633,
		[ErrorMessage("Skill needs property.")]
		SkillNeedsProperty = 1634,
		[ErrorMessage("Slow unsupported.")]
		Slow_UNSUPPORTED = 1635,
		[ErrorMessage("Some voice missing.")]
		SOME_VOICE_MISSING = 1636,
		[ErrorMessage("Something not supported in device: {0}, {1}.")]
		SomethingNotSupportedInDevice = 1637,
		[ErrorMessage("Source name too long.")]
		SourceNameTooLong = 1638,
		[ErrorMessage("Source reserved name: {0}.")]
		SourceReservedName = 1639,
		[ErrorMessage("Spath x not support: {0}.")]
		SPATH_X_NOT_SUPPORT = 1640,
		[ErrorMessage("Special path m use in s.")]
		SPECIAL_PATH_M_USE_IN_S = 1641,
		[ErrorMessage("Special usage should not with other usage: {0}, {1}.")]
		SPECIAL_USAGE_SHOULD_NOT_WITH_OTHER_USAGE = 1642,
		[ErrorMessage("Special path include unsupported step.")]
		SpecialPathIncludeUnsupportedStep = 1643,
		[ErrorMessage("Special usage conflict: {0}, {1}.")]
		SpecialUsageConflict = 1644,
		[ErrorMessage("Specifying drum note off path to 899 is not allowed: {0}.")]
		SpecifyingDrumNoteOffPathTo899IsNotAllowed = 1645,
		[ErrorMessage("Specify output pin: {0}.")]
		SpecifyOutputPin = 1646,
		[ErrorMessage("Speed info from V5X file not found.")]
		SPEED_INFO_FROM_V5X_FILE_NOT_FOUND = 1647,
		[ErrorMessage("Speed out of range.")]
		SPEED_OUT_OF_RANGE = 1648,
		[ErrorMessage("SPI 2 no SPI 1.")]
		SPI2noSPI1 = 1649,
		[ErrorMessage("SPI dual info.")]
		SPI_DUAL_INFO = 1650,
		[ErrorMessage("SPI not support.")]
		SPI_NOT_SUPPORT = 1651,
		[ErrorMessage("SPI unsupported by optactive: {0}.")]
		SPI_UNSUPPORTED_BY_OPTACTIVE = 1652,
		[ErrorMessage("Spi bitmask required for spi.")]
		SpiBitmaskRequiredForSpi = 1653,
		[ErrorMessage("Spi busy volume control exclusive.")]
		SpiBusy_VolumeControl_exclusive = 1654,
		[ErrorMessage("Spi busy volume control not background.")]
		SpiBusy_VolumeControl_NotBackground = 1655,
		[ErrorMessage("Spimodule option error for spi related: {0}.")]
		SpimoduleOptionErrorForSpiRelated = 1656,
		[ErrorMessage("Spiplay be negative.")]
		SPIPLAY_BE_NEGATIVE = 1657,
		[ErrorMessage("Spivol should be disabled.")]
		SPIVOL_SHOULD_BE_DISABLED = 1658,
		[ErrorMessage("Spivolneeddep.")]
		SPIVOLNEEDDEP = 1659,
		[ErrorMessage("Split voice not supported.")]
		SPLIT_VOICE_NOT_SUPPORTED = 1660,
		[ErrorMessage("St name can not use reserved name: {0}.")]
		ST_NAME_CAN_NOT_USE_RESERVED_NAME = 1661,
		[ErrorMessage("St too much path: {0}.")]
		ST_TOO_MUCH_PATH = 1662,
		[ErrorMessage("State cond over max: {0}.")]
		StateCondOverMax = 1663,
		[ErrorMessage("Statement must not duplicated.")]
		StatementMustNotDuplicated = 1664,
		[ErrorMessage("State name using reserved: {0}.")]
		StateNameUsingReserved = 1665,
		[ErrorMessage("State segmentation overflow: {0}, {1}.")]
		StateSegmentationOverflow = 1666,
		[ErrorMessage("State use too much pins: {0}, {1}.")]
		StateUseTooMuchPins = 1667,
		[ErrorMessage("Status machine error.")]
		StatusMachineError = 1668,
		[ErrorMessage("Step argument type error: {0}.")]
		Step_argument_Type_Error = 1669,
		[ErrorMessage("Step invalid FG.")]
		STEP_INVALID_FG = 1670,
		[ErrorMessage("Step not support on chip.")]
		STEP_NOT_SUPPORT_ON_CHIP = 1671,
		[ErrorMessage("Step option not set: {0}.")]
		STEP_OPTION_NOT_SET = 1672,
		[ErrorMessage("Step position not availalbe: {0}.")]
		Step_Position_NotAvailalbe = 1673,
		[ErrorMessage("Step use without other: {0}.")]
		STEP_USE_WITHOUT_OTHER = 1674,
		[ErrorMessage("Step x use in y: {0}.")]
		STEP_X_USE_IN_Y = 1675,
		[ErrorMessage("Step not support for sentence: {0}.")]
		StepNotSupportForSentence = 1676,
		[ErrorMessage("Step not support micron.")]
		StepNotSupportMicron = 1677,
		[ErrorMessage("Step repeat value invalid.")]
		StepRepeatValueInvalid = 1678,
		[ErrorMessage("Stp condition cannot use composite configs.")]
		STP_CONDITION_CANNOT_USE_COMPOSITE_CONFIGS = 1679,
		[ErrorMessage("Stp sfc plays not used.")]
		STP_SFC_PLAYS_NOT_USED = 1680,
		[ErrorMessage("Subroutine not found: {0}.")]
		SubroutineNotFound = 1681,
		[ErrorMessage("Subroutine use both level 4 and 5.")]
		SubroutineUseBothLevel4And5 = 1682,
		[ErrorMessage("Supported on ny 7 only.")]
		SupportedOnNy7Only = 1683,
		[ErrorMessage("Switch andom fewer paths.")]
		SWITCH_ANDOM_FEWER_PATHS = 1684,
		[ErrorMessage("Switch step blank case value.")]
		SWITCH_STEP_BLANK_CASE_VALUE = 1685,
		[ErrorMessage("Switch operand type op invalid.")]
		SwitchOperandTypeOpInvalid = 1686,
		[ErrorMessage("Switch path not found.")]
		SwitchPathNotFound = 1687,
		[ErrorMessage("Symbol not defined: {0}.")]
		SYMBOL_NOT_DEFINED = 1688,
		/// <summary>
		/// Value 1689, one placeholder, shared with SymbolNotFound. SYMBOL_NOT_DEFINED just above
		/// is 1688 and has no extra name.
		/// </summary>
		[ErrorMessage("Symbol not found: {0}.")]
		SYMBOL_NOT_FOUND = 1689,
		[ErrorMessage("Symbol pin not found: {0}.")]
		SymbolPinNotFound = 1690,
		[ErrorMessage("Symbol port not found: {0}.")]
		SymbolPortNotFound = 1691,
		[ErrorMessage("Synerr invalid label.")]
		SYNERR_INVALID_LABEL = 1692,
		[ErrorMessage("Syntax error.")]
		SyntaxError = 1693,
		[ErrorMessage("Syntax un know error.")]
		SyntaxUnKnowError = 1694,
		[ErrorMessage("T2 ramdom max bit too many.")]
		T2_RAMDOM_MAX_BIT_TOO_MANY = 1695,
		[ErrorMessage("T2 random HW need.")]
		T2_RANDOM_HW_NEED = 1696,
		[ErrorMessage("T2 random too short: {0}.")]
		T2_RANDOM_TOO_SHORT = 1697,
		[ErrorMessage("Table invalid row or col.")]
		TABLE_INVALID_ROW_OR_COL = 1698,
		/// <summary>
		/// Values 1699, 1700 and 1701 all report a missing table with nearly the same wording but
		/// are three ints. NOT_FOUND_TABLE at 552 and CanNotFindTable at 681 are two more.
		/// </summary>
		[ErrorMessage("Table is not exist: {0}.")]
		TABLE_IS_NOT_EXIST = 1699,
		[ErrorMessage("Table not exists: {0}.")]
		TABLE_NOT_EXISTS = 1700,
		[ErrorMessage("Table not found: {0}.")]
		TABLE_NOT_FOUND = 1701,
		[ErrorMessage("Table over range: {0}, {1}.")]
		TABLE_OVER_RANGE = 1702,
		[ErrorMessage("Table ret length too long: {0}.")]
		TABLE_RET_LENGTH_TOO_LONG = 1703,
		[ErrorMessage("Table ret length too short: {0}.")]
		TABLE_RET_LENGTH_TOO_SHORT = 1704,
		[ErrorMessage("Table row column constant rule.")]
		TABLE_ROW_COLUMN_CONSTANT_RULE = 1705,
		[ErrorMessage("Table two mix.")]
		TABLE_TWO_MIX = 1706,
		[ErrorMessage("Table cells access outofbound: {0}, {1}.")]
		TableCellsAccessOutofbound = 1707,
		[ErrorMessage("Table name invalid: {0}.")]
		TableNameInvalid = 1708,
		[ErrorMessage("Tempo not supported: {0}.")]
		TempoNotSupported = 1709,
		[ErrorMessage("Test input pin not match.")]
		TestInputPinNotMatch = 1710,
		[ErrorMessage("Test is subroutine error.")]
		TestIsSubroutineError = 1711,
		[ErrorMessage("Test output pin not match.")]
		TestOutputPinNotMatch = 1712,
		[ErrorMessage("Test pin cannot be same.")]
		TestPinCannotBeSame = 1713,
		[ErrorMessage("Text not found: {0}.")]
		TEXT_NOT_FOUND = 1714,
		[ErrorMessage("This register is 8 bits length: {0}.")]
		ThisRegisterIs8BitsLength = 1715,
		[ErrorMessage("Timebase mismatch: {0}.")]
		TimebaseMismatch = 1716,
		[ErrorMessage("Time param too large.")]
		TimeParamTooLarge = 1717,
		[ErrorMessage("Times out of range.")]
		Times_Out_Of_Range = 1718,
		[ErrorMessage("Error TM_W002: {0}.")]
		TM_W002 = 1719,
		[ErrorMessage("Error TMP_E001.")]
		TMP_E001 = 1720,
		[ErrorMessage("Error TMP_I001.")]
		TMP_I001 = 1721,
		[ErrorMessage("Too big bin array.")]
		TOO_BIG_BIN_ARRAY = 1722,
		[ErrorMessage("Too many path items: {0}.")]
		TOO_MANY_PATH_ITEMS = 1723,
		[ErrorMessage("Too much state path: {0}.")]
		TOO_MUCH_STATE_PATH = 1724,
		[ErrorMessage("Too small sample count.")]
		TOO_SMALL_SAMPLE_COUNT = 1725,
		[ErrorMessage("Tool nyasm not found.")]
		TOOL_NYASM_NOT_FOUND = 1726,
		[ErrorMessage("Too many action mappings: {0}.")]
		TooManyActionMappings = 1727,
		[ErrorMessage("Too many qio section.")]
		TooManyQioSection = 1728,
		[ErrorMessage("Total amplitude overflow.")]
		TotalAmplitudeOverflow = 1729,
		[ErrorMessage("UART rx timeout invalid.")]
		UART_RX_TIMEOUT_INVALID = 1730,
		[ErrorMessage("UART tx rx same port.")]
		UART_TX_RX_SAME_PORT = 1731,
		[ErrorMessage("Unable to execute command: {0}.")]
		UnableToExecuteCommand = 1732,
		[ErrorMessage("Unaccepted option value: {0}, {1}.")]
		UnacceptedOptionValue = 1733,
		[ErrorMessage("Undefined outputstate ID: {0}.")]
		UNDEFINED_OUTPUTSTATE_ID = 1734,
		[ErrorMessage("Undefined piomark.")]
		UNDEFINED_PIOMARK = 1735,
		[ErrorMessage("Underfine up mark: {0}.")]
		UNDERFINE_UP_MARK = 1736,
		[ErrorMessage("Unknown syntax error.")]
		UNKNOWN_SYNTAX_ERROR = 1737,
		[ErrorMessage("Unknown label in jmp instruction: {0}.")]
		UnknownLabelInJmpInstruction = 1738,
		[ErrorMessage("Unknown mx 00 pin: {0}.")]
		UnknownMx00Pin = 1739,
		[ErrorMessage("Unknown option: {0}.")]
		UnknownOption = 1740,
		[ErrorMessage("Unknown output state is not supported: {0}.")]
		UnknownOutputStateIsNotSupported = 1741,
		[ErrorMessage("Unknown pin property: {0}.")]
		UnknownPinProperty = 1742,
		[ErrorMessage("Unmatch option value: {0}.")]
		UnmatchOptionValue = 1743,
		[ErrorMessage("Unmatch pin value: {0}.")]
		UnmatchPinValue = 1744,
		[ErrorMessage("Unmatch serial rx port.")]
		UnmatchSerialRxPort = 1745,
		[ErrorMessage("Unrecognized BG2 path: {0}.")]
		UNRECOGNIZED_BG2_PATH = 1746,
		[ErrorMessage("Unrecognized path: {0}.")]
		UNRECOGNIZED_PATH = 1747,
		[ErrorMessage("Unrecognized output state: {0}, {1}.")]
		UnrecognizedOutputState = 1748,
		[ErrorMessage("Unsupported arg: {0}.")]
		UNSUPPORTED_ARG = 1749,
		[ErrorMessage("Unsupported cmos.")]
		UNSUPPORTED_CMOS = 1750,
		[ErrorMessage("Unsupported hardware.")]
		UNSUPPORTED_HARDWARE = 1751,
		[ErrorMessage("Unsupported in int: {0}.")]
		UNSUPPORTED_IN_INT = 1752,
		[ErrorMessage("Unsupported in path: {0}.")]
		UNSUPPORTED_IN_PATH = 1753,
		[ErrorMessage("Unsupported input config.")]
		UNSUPPORTED_INPUT_CONFIG = 1754,
		[ErrorMessage("Unsupported melody channel: {0}.")]
		UNSUPPORTED_MELODY_CHANNEL = 1755,
		[ErrorMessage("Unsupported operation.")]
		UNSUPPORTED_OPERATION = 1756,
		[ErrorMessage("Unsupported pull high resist.")]
		UNSUPPORTED_PULL_HIGH_RESIST = 1757,
		[ErrorMessage("Unsupported pull high resist for input.")]
		UNSUPPORTED_PULL_HIGH_RESIST_FOR_INPUT = 1758,
		[ErrorMessage("Unsupported voice type.")]
		UNSUPPORTED_VOICE_TYPE = 1759,
		[ErrorMessage("Unsupported IO: {0}.")]
		UnsupportedIO = 1760,
		[ErrorMessage("Unsupported note: {0}.")]
		UnsupportedNote = 1761,
		[ErrorMessage("Unsupported path: {0}.")]
		UnsupportedPath = 1762,
		[ErrorMessage("Unsupported path step: {0}.")]
		UnsupportedPathStep = 1763,
		[ErrorMessage("Unsupported pin value: {0}.")]
		UnsupportedPinValue = 1764,
		[ErrorMessage("Use reserved name: {0}.")]
		USE_RESERVED_NAME = 1765,
		[ErrorMessage("Error UseBg1.")]
		UseBg1 = 1766,
		[ErrorMessage("Error UseBg2.")]
		UseBg2 = 1767,
		[ErrorMessage("Use bg 2 on different thread: {0}.")]
		UseBg2OnDifferentThread = 1768,
		[ErrorMessage("Use bg on different thread: {0}.")]
		UseBgOnDifferentThread = 1769,
		[ErrorMessage("Use case not match: {0}.")]
		UseCaseNotMatch = 1770,
		[ErrorMessage("Used midi functions not in mdb: {0}.")]
		UsedMidiFunctionsNotInMdb = 1771,
		[ErrorMessage("Use in expr only: {0}.")]
		UseInExprOnly = 1772,
		[ErrorMessage("Use resume a without play a: {0}.")]
		UseResumeAWithoutPlayA = 1773,
		[ErrorMessage("User function not used: {0}.")]
		UserFunctionNotUsed = 1774,
		[ErrorMessage("User spi flash chip.")]
		UserSpiFlashChip = 1775,
		[ErrorMessage("Using reserved name as sentence name: {0}.")]
		USING_RESERVED_NAME_AS_SENTENCE_NAME = 1776,
		[ErrorMessage("Using timer with counter.")]
		USING_TIMER_WITH_COUNTER = 1777,
		[ErrorMessage("V channel not set.")]
		V_CHANNEL_NOT_SET = 1778,
		[ErrorMessage("Valratra not support interrupt: {0}.")]
		VALRATRA_NOT_SUPPORT_INTERRUPT = 1779,
		[ErrorMessage("Valratra not support nemc.")]
		VALRATRA_NOT_SUPPORT_NEMC = 1780,
		[ErrorMessage("Valratra not support on chip.")]
		VALRATRA_NOT_SUPPORT_ON_CHIP = 1781,
		[ErrorMessage("Valratra ramp down not support on BG.")]
		VALRATRA_RAMP_DOWN_NOT_SUPPORT_ON_BG = 1782,
		[ErrorMessage("Valratra ramp up not support on BG.")]
		VALRATRA_RAMP_UP_NOT_SUPPORT_ON_BG = 1783,
		[ErrorMessage("Value must x: {0}.")]
		VALUE_MUST_X = 1784,
		[ErrorMessage("Value must be in range: {0}, {1}.")]
		ValueMustBeInRange = 1785,
		[ErrorMessage("Var op is unimpl.")]
		VAR_OP_IS_UNIMPL = 1786,
		[ErrorMessage("Variable declare too many.")]
		VARIABLE_DECLARE_TOO_MANY = 1787,
		[ErrorMessage("Variable conflict register name.")]
		VariableConflictRegisterName = 1788,
		[ErrorMessage("Variable op no implent.")]
		VariableOpNoImplent = 1789,
		[ErrorMessage("Vdx action pin not applicable: {0}.")]
		VdxAction_PinNotApplicable = 1790,
		[ErrorMessage("Vdx in output voice state not found: {0}.")]
		VdxInOutputVoiceStateNotFound = 1791,
		[ErrorMessage("Vdx pin map order.")]
		VdxPinMapOrder = 1792,
		[ErrorMessage("Vdx pin reused: {0}.")]
		VdxPinReused = 1793,
		[ErrorMessage("Vdx space name: {0}.")]
		VdxSpaceName = 1794,
		[ErrorMessage("Vio file not found: {0}.")]
		VioFileNotFound = 1795,
		[ErrorMessage("Violate datach value: {0}.")]
		VIOLATE_DATACH_VALUE = 1796,
		[ErrorMessage("Vio not set: {0}.")]
		VioNotSet = 1797,
		[ErrorMessage("Vio output state on null: {0}.")]
		VioOutputStateOnNull = 1798,
		[ErrorMessage("Vio signal not found: {0}, {1}.")]
		VioSignalNotFound = 1799,
		[ErrorMessage("VIX encode failed.")]
		VIX_ENCODE_FAILED = 1800,
		[ErrorMessage("Vix action pin required: {0}.")]
		VixAction_Pin_Required = 1801,
		[ErrorMessage("Voice illegal sequence: {0}, {1}.")]
		VOICE_ILLEGAL_SEQUENCE = 1802,
		[ErrorMessage("Voice sampling rate undef.")]
		VOICE_SAMPLING_RATE_UNDEF = 1803,
		[ErrorMessage("Voice split exceeded max mute time.")]
		VOICE_SPLIT_EXCEEDED_MAX_MUTE_TIME = 1804,
		[ErrorMessage("Voice action file not found: {0}.")]
		VoiceActionFileNotFound = 1805,
		[ErrorMessage("Voice file enable split: {0}.")]
		VoiceFileEnableSplit = 1806,
		[ErrorMessage("Voice file mark error not 31 or 63: {0}.")]
		VoiceFileMarkErrorNot31Or63 = 1807,
		[ErrorMessage("Voice file not found.")]
		VoiceFileNotFound = 1808,
		[ErrorMessage("Voice file notsupport playb: {0}.")]
		VoiceFileNotsupportPlayb = 1809,
		[ErrorMessage("Voice level too large: {0}.")]
		VoiceLevelTooLarge = 1810,
		[ErrorMessage("Voice not found: {0}.")]
		VoiceNotFound = 1811,
		[ErrorMessage("Voice output error: {0}, {1}.")]
		VoiceOutputError = 1812,
		[ErrorMessage("Wait m n not supported.")]
		WAIT_M_N_NOT_SUPPORTED = 1813,
		[ErrorMessage("Warn 63 use NV4: {0}.")]
		WARN_63_USE_NV4 = 1814,
		[ErrorMessage("Warn 65 use PWM port: {0}.")]
		WARN_65_USE_PWM_PORT = 1815,
		[ErrorMessage("Warning bg fg: {0}.")]
		WarningBgFg = 1816,
		[ErrorMessage("Error WarningBgFg2: {0}.")]
		WarningBgFg2 = 1817,
		[ErrorMessage("Warning s function play VS pcm.")]
		WarningSFunctionPlayVSPcm = 1818,
		[ErrorMessage("Warnning bg 1 being bg 1.")]
		WarnningBg1BeingBg1 = 1819,
		[ErrorMessage("Warnning bg 2 being bg 2.")]
		WarnningBg2BeingBg2 = 1820,
		[ErrorMessage("Word ram set medium bit.")]
		WordRamSetMediumBit = 1821,
		[ErrorMessage("Writing at both stack level 4 and level 5 is improper in subroutine.")]
		Writing_at_both_STACK_Level4_And_Level5_is_improper_in_subroutine = 1822,
		[ErrorMessage("Wrong output path: {0}.")]
		WrongOutputPath = 1823,
		[ErrorMessage("X index out of bounds: {0}, {1}.")]
		X_INDEX_OUT_OF_BOUNDS = 1824,
		[ErrorMessage("Xxxxxxxx required because xxxxxx: {0}.")]
		XXXXXXXX_required_because_XXXXXX = 1825,
		[ErrorMessage("Your chip has no ram register: {0}.")]
		YourChipHasNoRamRegister = 1826,
		/// <summary>
		/// These four members, 1827 to 1830, use non-Latin letters in both names and messages. C#
		/// accepts them as identifier letters, but the source file has to be saved in an encoding
		/// such as UTF-8 that keeps them, or the names and text change.
		/// </summary>
		[ErrorMessage("発声リストファイルが見つかりません no 音声ファイル情報 404.")]
		発声リストファイルが見つかりません_no_音声ファイル情報_404 = 1827,
		[ErrorMessage("音声ファイルが見つかりません ファイル名 553: {0}.")]
		音声ファイルが見つかりません_ファイル名__553 = 1828,
		[ErrorMessage("音声ファイル情報 no 音声サイズ情報が正しくありません 発声リストファイル中に分割情報を含みます 403: {0}.")]
		音声ファイル情報_no_音声サイズ情報が正しくありません_発声リストファイル中に分割情報を含みます__403 = 1829,
		[ErrorMessage("音频编码 不支持的格式.")]
		音频编码_不支持的格式 = 1830,
		[ErrorMessage("Unsupported.")]
		UNSUPPORTED = 1831,
		[ErrorMessage("The time is not a multiple of the millisecond unit.")]
		NOT_MULTIPLE_OF_MS = 1832,
		/// <summary>
		/// Value 1833 is the highest declared value, so 1834 is the next free number for a new
		/// code. The lines after this reuse existing values and take no new numbers.
		/// </summary>
		[ErrorMessage("Undefined input state: {0}.")]
		UNDEFINED_INPUT_STATE = 1833,
		/// <summary>
		/// Every name from here to the end is declared as an existing member rather than a literal,
		/// so it is the same int as that member and carries no ErrorMessage of its own. Comparisons
		/// treat it as identical to its target. A switch cannot list a name and its target as
		/// separate cases. Enum.GetValues returns such a value once per name, and Enum.ToString on
		/// it may return any of the names, because .NET does not fix which one it picks.
		/// </summary>
		_203 = INVALID_INTERRUPT_STEP,
		_416 = INVALID_PWM_STEP_OUT_OF_RANGE,
		_446 = INVALID_SINGLENOTE_WITHOUT_MELODY_DATABASE,
		/// <summary>
		/// The digits after the underscore equal the target's value, 501; the underscore is there
		/// only because a C# identifier cannot begin with a digit.
		/// </summary>
		_501 = INVALID_UNKNOWN_COMMAND,
		_503 = INVALID_USAGE_WITHOUT_COMMAND,
		/// <summary>
		/// C0206, NY6_0206 and QC0206 all point at the same member, so any of the three compares
		/// equal to 206.
		/// </summary>
		C0206 = INVALID_IRRX,
		CHGR239 = INVALID_NOT_SUPPORT_COMMAND,
		/// <summary>
		/// The trailing 105 equals the target's value. If CONFIG_UNKNOWN_OPTION were ever
		/// renumbered, this name would follow it and its digits would no longer match.
		/// </summary>
		COMPILER_ERROR_105 = CONFIG_UNKNOWN_OPTION,
		COMPILER_ERROR_53 = CONFIG_OPTION_INVALID,
		COMPILING_STAGE1_54 = CONFIG_OPTION_NOT_SET,
		COMPILING_STAGE1_575 = REDEFINED_OPTION,
		/// <summary>
		/// Points at 234. Despite the shared prefix, CS0239 and CS0501 further down point at
		/// different members, so the prefix does not group these names by target.
		/// </summary>
		CS0234 = INVALID_MIX_SETTING,
		F203 = INVALID_INTERRUPT_STEP,
		CS0239 = INVALID_NOT_SUPPORT_COMMAND,
		CS0245 = INVALID_NOT_SUPPORTED_AUDIOMODE,
		CS0501 = INVALID_UNKNOWN_COMMAND,
		CS0535 = NOT_FOUND_BG1PATH,
		CS0536 = NOT_FOUND_BG2PATH,
		/// <summary>
		/// One of the few names in this block that points past 595, here to 775; the others of this
		/// kind are InternalCompilerError, InternalError, InvalidLabel, InvalidOptionValue,
		/// PathNotFound and SymbolNotFound.
		/// </summary>
		DelayOutOfRange = DELAY_OUT_OF_RANGE,
		E0002 = CONFIG_BIDIR_OD,
		E0004 = CONFIG_CLIENT_TOO_LONG,
		E0017 = CONFIG_FRAMERATE_INVALID,
		/// <summary>
		/// E0052 through E0058 follow the E0 pattern, where the four digits equal the target's
		/// value: E0052 is 52 and E0058 is 58.
		/// </summary>
		E0052 = CONFIG_OPTION_EXCLUSIVE,
		E0053 = CONFIG_OPTION_INVALID,
		E0054 = CONFIG_OPTION_NOT_SET,
		E0055 = CONFIG_OPTION_NOT_SUPPORTED,
		E0058 = CONFIG_OPTION_VALUE_INVALID,
		E0086 = CONFIG_RAMP_PWM,
		E0087 = CONFIG_RANDOM_OUT_OF_RANGE,
		E0090 = CONFIG_SC_RX_DATA_CLOCK_PORT,
		E0105 = CONFIG_UNKNOWN_OPTION,
		E0122 = FILE_NOT_FOUND_MUSIC,
		E0127 = FILE_NOT_FOUND_VOICE,
		E0137 = INVALID_ACTION_VDX_LABEL_CONFLICT,
		E0169 = INVALID_CONDITIONAL_COMPOSITE_IN_SENTENCE,
		E0170 = INVALID_CONDITIONAL_COMPOSITE_IN_SUBROUTINE,
		E0198 = INVALID_INSTRUMENT_NOT_FOUND,
		E0210 = INVALID_KEYWORD_RESERVED,
		E0226 = INVALID_MARK_STATE_PATH_COUNT,
		E0237 = INVALID_MUSIC_FILENAME_TONE,
		/// <summary>
		/// Lower-case e, unlike its E-prefixed neighbours. C# names are case-sensitive, so code
		/// must spell it e0239; E0239 is not declared.
		/// </summary>
		e0239 = INVALID_NOT_SUPPORT_COMMAND,
		E0243 = INVALID_NOT_SUPPORT_STEP_IN_SENTENCE,
		E0348 = INVALID_NY9T001A_PE3,
		E0359 = INVALID_OPTION_NOT_ENABLED,
		E0379 = INVALID_PARAMETER,
		E0386 = INVALID_PIN,
		E0406 = INVALID_PORT,
		E0421 = INVALID_QFID_STATES_TOO_MUCH,
		E0436 = INVALID_SAMPLE_RATE_RANGE,
		E0445 = INVALID_SERIALRX_AND_IRRX,
		E0450 = INVALID_SPECIAL_PATH_USAGE,
		E0466 = INVALID_SUBROUTINE_CALL_SELF,
		E0468 = INVALID_SUBROUTINE_IN_SUBROUTINE,
		E0470 = INVALID_SWITCH_PATH_EMPTY,
		E0471 = INVALID_SWITCH_PATH_NOT_FOUND,
		E0472 = INVALID_SWITCH_PATH_NUMBER,
		E0475 = INVALID_T5X_NOT_SUPPORTED,
		E0477 = INVALID_TABLE_DATA_ONLY_NUMBER,
		E0478 = INVALID_TABLE_EMPTY,
		E0480 = INVALID_TABLE_OUT_OF_RANGE,
		E0485 = INVALID_TABLE_VALUE_OUT_OF_RANGE,
		E0502 = INVALID_UNKNOWN_OPERAND,
		E0512 = INVALID_VOICE_ARGUMENT,
		E0516 = INVALID_VOICE_EQ_VALUE,
		E0546 = NOT_FOUND_PATH,
		/// <summary>
		/// Its value is NOT_FOUND_SENTENCE, 550, so raising it reports the sentence message
		/// whatever its name says.
		/// </summary>
		E0550_UNDEFINED_PATH = NOT_FOUND_SENTENCE,
		e0553 = NOT_FOUND_VOICE,
		E0575 = REDEFINED_OPTION,
		/// <summary>
		/// Equal to INVALID_ACTION_VDX_LABEL_NOT_DEFINED, 138, whose template needs two arguments;
		/// a caller using this name must pass both.
		/// </summary>
		E138_ActionMustBeUsed = INVALID_ACTION_VDX_LABEL_NOT_DEFINED,
		E178 = INVALID_DRUM_EMPTY,
		E179 = INVALID_DRUM_NOT_DEFINED,
		E191 = INVALID_INSTRUMENT_EMPTY,
		E197 = INVALID_INSTRUMENT_NOT_DEFINED,
		E246 = INVALID_NOTE,
		E247 = INVALID_NOTE_OUT_OF_RANGE,
		/// <summary>
		/// A second E-prefixed name for INVALID_PIN, besides E0386; both are 386.
		/// </summary>
		E386_IOPinNotSupportedByThis = INVALID_PIN,
		E393_CommandRequiresMdb = INVALID_PLAYM_WITHOUT_MELODY_DATABASE,
		E433_UsedReservedPin = INVALID_RESERVED_PIN_OUTPUT,
		E446 = INVALID_SINGLENOTE_WITHOUT_MELODY_DATABASE,
		E448 = INVALID_SPECIAL_PATH_COMMAND,
		E467_INVALID_DIREC_MANY_LEVEL_ROUTINE_IN_SAME_TARGET = INVALID_SUBROUTINE_CONFLICT,
		/// <summary>
		/// Points at INVALID_UNKNOWN_COMMAND, 501, which takes no placeholder, so any argument list
		/// passed under this name is not shown.
		/// </summary>
		E501_WrongArglist = INVALID_UNKNOWN_COMMAND,
		E503 = INVALID_USAGE_WITHOUT_COMMAND,
		/// <summary>
		/// E503, E503_MdfnMultipleExcecutionsError and the other 503 names here all share the
		/// one-placeholder template of INVALID_USAGE_WITHOUT_COMMAND.
		/// </summary>
		E503_MdfnMultipleExcecutionsError = INVALID_USAGE_WITHOUT_COMMAND,
		/// <summary>
		/// Resolves to NOT_FOUND_ACTION, 533, and reports that member's one-argument template.
		/// </summary>
		E533_VDXSignalNotDefined = NOT_FOUND_ACTION,
		/// <summary>
		/// Lower-case e like e0239 and e0553; resolves to 538.
		/// </summary>
		e538StepStepNameNotDefined = NOT_FOUND_IDENTIFIER,
		/// <summary>
		/// Resolves to NOT_FOUND_MUSIC, 544, not to FILE_NOT_FOUND_MUSIC, 122, which E0122 above
		/// names.
		/// </summary>
		E544_MdbFileEntryNotFound = NOT_FOUND_MUSIC,
		EC0053 = CONFIG_OPTION_INVALID,
		EC0058 = CONFIG_OPTION_VALUE_INVALID,
		EC0073 = CONFIG_PIN_RESERVED_USAGE,
		/// <summary>
		/// Resolves to INVALID_ACTION_COMMAND_WITHOUT_FILE, 133, shared with NO_133 further down.
		/// </summary>
		EC0133_NO_VIO_FILES = INVALID_ACTION_COMMAND_WITHOUT_FILE,
		EC0203_NOT_ALLOW_IN_INTERRUPT = INVALID_INTERRUPT_STEP,
		EC0386 = INVALID_PIN,
		/// <summary>
		/// Resolves to 503 and takes that member's single placeholder.
		/// </summary>
		EC0503_STEPX_OP_REQ_AIO = INVALID_USAGE_WITHOUT_COMMAND,
		ERR0171 = INVALID_CONDITIONAL_JUMP_NOT_SUPPORT_SUBROUTINE,
		ERR0379 = INVALID_PARAMETER,
		ERR0450 = INVALID_SPECIAL_PATH_USAGE,
		ERR0546 = NOT_FOUND_PATH,
		/// <summary>
		/// Its value is 164, the target's; the other number inside the name does not affect the
		/// value.
		/// </summary>
		Err164_CHANNEL_11_INVALID = INVALID_CHANNEL_OUT_OF_RANGE,
		Err168 = INVALID_CONDITIONAL_COMPOSITE_IN_MACRO,
		Err192 = INVALID_INSTRUMENT_FILE_NAME,
		Err210 = INVALID_KEYWORD_RESERVED,
		Err22 = CONFIG_ICBODY_NOT_SUPPORT_BY_TOOL,
		Err225 = INVALID_MACRO_IN_MACRO,
		Err226 = INVALID_MARK_STATE_PATH_COUNT,
		Err227 = INVALID_MDB_FILE,
		Err249 = INVALID_NOTEON_STATE_PATH_COUNT,
		Err250 = INVALID_NOTEON_WITHOUT_MELODY_DATABASE,
		Err3 = CONFIG_CLIENT_INVALID,
		Err33 = CONFIG_IR_CRC_EXCEED_MAX,
		Err34 = CONFIG_IRXXX_WITHOUT_IR,
		Err350 = INVALID_OPEN_FILE_WITH_ERROR,
		Err359 = INVALID_OPTION_NOT_ENABLED,
		Err406_PORT_NOT_AVAILABLE = INVALID_PORT,
		/// <summary>
		/// These two resolve to INVALID_RANDOM, 426, and INVALID_RANDOM_OUT_OF_RANGE, 427, neither
		/// of which takes a placeholder.
		/// </summary>
		Err426_OPT_FIX_PAGE_NEEDED_FOR_RANDOM = INVALID_RANDOM,
		Err427_OPT_FIX_PAGE_ONLY_FIRST_PAGE = INVALID_RANDOM_OUT_OF_RANGE,
		Err503 = INVALID_USAGE_WITHOUT_COMMAND,
		/// <summary>
		/// Resolves to 503 like the other Err503 names.
		/// </summary>
		Err503_FORBIDDEN_PATHTYPE = INVALID_USAGE_WITHOUT_COMMAND,
		Err52 = CONFIG_OPTION_EXCLUSIVE,
		Err54 = CONFIG_OPTION_NOT_SET,
		Err543 = NOT_FOUND_MDB,
		Err546 = NOT_FOUND_PATH,
		Err56 = CONFIG_OPTION_VALUE_EXPECTED,
		Err58 = CONFIG_OPTION_VALUE_INVALID,
		/// <summary>
		/// The Error-prefixed names here, Error165 to Error551, each equal the number in their
		/// name.
		/// </summary>
		Error165 = INVALID_COMPOSITE_CONDITIONAL_IN_MACRO,
		Error426 = INVALID_RANDOM,
		Error427 = INVALID_RANDOM_OUT_OF_RANGE,
		Error432 = INVALID_REPEAT_NUM,
		Error469 = INVALID_SWITCH_OPERAND,
		Error551 = NOT_FOUND_SUBROUTINE,
		ERROR_403 = INVALID_PLAYVR_SPLIT,
		ERROR_404 = INVALID_PLAYVR_WITHOUT_VOICE,
		ERROR_553 = NOT_FOUND_VOICE,
		/// <summary>
		/// The ID-prefixed names map to members between 123 and 590, and each one's four digits
		/// equal its target's value.
		/// </summary>
		ID0123 = FILE_NOT_FOUND_SPI,
		ID0170 = INVALID_CONDITIONAL_COMPOSITE_IN_SUBROUTINE,
		ID0371 = INVALID_OVERRUN_SPI_FLASH_SIZE,
		ID0451 = INVALID_SPI_ACTION_STEP_NOT_ONLY_ONE,
		ID0455 = INVALID_SPI_FILE,
		ID0458 = INVALID_SPI_FLASH_ERASE_SECTION_NON_ALIGNMENT,
		ID0466 = INVALID_SUBROUTINE_CALL_SELF,
		ID0468 = INVALID_SUBROUTINE_IN_SUBROUTINE,
		ID0524 = INVALID_VOICE_MIX_WITH_TIMER,
		ID0590 = TOOLCHAIN_SPI_ENCODER_VERSION_TOO_OLD,
		/// <summary>
		/// InternalCompilerError and InternalError point at 1021 and 1020. The first target takes
		/// no placeholder and the second takes one.
		/// </summary>
		InternalCompilerError = INTERNALCOMPILER_ERROR,
		InternalError = INTERNAL_ERROR,
		InvalidIntInterval = INVALID_INT_INTERVAL,
		InvalidLabel = INVALID_LABEL,
		InvalidOptionValue = INVALID_OPTION_VALUE,
		InvalidParameter = INVALID_PARAMETER,
		InvalidStatus = INVALID_STATUS,
		/// <summary>
		/// The MM00-prefixed names map to 63, 359, 386, 394 to 397 and 547, and each one's digits
		/// equal its target's value.
		/// </summary>
		MM00063 = CONFIG_OUTPUT_PIN_PWM,
		MM00359 = INVALID_OPTION_NOT_ENABLED,
		MM00386 = INVALID_PIN,
		MM00394 = INVALID_PLAYPWM_R_WITHOUT_MULTI,
		MM00395 = INVALID_PLAYPWM_R_WITHOUT_SINGLE,
		MM00396 = INVALID_PLAYPWM_REQUIRE_MULTI,
		MM00397 = INVALID_PLAYPWM_REQUIRE_SINGLE,
		MM00547 = NOT_FOUND_PWMIO,
		/// <summary>
		/// The NO_-prefixed names map to 133, 144, 391, 392, 533 and 538.
		/// </summary>
		NO_133 = INVALID_ACTION_COMMAND_WITHOUT_FILE,
		NO_144 = INVALID_AMBIGUITY_NAME,
		NO_391 = INVALID_PLAYA_WITH_PIN,
		NO_392 = INVALID_PLAYA_WITHOUT_PIN,
		NO_533 = NOT_FOUND_ACTION,
		NO_538 = NOT_FOUND_IDENTIFIER,
		/// <summary>
		/// The NY6_-prefixed names map mostly to voice, table and option members, and each one's
		/// four digits equal its target's value.
		/// </summary>
		NY6_0127 = FILE_NOT_FOUND_VOICE,
		NY6_0128 = FILE_NYW_SPLIT_MUTE_TOO_LONG,
		NY6_0206 = INVALID_IRRX,
		NY6_0210 = INVALID_KEYWORD_RESERVED,
		NY6_0359 = INVALID_OPTION_NOT_ENABLED,
		NY6_0436 = INVALID_SAMPLE_RATE_RANGE,
		NY6_0449 = INVALID_SPECIAL_PATH_NOT_IN_PATH_SECTION,
		NY6_0477 = INVALID_TABLE_DATA_ONLY_NUMBER,
		NY6_0478 = INVALID_TABLE_EMPTY,
		NY6_0480 = INVALID_TABLE_OUT_OF_RANGE,
		NY6_0485 = INVALID_TABLE_VALUE_OUT_OF_RANGE,
		NY6_0502 = INVALID_UNKNOWN_OPERAND,
		NY6_0512 = INVALID_VOICE_ARGUMENT,
		NY6_0514 = INVALID_VOICE_BIT_FORMAT,
		NY6_0515 = INVALID_VOICE_COMPRESS_LEVEL,
		NY6_0516 = INVALID_VOICE_EQ_VALUE,
		NY6_0517 = INVALID_VOICE_FILE,
		NY6_0518 = INVALID_VOICE_FILE_TOO_SHORT,
		NY6_0519 = INVALID_VOICE_FILENAME,
		NY6_0521 = INVALID_VOICE_INTERPOLATION,
		NY6_0525 = INVALID_VOICE_NON_1CH,
		NY6_0526 = INVALID_VOICE_NON_WAV,
		NY6_0527 = INVALID_VOICE_SPLIT,
		/// <summary>
		/// The P-prefixed names map to 239, 347, 359 and the table members 479 to 487, plus 505 and
		/// 552.
		/// </summary>
		P239 = INVALID_NOT_SUPPORT_COMMAND,
		P347 = INVALID_NY5PJ_DAC_NOT_SUPPORT_VOL,
		P359 = INVALID_OPTION_NOT_ENABLED,
		P479 = INVALID_TABLE_INDEX_OUT_OF_RANGE,
		P481 = INVALID_TABLE_PARAMETER,
		P482 = INVALID_TABLE_PARAMETER_MIX,
		P487 = INVALID_TABLEM_RETURNS_REG8,
		P505 = INVALID_VAROP,
		P552 = NOT_FOUND_TABLE,
		PathNotFound = PATH_NOT_FOUND,
		Q0359 = INVALID_OPTION_NOT_ENABLED,
		Q0427 = INVALID_RANDOM_OUT_OF_RANGE,
		/// <summary>
		/// The QC0-prefixed names map to 150, 151, 206, 209, the numeric width members, 379, 386
		/// and 503.
		/// </summary>
		QC0150 = INVALID_BG_RAMPDN,
		QC0151 = INVALID_BG_RAMPUP,
		QC0206 = INVALID_IRRX,
		QC0209 = INVALID_IRTX,
		QC0252 = INVALID_NUMBER_OUT_OF_RANGE_12BIT,
		QC0253 = INVALID_NUMBER_OUT_OF_RANGE_16BIT,
		QC0255 = INVALID_NUMBER_OUT_OF_RANGE_4BIT,
		QC0256 = INVALID_NUMBER_OUT_OF_RANGE_8BIT,
		QC0379 = INVALID_PARAMETER,
		QC0386 = INVALID_PIN,
		QC0503 = INVALID_USAGE_WITHOUT_COMMAND,
		/// <summary>
		/// The QCDE-prefixed names map to 132, 379, 426, 427, 450, 470 to 472 and 501.
		/// </summary>
		QCDE0132 = INVALID_5B_PD3,
		QCDE0379 = INVALID_PARAMETER,
		QCDE0426 = INVALID_RANDOM,
		QCDE0427 = INVALID_RANDOM_OUT_OF_RANGE,
		QCDE0450 = INVALID_SPECIAL_PATH_USAGE,
		QCDE0470 = INVALID_SWITCH_PATH_EMPTY,
		QCDE0471 = INVALID_SWITCH_PATH_NOT_FOUND,
		QCDE0472 = INVALID_SWITCH_PATH_NUMBER,
		QCDE0501 = INVALID_UNKNOWN_COMMAND,
		/// <summary>
		/// The three QCE_ names carry their target's value in the middle of the name: 203, 224 and
		/// 384.
		/// </summary>
		QCE_203_STEP_NOT_SUPPORTS_IN_SPECIAL_STREAM = INVALID_INTERRUPT_STEP,
		QCE_224_ERROR_LOCATION_CHAIN = INVALID_MACRO_STEP_NOT_SUPPORT_IN_SPECIAL_PATH,
		QCE_384_CLASSIC_TYPE_PATH_NOT_SUPPORT_TRAD = INVALID_PATH_NOT_SUPPORTED,
		/// <summary>
		/// The QCODE-prefixed names map to 161, 352 to 355, 359, 386, 406, 464, 474 and 502.
		/// </summary>
		QCODE0161 = INVALID_BIT_OUT_OF_RANGE,
		QCODE0352 = INVALID_OPERAND_RESERVED1,
		QCODE0353 = INVALID_OPERAND_RESERVED2,
		QCODE0354 = INVALID_OPERAND_RESERVED3,
		QCODE0355 = INVALID_OPERAND_RESERVED4,
		QCODE0359 = INVALID_OPTION_NOT_ENABLED,
		QCODE0386 = INVALID_PIN,
		QCODE0406 = INVALID_PORT,
		QCODE0464 = INVALID_STATUS,
		QCODE0474 = INVALID_SYSVAR,
		QCODE0502 = INVALID_UNKNOWN_OPERAND,
		/// <summary>
		/// The QCodeError500 names end in their target's value: 390, 400, 405 and 553.
		/// </summary>
		QCodeError500390 = INVALID_PLAY_SPEED_RANGE,
		QCodeError500400 = INVALID_PLAYV_V5X_WITHOUT_SPEED,
		QCodeError500405 = INVALID_PLAYVS_SPLIT,
		QCodeError500553 = NOT_FOUND_VOICE,
		QCS0239 = INVALID_NOT_SUPPORT_COMMAND,
		QCS0503 = INVALID_USAGE_WITHOUT_COMMAND,
		/// <summary>
		/// Points at SYMBOL_NOT_FOUND, 1689, whose template takes one argument.
		/// </summary>
		SymbolNotFound = SYMBOL_NOT_FOUND,
	}
#pragma warning restore 162
}
