/*
 * Builds the NY3BB per-pin option table. The outer dictionary maps each PinType to a
 * BaseOptionRegister, and each nested class fills its OptionItem entries with a Register. Each
 * Register pairs a default enum value with a table from integer codes to that enum, followed by
 * three trailing numbers. Both pin classes declare the same seven options with identical code
 * tables and defaults, and differ only in those trailing numbers. All entries are set in
 * constructors, so a new instance is complete as soon as it is created.
 */
using System.Collections.Generic;

using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Only OKY1 and IO1 get an entry, so reading another pin such as IO2 through the dictionary
    /// indexer throws KeyNotFoundException; TryGetValue or ContainsKey returns false instead.
    /// </summary>
    internal class Map_NY3BB_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Each pin gets its own freshly constructed register object, so OKY1 and IO1 never share a
        /// BaseOptionRegister instance.
        /// </summary>
        internal Map_NY3BB_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY3BB_OKY1_OptionRegister();
            this[PinType.IO1] = new Map_NY3BB_IO1_OptionRegister();
        }

        internal class Map_NY3BB_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3BB_OKY1_OptionRegister()
            {
                // In both pin classes the third trailing number follows the size of the code
                // table: 1 for the two-entry tables, 2 for the four-entry PinInputType table and 3
                // for the eight-entry PinOutputType table. PinIOMode here and in IO1 shares the
                // first number 8455 and differs only in the second, 0 versus 1.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input },
                }, 8455, 0, 1);
                // EL, UH, RI and Debounce all use first number 8448 with second numbers 0, 1, 2
                // and 3, each with third number 1; IO1 repeats the same pattern at 8452.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>()
                {
                    { 0, PinTriggerMode1.Edge },
                    { 1, PinTriggerMode1.Level },
                }, 8448, 0, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold },
                }, 8448, 1, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger },
                }, 8448, 2, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short },
                }, 8448, 3, 1);
                // For this pin PinInputType uses first number 8449 and second number 4, while IO1
                // uses 8453 and 0; the default CDS_M15 is code 3 in the table.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M15, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.CDS },
                    { 2, PinInputType.M15 },
                    { 3, PinInputType.CDS_M15 },
                }, 8449, 4, 2);
                // The default Busy_LowActive is code 1. This entry and IO1's share first number
                // 8454 and third number 3, with second numbers 0 and 4 respectively.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>()
                {
                    { 0, PinOutputType.Busy_HighActive },
                    { 1, PinOutputType.Busy_LowActive },
                    { 2, PinOutputType.Stop_HighPulse },
                    { 3, PinOutputType.Stop_LowPulse },
                    { 4, PinOutputType.LED_SinkSignal_15 },
                    { 5, PinOutputType.LED_SinkSignal_30 },
                    { 6, PinOutputType.LED_DynamicSinkSignal_12 },
                    { 7, PinOutputType.LED_DynamicSinkSignal_34 },
                }, 8454, 0, 3);
            }
        }

        /// <summary>
        /// Every code table here is a separate literal copied from the OKY1 class, so editing a
        /// table in one class leaves the other unchanged.
        /// </summary>
        internal class Map_NY3BB_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3BB_IO1_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input },
                }, 8455, 1, 1);
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>()
                {
                    { 0, PinTriggerMode1.Edge },
                    { 1, PinTriggerMode1.Level },
                }, 8452, 0, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold },
                }, 8452, 1, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger },
                }, 8452, 2, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short },
                }, 8452, 3, 1);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M15, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.CDS },
                    { 2, PinInputType.M15 },
                    { 3, PinInputType.CDS_M15 },
                }, 8453, 0, 2);
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>()
                {
                    { 0, PinOutputType.Busy_HighActive },
                    { 1, PinOutputType.Busy_LowActive },
                    { 2, PinOutputType.Stop_HighPulse },
                    { 3, PinOutputType.Stop_LowPulse },
                    { 4, PinOutputType.LED_SinkSignal_15 },
                    { 5, PinOutputType.LED_SinkSignal_30 },
                    { 6, PinOutputType.LED_DynamicSinkSignal_12 },
                    { 7, PinOutputType.LED_DynamicSinkSignal_34 },
                }, 8454, 4, 3);
            }
        }
    }
}
