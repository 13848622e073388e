/*
 * Maps each NY3AA pin to its own BaseOptionRegister of per-pin options. Only OKY1 is added, so
 * reading any other PinType through the indexer throws KeyNotFoundException, and TryGetValue
 * returns false for it. The nested OKY1 class fills five Registers that all use 0x2100, with
 * second arguments 0 through 4, plus an input-type Register at 0x2101. Each Register gets a
 * default and a table from raw integer codes to enum values.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3AA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY3AA_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY3AA_OKY1_OptionRegister();
        }

        internal class Map_NY3AA_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3AA_OKY1_OptionRegister()
            {
                // Each default below is one of its table's values; for example, Edge is code 0
                // here.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1> {
                { 0, PinTriggerMode1.Edge},
                { 1, PinTriggerMode1.Level}
                }, 0x2100, 0, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                { 0, PinTriggerMode2.Unhold},
                { 1, PinTriggerMode2.Hold}
                }, 0x2100, 1, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                { 0, PinTriggerMode3.Retrigger},
                { 1, PinTriggerMode3.Irretrigger}
                }, 0x2100, 2, 1);

                // Unlike the trigger options around it, whose defaults are code 0, Debounce
                // defaults to Long, which is code 1.
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                { 0, DebounceType.Short},
                { 1, DebounceType.Long}
                }, 0x2100, 3, 1);

                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton> {
                { 0, PinTriggerFunciton.Sequential},
                { 1, PinTriggerFunciton.Random}
                }, 0x2100, 4, 1);

                // The four codes cover every combination: 0 is Floating, 1 is CDS, 2 is M1 and 3
                // is CDS_M1. The default CDS_M1 is therefore code 3.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType> {
                { 0, PinInputType.Floating},
                { 1, PinInputType.CDS},
                { 2, PinInputType.M1},
                { 3, PinInputType.CDS_M1}
                }, 0x2101, 4, 2);
            }
        }
    }
}
