/*
 * SPI line configurations, numbered 0 to 5 in declaration order. DISABLE becomes 6 implicitly, and
 * neither DISABLE nor UNKNOWN (-1) has text.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	internal enum SpiMode
	{
		UNKNOWN = -1,

		[QcText ("Single (1-1-1)")]
		SINGLE = 0,

		[QcText ("Dual (1-1-2)")]
		DUAL_112,

		[QcText ("Dual (1-2-2)")]
		DUAL_122,

		[QcText ("Quad (1-1-4)")]
		QUAD_114,

		[QcText ("Quad (1-4-4)")]
		QUAD_144,

		[QcText ("3-Wire (1-1-1)")]
		SINGLE_3,

		DISABLE,
	}
}
