using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
	#region PitchDetect

	/// <summary>
	/// Setting for pitch detection.
	/// </summary>
	enum PitchDetect
	{
		/// <summary>
		/// Disables pitch detection.
		/// </summary>
		DISABLE,
		/// <summary>
		/// Detect human frequency.
		/// </summary>
		[QcText("Human")]
		HUMAN,
		/// <summary>
		/// Detect instrument frequency.
		/// </summary>
		[QcText("Tone")]
		TONE
	}

	#endregion
}
