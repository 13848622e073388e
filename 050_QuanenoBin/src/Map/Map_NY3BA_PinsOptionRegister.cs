/*
 * Maps the NY3BA pins OKY1 and IO1 to their own BaseOptionRegister objects, each filled in its
 * constructor. Any other PinType is absent, so the indexer getter throws KeyNotFoundException for
 * it. Both nested classes follow the chip-wide pattern of a default, a code-to-value table and
 * location arguments. Several entries of both pins share 0x2100: OKY1's PinInputType is at 0x2100,
 * 0, 2, while IO1's PinInputType and PinIOMode are at 0x2100, 2, 2 and 0x2100, 4, 1.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3BA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY3BA_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY3BA_OKY1_OptionRegister();
            // Unlike the NY3AA pin map, this one also registers IO1, which adds PinIOMode and
            // PinOutputType to the input options OKY1 has.
            this[PinType.IO1] = new Map_NY3BA_IO1_OptionRegister();
        }

        /// <summary>
        /// NY3BA's OKY1 has no TriggerFunction entry, and its trigger and debounce options sit at
        /// 0x2101 with second arguments 1 to 4.
        /// </summary>
        internal class Map_NY3BA_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3BA_OKY1_OptionRegister()
            {
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1> {
                { 0, PinTriggerMode1.Edge},
                { 1, PinTriggerMode1.Level}
                }, 0x2101, 1, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                { 0, PinTriggerMode2.Unhold},
                { 1, PinTriggerMode2.Hold}
                }, 0x2101, 2, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                { 0, PinTriggerMode3.Retrigger},
                { 1, PinTriggerMode3.Irretrigger}
                }, 0x2101, 3, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                { 0, DebounceType.Short},
                { 1, DebounceType.Long}
                }, 0x2101, 4, 1);

                // The code order differs from NY3AA's: here 1 is K300 and 2 is CDS, so code 3 is
                // CDS_K300, which is also the default.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int, PinInputType> {
                { 0, PinInputType.Floating},
                { 1, PinInputType.K300},
                { 2, PinInputType.CDS},
                { 3, PinInputType.CDS_K300}
                }, 0x2100, 0, 2);
            }
        }

        internal class Map_NY3BA_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3BA_IO1_OptionRegister()
            {
                // This table lists code 1 as Input and code 0 as Output, the reverse of the other
                // options, which start at 0. The default Input corresponds to code 1.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType> {
                { 1, PinIoModeType.Input},
                { 0, PinIoModeType.Output}
                }, 0x2100, 4, 1);

                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1> {
                { 0, PinTriggerMode1.Edge},
                { 1, PinTriggerMode1.Level}
                }, 0x2102, 2, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                { 0, PinTriggerMode2.Unhold},
                { 1, PinTriggerMode2.Hold}
                }, 0x2102, 3, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                { 0, PinTriggerMode3.Retrigger},
                { 1, PinTriggerMode3.Irretrigger}
                }, 0x2102, 4, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                { 0, DebounceType.Short},
                { 1, DebounceType.Long}
                }, 0x2102, 5, 1);

                // Same code table and default as OKY1's PinInputType, but at 0x2100 with second
                // argument 2.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int, PinInputType> {
                { 0, PinInputType.Floating},
                { 1, PinInputType.K300},
                { 2, PinInputType.CDS},
                { 3, PinInputType.CDS_K300}
                }, 0x2100, 2, 2);

                // The two IntRegister arguments together supply the code looked up here. Only the
                // eight listed codes have values, so codes such as 0x0 to 0x3 or 0x5 to 0x7 map to
                // nothing. The Stop and Busy outputs use 0x8 to 0xB, while the LED sink codes 0xC,
                // 0x14 and 0x1C step by 8. The default Busy_LowActive is code 0xB.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                { 0x8, PinOutputType.Stop_HighPulse},
                { 0x9, PinOutputType.Stop_LowPulse},
                { 0xA, PinOutputType.Busy_HighActive},
                { 0xB, PinOutputType.Busy_LowActive},
                { 0x4, PinOutputType.LED_DynamicSinkSignal},
                { 0xC, PinOutputType.LED_SinkSignal_30},
                { 0x14, PinOutputType.LED_SinkSignal_60},
                { 0x1C, PinOutputType.LED_SinkSignal_120},
                }, new IntRegister(0x2103, 0, 3), new IntRegister(0x2102, 6, 2));
            }
        }
    }
}
