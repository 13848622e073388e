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
		BY_SLOPE,
		// Names the chip compilers (068-072) and the editor (076) use.
		ContinueWithin,
		PWM,
	}

	#endregion
}
