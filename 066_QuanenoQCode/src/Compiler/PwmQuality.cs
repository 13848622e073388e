/*
 * Lists PWM quality levels; only NORMAL and HIGH carry QcText names.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
	#region PwmQuality

	enum PwmQuality
	{
		UNKNOWN,
		[QcText("Normal")]
		NORMAL,
		[QcText("High")]
		HIGH
	}

	#endregion
}
