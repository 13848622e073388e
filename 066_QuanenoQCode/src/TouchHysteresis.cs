/*
 * Three hysteresis levels, 0 to 2. The default is DISABLE.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum TouchHysteresis
	{
		[QcText ("disable")]
		DISABLE = 0,

		[QcText ("small")]
		SMALL,

		[QcText ("large")]
		LARGE,
	}
}
