using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
	/// <summary>
	/// UNKNOWN has no script text, so the script can never select it; it marks an unset mode.
	/// </summary>
	internal enum I2cMode
	{
		UNKNOWN = 0,

		[QcText("Disable")]
		DISABLE = 1,

		[QcText("Master")]
		MASTER = 2,

		[QcText("Slave")]
		SLAVE = 3,
	}

	internal enum I2cSpeed
	{
		[QcText("Standard")]
		STANDARD = 0,

		[QcText("Fast")]
		FAST = 1,

		[QcText("Fast_Plus")]
		FAST_PLUS = 2,
	}
}
