/*
 * Builds a fixed table of option registers for the NY2AA map, keyed first by pin and then by
 * option. The outer dictionary is keyed by PinType, and its constructor fills the OKY1 and IO1
 * entries with nested BaseOptionRegister subclasses. Each of those fills its own OptionItem-keyed
 * entries in its constructor. An entry pairs an enum type with a dictionary from raw integer to
 * enum value, plus numeric location arguments. Single-field options use Register<T>; options
 * assembled from several pieces use MultiRegister<T> with an IntRegister array.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Dictionary subclass, so a pin's option set is looked up by PinType; only OKY1 and IO1 are
    /// added, so indexing any other PinType throws Dictionary's KeyNotFoundException.
    /// </summary>
    internal class Map_NY2AA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Assigns through the indexer rather than Add, so storing the same PinType twice replaces
        /// the earlier entry instead of throwing.
        /// </summary>
        internal Map_NY2AA_PinsOptionRegister() {
            this[PinType.OKY1] = new Map_NY2AA_OKY1_OptionRegister();
            this[PinType.IO1] = new Map_NY2AA_IO1_OptionRegister();
        }

        /// <summary>
        /// Options for the OKY1 pin: I/O mode, input type, three trigger flags, debounce, trigger
        /// function and reset. Its I/O mode and input type use address 0x2100 with middle numbers 0
        /// and 1; IO1 uses the same address with 5 and 6.
        /// </summary>
        internal class Map_NY2AA_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY2AA_OKY1_OptionRegister()
            {
                // Raw 0 maps to Output and 1 to Input, and the first argument Input is the value
                // stored under key 1.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.Input,
                    new Dictionary<int, PinIoModeType>()
                    {
                        [0] = PinIoModeType.Output,
                        [1] = PinIoModeType.Input
                    },
                    0x2100,
                    0,
                    1);

                // Keys run 0 to 3, the range of a two-bit value, and this entry passes 2 as its
                // last number where the two-key entries pass 1. Its middle number 1 follows
                // straight after the I/O mode entry's 0.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.CDS_M1,
                    new Dictionary<int, PinInputType>()
                    {
                        [0] = PinInputType.CDS,
                        [1] = PinInputType.CDS_M1,
                        [2] = PinInputType.Floating,
                        [3] = PinInputType.M1
                    },
                    0x2100,
                    1,
                    2);

                // EL, UH, RI and Debounce share 0x2101 with middle numbers 4, 5, 6 and 7 in turn,
                // each passing 1 and each mapping only keys 0 and 1.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(
                    PinTriggerMode1.Level,
                    new Dictionary<int, PinTriggerMode1>()
                    {
                        [0] = PinTriggerMode1.Level,
                        [1] = PinTriggerMode1.Edge
                    },
                    0x2101,
                    4,
                    1);

                // Key 0 is Unhold, which is also the first argument.
                this[OptionItem.UH] = new Register<PinTriggerMode2>(
                    PinTriggerMode2.Unhold,
                    new Dictionary<int, PinTriggerMode2>()
                    {
                        [0] = PinTriggerMode2.Unhold,
                        [1] = PinTriggerMode2.Hold
                    },
                    0x2101,
                    5,
                    1);

                // Key 0 is Retrigger and key 1 Irretrigger.
                this[OptionItem.RI] = new Register<PinTriggerMode3>(
                    PinTriggerMode3.Retrigger,
                    new Dictionary<int, PinTriggerMode3>()
                    {
                        [0] = PinTriggerMode3.Retrigger,
                        [1] = PinTriggerMode3.Irretrigger
                    },
                    0x2101,
                    6,
                    1);

                this[OptionItem.Debounce] = new Register<DebounceType>(
                    DebounceType.Long,
                    new Dictionary<int, DebounceType>()
                    {
                        [0] = DebounceType.Long,
                        [1] = DebounceType.Short
                    },
                    0x2101,
                    7,
                    1);

                // TriggerFunction appears only in the OKY1 set; IO1 adds no entry for it.
                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(
                    PinTriggerFunciton.Sequential,
                    new Dictionary<int, PinTriggerFunciton>()
                    {
                        [0] = PinTriggerFunciton.Sequential,
                        [1] = PinTriggerFunciton.Random
                    },
                    0x2104,
                    2,
                    1);

                // Reset uses 0x2105 with 0, the same address the IO1 Connect entry uses with 4.
                this[OptionItem.Reset] = new Register<OKYResetSwitch>(
                    OKYResetSwitch.OFF,
                    new Dictionary<int, OKYResetSwitch>()
                    {
                        [0] = OKYResetSwitch.OFF,
                        [1] = OKYResetSwitch.ON
                    },
                    0x2105,
                    0,
                    1);
            }
        }

        /// <summary>
        /// Options for the IO1 pin. It repeats OKY1's input-side options with other numbers and
        /// moves the trigger flags from 0x2101 to 0x2102. It also adds Connect and two output
        /// options built from several pieces.
        /// </summary>
        internal class Map_NY2AA_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY2AA_IO1_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.Input,
                    new Dictionary<int, PinIoModeType>()
                    {
                        [0] = PinIoModeType.Output,
                        [1] = PinIoModeType.Input
                    },
                    0x2100,
                    5,
                    1);

                // Same four-key map as OKY1, but placed at 6 with 2 in 0x2100, directly after this
                // pin's I/O mode at 5.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.CDS_M1,
                    new Dictionary<int, PinInputType>()
                    {
                        [0] = PinInputType.CDS,
                        [1] = PinInputType.CDS_M1,
                        [2] = PinInputType.Floating,
                        [3] = PinInputType.M1
                    },
                    0x2100,
                    6,
                    2);

                // EL, UH and RI use 0x2102 with 0, 1 and 2, and Debounce below uses 7 at the same
                // address.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(
                    PinTriggerMode1.Level,
                    new Dictionary<int, PinTriggerMode1>()
                    {
                        [0] = PinTriggerMode1.Level,
                        [1] = PinTriggerMode1.Edge
                    },
                    0x2102,
                    0,
                    1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(
                    PinTriggerMode2.Unhold,
                    new Dictionary<int, PinTriggerMode2>()
                    {
                        [0] = PinTriggerMode2.Unhold,
                        [1] = PinTriggerMode2.Hold
                    },
                    0x2102,
                    1,
                    1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(
                    PinTriggerMode3.Retrigger,
                    new Dictionary<int, PinTriggerMode3>()
                    {
                        [0] = PinTriggerMode3.Retrigger,
                        [1] = PinTriggerMode3.Irretrigger
                    },
                    0x2102,
                    2,
                    1);

                this[OptionItem.Debounce] = new Register<DebounceType>(
                    DebounceType.Long,
                    new Dictionary<int, DebounceType>()
                    {
                        [0] = DebounceType.Long,
                        [1] = DebounceType.Short
                    },
                    0x2102,
                    7,
                    1);

                // Here key 0 is Sink and key 1 is Drive; the first argument Drive is the value for
                // key 1.
                this[OptionItem.Connect] = new Register<ConnectType>(
                    ConnectType.Drive,
                    new Dictionary<int, ConnectType>()
                    {
                        [0] = ConnectType.Sink,
                        [1] = ConnectType.Drive
                    },
                    0x2105,
                    4,
                    1);

                // The four IntRegister pieces pass last numbers 1, 1, 2 and 4, which sum to 8, and
                // every key is below 256. Keys 1 and 2 are Busy_HighActive and Stop_HighPulse.
                // Each LED key comes in a run of four, where one higher bit (4, 8, 16, 32, 64 or
                // 128) is set and the lowest two bits take any value 0 to 3. For example, 6 is 4
                // plus 2, giving LED_Flash_20, and 130 is 128 plus 2, giving LED_Dynamic_34.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(
                    PinOutputType.Busy_LowActive,
                    new Dictionary<int, PinOutputType>()
                    {
                        [1] = PinOutputType.Busy_HighActive,
                        [2] = PinOutputType.Stop_HighPulse,

                        [4] = PinOutputType.LED_Flash_20,
                        [5] = PinOutputType.LED_Flash_20,
                        [6] = PinOutputType.LED_Flash_20,
                        [7] = PinOutputType.LED_Flash_20,
                        [8] = PinOutputType.LED_Flash_40,
                        [9] = PinOutputType.LED_Flash_40,
                        [10] = PinOutputType.LED_Flash_40,
                        [11] = PinOutputType.LED_Flash_40,
                        [16] = PinOutputType.LED_Flash_80,
                        [17] = PinOutputType.LED_Flash_80,
                        [18] = PinOutputType.LED_Flash_80,
                        [19] = PinOutputType.LED_Flash_80,
                        [32] = PinOutputType.LED_Flash_160,
                        [33] = PinOutputType.LED_Flash_160,
                        [34] = PinOutputType.LED_Flash_160,
                        [35] = PinOutputType.LED_Flash_160,

                        [64] = PinOutputType.LED_Dynamic_12,
                        [65] = PinOutputType.LED_Dynamic_12,
                        [66] = PinOutputType.LED_Dynamic_12,
                        [67] = PinOutputType.LED_Dynamic_12,
                        [128] = PinOutputType.LED_Dynamic_34,
                        [129] = PinOutputType.LED_Dynamic_34,
                        [130] = PinOutputType.LED_Dynamic_34,
                        [131] = PinOutputType.LED_Dynamic_34,
                    },
                    new IntRegister[] {
                        new IntRegister(
                            0x2106,
                            2,
                            1,
                            null),
                        new IntRegister(
                            0x2106,
                            4,
                            1,
                            null),
                        new IntRegister(
                            0x2106,
                            6,
                            2,
                            null),
                        new IntRegister(
                            0x2107,
                            0,
                            4,
                            null)
                    }
                );

                // Keys stay below 16, matching the three pieces' last numbers 1, 1 and 2, which
                // sum to 4; the first two pieces repeat those of PinOutputType at 0x2106. The
                // lowest two bits pick the kind, 1 for Busy and 2 for Stop. For Busy, the bit
                // worth 4 picks Low over High and 8 has no effect (1 and 9 are High, 5 and 13
                // Low). For Stop, the bit worth 8 picks Low and 4 has no effect (2 and 6 are High,
                // 10 and 14 Low).
                this[OptionItem.OutputInitial] = new MultiRegister<PinOutputType>(
                    PinOutputType.Busy_LowActive,
                    new Dictionary<int, PinOutputType>()
                    {
                        [1] = PinOutputType.Busy_HighActive,
                        [9] = PinOutputType.Busy_HighActive,
                        [5] = PinOutputType.Busy_LowActive,
                        [13] = PinOutputType.Busy_LowActive,
                        [2] = PinOutputType.Stop_HighPulse,
                        [6] = PinOutputType.Stop_HighPulse,
                        [10] = PinOutputType.Stop_LowPulse,
                        [14] = PinOutputType.Stop_LowPulse
                    },
                    new IntRegister[] {
                        new IntRegister(
                            0x2106,
                            2,
                            1,
                            null),
                        new IntRegister(
                            0x2106,
                            4,
                            1,
                            null),
                        new IntRegister(
                            0x2109,
                            4,
                            2,
                            null)
                    }
                );
            }
        }
    }
}
