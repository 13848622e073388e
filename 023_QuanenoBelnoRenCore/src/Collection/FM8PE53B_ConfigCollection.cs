/*
 * Builds the device's settings table. It maps each ConfigTypes key to an Option that pairs raw
 * byte codes with named enum values, along with three leading numbers and a default passed
 * straight to Option. Every entry is written in the constructor, so a new instance is complete
 * with no further calls. The three oscillator entries share the leading numbers 0, 0 and 4 and
 * read one code three ways: as a source, as an IRC clock alone, and as both combined. A derived
 * collection can swap single entries after this constructor has run.
 */
#region

using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Feeling;

#endregion

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Inherits Dictionary so callers look settings up by ConfigTypes directly. Each indexer
    /// assignment below adds its key or replaces an existing value, which lets a subclass override
    /// one entry by assigning it again.
    /// </summary>
    class FM8PE53B_ConfigCollection : Dictionary<ConfigTypes, IOption>
    {
        /// <summary>
        /// Internal, so only code in this assembly can create the table. The entries are assigned
        /// in a fixed order, but none depends on another.
        /// </summary>
        internal FM8PE53B_ConfigCollection()
        {
            // Codes 8 to 11 all collapse to IRC, so this entry cannot tell the IRC clocks apart;
            // the next entry covers that. Codes 4 to 7 and 13 to 15 have no entry here, and the
            // default is null rather than one of the listed values.
            this[ConfigTypes.Internal_Oscillator_Frequency] = new Option<OscillatorType>(
                0,
                0,
                4,
                null,
                new Dictionary<byte, OscillatorType>()
                {
                    {
                        0,
                        OscillatorType.ERC
                    },
                    {
                        1,
                        OscillatorType.HF
                    },
                    {
                        2,
                        OscillatorType.XT
                    },
                    {
                        3,
                        OscillatorType.LF
                    },
                    {
                        8,
                        OscillatorType.IRC
                    },
                    {
                        9,
                        OscillatorType.IRC
                    },
                    {
                        10,
                        OscillatorType.IRC
                    },
                    {
                        11,
                        OscillatorType.IRC
                    },
                    {
                        12,
                        OscillatorType.ERIC
                    },
                });
            // Uses the same 0, 0 and 4 as the oscillator entry but lists only codes 8 to 11. For
            // example, code 9 reads as IRC above and as Hz_8M here, while codes 0 to 3 and 12 have
            // no IRC clock entry.
            this[ConfigTypes.Internal_Hight_IRC_Frequency] = new Option<OscillatorClockType>(
                0,
                0,
                4,
                null,
                new Dictionary<byte, OscillatorClockType>()
                {
                    {
                        8,
                        OscillatorClockType.Hz_4M
                    },
                    {
                        9,
                        OscillatorClockType.Hz_8M
                    },
                    {
                        10,
                        OscillatorClockType.Hz_1M
                    },
                    {
                        11,
                        OscillatorClockType.Hz_445K
                    }
                });
            // Folds the two entries above into one value per code, so code 10 yields IRC_Hz_1M in
            // a single lookup. Codes 0 to 3 and 12 repeat the plain source names, and codes 4 to 7
            // are again absent.
            this[ConfigTypes.Oscillator_Frequency] = new Option<OscillatorFrequencyType>(
                0,
                0,
                4,
                null,
                new Dictionary<byte, OscillatorFrequencyType>()
                {
                    {
                        0,
                        OscillatorFrequencyType.ERC
                    },
                    {
                        1,
                        OscillatorFrequencyType.HF
                    },
                    {
                        2,
                        OscillatorFrequencyType.XT
                    },
                    {
                        3,
                        OscillatorFrequencyType.LF
                    },
                    {
                        8,
                        OscillatorFrequencyType.IRC_Hz_4M
                    },
                    {
                        9,
                        OscillatorFrequencyType.IRC_Hz_8M
                    },
                    {
                        10,
                        OscillatorFrequencyType.IRC_Hz_1M
                    },
                    {
                        11,
                        OscillatorFrequencyType.IRC_Hz_455K
                    },
                    {
                        12,
                        OscillatorFrequencyType.ERIC
                    },
                });
            // Codes 0 to 7 are all eight values of three bits, matching the third argument 3. The
            // names do not rise with the code: code 3 is V_36 while code 4 is V_18, so comparing
            // codes does not compare thresholds. The default Disabled is code 0.
            this[ConfigTypes.Internal_LVR] = new Option<LvdtTypes>(
                0,
                4,
                3,
                LvdtTypes.Disabled,
                new Dictionary<byte, LvdtTypes>()
                {
                    {
                        0,
                        LvdtTypes.Disabled
                    },
                    {
                        1,
                        LvdtTypes.V_20_Sleep
                    },
                    {
                        2,
                        LvdtTypes.V_20
                    },
                    {
                        3,
                        LvdtTypes.V_36
                    },
                    {
                        4,
                        LvdtTypes.V_18
                    },
                    {
                        5,
                        LvdtTypes.V_22
                    },
                    {
                        6,
                        LvdtTypes.V_24
                    },
                    {
                        7,
                        LvdtTypes.V_26
                    },
                });
            // Four codes fill the two-bit range matching the third argument 2, and the default
            // S_18M is the value at code 0.
            this[ConfigTypes.Internal_WDTTimeBase] = new Option<TimeType>(
                0,
                7,
                2,
                TimeType.S_18M,
                new Dictionary<byte, TimeType>()
                {
                    {
                        0,
                        TimeType.S_18M
                    },
                    {
                        1,
                        TimeType.S_4_5M
                    },
                    {
                        2,
                        TimeType.S_288M
                    },
                    {
                        3,
                        TimeType.S_72M
                    }
                });
            // Codes 0 to 3 map to the same times as the watchdog time base entry, and both entries
            // pass 0 and 7 as their first two numbers. This one passes 3 where that one passes 2.
            this[ConfigTypes.Internal_StartupTime] = new Option<TimeType>(
                0,
                7,
                3,
                TimeType.S_140U,
                new Dictionary<byte, TimeType>()
                {
                    {
                        0,
                        TimeType.S_18M
                    },
                    {
                        1,
                        TimeType.S_4_5M
                    },
                    {
                        2,
                        TimeType.S_288M
                    },
                    {
                        3,
                        TimeType.S_72M
                    },
                    {
                        4,
                        TimeType.S_18M
                    },
                    {
                        5,
                        TimeType.S_18M
                    },
                    {
                        6,
                        TimeType.S_18M
                    },
                    {
                        7,
                        TimeType.S_18M
                    }
                });
            // Code 0 keeps OSCO and code 1 names IOB4. FM8PE54_ConfigCollection replaces this
            // whole entry so that code 1 names IOA6 instead.
            this[ConfigTypes.Internal_InstructionClockOutput] = new Option<OscoutTypes>(
                0,
                11,
                1,
                OscoutTypes.OSCO,
                new Dictionary<byte, OscoutTypes>()
                {
                    {
                        0,
                        OscoutTypes.OSCO
                    },
                    {
                        1,
                        OscoutTypes.IOB4
                    }
                });
            // Code 0 is IOB3 and also the default; code 1 is RSTB. The FM8PE54 subclass reassigns
            // this key with IOA5 in place of IOB3.
            this[ConfigTypes.Internal_Reset] = new Option<RstbinTypes>(0, 12, 1, RstbinTypes.IOB3,
                new Dictionary<byte, RstbinTypes>()
                {
                    {
                        0,
                        RstbinTypes.IOB3
                    },
                    {
                        1,
                        RstbinTypes.RSTB
                    }
                });
            // The sense is inverted: code 0 means Enabled and code 1 means Disabled, so the
            // default Disabled sits at code 1, not 0.
            this[ConfigTypes.Internal_WDT] = new Option<SwitchType>(
                1,
                0,
                1,
                SwitchType.Disabled,
                new Dictionary<byte, SwitchType>()
                {
                    {
                        0,
                        SwitchType.Enabled
                    },
                    {
                        1,
                        SwitchType.Disabled
                    }
                });
            // Shares the first number 1 with the watchdog entry. Code 1 turns protection on, and
            // the default NO is code 0.
            this[ConfigTypes.Protect] = new Option<ProtectType>(
                1,
                1,
                1,
                ProtectType.NO,
                new Dictionary<byte, ProtectType>()
                {
                    {
                        0,
                        ProtectType.NO
                    },
                    {
                        1,
                        ProtectType.YES
                    }
                });
           // Code 2 has no entry, so only 0, 1 and 3 resolve, and they are not in speed order: 0
           // is T4, 1 is T2 and 3 is T8. The default is null, as with the oscillator entries.
           this[ConfigTypes.Internal_InstructionClock] = new Option<InstructionClockType>(
               1,
                2,
                2,
                null,
                new Dictionary<byte, InstructionClockType>()
                {
                    {
                        0,
                        InstructionClockType.T4
                    },
                    {
                        1,
                        InstructionClockType.T2
                    },
                    {
                        3,
                        InstructionClockType.T8
                    }
                });
            // Code 0 NonPS is the default; code 1 selects PS.
            this[ConfigTypes.Pmod] = new Option<PmodTypes>(
                1,
                4,
                1,
                PmodTypes.NonPS,
                new Dictionary<byte, PmodTypes>()
                {
                    {
                        0,
                        PmodTypes.NonPS
                    },
                    {
                        1,
                        PmodTypes.PS
                    }
                });
            // The default Register sits at code 0 and IoPort at code 1.
            this[ConfigTypes.Internal_ReadOutputData] = new Option<ReadOutputDataType>(
                1,
                5,
                1,
                ReadOutputDataType.Register,
                new Dictionary<byte, ReadOutputDataType>()
                {
                    {
                        0,
                        ReadOutputDataType.Register
                    },
                    {
                        1,
                        ReadOutputDataType.IoPort
                    }
                });
            // WST at code 0 is the default; WOST is at code 1.
            this[ConfigTypes.Schmitt] = new Option<SchmittTypes>(
                1,
                6,
                1,
                SchmittTypes.WST,
                new Dictionary<byte, SchmittTypes>()
                {
                    {
                        0,
                        SchmittTypes.WST
                    },
                    {
                        1,
                        SchmittTypes.WOST
                    }
                });
            // The only entry whose first number is 2. Code 0 is High and the default; code 1 is
            // Low.
            this[ConfigTypes.Internal_Voltage] = new Option<VoltageTypes>(
                2,
                7,
                1,
                VoltageTypes.High,
                new Dictionary<byte, VoltageTypes>()
                {
                    {
                        0,
                        VoltageTypes.High
                    },
                    {
                        1,
                        VoltageTypes.Low
                    }
                });
        }
    }
}
