/*
 * Groups voice output settings: a mode, ramping and interpolation, plus one settings object each
 * for PWM, PP, DAC and an external amplifier. Defaults are set by initializers, so a new instance
 * is usable without further setup.
 */
using System;

namespace Quaneno.QCode.Core.Data
{
	public class VoiceOutputConfigure
	{
		public VoiceOutputMode Mode { get; set; }
		public Boolean RampUpDown { get; set; } = true;
		/// <summary>
		/// Get-only properties: each instance creates and owns its sub-objects, which callers can
		/// modify but not replace.
		/// </summary>
		public PWMConfigure PWM { get; } = new PWMConfigure();
		public PPConfigure PP { get; } = new PPConfigure();
		public DACConfigure DAC { get; } = new DACConfigure();
		public ExternalAmplifierControl ExtAMP { get; } = new ExternalAmplifierControl();


		public Int32 Interpolation { get; set; } = 16;
	}

	// 외부 앰프 제어
	public class ExternalAmplifierControl
	{
		public Boolean Enabled { get; set; } = false;
		/// <summary>
		/// Same default pin, PB 15, and active-low level as SoundLocalizationConfigure's control
		/// pin.
		/// </summary>
		public IoPin Pin { get; set; } = new IoPin(Quaneno.Core.MicronPort.PB, 15);
		public ShutDownLevelType ShutDownLevel { get; set; } = ShutDownLevelType.Active_Low;
		/// <summary>
		/// The two waits default to 10 for shutdown and 30 for wake-up.
		/// </summary>
		public Int32 ShutDownWait { get; set; } = 10;
		public Int32 WakeUpWait { get; set; } = 30;
	}

	// DAC 설정
	public class DACConfigure
	{
		public Int32 RampUp { get; set; } = 8;
		public Int32 RampDown { get; set; } = 4;
	}

	// PWM 설정
	public class PWMConfigure
	{
		public PwmCurrentMode Current { get; set; } = PwmCurrentMode.Normal;
		public Int32 SpeakerImpedance { get; set; } = 8;
		public PwmQualityMode Quality { get; set; } = PwmQualityMode.Normal;
		public Boolean Is10Bit { get; set; } = false;
		public Boolean VolumeControl { get; set; } = false;
		public Boolean Buzzer { get; set; } = false;
	}

	// PP 설정
	public class PPConfigure
	{
		public PPGain Gain { get; set; } = PPGain.Gain_83;
	}
}
