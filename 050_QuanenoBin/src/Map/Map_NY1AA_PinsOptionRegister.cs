/*
 * Builds a fixed table for the NY1AA map that gives, for each of the pins OKY1, IO1 and IO2, a
 * register set describing where each pin option is stored. Each option gets an address, a start
 * bit and a bit length, plus a table turning raw codes into enum values and a value passed first
 * to the register. The outer dictionary is keyed by PinType, and each value is a
 * BaseOptionRegister indexed by OptionItem, so a lookup goes pin, then option, then register.
 * Everything is filled in constructors. Pins share several addresses, so their bit ranges are
 * placed so they do not overlap.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// As a Dictionary, asking its indexer for any pin type other than the three added in the
    /// constructor raises KeyNotFoundException, so TryGetValue or ContainsKey is the way to probe.
    /// </summary>
    internal class Map_NY1AA_PinsOptionRegister : Dictionary<Quaneno.Bin.Core.Options.PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Each nested class builds its registers with new in its own constructor, so every map
        /// instance gets its own separate register objects rather than shared ones.
        /// </summary>
        internal Map_NY1AA_PinsOptionRegister()
        {
            // Indexer assignment sets or overwrites a key, so assigning the same pin twice would
            // replace its register set silently, where Add would throw instead.
            this[PinType.OKY1] = new Map_NY1AA_OKY1_OptionRegister();
            this[PinType.IO1] = new Map_NY1AA_IO1_OptionRegister();
            this[PinType.IO2] = new Map_NY1AA_IO2_OptionRegister();
        }

        /// <summary>
        /// OKY1 is the only pin here with TriggerFunction and Reset entries; IO1 and IO2 define
        /// neither.
        /// </summary>
        internal class Map_NY1AA_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1AA_OKY1_OptionRegister()
            {
                // Mode and input type share address 256: the mode takes bit 0 and the input type
                // the two bits above it, 1 and 2. Two bits hold codes 0 to 3, one for each entry
                // in the input type table; code 2, for example, gives Floating.
                this[Quaneno.Bin.Core.OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>{
                    { 0, PinIoModeType.Output }, 
                    { 1, PinIoModeType.Input }
                }, address: 256, startBit: 0, length: 1);
                this[Quaneno.Bin.Core.OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType>{
                    { 0, PinInputType.CDS }, 
                    { 1, PinInputType.CDS_M15 }, 
                    { 2, PinInputType.Floating }, 
                    { 3, PinInputType.M15 }
                }, address: 256, startBit: 1, length: 2);
                // The four trigger items EL, UH, RI and Debounce take consecutive single bits 2 to
                // 5 of address 258, in that order; IO1 uses the same four bits one address higher,
                // at 259.
                this[Quaneno.Bin.Core.OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>{
                    { 0, PinTriggerMode1.Level }, 
                    { 1, PinTriggerMode1.Edge }
                }, address: 258, startBit: 2, length: 1);
                this[Quaneno.Bin.Core.OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>{
                    { 0, PinTriggerMode2.Unhold }, 
                    { 1, PinTriggerMode2.Hold }
                }, address: 258, startBit: 3, length: 1);
                this[Quaneno.Bin.Core.OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>{
                    { 0, PinTriggerMode3.Retrigger }, 
                    { 1, PinTriggerMode3.Irretrigger }
                }, address: 258, startBit: 4, length: 1);
                this[Quaneno.Bin.Core.OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>{
                    { 0, DebounceType.Long }, 
                    { 1, DebounceType.Short }
                }, address: 258, startBit: 5, length: 1);
                // The second trigger set starts at bits 6 and 7 of address 260 and continues at
                // bits 0 and 1 of 261, so the four fields run across an address boundary. No
                // startBit anywhere in this map exceeds 7.
                this[Quaneno.Bin.Core.OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>{
                    { 0, PinTriggerMode1.Level }, 
                    { 1, PinTriggerMode1.Edge }
                }, address: 260, startBit: 6, length: 1);
                this[Quaneno.Bin.Core.OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>{
                    { 0, PinTriggerMode2.Unhold }, 
                    { 1, PinTriggerMode2.Hold }
                }, address: 260, startBit: 7, length: 1);
                this[Quaneno.Bin.Core.OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>{
                    { 0, PinTriggerMode3.Retrigger }, 
                    { 1, PinTriggerMode3.Irretrigger }
                }, address: 261, startBit: 0, length: 1);
                this[Quaneno.Bin.Core.OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>{
                    { 0, DebounceType.Long }, 
                    { 1, DebounceType.Short }
                }, address: 261, startBit: 1, length: 1);
                // TriggerFunction at 266 bit 7 and Reset at 267 bit 1 are single-bit fields that
                // no other pin touches.
                this[Quaneno.Bin.Core.OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton>{
                    { 0, PinTriggerFunciton.Sequential }, 
                    { 1, PinTriggerFunciton.Random }
                }, address: 266, startBit: 7, length: 1);
                this[Quaneno.Bin.Core.OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF, new Dictionary<int, OKYResetSwitch>{
                    { 0, OKYResetSwitch.OFF }, 
                    { 1, OKYResetSwitch.ON }
                }, address: 267, startBit: 1, length: 1);
                // All three pins keep OutputCurrent in address 277: OKY1 at bits 0 and 1, IO1 at 4
                // and 5, IO2 at 6 and 7, leaving bits 2 and 3 unused by this map. Code 3, for
                // example, gives C33.
                this[Quaneno.Bin.Core.OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>{
                    { 0, PercentageType.C100 }, 
                    { 1, PercentageType.C83 }, 
                    { 2, PercentageType.C50 }, 
                    { 3, PercentageType.C33 }
                }, address: 277, startBit: 0, length: 2);
                // Connect is split over two one-bit fields at different addresses, 273 bit 1 and
                // 264 bit 6. Two bits allow four combinations, which matches the codes 0 to 3 in
                // the table; the order in which MultiRegister joins the bits into a code is
                // decided there.
                this[Quaneno.Bin.Core.OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>{
                    { 0, ConnectType.Constant_Sink }, 
                    { 1, ConnectType.Drive }, 
                    { 2, ConnectType.Sink }, 
                    { 3, ConnectType.Drive }
                }, new IntRegister (address: 273, startBit: 1, length: 1), 
                    new IntRegister (address: 264, startBit: 6, length: 1)
                );
            }
        }

        /// <summary>
        /// IO1 follows OKY1's layout one address higher for the mode, the input type and both
        /// trigger sets. It shares addresses with the other pins: 257 and 259 with IO2, 261 with
        /// OKY1's second trigger set, and 262 with IO2's second trigger set. Any change of address
        /// or start bit here must keep clear of those bits.
        /// </summary>
        internal class Map_NY1AA_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1AA_IO1_OptionRegister()
            {
                // IO1's mode and input type fill bits 0 to 2 of address 257, and IO2 takes bits 4
                // to 6 of the same address, so bit 3 is used by neither.
                this[Quaneno.Bin.Core.OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>{
                    { 0, PinIoModeType.Output }, 
                    { 1, PinIoModeType.Input }
                }, address: 257, startBit: 0, length: 1);
                this[Quaneno.Bin.Core.OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType>{
                    { 0, PinInputType.CDS }, 
                    { 1, PinInputType.CDS_M15 }, 
                    { 2, PinInputType.Floating }, 
                    { 3, PinInputType.M15 }
                }, address: 257, startBit: 1, length: 2);
                this[Quaneno.Bin.Core.OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>{
                    { 0, PinTriggerMode1.Level }, 
                    { 1, PinTriggerMode1.Edge }
                }, address: 259, startBit: 2, length: 1);
                this[Quaneno.Bin.Core.OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>{
                    { 0, PinTriggerMode2.Unhold }, 
                    { 1, PinTriggerMode2.Hold }
                }, address: 259, startBit: 3, length: 1);
                this[Quaneno.Bin.Core.OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>{
                    { 0, PinTriggerMode3.Retrigger }, 
                    { 1, PinTriggerMode3.Irretrigger }
                }, address: 259, startBit: 4, length: 1);
                this[Quaneno.Bin.Core.OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>{
                    { 0, DebounceType.Long }, 
                    { 1, DebounceType.Short }
                }, address: 259, startBit: 5, length: 1);
                this[Quaneno.Bin.Core.OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>{
                    { 0, PinTriggerMode1.Level }, 
                    { 1, PinTriggerMode1.Edge }
                }, address: 261, startBit: 6, length: 1);
                this[Quaneno.Bin.Core.OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>{
                    { 0, PinTriggerMode2.Unhold }, 
                    { 1, PinTriggerMode2.Hold }
                }, address: 261, startBit: 7, length: 1);
                this[Quaneno.Bin.Core.OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>{
                    { 0, PinTriggerMode3.Retrigger }, 
                    { 1, PinTriggerMode3.Irretrigger }
                }, address: 262, startBit: 0, length: 1);
                this[Quaneno.Bin.Core.OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>{
                    { 0, DebounceType.Long }, 
                    { 1, DebounceType.Short }
                }, address: 262, startBit: 1, length: 1);
                // Bits 4 and 5 of 277 sit between OKY1's bits 0 and 1 and IO2's bits 6 and 7.
                this[Quaneno.Bin.Core.OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>{
                    { 0, PercentageType.C100 }, 
                    { 1, PercentageType.C83 }, 
                    { 2, PercentageType.C50 }, 
                    { 3, PercentageType.C33 }
                }, address: 277, startBit: 4, length: 2);
                // IO1's Connect bits are 273 bit 3, which lies between OKY1's bit 1 and IO2's bit
                // 4, and 265 bit 0, which lies next to IO2's bit 1 at the same address.
                this[Quaneno.Bin.Core.OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>{
                    { 0, ConnectType.Constant_Sink }, 
                    { 1, ConnectType.Drive }, 
                    { 2, ConnectType.Sink }, 
                    { 3, ConnectType.Drive }
                }, new IntRegister (address: 273, startBit: 3, length: 1), 
                    new IntRegister (address: 265, startBit: 0, length: 1)
                );
            }
        }

        /// <summary>
        /// IO2 packs its fields into the bits that IO1 and OKY1 leave free, so more of its fields
        /// cross address boundaries or share an address with another pin.
        /// </summary>
        internal class Map_NY1AA_IO2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY1AA_IO2_OptionRegister()
            {
                // IO2's mode sits at 257 bit 4 and its input type at bits 5 and 6, directly above
                // IO1's fields at bits 0 to 2 of the same address.
                this[Quaneno.Bin.Core.OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>{
                    { 0, PinIoModeType.Output }, 
                    { 1, PinIoModeType.Input }
                }, address: 257, startBit: 4, length: 1);
                this[Quaneno.Bin.Core.OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType>{
                    { 0, PinInputType.CDS }, 
                    { 1, PinInputType.CDS_M15 }, 
                    { 2, PinInputType.Floating }, 
                    { 3, PinInputType.M15 }
                }, address: 257, startBit: 5, length: 2);
                this[Quaneno.Bin.Core.OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>{
                    { 0, PinTriggerMode1.Level }, 
                    { 1, PinTriggerMode1.Edge }
                }, address: 259, startBit: 6, length: 1);
                this[Quaneno.Bin.Core.OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>{
                    { 0, PinTriggerMode2.Unhold }, 
                    { 1, PinTriggerMode2.Hold }
                }, address: 259, startBit: 7, length: 1);
                // The first trigger set starts at bits 6 and 7 of address 259, above IO1's bits 2
                // to 5, and continues at bits 0 and 1 of 260, below OKY1's second-set bits 6 and 7
                // at that address.
                this[Quaneno.Bin.Core.OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>{
                    { 0, PinTriggerMode3.Retrigger }, 
                    { 1, PinTriggerMode3.Irretrigger }
                }, address: 260, startBit: 0, length: 1);
                this[Quaneno.Bin.Core.OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>{
                    { 0, DebounceType.Long }, 
                    { 1, DebounceType.Short }
                }, address: 260, startBit: 1, length: 1);
                // The second trigger set takes bits 2 to 5 of address 262, above IO1's RI_2nd and
                // Debounce_2nd at bits 0 and 1, leaving bits 6 and 7 unused by this map.
                this[Quaneno.Bin.Core.OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1>{
                    { 0, PinTriggerMode1.Level }, 
                    { 1, PinTriggerMode1.Edge }
                }, address: 262, startBit: 2, length: 1);
                this[Quaneno.Bin.Core.OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>{
                    { 0, PinTriggerMode2.Unhold }, 
                    { 1, PinTriggerMode2.Hold }
                }, address: 262, startBit: 3, length: 1);
                this[Quaneno.Bin.Core.OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>{
                    { 0, PinTriggerMode3.Retrigger }, 
                    { 1, PinTriggerMode3.Irretrigger }
                }, address: 262, startBit: 4, length: 1);
                this[Quaneno.Bin.Core.OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>{
                    { 0, DebounceType.Long }, 
                    { 1, DebounceType.Short }
                }, address: 262, startBit: 5, length: 1);
                this[Quaneno.Bin.Core.OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>{
                    { 0, PercentageType.C100 }, 
                    { 1, PercentageType.C83 }, 
                    { 2, PercentageType.C50 }, 
                    { 3, PercentageType.C33 }
                }, address: 277, startBit: 6, length: 2);
                // IO2's Connect uses 273 bit 4 and 265 bit 1. Both addresses also hold Connect
                // bits of other pins, so moving any one of these bits means checking the other
                // pins' bits at the same address.
                this[Quaneno.Bin.Core.OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Constant_Sink, new Dictionary<int, ConnectType>{
                    { 0, ConnectType.Constant_Sink }, 
                    { 1, ConnectType.Drive }, 
                    { 2, ConnectType.Sink }, 
                    { 3, ConnectType.Drive }
                }, new IntRegister (address: 273, startBit: 4, length: 1), 
                    new IntRegister (address: 265, startBit: 1, length: 1)
                );
            }
        }
    }
}
