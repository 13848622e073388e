/*
 * Key detection styles. UNKNOWN is 2 and has no text.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum TouchKeyDetection
	{
		[QcText ("single-key")]
		SINGLE_KEY = 0,

		[QcText ("multi-key")]
		MULTI_KEY,

		UNKNOWN
	}
}
