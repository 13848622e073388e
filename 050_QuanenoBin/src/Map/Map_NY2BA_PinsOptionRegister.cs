/*
 * Builds, per pin, the table of option items and the encoded values each can take for this chip
 * map. The outer dictionary is keyed by PinType and holds one BaseOptionRegister for each of OKY1,
 * IO1 and IO2. Each nested constructor fills its own table with OptionItem → register entries.
 * Each entry pairs a default enum value with a map from integer codes to enum values, followed by
 * numeric arguments; MultiRegister entries also list several IntRegister pieces. Everything is
 * created in constructors, so building the outer object produces the whole graph with no further
 * calls or call order needed.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Pin lookup table: indexing with a PinType that has no entry throws KeyNotFoundException, as
    /// for any Dictionary, so only the three pins added below can be looked up.
    /// </summary>
    internal class Map_NY2BA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Each construction creates fresh register objects for every pin, so two instances of this
        /// map share no register state.
        /// </summary>
        internal Map_NY2BA_PinsOptionRegister()
        {
            // The indexer assigns rather than calls Add, so a repeated key would replace the
            // earlier entry instead of throwing; each key is set once here.
            this[PinType.OKY1] = new Map_NY2BA_OKY1_OptionRegister();
            this[PinType.IO1] = new Map_NY2BA_IO1_OptionRegister();
            this[PinType.IO2] = new Map_NY2BA_IO2_OptionRegister();
        }
        /// <summary>
        /// OKY1 defines trigger, debounce, trigger-function and reset options but has no Connect or
        /// output entries, unlike IO1 and IO2.
        /// </summary>
        internal class Map_NY2BA_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY2BA_OKY1_OptionRegister()
            {
                // Across the three pins, the 8448 group uses second values 0–2 here and 5–7 for
                // IO1, and IO2 uses 0–2 of 8449. Keep each pin's values distinct when moving an
                // entry.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input,
                    new Dictionary<int, PinIoModeType>
                    {
                        { 0, PinIoModeType.Output },
                        { 1, PinIoModeType.Input }
                    }, 8448, 0, 1);
                // The last argument is 2 here, where the map has four codes (0–3), and 1 in
                // entries whose maps have only codes 0 and 1. The second value, 1, follows the
                // previous entry's 0 plus its last argument of 1.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1,
                    new Dictionary<int, PinInputType>
                    {
                        { 0, PinInputType.CDS },
                        { 1, PinInputType.CDS_M1 },
                        { 2, PinInputType.Floating },
                        { 3, PinInputType.M1 }
                    }, 8448, 1, 2);

                // The four one-code trigger and debounce options for OKY1 sit in group 8449 at
                // second values 4, 5, 6 and 7. IO2 uses 0–2 of the same group for its mode and
                // input type.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level,
                    new Dictionary<int, PinTriggerMode1>
                    {
                        { 0, PinTriggerMode1.Level },
                        { 1, PinTriggerMode1.Edge }
                    }, 8449, 4, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold,
                    new Dictionary<int, PinTriggerMode2>
                    {
                        { 0, PinTriggerMode2.Unhold },
                        { 1, PinTriggerMode2.Hold }
                    }, 8449, 5, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger,
                    new Dictionary<int, PinTriggerMode3>
                    {
                        { 0, PinTriggerMode3.Retrigger},
                        { 1, PinTriggerMode3.Irretrigger }
                    }, 8449, 6, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long,
                    new Dictionary<int, DebounceType>
                    {
                        { 0, DebounceType.Long },
                        { 1, DebounceType.Short }
                    }, 8449, 7, 1);
                // Sequential/Random is defined for OKY1 only; neither IO pin has a TriggerFunction
                // entry.
                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential,
                    new Dictionary<int, PinTriggerFunciton>
                    {
                        { 0, PinTriggerFunciton.Sequential },
                        { 1, PinTriggerFunciton.Random }
                    }, 8452, 2, 1);

                // Reset is likewise defined only for OKY1, in group 8453 at 0. IO1 and IO2 use 4
                // and 5 of that group for Connect.
                this[OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF,
                    new Dictionary<int, OKYResetSwitch>
                    {
                        { 0, OKYResetSwitch.OFF },
                        { 1, OKYResetSwitch.ON }
                    }, 8453, 0, 1);
            }
        }
        /// <summary>
        /// IO1 adds Connect, PinOutputType and OutputInitial on top of the input-side options that
        /// OKY1 also has.
        /// </summary>
        internal class Map_NY2BA_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY2BA_IO1_OptionRegister()
            {
                // IO1's mode and input type share group 8448 with OKY1's, starting at 5 and 6
                // instead of 0 and 1.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input,
                    new Dictionary<int, PinIoModeType>
                    {
                        { 0, PinIoModeType.Output },
                        { 1, PinIoModeType.Input }
                    }, 8448, 5, 1);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1,
                    new Dictionary<int, PinInputType>
                    {
                        { 0, PinInputType.CDS },
                        { 1, PinInputType.CDS_M1 },
                        { 2, PinInputType.Floating },
                        { 3, PinInputType.M1 }
                    }, 8448, 6, 2);

                // IO1's trigger and debounce options use 8450 at 0–3, and IO2's use 8450 at 4–7,
                // so the two pins split that group.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level,
                    new Dictionary<int, PinTriggerMode1>
                    {
                        { 0, PinTriggerMode1.Level },
                        { 1, PinTriggerMode1.Edge }
                    }, 8450, 0, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold,
                    new Dictionary<int, PinTriggerMode2>
                    {
                        { 0, PinTriggerMode2.Unhold },
                        { 1, PinTriggerMode2.Hold }
                    }, 8450, 1, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger,
                    new Dictionary<int, PinTriggerMode3>
                    {
                        { 0, PinTriggerMode3.Retrigger},
                        { 1, PinTriggerMode3.Irretrigger }
                    }, 8450, 2, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long,
                    new Dictionary<int, DebounceType>
                    {
                        { 0, DebounceType.Long },
                        { 1, DebounceType.Short }
                    }, 8450, 3, 1);

                // The default here is Drive, which is code 1, not code 0 (Sink).
                this[OptionItem.Connect] = new Register<ConnectType>(ConnectType.Drive,
                    new Dictionary<int, ConnectType>
                    {
                        { 0, ConnectType.Sink },
                        { 1, ConnectType.Drive }
                    }, 8453, 4, 1);
                // The IntRegister widths here add up to 1+1+2+4 = 8, matching the eight-bit keys
                // of the map. In each key the low two bits select Busy_HighActive (01) or
                // Stop_HighPulse (10) only when the upper six bits are all zero. Once exactly one
                // upper bit is set, it alone picks the mode and the low two bits are ignored. For
                // example, 0b00_10_00_11 and 0b00_10_00_00 both give LED_Flash_160. Codes such as
                // 0, 0b11, or two upper bits set have no entry in the map.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive,
                    new Dictionary<int, PinOutputType>
                    {
                        { 0b00_00_00_01, PinOutputType.Busy_HighActive },
                        { 0b00_00_00_10, PinOutputType.Stop_HighPulse },
                        { 0b00_00_01_00, PinOutputType.LED_Flash_20 },
                        { 0b00_00_01_01, PinOutputType.LED_Flash_20 },
                        { 0b00_00_01_10, PinOutputType.LED_Flash_20 },
                        { 0b00_00_01_11, PinOutputType.LED_Flash_20 },
                        { 0b00_00_10_00, PinOutputType.LED_Flash_40 },
                        { 0b00_00_10_01, PinOutputType.LED_Flash_40 },
                        { 0b00_00_10_10, PinOutputType.LED_Flash_40 },
                        { 0b00_00_10_11, PinOutputType.LED_Flash_40 },
                        { 0b00_01_00_00, PinOutputType.LED_Flash_80 },
                        { 0b00_01_00_01, PinOutputType.LED_Flash_80 },
                        { 0b00_01_00_10, PinOutputType.LED_Flash_80 },
                        { 0b00_01_00_11, PinOutputType.LED_Flash_80 },
                        { 0b00_10_00_00, PinOutputType.LED_Flash_160 },
                        { 0b00_10_00_01, PinOutputType.LED_Flash_160 },
                        { 0b00_10_00_10, PinOutputType.LED_Flash_160 },
                        { 0b00_10_00_11, PinOutputType.LED_Flash_160 },
                        { 0b01_00_00_00, PinOutputType.LED_Dynamic_12 },
                        { 0b01_00_00_01, PinOutputType.LED_Dynamic_12 },
                        { 0b01_00_00_10, PinOutputType.LED_Dynamic_12 },
                        { 0b01_00_00_11, PinOutputType.LED_Dynamic_12 },
                        { 0b10_00_00_00, PinOutputType.LED_Dynamic_34 },
                        { 0b10_00_00_01, PinOutputType.LED_Dynamic_34 },
                        { 0b10_00_00_10, PinOutputType.LED_Dynamic_34 },
                        { 0b10_00_00_11, PinOutputType.LED_Dynamic_34 },
                    },
                    new IntRegister[]
                    {
                        new IntRegister(8454, 2, 1),
                        new IntRegister(8454, 4, 1),
                        new IntRegister(8454, 6, 2),
                        new IntRegister(8455, 0, 4),
                    });
                // This map shares its first two IntRegister pieces, (8454, 2, 1) and (8454, 4, 1),
                // with PinOutputType above. It adds a two-wide piece at 8457, giving 1+1+2 = 4
                // bits, which matches the four-bit keys. Low bits 01 choose the Busy family, and
                // then bit 2 decides: 0b0001 and 0b1001 give High, 0b0101 and 0b1101 give Low. Low
                // bits 10 choose the Stop family, and then bit 3 decides: 0b0010 and 0b0110 give
                // HighPulse, 0b1010 and 0b1110 give LowPulse.
                this[OptionItem.OutputInitial] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive,
                    new Dictionary<int, PinOutputType>
                    {
                        { 0b00_00_00_01, PinOutputType.Busy_HighActive },
                        { 0b00_00_10_01, PinOutputType.Busy_HighActive },
                        { 0b00_00_01_01, PinOutputType.Busy_LowActive },
                        { 0b00_00_11_01, PinOutputType.Busy_LowActive },
                        { 0b00_00_00_10, PinOutputType.Stop_HighPulse },
                        { 0b00_00_01_10, PinOutputType.Stop_HighPulse },
                        { 0b00_00_10_10, PinOutputType.Stop_LowPulse },
                        { 0b00_00_11_10, PinOutputType.Stop_LowPulse }
                    },
                    new IntRegister[]
                    {
                        new IntRegister(8454, 2, 1),
                        new IntRegister(8454, 4, 1),
                        new IntRegister(8457, 4, 2)
                    });
            }
        }
        /// <summary>
        /// IO2 mirrors IO1's option set and code tables; only the numeric group and offset
        /// arguments differ.
        /// </summary>
        internal class Map_NY2BA_IO2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY2BA_IO2_OptionRegister()
            {
                // IO2 takes 8449 at 0–2 for mode and input type, below OKY1's trigger options at
                // 4–7 of that group.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input,
                    new Dictionary<int, PinIoModeType>
                    {
                        { 0, PinIoModeType.Output },
                        { 1, PinIoModeType.Input }
                    }, 8449, 0, 1);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1,
                    new Dictionary<int, PinInputType>
                    {
                        { 0, PinInputType.CDS },
                        { 1, PinInputType.CDS_M1 },
                        { 2, PinInputType.Floating },
                        { 3, PinInputType.M1 }
                    }, 8449, 1, 2);

                // These four sit in 8450 at 4–7, above IO1's entries at 0–3 of the same group.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level,
                    new Dictionary<int, PinTriggerMode1>
                    {
                        { 0, PinTriggerMode1.Level },
                        { 1, PinTriggerMode1.Edge }
                    }, 8450, 4, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold,
                    new Dictionary<int, PinTriggerMode2>
                    {
                        { 0, PinTriggerMode2.Unhold },
                        { 1, PinTriggerMode2.Hold }
                    }, 8450, 5, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger,
                    new Dictionary<int, PinTriggerMode3>
                    {
                        { 0, PinTriggerMode3.Retrigger},
                        { 1, PinTriggerMode3.Irretrigger }
                    }, 8450, 6, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long,
                    new Dictionary<int, DebounceType>
                    {
                        { 0, DebounceType.Long },
                        { 1, DebounceType.Short }
                    }, 8450, 7, 1);

                // Uses 8453 at 5, next to IO1's Connect at 4; OKY1's Reset is at 0 of that group.
                this[OptionItem.Connect] = new Register<ConnectType>(ConnectType.Drive,
                    new Dictionary<int, ConnectType>
                    {
                        { 0, ConnectType.Sink },
                        { 1, ConnectType.Drive }
                    }, 8453, 5, 1);
                // The code table is identical to IO1's, but it is split into three pieces of
                // widths 1+1+6 = 8 instead of four. This still matches the eight-bit keys, and the
                // six-wide piece covers the whole of 8456 from 0.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive,
                    new Dictionary<int, PinOutputType>
                    {
                        { 0b00_00_00_01, PinOutputType.Busy_HighActive },
                        { 0b00_00_00_10, PinOutputType.Stop_HighPulse },
                        { 0b00_00_01_00, PinOutputType.LED_Flash_20 },
                        { 0b00_00_01_01, PinOutputType.LED_Flash_20 },
                        { 0b00_00_01_10, PinOutputType.LED_Flash_20 },
                        { 0b00_00_01_11, PinOutputType.LED_Flash_20 },
                        { 0b00_00_10_00, PinOutputType.LED_Flash_40 },
                        { 0b00_00_10_01, PinOutputType.LED_Flash_40 },
                        { 0b00_00_10_10, PinOutputType.LED_Flash_40 },
                        { 0b00_00_10_11, PinOutputType.LED_Flash_40 },
                        { 0b00_01_00_00, PinOutputType.LED_Flash_80 },
                        { 0b00_01_00_01, PinOutputType.LED_Flash_80 },
                        { 0b00_01_00_10, PinOutputType.LED_Flash_80 },
                        { 0b00_01_00_11, PinOutputType.LED_Flash_80 },
                        { 0b00_10_00_00, PinOutputType.LED_Flash_160 },
                        { 0b00_10_00_01, PinOutputType.LED_Flash_160 },
                        { 0b00_10_00_10, PinOutputType.LED_Flash_160 },
                        { 0b00_10_00_11, PinOutputType.LED_Flash_160 },
                        { 0b01_00_00_00, PinOutputType.LED_Dynamic_12 },
                        { 0b01_00_00_01, PinOutputType.LED_Dynamic_12 },
                        { 0b01_00_00_10, PinOutputType.LED_Dynamic_12 },
                        { 0b01_00_00_11, PinOutputType.LED_Dynamic_12 },
                        { 0b10_00_00_00, PinOutputType.LED_Dynamic_34 },
                        { 0b10_00_00_01, PinOutputType.LED_Dynamic_34 },
                        { 0b10_00_00_10, PinOutputType.LED_Dynamic_34 },
                        { 0b10_00_00_11, PinOutputType.LED_Dynamic_34 },
                    },
                    new IntRegister[]
                    {
                        new IntRegister(8455, 4, 1),
                        new IntRegister(8455, 6, 1),
                        new IntRegister(8456, 0, 6),
                    });
                // The first two pieces are shared with IO2's PinOutputType, at 8455 positions 4
                // and 6. The two-wide piece is 8457 at 6, beside IO1's at 4, so the two IO pins
                // divide that group.
                this[OptionItem.OutputInitial] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive,
                    new Dictionary<int, PinOutputType>
                    {
                        { 0b00_00_00_01, PinOutputType.Busy_HighActive },
                        { 0b00_00_10_01, PinOutputType.Busy_HighActive },
                        { 0b00_00_01_01, PinOutputType.Busy_LowActive },
                        { 0b00_00_11_01, PinOutputType.Busy_LowActive },
                        { 0b00_00_00_10, PinOutputType.Stop_HighPulse },
                        { 0b00_00_01_10, PinOutputType.Stop_HighPulse },
                        { 0b00_00_10_10, PinOutputType.Stop_LowPulse },
                        { 0b00_00_11_10, PinOutputType.Stop_LowPulse }
                    },
                    new IntRegister[]
                    {
                        new IntRegister(8455, 4, 1),
                        new IntRegister(8455, 6, 1),
                        new IntRegister(8457, 6, 2)
                    });
            }
        }
    }
}
