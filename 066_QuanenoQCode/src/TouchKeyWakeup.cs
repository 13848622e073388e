using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum TouchKeyWakeup
	{
		[QcText ("pa0")]
		PA0 = 0,

		/// <summary>
		/// This spelled enum is separate from TouchKeyWakup below, whose members are PA0 and ALL,
		/// so their values are not interchangeable.
		/// </summary>
		[QcText ("anykey")]
		ANYKEY = 1,
		// Names the chip compilers (068-072) and the editor (076) use.
		BackToZero = 2,
		NextState = 3,
	}
}
