/*
 * Describes, for one chip map, where each configuration option sits in the option data and how its
 * raw code maps to a named setting. The constructor fills the inherited indexer of
 * BaseOptionRegister with one entry per OptionItem: a Register for a single field, or a
 * MultiRegister that joins several IntRegister pieces into one code. Each entry takes a default
 * value first, then a dictionary from raw code to setting, then its position numbers. In every
 * single-field entry the last number is just wide enough for the largest key: 1 for keys up to 1,
 * 2 for keys up to 3 and 3 for keys up to 7.
 */
using System.Collections.Generic;

using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
	/// <summary>
	/// Holds no state of its own beyond what the base class keeps; every entry is set once in the
	/// constructor.
	/// </summary>
	internal class Map_NY8B_OptionRegister : BaseOptionRegister
	{
		internal Map_NY8B_OptionRegister()
			: base()
		{
			// Code 2 has no entry, so only 0, 1 and 3 name a voltage; the default V50 is the value
			// stored under code 3.
			this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V50, new Dictionary<int, VoltageType>
			{
				{ 0, VoltageType.V30 },
				{ 1, VoltageType.V45 },
				{ 3, VoltageType.V50 }
			}, 9, 0, 2);

			// Codes 0 and 3 both give I_HRC, so two different raw codes read back as the same
			// setting.
			this[OptionItem.HighOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_HRC, new Dictionary<int, OscillatorType>
			{
				{ 0, OscillatorType.I_HRC },
				{ 1, OscillatorType.E_HXT },
				{ 2, OscillatorType.E_XT },
				{ 3, OscillatorType.I_HRC }
			}, 0, 0, 2);

			this[OptionItem.LowOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_LRC, new Dictionary<int, OscillatorType>
			{
				{ 0, OscillatorType.I_LRC },
				{ 1, OscillatorType.E_LXT }
			}, 0, 2, 1);

			// Codes 0 to 5 step from M20 down to M1, code 6 has no entry, and code 7 gives M2, the
			// same value as code 4 and the default.
			this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(OscillatorClockType.M2, new Dictionary<int, OscillatorClockType>
			{
				{ 0, OscillatorClockType.M20 },
				{ 1, OscillatorClockType.M16 },
				{ 2, OscillatorClockType.M8 },
				{ 3, OscillatorClockType.M4 },
				{ 4, OscillatorClockType.M2 },
				{ 5, OscillatorClockType.M1 },
				{ 7, OscillatorClockType.M2 }
			}, 0, 3, 3);

			this[OptionItem.InstructionClock] = new Register<InstructionClockType>(InstructionClockType.T4, new Dictionary<int, InstructionClockType>
			{
				{ 0, InstructionClockType.T4 },
				{ 1, InstructionClockType.T2 }
			}, 0, 7, 1);

			this[OptionItem.WDT] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>
			{
				{ 0, SwitchType.Disabled },
				{ 1, SwitchType.Enabled }
			}, 0, 8, 1);

			this[OptionItem.VoltageInputLowLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>
			{
				{ 0, InputVoltageLevel.TTL_LowLevel },
				{ 1, InputVoltageLevel.CMOS_LowLevel }
			}, 12, 0, 1);

			this[OptionItem.VoltageInputHighLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>
			{
				{ 0, InputVoltageLevel.TTL_HighLevel },
				{ 1, InputVoltageLevel.CMOS_HighLevel }
			}, 12, 1, 1);

			this[OptionItem.WDTEvent] = new Register<WDTEventType>(WDTEventType.Interrupt, new Dictionary<int, WDTEventType>
			{
				{ 0, WDTEventType.Interrupt },
				{ 1, WDTEventType.Reset }
			}, 0, 9, 1);

			this[OptionItem.Timer0Source] = new Register<Timer0SourceType>(Timer0SourceType.External, new Dictionary<int, Timer0SourceType>
			{
				{ 0, Timer0SourceType.External },
				{ 1, Timer0SourceType.Internal }
			}, 0, 10, 1);

			this[OptionItem.IrTxCurrent] = new Register<IrCurrentType>(IrCurrentType.Normal, new Dictionary<int, IrCurrentType>
			{
				{ 0, IrCurrentType.Normal },
				{ 1, IrCurrentType.Large }
			}, 0, 12, 1);

			this[OptionItem.WDTTimeBase] = new Register<TimeType>(TimeType.SM18, new Dictionary<int, TimeType>
			{
				{ 0, TimeType.SM250 },
				{ 1, TimeType.SM60 },
				{ 2, TimeType.SM3_5 },
				{ 3, TimeType.SM15 }
			}, 6, 4, 2);

			// Unlike WDT and the other switch entries here, code 0 means Enabled and code 1 means
			// Disabled.
			this[OptionItem.NoiseFilter] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>
			{
				{ 0, SwitchType.Enabled },
				{ 1, SwitchType.Disabled }
			}, 7, 9, 1);

			// The two pieces are each 1 wide, giving codes 0 to 3, and each code has its own
			// setting.
			this[OptionItem.LvrSetting] = new MultiRegister<LvrSettingType>(LvrSettingType.RegisterControl, new Dictionary<int, LvrSettingType>
			{
				{ 0, LvrSettingType.OperationModeOnHaltModeOff },
				{ 1, LvrSettingType.RegisterControlHaltModeOff },
				{ 2, LvrSettingType.AlwaysOn },
				{ 3, LvrSettingType.RegisterControl },
			}, new IntRegister[]
			{
				new IntRegister(7, 12, 1),
				new IntRegister(12, 13, 1)
			});

			this[OptionItem.StartupClock] = new Register<StartupClockType>(StartupClockType.HighOscillatorFrequency, new Dictionary<int, StartupClockType>
			{
				{ 0, StartupClockType.LowOscillatorFrequency },
				{ 1, StartupClockType.HighOscillatorFrequency }
			}, 8, 6, 1);

			this[OptionItem.ExternalClockToInstClock] = new Register<ExternalClockToInstClockType>(ExternalClockToInstClockType.Sync, new Dictionary<int, ExternalClockToInstClockType>
			{
				{ 0, ExternalClockToInstClockType.Async },
				{ 1, ExternalClockToInstClockType.Sync }
			}, 8, 9, 1);

			this[OptionItem.ReadOutputData] = new Register<ReadOutputDataType>(ReadOutputDataType.IoPort, new Dictionary<int, ReadOutputDataType>
			{
				{ 0, ReadOutputDataType.Register },
				{ 1, ReadOutputDataType.IoPort }
			}, 8, 10, 1);

			this[OptionItem.ElxtBackupControl] = new Register<ExternalCrystalOscillatorBackupDisableType>(ExternalCrystalOscillatorBackupDisableType.Auto, new Dictionary<int, ExternalCrystalOscillatorBackupDisableType>
			{
				{ 0, ExternalCrystalOscillatorBackupDisableType.Register },
				{ 1, ExternalCrystalOscillatorBackupDisableType.Auto }
			}, 8, 12, 1);

			// The pieces are 2 and 1 wide, giving 3 bits and so codes 0 to 7, which matches the
			// eight keys. Codes 0 to 3 all read as SU140, and the default SM18 is the value under
			// code 7.
			this[OptionItem.StartUpTime] = new MultiRegister<TimeType>(TimeType.SM18, new Dictionary<int, TimeType>
			{
				{ 0, TimeType.SU140 },
				{ 1, TimeType.SU140 },
				{ 2, TimeType.SU140 },
				{ 3, TimeType.SU140 },
				{ 4, TimeType.SM288 },
				{ 5, TimeType.SM72 },
				{ 6, TimeType.SM4_5 },
				{ 7, TimeType.SM18 },
			}, new IntRegister[]
			{
				new IntRegister(6, 2, 2),
				new IntRegister(7, 6, 1)
			});

			// Maps every code from 0 to 255 to the same byte, so CheckBit reports the raw combined
			// code rather than a named setting.
			var keys = new Dictionary<int, byte>();

			// The counter is a ushort so it can reach 256 and end the loop; a byte counter would
			// wrap from 255 to 0 and never stop.
			for (ushort i = 0; i < 0xFF+1; i++)
			{
				keys.Add(i, (byte)i);
			}

			// Joins five pieces, three 1 wide and two 2 wide, 7 bits in all, so every code they
			// can form is a key in the identity map; the default is 0x00.
			this[OptionItem.CheckBit] = new MultiRegister<byte>(0x00, keys, new IntRegister[]
			{
				new IntRegister(7, 3, 1),
				new IntRegister(8, 11, 1),
				new IntRegister(8, 13, 1),
				new IntRegister(14, 12, 2),
				new IntRegister(15, 12, 2)
			});

			// Code 0 turns the load capacitance off; codes 1 to 7 rise from PF60 up to PF125,
			// which is also the default.
			this[OptionItem.ElxtLoadCapacitance] = new Register<Capacitance>(Capacitance.PF125, new Dictionary<int, Capacitance>
			{
				{ 0, Capacitance.Disabled},
				{ 1, Capacitance.PF60},
				{ 2, Capacitance.PF70},
				{ 3, Capacitance.PF80},
				{ 4, Capacitance.PF90},
				{ 5, Capacitance.PF100},
				{ 6, Capacitance.PF110},
				{ 7, Capacitance.PF125},
			}, 12, 7, 3);

			// Uses the same three numbers, 0, 3 and 3, as OscillatorClock. Codes 6 and 7 repeat
			// T116 and T132 from codes 4 and 5.
			this[OptionItem.HighIRCFrequencyDivider] = new Register<DivideType>(DivideType.T14, new Dictionary<int, DivideType>
			{
				{ 0, DivideType.T11},
				{ 1, DivideType.T12},
				{ 2, DivideType.T14},
				{ 3, DivideType.T18},
				{ 4, DivideType.T116},
				{ 5, DivideType.T132},
				{ 6, DivideType.T116},
				{ 7, DivideType.T132},
			}, 0, 3, 3);

			this[OptionItem.InputVoltageSchmittTrigger] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>
			{
				{ 0, SwitchType.Disabled },
				{ 1, SwitchType.Enabled }
			}, 7, 5, 1);

			this[OptionItem.EEPROMWriteMode] = new Register<EEPROMWriteMode>(EEPROMWriteMode.OneByte, new Dictionary<int, EEPROMWriteMode>
			{
				{ 0, EEPROMWriteMode.ContinuousWrite },
				{ 1, EEPROMWriteMode.OneByte }
			}, 10, 6, 1);

			this[OptionItem.PinInherit] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>
			{
				{ 0, SwitchType.Disabled },
				{ 1, SwitchType.Enabled }
			}, 12, 11, 1);

			this[OptionItem.LowDropoutRegulator] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>
			{
				{ 0, SwitchType.Disabled },
				{ 1, SwitchType.Enabled }
			}, 5, 1, 1);
		}
	}
}
