/*
 * Extends the NY8A053D body with PWM resolution, Schmitt-trigger input, extra PWM pins and
 * comparator input, and moves the LVR field to address 6, bit 6. Its special registers map the
 * buzzer and PWM pins. The two main outputs are each decoded from two bits in different words,
 * while PWM2 to PWM4 each use one bit of address 12.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class NY8A053E_BodyConstants : NY8A053D_BodyConstants
	{
		public override OptionItem[] Options
		{
			get
			{
				return OptionsAddSynthesis(base.Options, new[]
				{
					OptionItem.InputVoltageSchmittTrigger,
					OptionItem.ElxtBackupControl,
					OptionItem.PWMResolution,
					OptionItem.Pwm2OutputPin,
					OptionItem.Pwm3OutputPin,
					OptionItem.Pwm4OutputPin
				});
			}
		}

		public override OptionItem[] PinOptions
		{
			get
			{
				return OptionsAddSynthesis(base.PinOptions, new[]
				{
					OptionItem.ComparatorInput
				});
			}
		}

		/// <summary>
		/// NY8A052E inherits this field position but swaps in its own voltage table.
		/// </summary>
		public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
		{
			return new Register<VoltageType>(VoltageType.V18,
				new NY8A053ELvrList().GetLvrVoltageList(ver, osc, instruction), address: 6, startBit: 6, length: 8);
		}


		/// <summary>
		/// Returns only the five pin-selection entries, with no input-level or LVR entries among
		/// them.
		/// </summary>
		public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
		{
			get
			{
				return new[]
				{
					BuzzreOutputPin,
					PWMOutputPin,
					PWM2OutputPin,
					PWM3OutputPin,
					PWM4OutputPin,
				};
			}
		}

		/// <summary>
		/// Combines bit 4 of address 12 with bit 0 of address 1 into a value from 0 to 3. Only 2
		/// selects PB2; every other combination leaves the buzzer on PB7. PWMOutputPin shares the
		/// address-12 bit.
		/// </summary>
		protected Tuple<OptionItem, BaseRegister> BuzzreOutputPin
		{
			get
			{
				return Tuple.Create<OptionItem, BaseRegister>(OptionItem.BuzzerOutputPin, new MultiRegister<PinType>(PinType.PB7, new Dictionary<int, PinType>
				{
					{0, PinType.PB7},
					{1, PinType.PB7},
					{2, PinType.PB2},
					{3, PinType.PB7},
				}, 
				new IntRegister(address: 12, startBit: 4, length: 1),
				new IntRegister(address: 1, startBit: 0, length: 1)
				));
			}
		}

		/// <summary>
		/// Pairs the shared bit 4 of address 12 with bit 13 of address 0. Combined value 2 selects
		/// PB2, and the other three select PB6.
		/// </summary>
		protected Tuple<OptionItem, BaseRegister> PWMOutputPin
		{
			get
			{
				return Tuple.Create<OptionItem, BaseRegister>(OptionItem.PwmOutputPin, new MultiRegister<PinType>(PinType.PB6, new Dictionary<int, PinType>
				{
					{0, PinType.PB6},
					{1, PinType.PB6},
					{2, PinType.PB2},
					{3, PinType.PB6},
				},
				new IntRegister(address: 12, startBit: 4, length: 1),
				new IntRegister(address: 0, startBit: 13, length: 1)
				));
			}
		}

		/// <summary>
		/// Bit 5 of address 12: 0 gives PA0 and 1 gives PA1.
		/// </summary>
		protected Tuple<OptionItem, BaseRegister> PWM2OutputPin
		{
			get
			{
				return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm2OutputPin, new Register<PinType>(PinType.PA1, new Dictionary<int, PinType>
				{
					{0, PinType.PA0},
					{1, PinType.PA1},
				}, address: 12, startBit: 5, length: 1));
			}
		}

		/// <summary>
		/// Bit 6 of address 12: 0 gives PA3 and 1 gives PB1.
		/// </summary>
		protected Tuple<OptionItem, BaseRegister> PWM3OutputPin
		{
			get
			{
				return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm3OutputPin, new Register<PinType>(PinType.PB1, new Dictionary<int, PinType>
				{
					{0, PinType.PA3},
					{1, PinType.PB1},
				}, address: 12, startBit: 6, length: 1));
			}
		}

		/// <summary>
		/// Bit 7 of address 12: 0 gives PA2 and 1 gives PB0.
		/// </summary>
		protected Tuple<OptionItem, BaseRegister> PWM4OutputPin
		{
			get
			{
				return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm4OutputPin, new Register<PinType>(PinType.PB0, new Dictionary<int, PinType>
				{
					{0, PinType.PA2},
					{1, PinType.PB0},
				}, address: 12, startBit: 7, length: 1));
			}
		}
	}
}
