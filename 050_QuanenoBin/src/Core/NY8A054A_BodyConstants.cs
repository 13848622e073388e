/*
 * Describes a body directly on AbstractBodyConstants, with a full option list that includes five
 * PWM pins and separate PB input levels. It also sets sink-related pin options and an LVR field at
 * address 6, bit 6. Its only special register picks the PWM1 pin, and configuration version 2 adds
 * a start-up time register spread over two words. NY8A054D and NY8A054E trim and extend these
 * lists.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class NY8A054A_BodyConstants : AbstractBodyConstants
	{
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
					OptionItem.Pwm2OutputPin,
					OptionItem.Pwm3OutputPin,
					OptionItem.Pwm4OutputPin,
					OptionItem.Pwm5OutputPin,
					OptionItem.WDTEvent,
					OptionItem.Timer0Source,
					OptionItem.IrTxCurrent,
					OptionItem.WDTTimeBase,
					OptionItem.NoiseFilter,
					OptionItem.LvrSetting,
					OptionItem.Configuration_Version,
					OptionItem.External_OscillatorClock,
					OptionItem.StartupClock,
					OptionItem.ExternalClockToInstClock,
					OptionItem.ReadOutputData,
					OptionItem.VoltageInputHighLevel,
					OptionItem.VoltageInputLowLevel,
					OptionItem.PBVoltageInputHighLevel,
					OptionItem.PBVoltageInputLowLevel,
					OptionItem.ElxtBackupControl,
					OptionItem.StartUpTime,
					OptionItem.CheckBit
				};
			}
		}

		/// <summary>
		/// NY8A054D takes pull-high, large sink and constant sink out of this list.
		/// </summary>
		public override OptionItem[] PinOptions
		{
			get
			{
				return new[]
				{
					OptionItem.InstructionClock,
					OptionItem.Reset,
					OptionItem.PullHighResistor,
					OptionItem.ComparatorInput,
					OptionItem.LargeSink,
					OptionItem.ConstantSink,
				};
			}
		}

		/// <summary>
		/// An eight-bit field at address 6 starting at bit 6, with voltages from NY8A054ALvrList.
		/// NY8A054E shortens it to seven bits.
		/// </summary>
		public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
		{
			return new Register<VoltageType>(VoltageType.V18, new NY8A054ALvrList().GetLvrVoltageList(ver, osc, instruction), address: 6,
				startBit: 6, length: 8);
		}

		/// <summary>
		/// For configuration version 2, start-up time joins two bits at address 6 (bits 2 and 3)
		/// with bit 6 of address 7 to give eight codes. Codes 0 to 3 all mean SU140, then 4 is
		/// SM288, 5 is SM72, 6 is SM4_5 and 7 is SM18.
		/// </summary>
		public override Tuple<int, Tuple<OptionItem, BaseRegister>[]>[] GetConfigurationVersionSpecialRegister
		{
			get
			{
				return new[]
				{
					Tuple.Create(2, new[]
					{
						Tuple.Create<OptionItem, BaseRegister>(OptionItem.StartUpTime,
							new MultiRegister<TimeType>(TimeType.SM18, new Dictionary<int, TimeType>
							{
								{0, TimeType.SU140},
								{1, TimeType.SU140},
								{2, TimeType.SU140},
								{3, TimeType.SU140},
								{4, TimeType.SM288},
								{5, TimeType.SM72},
								{6, TimeType.SM4_5},
								{7, TimeType.SM18},
							}, new IntRegister(address: 6, startBit: 2, length: 2), new IntRegister(address: 7, startBit: 6, length: 1)))
					}),
				};
			}
		}

		public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
		{
			get
			{
				return new[]
				{
					PWM1OutputPin,
				};
			}
		}

		/// <summary>
		/// Bit 4 of address 12: 0 selects PB3 and 1 selects PA4.
		/// </summary>
		protected Tuple<OptionItem, BaseRegister> PWM1OutputPin
		{
			get
			{
				return Tuple.Create<OptionItem, BaseRegister>(OptionItem.PwmOutputPin, new Register<PinType>(PinType.PA4, new Dictionary<int, PinType>
				{
					{0, PinType.PB3},
					{1, PinType.PA4},
				}, address: 12, startBit: 4, length: 1));
			}
		}
	}
}
