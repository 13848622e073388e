/*
 * SPI PB VDD settings with explicit values. Only VDD through DISABLE (0 to 3) and the Vdd alias
 * carry text.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum SpiPbVdd
	{
		[QcText ("vdd")]
		VDD = 0x00,

		[QcText ("always_enable")]
		ENABLE = 0x01,

		[QcText ("normal_enable_sleep_disable")]
		SLEEP_DISABLE = 0x02,

		[QcText ("always_disable")]
		DISABLE = 0x03,
		// Names the chip compilers (068-072) and the editor (076) use.
		FixVss = 4,
		FixVssAndVdd = 5,
		High = 6,
		None = 7,
		PB_VDD_1dot5 = 8,
		PB_VDD_1dot8 = 9,
		PB_VDD_2dot8 = 10,
		PB_VDD_NONE = 11,
		[QcText ("vdd")] Vdd = VDD,
	}
}
