using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
	#region PitchDetectRange

	/// <summary>
	/// Setting for pitch detection.
	/// </summary>
	enum PitchDetectRange
	{
		/// <summary>
		/// Detect all frequency.
		/// </summary>
		[QcText("Low")]
		LOW,
		/// <summary>
		/// Detect frequency for human or low tone.
		/// </summary>
		[QcText("Middle")]
		MIDDLE,
		/// <summary>
		/// Detect child's or high tone frequency.
		/// </summary>
		[QcText("High")]
		HIGH
	}

	#endregion
}
