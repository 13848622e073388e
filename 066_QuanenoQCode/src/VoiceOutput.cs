/*
 * Voice output kinds marked as [Flags]. PWM, DAC and PP are the bits 1, 2 and 4, and PWM_DAC
 * combines two of them.
 */
using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode
{
	[Flags]
	enum VoiceOutput
	{
		/// <summary>
		/// NOT_SET is -1, which has all bits set, so NOT_SET.HasFlag(PWM) is true because (-1 &amp;
		/// 1) == 1.
		/// </summary>
		[QcText ("Unknown")]
		NOT_SET = -1,

		[QcText ("PWM")]
		PWM = 1,

		[QcText ("DAC")]
		DAC = 2,

		[QcText ("PWM+DAC")]
		PWM_DAC = PWM | DAC,

		[QcText ("Push-Pull")]
		PP = 4,
		// Names the chip compilers (068-072) and the editor (076) use.
		AudioDac = 5,
		AudioOut = 6,
		BOTH = 7,
		Cvsd = 8,
		Decrease = 9,
		ENABLE = 10,
		FixClock62K5Hz = 11,
		Increase = 12,
		No = 13,
		None = 14,
		NySeries = 15,
		OP_AMP = 16,
		ParallelPort = 17,
		Push = 18,
		Pwm8 = 19,
		PwmSpi = 20,
		RtcTick = 21,
		Same = 22,
		single_wire = 23,
		Speaker = 24,
		SPI = 25,
		SPK = 26,
		SPKA = 27,
		Undefined = 28,
		Unspecified = 29,
		vip_single_wire = 30,
		vip_speaker = 31,
		Voltage = 32,
		/// <summary>
		/// These aliases share existing values, and where marked they repeat the same texts.
		/// </summary>
		Both = BOTH,
		[QcText ("DAC")] D_A_ = DAC,
		[QcText ("DAC")] Dac = DAC,
		[QcText ("PWM")] Pwm = PWM,
		[QcText ("PWM+DAC")] PWM_D_A_ = PWM_DAC,
		[QcText ("PWM+DAC")] PWMDAC = PWM_DAC,
		speaker = Speaker,
		Spi = SPI,
	}
}
