/*
 * Names conversion notices, each tagged with seven ErrorMessage texts held as attribute metadata.
 * No member has an explicit value, so the fifteen members count up from 0 at NO_CONVINFO to 14 at
 * EXTRA_OCCURRED_MULTIPLE_TIMES. The file holds no logic that picks one of a member's seven texts.
 * For several members the first text differs from the other six only in letter case.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
	#region QCodeConvInfoId

	/// <summary>
	/// Stacking seven ErrorMessage attributes on one member compiles only because that attribute
	/// allows multiple uses. Inserting a member shifts the number of every later one: a new entry
	/// placed before QCCONVERT_NOT_SUPPORT_PATH would move that member from 2 to 3.
	/// </summary>
	enum QCodeConvInfoId
	{
		/// <summary>
		/// Value 0; the first text spells NO in capitals while the other six read No.
		/// </summary>
		[ErrorMessage("NO convinfo.")]
		[ErrorMessage("No convinfo.")]
		[ErrorMessage("No convinfo.")]
		[ErrorMessage("No convinfo.")]
		[ErrorMessage("No convinfo.")]
		[ErrorMessage("No convinfo.")]
		[ErrorMessage("No convinfo.")]
		NO_CONVINFO,
		/// <summary>
		/// Value 1; only the first text writes NOT in capitals, and the remaining six use lower
		/// case.
		/// </summary>
		[ErrorMessage("Qcconvert NOT support section.")]
		[ErrorMessage("Qcconvert not support section.")]
		[ErrorMessage("Qcconvert not support section.")]
		[ErrorMessage("Qcconvert not support section.")]
		[ErrorMessage("Qcconvert not support section.")]
		[ErrorMessage("Qcconvert not support section.")]
		[ErrorMessage("Qcconvert not support section.")]
		QCCONVERT_NOT_SUPPORT_SECTION,
		/// <summary>
		/// Value 2; the first text capitalises both NOT and PATH, while the others read not support
		/// path.
		/// </summary>
		[ErrorMessage("Qcconvert NOT support PATH.")]
		[ErrorMessage("Qcconvert not support path.")]
		[ErrorMessage("Qcconvert not support path.")]
		[ErrorMessage("Qcconvert not support path.")]
		[ErrorMessage("Qcconvert not support path.")]
		[ErrorMessage("Qcconvert not support path.")]
		[ErrorMessage("Qcconvert not support path.")]
		QCCONVERT_NOT_SUPPORT_PATH,
		/// <summary>
		/// Value 3; the first text alone capitalises NOT.
		/// </summary>
		[ErrorMessage("Qcconvert NOT support command.")]
		[ErrorMessage("Qcconvert not support command.")]
		[ErrorMessage("Qcconvert not support command.")]
		[ErrorMessage("Qcconvert not support command.")]
		[ErrorMessage("Qcconvert not support command.")]
		[ErrorMessage("Qcconvert not support command.")]
		[ErrorMessage("Qcconvert not support command.")]
		QCCONVERT_NOT_SUPPORT_COMMAND,
		/// <summary>
		/// Value 4; all seven texts are the same string.
		/// </summary>
		[ErrorMessage("Qcconvert option changed.")]
		[ErrorMessage("Qcconvert option changed.")]
		[ErrorMessage("Qcconvert option changed.")]
		[ErrorMessage("Qcconvert option changed.")]
		[ErrorMessage("Qcconvert option changed.")]
		[ErrorMessage("Qcconvert option changed.")]
		[ErrorMessage("Qcconvert option changed.")]
		QCCONVERT_OPTION_CHANGED,
		/// <summary>
		/// Value 5; all seven texts match, so any one of them gives the same message.
		/// </summary>
		[ErrorMessage("Qcconvert option removed.")]
		[ErrorMessage("Qcconvert option removed.")]
		[ErrorMessage("Qcconvert option removed.")]
		[ErrorMessage("Qcconvert option removed.")]
		[ErrorMessage("Qcconvert option removed.")]
		[ErrorMessage("Qcconvert option removed.")]
		[ErrorMessage("Qcconvert option removed.")]
		QCCONVERT_OPTION_REMOVED,
		/// <summary>
		/// Value 6; the first text reads NOT supported, and the rest are lower case.
		/// </summary>
		[ErrorMessage("Qcconvert output NOT supported.")]
		[ErrorMessage("Qcconvert output not supported.")]
		[ErrorMessage("Qcconvert output not supported.")]
		[ErrorMessage("Qcconvert output not supported.")]
		[ErrorMessage("Qcconvert output not supported.")]
		[ErrorMessage("Qcconvert output not supported.")]
		[ErrorMessage("Qcconvert output not supported.")]
		QCCONVERT_OUTPUT_NOT_SUPPORTED,
		/// <summary>
		/// Value 7; the first text capitalises WITH, which the other six leave in lower case.
		/// </summary>
		[ErrorMessage("Qcconvert playv WITH playspeed.")]
		[ErrorMessage("Qcconvert playv with playspeed.")]
		[ErrorMessage("Qcconvert playv with playspeed.")]
		[ErrorMessage("Qcconvert playv with playspeed.")]
		[ErrorMessage("Qcconvert playv with playspeed.")]
		[ErrorMessage("Qcconvert playv with playspeed.")]
		[ErrorMessage("Qcconvert playv with playspeed.")]
		QCCONVERT_PLAYV_WITH_PLAYSPEED,
		/// <summary>
		/// Value 8; the seven texts are identical.
		/// </summary>
		[ErrorMessage("Qcconvert QIO accuracy.")]
		[ErrorMessage("Qcconvert QIO accuracy.")]
		[ErrorMessage("Qcconvert QIO accuracy.")]
		[ErrorMessage("Qcconvert QIO accuracy.")]
		[ErrorMessage("Qcconvert QIO accuracy.")]
		[ErrorMessage("Qcconvert QIO accuracy.")]
		[ErrorMessage("Qcconvert QIO accuracy.")]
		QCCONVERT_QIO_ACCURACY,
		/// <summary>
		/// Value 9; the seven texts are identical.
		/// </summary>
		[ErrorMessage("Qcconvert QIO exceed limit.")]
		[ErrorMessage("Qcconvert QIO exceed limit.")]
		[ErrorMessage("Qcconvert QIO exceed limit.")]
		[ErrorMessage("Qcconvert QIO exceed limit.")]
		[ErrorMessage("Qcconvert QIO exceed limit.")]
		[ErrorMessage("Qcconvert QIO exceed limit.")]
		[ErrorMessage("Qcconvert QIO exceed limit.")]
		QCCONVERT_QIO_EXCEED_LIMIT,
		/// <summary>
		/// Value 10; the seven texts are identical.
		/// </summary>
		[ErrorMessage("Qcconvert symbol expanded.")]
		[ErrorMessage("Qcconvert symbol expanded.")]
		[ErrorMessage("Qcconvert symbol expanded.")]
		[ErrorMessage("Qcconvert symbol expanded.")]
		[ErrorMessage("Qcconvert symbol expanded.")]
		[ErrorMessage("Qcconvert symbol expanded.")]
		[ErrorMessage("Qcconvert symbol expanded.")]
		QCCONVERT_SYMBOL_EXPANDED,
		/// <summary>
		/// Value 11; one text naming both marks, repeated unchanged across all seven attributes.
		/// </summary>
		[ErrorMessage("Qcconvert wavemark actionmark conflict.")]
		[ErrorMessage("Qcconvert wavemark actionmark conflict.")]
		[ErrorMessage("Qcconvert wavemark actionmark conflict.")]
		[ErrorMessage("Qcconvert wavemark actionmark conflict.")]
		[ErrorMessage("Qcconvert wavemark actionmark conflict.")]
		[ErrorMessage("Qcconvert wavemark actionmark conflict.")]
		[ErrorMessage("Qcconvert wavemark actionmark conflict.")]
		QCCONVERT_WAVEMARK_ACTIONMARK_CONFLICT,
		/// <summary>
		/// Value 12; the seven texts are identical.
		/// </summary>
		[ErrorMessage("Qcconvert wavemark state rename.")]
		[ErrorMessage("Qcconvert wavemark state rename.")]
		[ErrorMessage("Qcconvert wavemark state rename.")]
		[ErrorMessage("Qcconvert wavemark state rename.")]
		[ErrorMessage("Qcconvert wavemark state rename.")]
		[ErrorMessage("Qcconvert wavemark state rename.")]
		[ErrorMessage("Qcconvert wavemark state rename.")]
		QCCONVERT_WAVEMARK_STATE_RENAME,
		/// <summary>
		/// Value 13; the seven texts are identical.
		/// </summary>
		[ErrorMessage("Qcconvert wavemark without QIO.")]
		[ErrorMessage("Qcconvert wavemark without QIO.")]
		[ErrorMessage("Qcconvert wavemark without QIO.")]
		[ErrorMessage("Qcconvert wavemark without QIO.")]
		[ErrorMessage("Qcconvert wavemark without QIO.")]
		[ErrorMessage("Qcconvert wavemark without QIO.")]
		[ErrorMessage("Qcconvert wavemark without QIO.")]
		QCCONVERT_WAVEMARK_WITHOUT_QIO,
		/// <summary>
		/// Value 14, the highest member because nothing follows it; with NO_CONVINFO, it is one of
		/// the two members whose texts do not begin with Qcconvert.
		/// </summary>
		[ErrorMessage("Extra occurred multiple times.")]
		[ErrorMessage("Extra occurred multiple times.")]
		[ErrorMessage("Extra occurred multiple times.")]
		[ErrorMessage("Extra occurred multiple times.")]
		[ErrorMessage("Extra occurred multiple times.")]
		[ErrorMessage("Extra occurred multiple times.")]
		[ErrorMessage("Extra occurred multiple times.")]
		EXTRA_OCCURRED_MULTIPLE_TIMES
	}

	#endregion
}
