/*
 * Timer sources TIMER0 to PWMB are numbered 0 to 6 implicitly. Zero, One, Two and Three alias four
 * of them with the same texts.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum Timer
	{
		[QcText ("Timer0")]
		TIMER0 = 0,

		[QcText ("Timer1")]
		TIMER1,

		[QcText ("Timer2")]
		TIMER2,

		[QcText ("Timer3")]
		TIMER3,

		[QcText ("RTC")]
		RTC,

		[QcText ("PWMA")]
		PWMA,

		[QcText ("PWMB")]
		PWMB,

		/// <summary>
		/// UNKNOWN is 7, not 0, so default(Timer) is TIMER0.
		/// </summary>
		UNKNOWN,
		// Names the chip compilers (068-072) and the editor (076) use.
		[QcText ("Timer1")] One = TIMER1,
		[QcText ("Timer3")] Three = TIMER3,
		[QcText ("Timer2")] Two = TIMER2,
		[QcText ("Timer0")] Zero = TIMER0,
	}
}
