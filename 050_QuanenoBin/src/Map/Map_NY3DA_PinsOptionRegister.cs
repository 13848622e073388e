/*
 * Builds a fixed table of option fields for the five pins OKY1, OKY2, IO1, IO2 and IO3. The outer
 * dictionary maps each PinType to a nested BaseOptionRegister subclass, and that subclass's
 * constructor fills one entry per OptionItem. Each entry pairs a default enum value with a map
 * from integer codes to enum values, plus three numbers. The output fields of IO2 and IO3 instead
 * carry a list of IntRegister pieces. All entries are set in constructors; callers look up a pin
 * first, then an option within it.
 */
using System.Collections.Generic;

using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Across all five pins, the number triples fit together without overlap. Take the first number
    /// as a location and the bits from the second number up to second plus third minus one within
    /// it: locations 8448 to 8451 and 8453 to 8455 are then fully used, 8452 leaves bits 2 to 4
    /// free, and 8456 uses only bit 0. Any added or moved entry should keep that property and keep
    /// second plus third at most 8.
    /// </summary>
    internal class Map_NY3DA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Indexer assignment replaces an existing PinType entry rather than throwing as Add would,
        /// so a repeated key would silently drop the earlier register. The insertion order differs
        /// from the order the nested classes are declared in, which has no effect on lookup.
        /// </summary>
        internal Map_NY3DA_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY3DA_OKY1_OptionRegister();
            this[PinType.OKY2] = new Map_NY3DA_OKY2_OptionRegister();
            this[PinType.IO1] = new Map_NY3DA_IO1_OptionRegister();
            this[PinType.IO2] = new Map_NY3DA_IO2_OptionRegister();
            this[PinType.IO3] = new Map_NY3DA_IO3_OptionRegister();
        }

        /// <summary>
        /// OKY1 has trigger, debounce, input, reset and trigger-function entries, but no PinIOMode,
        /// PinOutputType or PinQioOutputType entry, unlike OKY2.
        /// </summary>
        internal class Map_NY3DA_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3DA_OKY1_OptionRegister()
            {
                // The last number matches the bits the codes need. It is 1 for codes 0 to 1, 2 for
                // codes 0 to 3 and 5 for codes up to 19. Here the default, Edge, is code 0.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>()
                {
                    [0] = PinTriggerMode1.Edge,
                    [1] = PinTriggerMode1.Level
                }, 8450, 0, 1);
                // OKY1 keeps UH and RI at bits 7 and 6 of 8449, while its EL and Debounce sit at
                // 8450. A pin's trigger bits are therefore not always in one location.
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    [0] = PinTriggerMode2.Unhold,
                    [1] = PinTriggerMode2.Hold
                }, 8449, 7, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    [0] = PinTriggerMode3.Retrigger,
                    [1] = PinTriggerMode3.Irretrigger
                }, 8449, 6, 1);
                // The Debounce default Long is code 1, not 0, so a zero in this bit does not give
                // the default; every pin follows the same rule.
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    [0] = DebounceType.Short,
                    [1] = DebounceType.Long
                }, 8450, 1, 1);
                // Four codes need two bits, and the default CDS_K300 is code 3. The input fields
                // of OKY1, OKY2, IO1 and IO2 sit side by side in 8448 at bits 0, 2, 4 and 6.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int, PinInputType>()
                {
                    [0] = PinInputType.Floating,
                    [1] = PinInputType.K300,
                    [2] = PinInputType.CDS,
                    [3] = PinInputType.CDS_K300
                }, 8448, 0, 2);
                // Reset for OKY1 and OKY2 sits at bits 5 and 6 of 8452. OKY1's TriggerFunction
                // then takes bit 7, which pushes OKY2's TriggerFunction into 8453.
                this[OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF, new Dictionary<int, OKYResetSwitch>()
                {
                    [0] = OKYResetSwitch.OFF,
                    [1] = OKYResetSwitch.ON
                }, 8452, 5, 1);
                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton>()
                {
                    [0] = PinTriggerFunciton.Sequential,
                    [1] = PinTriggerFunciton.Random
                }, 8452, 7, 1);
            }
        }

        /// <summary>
        /// The IO pins carry PinIOMode, PinOutputType and PinQioOutputType, but no Reset or
        /// TriggerFunction.
        /// </summary>
        internal class Map_NY3DA_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3DA_IO1_OptionRegister()
            {
                // The default Input is code 1. PinIOMode for OKY2, IO1, IO2 and IO3 takes bits 2,
                // 3, 4 and 5 of 8449 in that order.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    [0] = PinIoModeType.Output,
                    [1] = PinIoModeType.Input
                }, 8449, 3, 1);
                // As on OKY1, EL and Debounce go in the next location up (8451 bits 0 and 1),
                // while UH and RI take the top two bits of 8450.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>()
                {
                    [0] = PinTriggerMode1.Edge,
                    [1] = PinTriggerMode1.Level
                }, 8451, 0, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    [0] = PinTriggerMode2.Unhold,
                    [1] = PinTriggerMode2.Hold
                }, 8450, 7, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    [0] = PinTriggerMode3.Retrigger,
                    [1] = PinTriggerMode3.Irretrigger
                }, 8450, 6, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    [0] = DebounceType.Short,
                    [1] = DebounceType.Long
                }, 8451, 1, 1);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int, PinInputType>()
                {
                    [0] = PinInputType.Floating,
                    [1] = PinInputType.K300,
                    [2] = PinInputType.CDS,
                    [3] = PinInputType.CDS_K300
                }, 8448, 4, 2);
                // Output codes are sparse: 1, 5, 9, 13 and 16 to 19. The field is 5 bits wide
                // because 19 is 10011 in binary. Any other code has no mapped PinOutputType. The
                // default Busy_LowActive is code 13. IO1 keeps all five bits together at 8454 bits
                // 0 to 4.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>()
                {
                    [16] = PinOutputType.LED_DynamicSinkSignal_12,
                    [17] = PinOutputType.LED_SinkSignal_30,
                    [18] = PinOutputType.LED_SinkSignal_60,
                    [19] = PinOutputType.LED_SinkSignal_120,
                    [1] = PinOutputType.Stop_LowPulse,
                    [5] = PinOutputType.Stop_HighPulse,
                    [9] = PinOutputType.Busy_HighActive,
                    [13] = PinOutputType.Busy_LowActive
                }, 8454, 0, 5);
                // IO1's Qio bit is bit 7 of 8453, above OKY2's output field, which fills bits 2 to
                // 6 there.
                this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(QioOutputType.BL, new Dictionary<int, QioOutputType>()
                {
                    [0] = QioOutputType.BL,
                    [1] = QioOutputType.BH
                }, 8453, 7, 1);
            }
        }

        /// <summary>
        /// IO2 keeps all four trigger and debounce bits in one location, unlike the other pins.
        /// </summary>
        internal class Map_NY3DA_IO2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3DA_IO2_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    [0] = PinIoModeType.Output,
                    [1] = PinIoModeType.Input
                }, 8449, 4, 1);
                // EL, UH, RI and Debounce for IO2 take bits 4, 3, 2 and 5 of 8451, between IO1's
                // bits 0 and 1 and IO3's bits 6 and 7.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>()
                {
                    [0] = PinTriggerMode1.Edge,
                    [1] = PinTriggerMode1.Level
                }, 8451, 4, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    [0] = PinTriggerMode2.Unhold,
                    [1] = PinTriggerMode2.Hold
                }, 8451, 3, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    [0] = PinTriggerMode3.Retrigger,
                    [1] = PinTriggerMode3.Irretrigger
                }, 8451, 2, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    [0] = DebounceType.Short,
                    [1] = DebounceType.Long
                }, 8451, 5, 1);
                // Bits 6 and 7 are the last free pair of 8448.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int, PinInputType>()
                {
                    [0] = PinInputType.Floating,
                    [1] = PinInputType.K300,
                    [2] = PinInputType.CDS,
                    [3] = PinInputType.CDS_K300
                }, 8448, 6, 2);
                // The same 5-bit code is split across two IntRegister pieces. The first piece is 2
                // bits at 8454 bits 6 and 7, and the second is 3 bits at 8455 bits 0 to 2. This is
                // needed because IO1's output and IO2's Qio field already fill bits 0 to 5 of
                // 8454. The piece widths must still add up to the 5 bits that code 19 needs.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>()
                {
                    [16] = PinOutputType.LED_DynamicSinkSignal_12,
                    [17] = PinOutputType.LED_SinkSignal_30,
                    [18] = PinOutputType.LED_SinkSignal_60,
                    [19] = PinOutputType.LED_SinkSignal_120,
                    [1] = PinOutputType.Stop_LowPulse,
                    [5] = PinOutputType.Stop_HighPulse,
                    [9] = PinOutputType.Busy_HighActive,
                    [13] = PinOutputType.Busy_LowActive
                }, new IntRegister[]
                {
                    new IntRegister(8454, 6, 2, null),
                    new IntRegister(8455, 0, 3, null),
                });
                // IO2's Qio bit sits at 8454 bit 5, between IO1's output field and the first piece
                // of IO2's own output.
                this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(QioOutputType.BL, new Dictionary<int, QioOutputType>()
                {
                    [0] = QioOutputType.BL,
                    [1] = QioOutputType.BH
                }, 8454, 5, 1);
            }
        }

        /// <summary>
        /// IO3's fields are pushed into later locations because the earlier ones are full. Its
        /// input field and its output field both land in places that differ from the other pins.
        /// </summary>
        internal class Map_NY3DA_IO3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3DA_IO3_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    [0] = PinIoModeType.Output,
                    [1] = PinIoModeType.Input
                }, 8449, 5, 1);
                // EL and Debounce take bits 0 and 1 of 8452, while UH and RI take the top two bits
                // of 8451.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>()
                {
                    [0] = PinTriggerMode1.Edge,
                    [1] = PinTriggerMode1.Level
                }, 8452, 0, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    [0] = PinTriggerMode2.Unhold,
                    [1] = PinTriggerMode2.Hold
                }, 8451, 7, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    [0] = PinTriggerMode3.Retrigger,
                    [1] = PinTriggerMode3.Irretrigger
                }, 8451, 6, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    [0] = DebounceType.Short,
                    [1] = DebounceType.Long
                }, 8452, 1, 1);
                // 8448 is full after the other four pins' input fields, so IO3's two input bits
                // start at 8449 bit 0.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int, PinInputType>()
                {
                    [0] = PinInputType.Floating,
                    [1] = PinInputType.K300,
                    [2] = PinInputType.CDS,
                    [3] = PinInputType.CDS_K300
                }, 8449, 0, 2);
                // The output code is split into 4 bits at 8455 bits 4 to 7 plus 1 bit at 8456 bit
                // 0. 4 + 1 = 5 matches the width of the single-register output fields.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>()
                {
                    [16] = PinOutputType.LED_DynamicSinkSignal_12,
                    [17] = PinOutputType.LED_SinkSignal_30,
                    [18] = PinOutputType.LED_SinkSignal_60,
                    [19] = PinOutputType.LED_SinkSignal_120,
                    [1] = PinOutputType.Stop_LowPulse,
                    [5] = PinOutputType.Stop_HighPulse,
                    [9] = PinOutputType.Busy_HighActive,
                    [13] = PinOutputType.Busy_LowActive
                }, new IntRegister[]
                {
                    new IntRegister(8455, 4, 4, null),
                    new IntRegister(8456, 0, 1, null),
                });
                // Bit 3 of 8455 lies between the end of IO2's output piece (bits 0 to 2) and the
                // start of IO3's output piece (bits 4 to 7).
                this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(QioOutputType.BL, new Dictionary<int, QioOutputType>()
                {
                    [0] = QioOutputType.BL,
                    [1] = QioOutputType.BH
                }, 8455, 3, 1);
            }
        }


        /// <summary>
        /// OKY2 combines the OKY options Reset and TriggerFunction with the IO options PinIOMode,
        /// PinQioOutputType and PinOutputType. It is the only pin with an entry for all ten
        /// OptionItems used here.
        /// </summary>
        internal class Map_NY3DA_OKY2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3DA_OKY2_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    [0] = PinIoModeType.Output,
                    [1] = PinIoModeType.Input
                }, 8449, 2, 1);
                // EL, UH, RI and Debounce for OKY2 take bits 4, 3, 2 and 5 of 8450. This fills the
                // gap between OKY1's bits 0 and 1 and IO1's bits 6 and 7.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>()
                {
                    [0] = PinTriggerMode1.Edge,
                    [1] = PinTriggerMode1.Level
                }, 8450, 4, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    [0] = PinTriggerMode2.Unhold,
                    [1] = PinTriggerMode2.Hold
                }, 8450, 3, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    [0] = PinTriggerMode3.Retrigger,
                    [1] = PinTriggerMode3.Irretrigger
                }, 8450, 2, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    [0] = DebounceType.Short,
                    [1] = DebounceType.Long
                }, 8450, 5, 1);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int, PinInputType>()
                {
                    [0] = PinInputType.Floating,
                    [1] = PinInputType.K300,
                    [2] = PinInputType.CDS,
                    [3] = PinInputType.CDS_K300
                }, 8448, 2, 2);
                this[OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF, new Dictionary<int, OKYResetSwitch>()
                {
                    [0] = OKYResetSwitch.OFF,
                    [1] = OKYResetSwitch.ON
                }, 8452, 6, 1);
                // TriggerFunction at bit 0, Qio at bit 1, output at bits 2 to 6, and IO1's Qio at
                // bit 7 together use all of 8453.
                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton>()
                {
                    [0] = PinTriggerFunciton.Sequential,
                    [1] = PinTriggerFunciton.Random
                }, 8453, 0, 1);
                this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(QioOutputType.BL, new Dictionary<int, QioOutputType>()
                {
                    [0] = QioOutputType.BL,
                    [1] = QioOutputType.BH
                }, 8453, 1, 1);
                // This entry is assigned after the Qio entry, unlike on the IO pins, which does
                // not affect lookup. It uses the same code map and 5-bit width as IO1, placed at
                // 8453 bits 2 to 6.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>()
                {
                    [16] = PinOutputType.LED_DynamicSinkSignal_12,
                    [17] = PinOutputType.LED_SinkSignal_30,
                    [18] = PinOutputType.LED_SinkSignal_60,
                    [19] = PinOutputType.LED_SinkSignal_120,
                    [1] = PinOutputType.Stop_LowPulse,
                    [5] = PinOutputType.Stop_HighPulse,
                    [9] = PinOutputType.Busy_HighActive,
                    [13] = PinOutputType.Busy_LowActive
                }, 8453, 2, 5);
            }
        }
    }
}
