/*
 * Describes a body directly on AbstractBodyConstants, with fixed option and pin-option lists and
 * an LVR register but no special registers of its own. NY8A053E builds on this class.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class NY8A053D_BodyConstants : AbstractBodyConstants
	{
		/// <summary>
		/// Unlike NY8A053B, this list offers the high and low input-level options and leaves out IR
		/// TX current and the noise filter.
		/// </summary>
		public override OptionItem[] Options
		{
			get
			{
				return new[]
				{
					OptionItem.Voltage,
					OptionItem.HighOscillatorFrequency,
					OptionItem.LowOscillatorFrequency,
					OptionItem.OscillatorClock,
					OptionItem.InstructionClock,
					OptionItem.WDT,
					OptionItem.PwmOutputPin,
					OptionItem.BuzzerOutputPin,
					OptionItem.VoltageInputHighLevel,
					OptionItem.VoltageInputLowLevel,
					OptionItem.WDTEvent,
					OptionItem.Timer0Source,
					OptionItem.WDTTimeBase,
					OptionItem.LvrSetting,
					OptionItem.Configuration_Version,
					OptionItem.External_OscillatorClock,
					OptionItem.StartupClock,
					OptionItem.ExternalClockToInstClock,
					OptionItem.ReadOutputData,
					OptionItem.ElxtBackupControl,
					OptionItem.StartUpTime,
					OptionItem.CheckBit
				};
			}
		}

		public override OptionItem[] PinOptions
		{
			get
			{
				return new[]
				{
					OptionItem.InstructionClock,
					OptionItem.Reset,
					OptionItem.PWM,
					OptionItem.BUZEN
				};
			}
		}

		/// <summary>
		/// Uses the same NY8A056ALvrList table and field position as NY8A053B: address 5, bit 0,
		/// eight bits.
		/// </summary>
		public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
		{
			return new Register<VoltageType>(VoltageType.V18,
				new NY8A056ALvrList().GetLvrVoltageList(ver, osc, instruction), address: 5, startBit: 0, length: 8);
		}
	}
}
