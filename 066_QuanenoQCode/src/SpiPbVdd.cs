using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum SpiPbVdd
	{
		/// <summary>
		/// Each value is fixed explicitly from 0x00 to 0x03 and is kept in this order.
		/// </summary>
		[QcText ("vdd")]
		VDD = 0x00,

		[QcText ("always_enable")]
		ENABLE = 0x01,

		[QcText ("normal_enable_sleep_disable")]
		SLEEP_DISABLE = 0x02,

		[QcText ("always_disable")]
		DISABLE = 0x03
	}
}
