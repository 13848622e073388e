/*
 * Builds the option table for the NY8T-suffix IC. The constructor fills the base class indexer
 * with one entry per OptionItem. Each entry pairs a leading value with a table from integer codes
 * to enum values and with one or more integer triples. Most options use Register<T> with a single
 * triple. LvrSetting, StartUpTime and CheckBit use MultiRegister<T>, whose several IntRegister
 * parts feed one code that is looked up in a single shared table. Every entry is built once, in
 * constructor order, and nothing here reads the entries back.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    /// <summary>
    /// NY8T 後綴IC OPTION 映射
    /// </summary>
    class Map_NY8T_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// No OptionItem key is assigned twice in this constructor. In every Register entry, the
        /// last integer fits the table's codes. It is 1 where the codes are 0–1, 2 where they reach
        /// 3, and 3 where they reach 7, which is the number of bits those codes need.
        /// </summary>
        internal Map_NY8T_OptionRegister()
        {
            // Code 2 has no entry, so only codes 0, 1 and 3 name a voltage. The leading value V50
            // is the one code 3 gives. No other triple in this table is led by 9.
            this[OptionItem.Voltage] = new Register<VoltageType>(
                   VoltageType.V50,
                   new System.Collections.Generic.Dictionary<int, VoltageType>()
                    {
                        {
                            0,
                            VoltageType.V30
                        },
                        {
                            1,
                            VoltageType.V45
                        },
                        {
                            3,
                            VoltageType.V50
                        }
                    },
                9,
                0,
                2
               );
            // Codes 0 and 3 both give I_HRC, which is also the leading value, so only codes 1 and
            // 2 select E_HXT or E_XT.
            this[OptionItem.HighOscillatorFrequency] = new Register<OscillatorType>(
                OscillatorType.I_HRC,
                new System.Collections.Generic.Dictionary<int, OscillatorType>()
                {
                    {
                        0,
                        OscillatorType.I_HRC
                    },
                    {
                        1,
                        OscillatorType.E_HXT
                    },
                    {
                        2,
                        OscillatorType.E_XT
                    },
                    {
                        3,
                        OscillatorType.I_HRC
                    },
                },
                0,
                0,
                2
               );
            // This entry shares the leading 0 with HighOscillatorFrequency. Its second integer 2
            // equals that entry's second integer 0 plus its last integer 2, so the two spans sit
            // side by side without overlapping.
            this[OptionItem.LowOscillatorFrequency] = new Register<OscillatorType>(
                    OscillatorType.I_LRC,
                    new System.Collections.Generic.Dictionary<int, OscillatorType>()
                    {
                        {
                            0,
                            OscillatorType.I_LRC
                        },
                        {
                            1,
                            OscillatorType.E_LXT
                        },
                    },
                    0,
                    2,
                    1
                );
            // Code 6 has no entry. Code 7 repeats M2, which code 4 and the leading value also
            // give. As an example, code 3 gives M4 and code 5 gives M1. The last integer, 3,
            // leaves room for codes 0 to 7.
            this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(
                   OscillatorClockType.M2,
                   new System.Collections.Generic.Dictionary<int, OscillatorClockType>()
                    {
                        {
                            0,
                            OscillatorClockType.M20
                        },
                        {
                            1,
                            OscillatorClockType.M16
                        },
                        {
                            2,
                            OscillatorClockType.M8
                        },
                        {
                            3,
                            OscillatorClockType.M4
                        },
                        {
                            4,
                            OscillatorClockType.M2
                        },
                        {
                            5,
                            OscillatorClockType.M1
                        },
                        {
                            7,
                            OscillatorClockType.M2
                        },
                    },
                    0,
                    3,
                    3
                   );
            // Within leading 0, the second integers are 0, 2, 3, 7, 8, 9 and 10. OscillatorClock
            // ends at 3 + 3 = 6, so the value 6 is the one spot not taken by any entry in this
            // group.
            this[OptionItem.InstructionClock] = new Register<InstructionClockType>(
                   InstructionClockType.T4,
                   new System.Collections.Generic.Dictionary<int, InstructionClockType>()
                    {
                        {
                            0,
                            InstructionClockType.T4
                        },
                        {
                            1,
                            InstructionClockType.T2
                        },
                    },
                    0,
                    7,
                    1
                );
            // This is a plain two-code switch where 1 enables. NoiseFilter further down reverses
            // this polarity.
            this[OptionItem.WDT] = new Register<SwitchType>(
                   SwitchType.Enabled,
                   new System.Collections.Generic.Dictionary<int, SwitchType>()
                    {
                        {
                            0,
                            SwitchType.Disabled
                        },
                        {
                            1,
                            SwitchType.Enabled
                        },
                    },
                    0,
                    8,
                    1
                );
            // Code 0 gives Interrupt, which matches the leading value, and code 1 gives Reset.
            this[OptionItem.WDTEvent] = new Register<WDTEventType>(
                   WDTEventType.Interrupt,
                   new System.Collections.Generic.Dictionary<int, WDTEventType>()
                    {
                        {
                            0,
                            WDTEventType.Interrupt
                        },
                        {
                            1,
                            WDTEventType.Reset
                        },
                    },
                    0,
                    9,
                    1
                );
            // This is the first entry led by 7. The others are NoiseFilter (7, 9, 1), a
            // StartUpTime part (7, 6, 1), an LvrSetting part (7, 12, 1) and a CheckBit part (7, 3,
            // 1), and all of them have different second integers.
            this[OptionItem.InputVoltageSchmittTrigger] = new Register<SwitchType>(
                   SwitchType.Enabled,
                   new System.Collections.Generic.Dictionary<int, SwitchType>()
                    {
                        {
                            0,
                            SwitchType.Disabled
                        },
                        {
                            1,
                            SwitchType.Enabled
                        },
                    },
                    7,
                    5,
                    1
                );
            // VoltageInputLowLevel and VoltageInputHighLevel share the leading 12 and take second
            // integers 0 and 1. Each level therefore has its own code, and the two can differ. For
            // example, codes 0 and 1 give CMOS low with TTL high.
            this[OptionItem.VoltageInputLowLevel] = new Register<InputVoltageLevel>(
                   InputVoltageLevel.TTL_LowLevel,
                   new System.Collections.Generic.Dictionary<int, InputVoltageLevel>()
                    {
                        {
                            0,
                            InputVoltageLevel.CMOS_LowLevel
                        },
                        {
                            1,
                            InputVoltageLevel.TTL_LowLevel
                        },
                    },
                    12,
                    0,
                    1
                );
            this[OptionItem.VoltageInputHighLevel] = new Register<InputVoltageLevel>(
                   InputVoltageLevel.TTL_HighLevel,
                   new System.Collections.Generic.Dictionary<int, InputVoltageLevel>()
                    {
                        {
                            0,
                            InputVoltageLevel.CMOS_HighLevel
                        },
                        {
                            1,
                            InputVoltageLevel.TTL_HighLevel
                        },
                    },
                    12,
                    1,
                    1
                );
            // Code 0 gives External, which matches the leading value, and code 1 gives Internal.
            this[OptionItem.Timer0Source] = new Register<Timer0SourceType>(
                   Timer0SourceType.External,
                   new System.Collections.Generic.Dictionary<int, Timer0SourceType>()
                    {
                        {
                            0,
                            Timer0SourceType.External
                        },
                        {
                            1,
                            Timer0SourceType.Internal
                        },
                    },
                    0,
                    10,
                    1
                );
            // The four codes fill the 2-wide triple (6, 4, 2). This entry shares the leading 6
            // with StartUpTime's (6, 2, 2) part, and their second integers do not collide.
            this[OptionItem.WDTTimeBase] = new Register<TimeType>(
                   TimeType.SM18,
                   new System.Collections.Generic.Dictionary<int, TimeType>()
                    {
                        {
                            0,
                            TimeType.SM250
                        },
                        {
                            1,
                            TimeType.SM60
                        },
                        {
                            2,
                            TimeType.SM3_5
                        },
                        {
                            3,
                            TimeType.SM15
                        },
                    },
                    6,
                    4,
                    2
                );
            // Two single-width parts from different groups, (7, 12, 1) and (12, 13, 1), add up to
            // a two-wide code from 0 to 3. Code 3 gives RegisterControl, the leading value, and
            // code 2 gives AlwaysOn.
            this[OptionItem.LvrSetting] = new MultiRegister<LvrSettingType>(
                   LvrSettingType.RegisterControl,
                   new System.Collections.Generic.Dictionary<int, LvrSettingType>()
                    {
                        {
                            0,
                            LvrSettingType.OperationModeOnHaltModeOff
                        },
                        {
                            1,
                            LvrSettingType.RegisterControlHaltModeOff
                        },
                        {
                            2,
                            LvrSettingType.AlwaysOn
                        },
                        {
                            3,
                            LvrSettingType.RegisterControl
                        },
                    },
                    new IntRegister(7, 12, 1),
                    new IntRegister(12, 13, 1)
                );
            // Leading 8 also holds ExternalClockToInstClock (8, 9, 1), ReadOutputData (8, 10, 1),
            // ElxtBackupControl (8, 12, 1) and two CheckBit parts at (8, 11, 1) and (8, 13, 1).
            // Within this group, second integers 6 and 9 through 13 are all in use, each once.
            this[OptionItem.StartupClock] = new Register<StartupClockType>(
                   StartupClockType.HighOscillatorFrequency,
                   new System.Collections.Generic.Dictionary<int, StartupClockType>()
                    {
                        {
                            0,
                            StartupClockType.LowOscillatorFrequency
                        },
                        {
                            1,
                            StartupClockType.HighOscillatorFrequency
                        },
                    },
                    8,
                    6,
                    1
                );
            this[OptionItem.ExternalClockToInstClock] = new Register<ExternalClockToInstClockType>(
                   ExternalClockToInstClockType.Sync,
                   new System.Collections.Generic.Dictionary<int, ExternalClockToInstClockType>()
                    {
                        {
                            0,
                            ExternalClockToInstClockType.Async
                        },
                        {
                            1,
                            ExternalClockToInstClockType.Sync
                        },
                    },
                    8,
                    9,
                    1
                );
            // Code 0 gives Register and code 1 gives IoPort, which is the leading value.
            this[OptionItem.ReadOutputData] = new Register<ReadOutputDataType>(
                   ReadOutputDataType.IoPort,
                   new System.Collections.Generic.Dictionary<int, ReadOutputDataType>()
                    {
                        {
                            0,
                            ReadOutputDataType.Register
                        },
                        {
                            1,
                            ReadOutputDataType.IoPort
                        },
                    },
                    8,
                    10,
                    1
                );
            // The parts (6, 2, 2) and (7, 6, 1) have widths adding to 3, so the combined code runs
            // from 0 to 7. Codes 0–3 all give SU300, so only codes 4–7 pick SM288, SM72, SM4_5 or
            // SM18. The leading value SM18 is code 7.
            this[OptionItem.StartUpTime] = new MultiRegister<TimeType>(
                   TimeType.SM18,
                   new System.Collections.Generic.Dictionary<int, TimeType>()
                   {
                        {
                            0,
                            TimeType.SU300
                        },
                        {
                            1,
                            TimeType.SU300
                        },
                        {
                            2,
                            TimeType.SU300
                        },
                        {
                            3,
                            TimeType.SU300
                        },
                        {
                            4,
                            TimeType.SM288
                        },
                        {
                            5,
                            TimeType.SM72
                        },
                        {
                            6,
                            TimeType.SM4_5
                        },
                        {
                            7,
                            TimeType.SM18
                        },
                   },
                   new IntRegister(6, 2, 2),
                   new IntRegister(7, 6, 1)
                );
            // Code 1 gives OneByte, the leading value, and code 0 gives ContinuousWrite.
            this[OptionItem.EEPROMWriteMode] = new Register<EEPROMWriteMode>(
                EEPROMWriteMode.OneByte,
                new System.Collections.Generic.Dictionary<int, EEPROMWriteMode>()
                {
                        {
                            0,
                            EEPROMWriteMode.ContinuousWrite
                        },
                        {
                            1,
                            EEPROMWriteMode.OneByte
                        },
                },
                12,
                9,
                1
               );
            // Polarity is reversed compared with the other switches: code 0 gives Enabled and code
            // 1 gives Disabled. The leading Enabled value therefore matches code 0.
            this[OptionItem.NoiseFilter] = new Register<SwitchType>(
                   SwitchType.Enabled,
                   new System.Collections.Generic.Dictionary<int, SwitchType>()
                    {
                        {
                            0,
                            SwitchType.Enabled
                        },
                        {
                            1,
                            SwitchType.Disabled
                        },
                    },
                    7,
                    9,
                    1
                );
            // Code 0 gives Register and code 1 gives Auto, which is the leading value.
            this[OptionItem.ElxtBackupControl] = new Register<ExternalCrystalOscillatorBackupDisableType>(
                   ExternalCrystalOscillatorBackupDisableType.Auto,
                   new System.Collections.Generic.Dictionary<int, ExternalCrystalOscillatorBackupDisableType>()
                    {
                        {
                            0,
                            ExternalCrystalOscillatorBackupDisableType.Register
                        },
                        {
                            1,
                            ExternalCrystalOscillatorBackupDisableType.Auto
                        },
                    },
                    8,
                    12,
                    1
                );
            // Of the four codes, only 3 gives Enabled, which is the leading value. Codes 0, 1 and
            // 2 all give Disabled, so any code with either of its two bits clear turns this option
            // off.
            this[OptionItem.InSystemPrograming] = new Register<SwitchType>(
                   SwitchType.Enabled,
                   new System.Collections.Generic.Dictionary<int, SwitchType>()
                    {
                        {
                            0,
                            SwitchType.Disabled
                        },
                        {
                            1,
                            SwitchType.Disabled
                        },
                        {
                            2,
                            SwitchType.Disabled
                        },
                        {
                            3,
                            SwitchType.Enabled
                        },
                    },
                    15,
                    10,
                    2
                );
            // This is an identity table: every code from 0 to 255 maps to the same number as a
            // byte, so CheckBit yields its raw code instead of an enum value.
            System.Collections.Generic.Dictionary<int, byte> bitData = new System.Collections.Generic.Dictionary<int, byte>() { };
            // The counter is a ushort because a byte counter would wrap from 255 back to 0, and i
            // < 256 would then stay true forever. Each i is a distinct key, so Add never meets a
            // duplicate.
            for (ushort i = 0; i < 256; i++)
            {
                // The cast never truncates, because i stays at or below 255 inside the loop.
                bitData.Add(i, (byte)i);
            }
            // Five parts from groups 7, 8, 14 and 15 feed one code, with 0 as the leading value.
            // Their second integers sit in spots the other entries leave free. For example, (8,
            // 11) lies between ReadOutputData at 10 and ElxtBackupControl at 12, and (15, 12, 2)
            // follows InSystemPrograming's (15, 10, 2).
            this[OptionItem.CheckBit] = new MultiRegister<byte>(
                   0,
                   bitData, new IntRegister(7, 3, 1),
                    new IntRegister(8, 11, 1),
                    new IntRegister(8, 13, 1),
                    new IntRegister(14, 12, 2),
                    new IntRegister(15, 12, 2)
                );
        }
    }

}
