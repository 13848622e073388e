/*
 * Holds per-pin option tables for NY3AB, keyed by PinType. The outer dictionary adds its only
 * entry, OKY1, in its constructor, and the nested class fills that entry with one descriptor per
 * pin option. Each descriptor is built like the chip-wide ones: a default, a bit-pattern map, and
 * three numbers ending in the field width. Five of the pin options share 8448 and take consecutive
 * fourth arguments 0x00 to 0x04, one bit each.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    /// <summary>
    /// This derives from Dictionary, so its indexer throws KeyNotFoundException for any pin other
    /// than OKY1, the only key added.
    /// </summary>
    internal class Map_NY3AB_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY3AB_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY3AB_OKY1_OptionRegister();
        }

        internal class Map_NY3AB_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3AB_OKY1_OptionRegister()
            {
                // PinIOMode sits at 8450 with fourth argument 0x05, beside the chip-wide
                // PowerOnLoop at 0x04 of the same number, so pin and chip-wide options can share
                // one number.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>
                {
                    [0b_0] = PinIoModeType.Input,
                    [0b_1] = PinIoModeType.Output
                }, 8450, 0x05, 1);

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

                // Unlike its one-bit neighbours, this entry's default Long is the set bit 0b_1
                // rather than the cleared one.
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

                // All four 2-bit patterns have entries, so every raw value of this field maps to a
                // PinInputType. The default CDS_M15 is 0b11.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M15, new Dictionary<int, PinInputType>
                {
                    [0b_00] = PinInputType.Floating,
                    [0b_01] = PinInputType.CDS,
                    [0b_10] = PinInputType.M15,
                    [0b_11] = PinInputType.CDS_M15
                }, 8449, 0x04, 2);

                // Takes 8451 from 0x06 for 2 bits, after the chip-wide InternalFrequency,
                // PowerOnPlay and PWM fields that use 0x00 through 0x05 of the same number. The
                // default Busy_LowActive is 0b01, not the all-zero pattern.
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
