/*
 * Describes a body directly on AbstractBodyConstants, with fixed lists of chip options and pin
 * options, an LVR register and input-level registers. GetSpecialRegister gives the normal mapping
 * of the TTL/CMOS selection bits. GetConfigurationVersionSpecialRegister supplies replacement
 * entries keyed by configuration version 3, in which both values of each bit read as CMOS.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;

namespace Quaneno.Bin.Core
{
	internal class NY8A053B_BodyConstants : AbstractBodyConstants
	{
		/// <summary>
		/// This is a complete list rather than an extension of a base list, so any option this body
		/// supports has to appear here.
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
		/// Uses NY8A056ALvrList, the same table NY8A053D uses, with the field at address 5, bit 0,
		/// eight bits long.
		/// </summary>
		public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
		{
			return new Register<VoltageType>(VoltageType.V18,
				new NY8A056ALvrList().GetLvrVoltageList(ver, osc, instruction), address: 5, startBit: 0, length: 8);
		}

		/// <summary>
		/// The two input-level bits sit side by side at address 7: bit 4 for the low level and bit
		/// 5 for the high level. In each, 1 means TTL and 0 means CMOS.
		/// </summary>
		public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
		{
			get
			{
				return new[]
				{
					Tuple.Create<OptionItem, BaseRegister>(OptionItem.VoltageInputLowLevel, new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>
					{
					    {1, InputVoltageLevel.TTL_LowLevel},
					    {0, InputVoltageLevel.CMOS_LowLevel},
					}, address: 7, startBit: 4, length: 1)),
					Tuple.Create<OptionItem, BaseRegister>(OptionItem.VoltageInputHighLevel, new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>
					{
					    {1, InputVoltageLevel.TTL_HighLevel},
					    {0, InputVoltageLevel.CMOS_HighLevel},
					}, address: 7, startBit: 5, length: 1)),
				};
			}
		}

		/// <summary>
		/// These entries are keyed by configuration version 3 and cover the same two bits as
		/// GetSpecialRegister, but both 0 and 1 map to CMOS. For example, a stored 1 at bit 4 reads
		/// as CMOS_LowLevel rather than TTL_LowLevel.
		/// </summary>
		public override Tuple<int, Tuple<OptionItem, BaseRegister>[]>[] GetConfigurationVersionSpecialRegister
		{
			get
			{
				return new[] { Tuple.Create(3, new[]
				{
					Tuple.Create<OptionItem, BaseRegister>(OptionItem.VoltageInputLowLevel, new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>
					{
					    {1, InputVoltageLevel.CMOS_LowLevel},
					    {0, InputVoltageLevel.CMOS_LowLevel},
					}, address: 7, startBit: 4, length: 1)),
					Tuple.Create<OptionItem, BaseRegister>(OptionItem.VoltageInputHighLevel, new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>
					{
					    {1, InputVoltageLevel.CMOS_HighLevel},
					    {0, InputVoltageLevel.CMOS_HighLevel},
					}, address: 7, startBit: 5, length: 1)),
				})};
			}
		}
	}
}
