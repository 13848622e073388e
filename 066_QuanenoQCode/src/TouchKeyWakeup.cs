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
		ANYKEY = 1
	}
}
