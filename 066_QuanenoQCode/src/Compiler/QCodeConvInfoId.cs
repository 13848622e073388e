using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
	#region QCodeConvInfoId

	/// <summary>
	/// Identifiers for conversion notices; NO_CONVINFO comes first, so it is the default value 0.
	/// </summary>
	enum QCodeConvInfoId
	{
		NO_CONVINFO,
		QCCONVERT_NOT_SUPPORT_SECTION,
		QCCONVERT_NOT_SUPPORT_PATH,
		QCCONVERT_NOT_SUPPORT_COMMAND,
		QCCONVERT_OPTION_CHANGED,
		QCCONVERT_OPTION_REMOVED,
		QCCONVERT_OUTPUT_NOT_SUPPORTED,
		QCCONVERT_PLAYV_WITH_PLAYSPEED,
		QCCONVERT_QIO_ACCURACY,
		QCCONVERT_QIO_EXCEED_LIMIT,
		QCCONVERT_SYMBOL_EXPANDED,
		QCCONVERT_WAVEMARK_ACTIONMARK_CONFLICT,
		QCCONVERT_WAVEMARK_STATE_RENAME,
		QCCONVERT_WAVEMARK_WITHOUT_QIO,
		/// <summary>
		/// Entries here carry no QcText attribute, unlike the other enums.
		/// </summary>
		EXTRA_OCCURRED_MULTIPLE_TIMES
	}

	#endregion
}
