/*
 * Builds a lookup from each of seven pin kinds to a per-pin table of option registers. Each option
 * entry pairs a default enum value and a map from raw integer codes to enum values with either one
 * triple of numbers or an array of IntRegister pieces. The outer constructor creates one nested
 * table per pin, and each nested constructor fills its own entries by OptionItem key, so the keys
 * a constructor sets are exactly the options that pin has. In every Register here, a two-entry map
 * is paired with a final number of 1 and a four-entry map with 2, and every middle number stays
 * between 0 and 7.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// After construction this holds seven entries, one for OKY1 and one each for IO1 through IO6;
    /// assigning through the indexer would replace, not throw, if a PinType were set twice.
    /// </summary>
    internal class Map_NY1BA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Each pin gets its own newly built option table, so no register object is shared between
        /// pins even where two pins use identical maps.
        /// </summary>
        internal Map_NY1BA_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY1BA_OKY1_OptionRegister();
            this[PinType.IO1] = new Map_NY1BA_IO1_OptionRegister();
            this[PinType.IO2] = new Map_NY1BA_IO2_OptionRegister();
            this[PinType.IO3] = new Map_NY1BA_IO3_OptionRegister();
            this[PinType.IO4] = new Map_NY1BA_IO4_OptionRegister();
            this[PinType.IO5] = new Map_NY1BA_IO5_OptionRegister();
            this[PinType.IO6] = new Map_NY1BA_IO6_OptionRegister();
        }

        /// <summary>
        /// Option table for OKY1, the pin with the most entries here. Besides pin mode, input type,
        /// two trigger sets, output current and connection, it is the only pin that sets
        /// TriggerFunction and Reset.
        /// </summary>
        internal class Map_NY1BA_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1BA_OKY1_OptionRegister()
            {
                // Code 0 reads as Output and 1 as Input. This takes middle number 0 under 0x100,
                // and the input type below starts at 1 with a final number of 2, so the two fields
                // together cover positions 0 to 2 of 0x100 without overlap.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    {0,PinIoModeType.Output },
                    {1,PinIoModeType.Input },
                }, 0x100, 0, 0x1);
                // The four codes use the final-number-2 form. Codes 0 to 3 map to CDS, CDS_M15,
                // Floating and M15 in that order, so reordering the entries changes which raw code
                // corresponds to each choice.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType>()
                {
                    {0,PinInputType.CDS },
                    {1,PinInputType.CDS_M15 },
                    {2,PinInputType.Floating },
                    {3,PinInputType.M15 },
                }, 0x100, 1, 0x2);
                // First trigger set: EL, UH, RI and Debounce take consecutive positions 2 to 5
                // under 0x102, each a single position with code 0 for the first-listed enum value.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>()
                {
                    {0,PinTriggerMode1.Level },
                    {1,PinTriggerMode1.Edge },
                }, 0x102, 2, 0x1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    {0,PinTriggerMode2.Unhold },
                    {1,PinTriggerMode2.Hold },
                }, 0x102, 3, 0x1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    {0,PinTriggerMode3.Retrigger },
                    {1,PinTriggerMode3.Irretrigger },
                }, 0x102, 4, 0x1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    {0,DebounceType.Long },
                    {1,DebounceType.Short },
                }, 0x102, 5, 0x1);
                // The second trigger set spans two groups. EL_2nd and UH_2nd take positions 6 and
                // 7 under 0x104, and RI_2nd and Debounce_2nd continue at positions 0 and 1 under
                // 0x105, since no middle number in this file goes past 7.
                this[OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>()
                {
                    {0,PinTriggerMode1.Level },
                    {1,PinTriggerMode1.Edge },
                }, 0x104, 6, 0x1);
                this[OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    {0,PinTriggerMode2.Unhold },
                    {1,PinTriggerMode2.Hold },
                }, 0x104, 7, 0x1);
                this[OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    {0,PinTriggerMode3.Retrigger },
                    {1,PinTriggerMode3.Irretrigger },
                }, 0x105, 0, 0x1);
                this[OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    {0,DebounceType.Long },
                    {1,DebounceType.Short },
                }, 0x105, 1, 0x1);
                // TriggerFunction and Reset are set for OKY1 only; no other pin table in this file
                // registers these keys.
                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton>()
                {
                    {0,PinTriggerFunciton.Sequential },
                    {1,PinTriggerFunciton.Random },
                }, 0x10A, 7, 0x1);
                this[OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF, new Dictionary<int, OKYResetSwitch>()
                {
                    {0,OKYResetSwitch.OFF },
                    {1,OKYResetSwitch.ON },
                }, 0x10B, 1, 0x1);
                // Output current for OKY1 starts at 0x115 position 0 with a final number of 2. IO1
                // and IO2 use the same 0x115 group at positions 4 and 6, so moving any of these
                // three can make it overlap another pin's field.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100 },
                    {1,PercentageType.C83 },
                    {2,PercentageType.C50 },
                    {3,PercentageType.C33 },
                }, 0x115, 0, 0x2);
                // Connection is split into two IntRegister pieces, each with final number 1, one
                // under 0x111 and one under 0x108, and the four-entry map is keyed by the combined
                // code. Codes 1 and 3 both yield Drive, so the four codes give only three distinct
                // values.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>()
                {
                    {0,ConnectType.Constant_Sink },
                    {1,ConnectType.Drive },
                    {2,ConnectType.Sink },
                    {3,ConnectType.Drive },
                }, new[]
                {
                    new IntRegister(0x111,1,1),
                    new IntRegister(0x108,6,1),
                });
            }
        }
        /// <summary>
        /// Option table for IO1, laid out like OKY1 but without TriggerFunction and Reset. Its pin
        /// mode and input type sit under 0x101, and its trigger sets under 0x103, 0x105 and 0x106.
        /// </summary>
        internal class Map_NY1BA_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1BA_IO1_OptionRegister()
            {
                // Pin mode is at 0x101 position 0 and input type at positions 1 and 2. IO2 uses
                // 0x101 from position 4 and IO3 takes position 7, so 0x101 is shared by three
                // pins; position 3 is used by no entry in this file.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    {0,PinIoModeType.Output },
                    {1,PinIoModeType.Input },
                }, 0x101, 0, 0x1);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType>()
                {
                    {0,PinInputType.CDS },
                    {1,PinInputType.CDS_M15 },
                    {2,PinInputType.Floating },
                    {3,PinInputType.M15 },
                }, 0x101, 1, 0x2);
                // The first IO1 trigger set fills positions 2 to 5 under 0x103, the same positions
                // OKY1 uses under 0x102.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>()
                {
                    {0,PinTriggerMode1.Level },
                    {1,PinTriggerMode1.Edge },
                }, 0x103, 2, 0x1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    {0,PinTriggerMode2.Unhold },
                    {1,PinTriggerMode2.Hold },
                }, 0x103, 3, 0x1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    {0,PinTriggerMode3.Retrigger },
                    {1,PinTriggerMode3.Irretrigger },
                }, 0x103, 4, 0x1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    {0,DebounceType.Long },
                    {1,DebounceType.Short },
                }, 0x103, 5, 0x1);
                // The second IO1 trigger set again spans two groups: positions 6 and 7 under
                // 0x105, then 0 and 1 under 0x106.
                this[OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>()
                {
                    {0,PinTriggerMode1.Level },
                    {1,PinTriggerMode1.Edge },
                }, 0x105, 6, 0x1);
                this[OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    {0,PinTriggerMode2.Unhold },
                    {1,PinTriggerMode2.Hold },
                }, 0x105, 7, 0x1);
                this[OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    {0,PinTriggerMode3.Retrigger },
                    {1,PinTriggerMode3.Irretrigger },
                }, 0x106, 0, 0x1);
                this[OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    {0,DebounceType.Long },
                    {1,DebounceType.Short },
                }, 0x106, 1, 0x1);
                // At 0x115 position 4, between OKY1's field at 0 and IO2's at 6.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100 },
                    {1,PercentageType.C83 },
                    {2,PercentageType.C50 },
                    {3,PercentageType.C33 },
                }, 0x115, 4, 0x2);
                // Same split connection layout as OKY1, with pieces at 0x111 position 3 and 0x109
                // position 0. From here, IO1 through IO6 take 0x109 positions 0 to 5 in pin order.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>()
                {
                    {0,ConnectType.Constant_Sink },
                    {1,ConnectType.Drive },
                    {2,ConnectType.Sink },
                    {3,ConnectType.Drive },
                }, new[]
                {
                    new IntRegister(0x111,3,1),
                    new IntRegister(0x109,0,1),
                });
            }
        }
        /// <summary>
        /// Option table for IO2, with the same set of options as IO1 but placed after IO1's fields
        /// in each group they share.
        /// </summary>
        internal class Map_NY1BA_IO2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1BA_IO2_OptionRegister()
            {
                // Pin mode is at 0x101 position 4, and input type starts at position 5, after
                // IO1's fields end at position 2.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    {0,PinIoModeType.Output },
                    {1,PinIoModeType.Input },
                }, 0x101, 4, 0x1);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType>()
                {
                    {0,PinInputType.CDS },
                    {1,PinInputType.CDS_M15 },
                    {2,PinInputType.Floating },
                    {3,PinInputType.M15 },
                }, 0x101, 5, 0x2);
                // The first IO2 trigger set starts at positions 6 and 7 under 0x103, after IO1's
                // fields at 2 to 5. RI and Debounce wrap to positions 0 and 1 under 0x104.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>()
                {
                    {0,PinTriggerMode1.Level },
                    {1,PinTriggerMode1.Edge },
                }, 0x103, 6, 0x1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    {0,PinTriggerMode2.Unhold },
                    {1,PinTriggerMode2.Hold },
                }, 0x103, 7, 0x1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    {0,PinTriggerMode3.Retrigger },
                    {1,PinTriggerMode3.Irretrigger },
                }, 0x104, 0, 0x1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    {0,DebounceType.Long },
                    {1,DebounceType.Short },
                }, 0x104, 1, 0x1);
                // The second set fits in one group, at positions 2 to 5 under 0x106, after IO1's
                // RI_2nd and Debounce_2nd at 0 and 1.
                this[OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>()
                {
                    {0,PinTriggerMode1.Level },
                    {1,PinTriggerMode1.Edge },
                }, 0x106, 2, 0x1);
                this[OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    {0,PinTriggerMode2.Unhold },
                    {1,PinTriggerMode2.Hold },
                }, 0x106, 3, 0x1);
                this[OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    {0,PinTriggerMode3.Retrigger },
                    {1,PinTriggerMode3.Irretrigger },
                }, 0x106, 4, 0x1);
                this[OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    {0,DebounceType.Long },
                    {1,DebounceType.Short },
                }, 0x106, 5, 0x1);
                // The last output current field under 0x115, at position 6.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100 },
                    {1,PercentageType.C83 },
                    {2,PercentageType.C50 },
                    {3,PercentageType.C33 },
                }, 0x115, 6, 0x2);
                // Connection pieces at 0x111 position 4 and 0x109 position 1.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>()
                {
                    {0,ConnectType.Constant_Sink },
                    {1,ConnectType.Drive },
                    {2,ConnectType.Sink },
                    {3,ConnectType.Drive },
                }, new[]
                {
                    new IntRegister(0x111,4,1),
                    new IntRegister(0x109,1,1),
                });
            }
        }
        /// <summary>
        /// Option table for IO3, which sets only input type, output current and connection. It sets
        /// no pin mode and no trigger keys, so lookups of those options for IO3 find no entry from
        /// this constructor.
        /// </summary>
        internal class Map_NY1BA_IO3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1BA_IO3_OptionRegister()
            {
                // Position 7 of 0x101 is the highest middle number used here, so IO3's input type
                // is not one two-wide Register. It is split into one piece at 0x101 position 7 and
                // one at 0x102 position 0, with the same four-entry map the other pins use.
                this[OptionItem.PinInputType] = new MultiRegister<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType>()
                {
                    {0,PinInputType.CDS },
                    {1,PinInputType.CDS_M15 },
                    {2,PinInputType.Floating },
                    {3,PinInputType.M15 },
                },
                new[]
                {
                    new IntRegister(0x101,7,1),
                    new IntRegister(0x102,0,1),
                });
                // Output current moves to 0x116 for IO3 through IO6. Their fields start at
                // positions 0, 2, 4 and 6 with final number 2, so together the four pins fill all
                // eight positions of that group without overlap.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100 },
                    {1,PercentageType.C83 },
                    {2,PercentageType.C50 },
                    {3,PercentageType.C33 },
                }, 0x116, 0, 0x2);
                // Connection pieces at 0x111 position 5 and 0x109 position 2.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>()
                {
                    {0,ConnectType.Constant_Sink },
                    {1,ConnectType.Drive },
                    {2,ConnectType.Sink },
                    {3,ConnectType.Drive },
                }, new[]
                {
                    new IntRegister(0x111,5,1),
                    new IntRegister(0x109,2,1),
                });
            }
        }
        /// <summary>
        /// Option table for IO4, with only output current and connection set; IO5 and IO6 have the
        /// same shape.
        /// </summary>
        internal class Map_NY1BA_IO4_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1BA_IO4_OptionRegister()
            {
                // Position 2 under 0x116, after IO3's field at 0 and 1.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100 },
                    {1,PercentageType.C83 },
                    {2,PercentageType.C50 },
                    {3,PercentageType.C33 },
                }, 0x116, 2, 0x2);
                // Connection pieces at 0x111 position 6 and 0x109 position 3.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>()
                {
                    {0,ConnectType.Constant_Sink },
                    {1,ConnectType.Drive },
                    {2,ConnectType.Sink },
                    {3,ConnectType.Drive },
                }, new[]
                {
                    new IntRegister(0x111,6,1),
                    new IntRegister(0x109,3,1),
                });
            }
        }
        /// <summary>
        /// Option table for IO5, which differs from IO4 only in the numbers each entry gets.
        /// </summary>
        internal class Map_NY1BA_IO5_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1BA_IO5_OptionRegister()
            {
                // Position 4 under 0x116, after IO4's field at 2 and 3.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100 },
                    {1,PercentageType.C83 },
                    {2,PercentageType.C50 },
                    {3,PercentageType.C33 },
                }, 0x116, 4, 0x2);
                // Connection pieces at 0x111 position 7 and 0x109 position 4; position 7 is the
                // last 0x111 position any pin uses.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>()
                {
                    {0,ConnectType.Constant_Sink },
                    {1,ConnectType.Drive },
                    {2,ConnectType.Sink },
                    {3,ConnectType.Drive },
                }, new[]
                {
                    new IntRegister(0x111,7,1),
                    new IntRegister(0x109,4,1),
                });
            }
        }
        /// <summary>
        /// Option table for IO6, the last pin in the outer dictionary, again with only output
        /// current and connection.
        /// </summary>
        internal class Map_NY1BA_IO6_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1BA_IO6_OptionRegister()
            {
                // Position 6 under 0x116, which completes the group's eight positions.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100 },
                    {1,PercentageType.C83 },
                    {2,PercentageType.C50 },
                    {3,PercentageType.C33 },
                }, 0x116, 6, 0x2);
                // The first piece moves to 0x112 position 0, since the earlier pins' pieces under
                // 0x111 end at position 7. The second piece, at 0x109 position 5, ends that run.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>()
                {
                    {0,ConnectType.Constant_Sink },
                    {1,ConnectType.Drive },
                    {2,ConnectType.Sink },
                    {3,ConnectType.Drive },
                }, new[]
                {
                    new IntRegister(0x112,0,1),
                    new IntRegister(0x109,5,1),
                });
            }
        }
    }
}
