using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode
{
	/// <summary>
	/// Flags: PWM_DAC equals 3, the OR of PWM and DAC, and NOT_SET as -1 has every bit set, so bit
	/// tests against it are always true.
	/// </summary>
	[Flags]
	enum VoiceOutput
	{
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
	}
}
