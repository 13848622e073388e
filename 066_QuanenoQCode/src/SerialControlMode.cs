using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum SerialControlMode
	{
		/// <summary>
		/// -1 stays outside the auto-numbered members starting at 0, so it never collides with a
		/// real mode.
		/// </summary>
		UNKNOWN = -1,

		[QcText ("auto")]
		AUTO = 0,

		[QcText ("spi_like")]
		SPI_LIKE,

		[QcText ("ny3")]
		NY3,

		[QcText ("ir_trigger")]
		IR_TRIGGER,
	}
}
