/*
 * Declares the NX1EF option table; nothing is read or written here. The constructor stores one
 * entry per OptionItem through the inherited indexer. Each entry pairs a dictionary from raw
 * integer codes to typed values with a leading value of that type and numeric arguments that the
 * shared Register, MultiRegister and IntRegister types interpret. Register takes one triple of
 * numbers, while MultiRegister takes an array of IntRegister parts.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;

namespace Quaneno.Bin.Map
{
    internal class Map_NX1EF_OptionRegister : BaseOptionRegister
    {
        internal Map_NX1EF_OptionRegister()
        {
            // Only codes 2 and 3 have entries, so any other code finds no match; the leading V30
            // is the value code 2 yields.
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
            }, 1527, 4, 2);
            // Keys 0, 1 and 4 to 7 are listed, with 2 and 3 absent. The second part repeats the
            // 1505, 0, 2 triple that CpuFsel uses on its own below.
            this[OptionItem.OscillatorClock] = new MultiRegister<OscillatorClockType>(OscillatorClockType.M32, new System.Collections.Generic.Dictionary<int, OscillatorClockType>
            {
                {
                    0,
                    OscillatorClockType.M24
                },
                {
                    1,
                    OscillatorClockType.M48
                },
                {
                    4,
                    OscillatorClockType.M20
                },
                {
                    5,
                    OscillatorClockType.M40
                },
                {
                    6,
                    OscillatorClockType.M16
                },
                {
                    7,
                    OscillatorClockType.M32
                }
            }, new IntRegister[]
            {
                new IntRegister(1510, 2, 1, null),
                new IntRegister(1505, 0, 2, null)
            });
            // Shares its triple with the second OscillatorClock part but maps codes differently: 0
            // gives M48 here, not M24, and code 1 has no entry.
            this[OptionItem.CpuFsel] = new Register<OscillatorClockType>(OscillatorClockType.M32, new System.Collections.Generic.Dictionary<int, OscillatorClockType>
            {
                {
                    0,
                    OscillatorClockType.M48
                },
                {
                    2,
                    OscillatorClockType.M40
                },
                {
                    3,
                    OscillatorClockType.M32
                }
            }, 1505, 0, 2);
            // Code 1 is Enabled here, while LVRHaltMode, IRAM and the pin Reset entries use the
            // reverse form where 0 is Enabled, so one mapping cannot be copied onto another.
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
            }, 1504, 4, 1);
            // Inverted form: code 0 is Enabled, and the leading Disabled matches code 1.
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
            }, 1504, 6, 1);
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
            }, 1505, 4, 1);
            // Inverted like LVRHaltMode. Its first two numbers, 1507 and 7, sit next to the 1507,
            // 6 part of CheckBit at the end.
            this[OptionItem.IRAM] = new Register<SwitchType>(SwitchType.Enabled, new System.Collections.Generic.Dictionary<int, SwitchType>
            {
                {
                    0,
                    SwitchType.Enabled
                },
                {
                    1,
                    SwitchType.Disabled
                }
            }, 1507, 7, 1);
            // Only codes 4 and 6 are mapped although the last argument is 8, so codes such as 5
            // find no entry.
            this[OptionItem.LVR] = new Register<VoltageType>(VoltageType.V19, new System.Collections.Generic.Dictionary<int, VoltageType>
            {
                {
                    4,
                    VoltageType.V18
                },
                {
                    6,
                    VoltageType.V19
                }
            }, 1508, 0, 8);
            this[OptionItem.SPI0IOMode] = new Register<SPIFlashModeType>(SPIFlashModeType.SingleDualMode, new System.Collections.Generic.Dictionary<int, SPIFlashModeType>
            {
                {
                    0,
                    SPIFlashModeType.QuadMode
                },
                {
                    1,
                    SPIFlashModeType.SingleDualMode
                }
            }, 1511, 3, 1);
            // Its triple 1510, 0, 1 differs from the first OscillatorClock part, 1510, 2, 1, only
            // in the second number.
            this[OptionItem.SPI0Function] = new Register<PinIoModeType>(PinIoModeType.InOut, new System.Collections.Generic.Dictionary<int, PinIoModeType>
            {
                {
                    0,
                    PinIoModeType.Spi
                },
                {
                    1,
                    PinIoModeType.InOut
                }
            }, 1510, 0, 1);
            // Code 1 maps to UNKNOWN, which is also the leading value, so only code 0 yields a
            // concrete mode.
            this[OptionItem.SPI1IOMode] = new Register<SPIFlashModeType>(SPIFlashModeType.UNKNOWN, new System.Collections.Generic.Dictionary<int, SPIFlashModeType>
            {
                {
                    0,
                    SPIFlashModeType.SingleDualMode
                },
                {
                    1,
                    SPIFlashModeType.UNKNOWN
                }
            }, 1510, 3, 1);
            // Carries the same 1510, 3, 1 triple as SPI1IOMode, so the two entries differ only in
            // their dictionaries and value types.
            this[OptionItem.SPI1Function] = new Register<PinIoModeType>(PinIoModeType.InOut, new System.Collections.Generic.Dictionary<int, PinIoModeType>
            {
                {
                    0,
                    PinIoModeType.Spi
                },
                {
                    1,
                    PinIoModeType.InOut
                }
            }, 1510, 3, 1);
            // Codes 7, 11 and 15 are 0111, 1011 and 1111 in binary. They share the low two bits
            // and differ in the upper two, so a code such as 3 has no entry.
            this[OptionItem.PWM] = new Register<PWMTypes>(PWMTypes.Normal, new System.Collections.Generic.Dictionary<int, PWMTypes>
            {
                {
                    7,
                    PWMTypes.Normal
                },
                {
                    11,
                    PWMTypes.Large
                },
                {
                    15,
                    PWMTypes.Ultra
                }
            }, 1511, 4, 4);
            // Codes 0 to 2 map to the three impedances and the leading value is UNKNOWN.
            this[OptionItem.Speaker] = new MultiRegister<SpeakerImpedance>(SpeakerImpedance.UNKNOWN, new System.Collections.Generic.Dictionary<int, SpeakerImpedance>
            {
                {
                    0,
                    SpeakerImpedance.Impedance15
                },
                {
                    1,
                    SpeakerImpedance.Impedance10
                },
                {
                    2,
                    SpeakerImpedance.Impedance5
                }
            }, new IntRegister[]
            {
                new IntRegister(1531, 0, 8, null),
                new IntRegister(1535, 0, 8, null)
            });
            // Identity table for CheckBit: each key from 0 to 255 maps to the byte of the same
            // value, for example key 200 maps to byte 200, so no code in that range lacks an
            // entry.
            System.Collections.Generic.Dictionary<int, byte> options = new System.Collections.Generic.Dictionary<int, byte>();
            // The counter is a ushort because a byte could never reach 256. It would wrap from 255
            // to 0, and the loop would not end.
            for (ushort i = 0; i < 256; i++)
            {
                options.Add((int)i, (byte)i);
            }
            // Six parts, each with last argument 1, spread over six different first numbers; the
            // leading value is byte 0.
            this[OptionItem.CheckBit] = new MultiRegister<byte>(0, options, new IntRegister[]
            {
                new IntRegister(1504, 0, 1, null),
                new IntRegister(1507, 6, 1, null),
                new IntRegister(1520, 4, 1, null),
                new IntRegister(1523, 5, 1, null),
                new IntRegister(1525, 7, 1, null),
                new IntRegister(1527, 2, 1, null)
            });
        }
    }
}
