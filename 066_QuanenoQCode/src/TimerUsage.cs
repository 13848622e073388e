/*
 * Timer users, each with text, numbered implicitly from DAC0 (0) to RFC_TOUCH (12).
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum TimerUsage
	{
		[QcText ("DAC0")]
		DAC0 = 0,

		[QcText ("DAC1")]
		DAC1,

		[QcText ("ADC")]
		ADC,

		[QcText ("QFID TX")]
		QFID_TX,

		[QcText ("QFID RX")]
		QFID_RX,

		[QcText ("Touch")]
		TOUCH,

		[QcText ("Action")]
		ACTION,

		[QcText ("LED Strip")]
		LED_STRIP,

		[QcText ("IR TX")]
		IR_TX,

		[QcText ("QIO HW PWM")]
		QIO_HWPWM,

		[QcText ("Action HW PWM")]
		AIO_HWPWM,

		[QcText ("RFC")]
		RFC,

		/// <summary>
		/// RFC_TOUCH is its own value, 12. This enum has no [Flags], so it is not RFC combined with
		/// TOUCH.
		/// </summary>
		[QcText ("RFC / Touch (Shared)")]
		RFC_TOUCH
	}
}
