/*
 * Holds the NY3AC per-pin option tables, again with OKY1 as the only key the constructor adds. The
 * nested OKY1 table repeats the NY3AB pin layout for EL, UH, RI, Debounce, TriggerFunction,
 * PinInputType and PinOutputType, with the same maps, defaults and numbers. PinIOMode is the one
 * entry placed differently: it sits at 8451 with fourth argument 0x04 instead of 8450 at 0x05.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    /// <summary>
    /// Callers that may ask for a pin other than OKY1 can use TryGetValue or ContainsKey, since the
    /// inherited indexer throws on a missing key.
    /// </summary>
    internal class Map_NY3AC_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY3AC_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY3AC_OKY1_OptionRegister();
        }

        internal class Map_NY3AC_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3AC_OKY1_OptionRegister()
            {
                // A cleared bit selects Input, which is also the default.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>
                {
                    [0b_0] = PinIoModeType.Input,
                    [0b_1] = PinIoModeType.Output
                }, 8451, 0x04, 1);

                // EL, UH, RI, Debounce and TriggerFunction take bits 0x00 to 0x04 of 8448 in turn,
                // each 1 bit wide, so no two of them overlap.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>
                {
                    [0b_0] = PinTriggerMode1.Edge,
                    [0b_1] = PinTriggerMode1.Level
                }, 8448, 0x00, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>
                {
                    [0b_0] = PinTriggerMode2.Unhold,
                    [0b_1] = PinTriggerMode2.Hold
                }, 8448, 0x01, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>
                {
                    [0b_0] = PinTriggerMode3.Retrigger,
                    [0b_1] = PinTriggerMode3.Irretrigger
                }, 8448, 0x02, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>
                {
                    [0b_0] = DebounceType.Short,
                    [0b_1] = DebounceType.Long
                }, 8448, 0x03, 1);

                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton>
                {
                    [0b_0] = PinTriggerFunciton.Sequential,
                    [0b_1] = PinTriggerFunciton.Random
                }, 8448, 0x04, 1);

                // This 2-bit field starts at 0x04 of 8449. No other option in these tables uses
                // 8449.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M15, new Dictionary<int, PinInputType>
                {
                    [0b_00] = PinInputType.Floating,
                    [0b_01] = PinInputType.CDS,
                    [0b_10] = PinInputType.M15,
                    [0b_11] = PinInputType.CDS_M15
                }, 8449, 0x04, 2);

                // The default Busy_LowActive corresponds to 0b01, so an all-zero field would read
                // as Busy_HighActive instead.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>
                {
                    [0b_00] = PinOutputType.Busy_HighActive,
                    [0b_01] = PinOutputType.Busy_LowActive,
                    [0b_10] = PinOutputType.LED_SinkSignal_30,
                    [0b_11] = PinOutputType.LED_DynamicSinkSignal_12
                }, 8451, 0x06, 2);
            }
        }
    }
}
