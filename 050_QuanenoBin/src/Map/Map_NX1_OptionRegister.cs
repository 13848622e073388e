/*
 * Declares the NX1 option table the same way the NX1EF map does: the constructor assigns one
 * Register or MultiRegister per OptionItem through the inherited indexer. Each entry pairs a
 * dictionary from raw codes to typed values with a leading value and numeric arguments read by the
 * shared core types. The set of items differs, adding oscillator source, SPI voltage, timer and
 * power-switch items. Its first numbers fall between 356 and 383. Several entries repeat or share
 * numbers with others, so editing one triple should be checked against every entry that repeats
 * it.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;

namespace Quaneno.Bin.Map
{
    internal class Map_NX1_OptionRegister : BaseOptionRegister
    {
        internal Map_NX1_OptionRegister()
        {
            // Same codes and leading value as the NX1EF Voltage entry. PA_E_F_PWRS and a CheckBit
            // part also start with 383 but use other second numbers.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new System.Collections.Generic.Dictionary<int, VoltageType>
            {
                {
                    2,
                    VoltageType.V30
                },
                {
                    3,
                    VoltageType.V45
                }
            }, 383, 4, 2);
            // Shares 356, 2, 2 with LowOscillatorFrequency below. Code 3 yields I_HRC here but
            // E_LXT in that entry, and codes 0 and 3 both give I_HRC here.
            this[OptionItem.HighOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_HRC, new System.Collections.Generic.Dictionary<int, OscillatorType>
            {
                {
                    0,
                    OscillatorType.I_HRC
                },
                {
                    1,
                    OscillatorType.E_XT
                },
                {
                    2,
                    OscillatorType.E_HXT
                },
                {
                    3,
                    OscillatorType.I_HRC
                }
            }, 356, 2, 2);
            // Codes 0 to 2 all collapse to I_LRC, and only code 3 selects E_LXT.
            this[OptionItem.LowOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_LRC, new System.Collections.Generic.Dictionary<int, OscillatorType>
            {
                {
                    0,
                    OscillatorType.I_LRC
                },
                {
                    1,
                    OscillatorType.I_LRC
                },
                {
                    2,
                    OscillatorType.I_LRC
                },
                {
                    3,
                    OscillatorType.E_LXT
                }
            }, 356, 2, 2);
            // Code 1 is Enabled here, while LVRHaltMode and the three PWRS switches treat 0 as
            // Enabled.
            this[OptionItem.WDT] = new Register<SwitchType>(SwitchType.Enabled, new System.Collections.Generic.Dictionary<int, SwitchType>
            {
                {
                    0,
                    SwitchType.Disabled
                },
                {
                    1,
                    SwitchType.Enabled
                }
            }, 357, 0, 1);
            this[OptionItem.LVRHaltMode] = new Register<SwitchType>(SwitchType.Disabled, new System.Collections.Generic.Dictionary<int, SwitchType>
            {
                {
                    0,
                    SwitchType.Enabled
                },
                {
                    1,
                    SwitchType.Disabled
                }
            }, 357, 2, 1);
            // Its triple 357, 3, 1 is repeated as the first OscillatorClock part, where it is
            // combined with a second part and read through a different dictionary.
            this[OptionItem.CpuFsel] = new Register<OscillatorClockType>(OscillatorClockType.M24, new System.Collections.Generic.Dictionary<int, OscillatorClockType>
            {
                {
                    0,
                    OscillatorClockType.M24
                },
                {
                    1,
                    OscillatorClockType.M32
                }
            }, 357, 3, 1);
            // All four codes from 0 to 3 are mapped, M12 through M32, from two parts whose last
            // argument is 1. The descending key order has no effect on dictionary lookup.
            this[OptionItem.OscillatorClock] = new MultiRegister<OscillatorClockType>(OscillatorClockType.M32, new System.Collections.Generic.Dictionary<int, OscillatorClockType>
            {
                {
                    3,
                    OscillatorClockType.M32
                },
                {
                    2,
                    OscillatorClockType.M24
                },
                {
                    1,
                    OscillatorClockType.M16
                },
                {
                    0,
                    OscillatorClockType.M12
                }
            }, new IntRegister[]
            {
                new IntRegister(357, 3, 1, null),
                new IntRegister(365, 3, 1, null)
            });
            // Codes 0 and 1 both give V25, so only codes 2 and 3 distinguish V18 from V33; the
            // leading V33 matches code 3.
            this[OptionItem.SPI0VDDVoltage] = new MultiRegister<VoltageType>(VoltageType.V33, new System.Collections.Generic.Dictionary<int, VoltageType>
            {
                {
                    0,
                    VoltageType.V25
                },
                {
                    1,
                    VoltageType.V25
                },
                {
                    2,
                    VoltageType.V18
                },
                {
                    3,
                    VoltageType.V33
                }
            }, new IntRegister[]
            {
                new IntRegister(357, 4, 1, null),
                new IntRegister(359, 7, 1, null)
            });
            // Codes 5 and 6 are absent, and 7 maps to UNKNOWN, the same as the leading value. Only
            // codes 0 to 4 therefore give a concrete voltage.
            this[OptionItem.CoreSPIFlashVoltage] = new Register<VoltageType>(VoltageType.UNKNOWN, new System.Collections.Generic.Dictionary<int, VoltageType>
            {
                {
                    0,
                    VoltageType.V25
                },
                {
                    1,
                    VoltageType.V27
                },
                {
                    2,
                    VoltageType.V28
                },
                {
                    3,
                    VoltageType.V30
                },
                {
                    4,
                    VoltageType.V33
                },
                {
                    7,
                    VoltageType.UNKNOWN
                }
            }, 369, 0, 3);
            // Same mapping as the NX1EF entry, 0 for TTL and 1 for CMOS, here with 358, 7, 1.
            this[OptionItem.VoltageInputLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_Level, new System.Collections.Generic.Dictionary<int, InputVoltageLevel>
            {
                {
                    0,
                    InputVoltageLevel.TTL_Level
                },
                {
                    1,
                    InputVoltageLevel.CMOS_Level
                }
            }, 358, 7, 1);
            // All three PWRS entries use the inverted form with 0 Enabled and Disabled leading.
            // This one and SDC_PWRS differ only in their second number, 6 versus 7.
            this[OptionItem.SPI1_PWRS] = new Register<SwitchType>(SwitchType.Disabled, new System.Collections.Generic.Dictionary<int, SwitchType>
            {
                {
                    0,
                    SwitchType.Enabled
                },
                {
                    1,
                    SwitchType.Disabled
                }
            }, 378, 6, 1);
            this[OptionItem.SDC_PWRS] = new Register<SwitchType>(SwitchType.Disabled, new System.Collections.Generic.Dictionary<int, SwitchType>
            {
                {
                    0,
                    SwitchType.Enabled
                },
                {
                    1,
                    SwitchType.Disabled
                }
            }, 378, 7, 1);
            // Code 0 gives Hz16000 and code 1 gives Hz4000, which matches the leading value.
            this[OptionItem.TB_FS] = new Register<FrequencyType>(FrequencyType.Hz4000, new System.Collections.Generic.Dictionary<int, FrequencyType>
            {
                {
                    0,
                    FrequencyType.Hz16000
                },
                {
                    1,
                    FrequencyType.Hz4000
                }
            }, 379, 6, 1);
            // Same inverted form as the other two PWRS switches.
            this[OptionItem.PA_E_F_PWRS] = new Register<SwitchType>(SwitchType.Disabled, new System.Collections.Generic.Dictionary<int, SwitchType>
            {
                {
                    0,
                    SwitchType.Enabled
                },
                {
                    1,
                    SwitchType.Disabled
                }
            }, 383, 3, 1);
            // Identity table from 0 to 255 as in the NX1EF map, for example key 17 maps to byte
            // 17. The ushort counter is needed because a byte could not reach 256, and the loop
            // would not end.
            System.Collections.Generic.Dictionary<int, byte> options = new System.Collections.Generic.Dictionary<int, byte>();
            for (ushort i = 0; i < 256; i++)
            {
                options.Add((int)i, (byte)i);
            }
            // Six parts, each with last argument 1. The first, 356, 0, 1, shares its first number
            // with the oscillator entries, and the last, 383, 2, 1, shares its first number with
            // Voltage.
            this[OptionItem.CheckBit] = new MultiRegister<byte>(0, options, new IntRegister[]
            {
                new IntRegister(356, 0, 1, null),
                new IntRegister(359, 6, 1, null),
                new IntRegister(368, 4, 1, null),
                new IntRegister(371, 5, 1, null),
                new IntRegister(382, 2, 1, null),
                new IntRegister(383, 2, 1, null)
            });
        }
    }
}
