using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
	#region PioConvertMode

	/// <summary>
	/// PIO conversion mode.
	/// </summary>
	enum PioConvertMode
	{
		/// <summary>
		/// Conversion by sample amplitude.
		/// </summary>
		[QcText("Sample")]
		BY_SAMPLE,
		/// <summary>
		/// Conversion by slope.
		/// </summary>
		[QcText("Slope")]
		BY_SLOPE
	}

	#endregion
}
