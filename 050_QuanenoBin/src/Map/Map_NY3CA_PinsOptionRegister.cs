/*
 * Describes, for the OKY1, IO1 and IO2 pins, which options each pin supports and how each option's
 * value is coded. The outer dictionary maps a pin to its own BaseOptionRegister, and each nested
 * class fills that register in its constructor with one entry per OptionItem. Every entry bundles
 * a default value, a table from stored integer code to enum value, and trailing numbers that
 * locate the field. Everything is built once per instance of the outer class, and each pin gets
 * its own fresh register objects.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Only three pins are keyed. Looking up any other PinType, such as OKY2 or IO3, with the
    /// Dictionary indexer throws KeyNotFoundException, so code that may ask about other pins needs
    /// TryGetValue or ContainsKey.
    /// </summary>
    internal class Map_NY3CA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY3CA_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY3CA_OKY1_OptionRegister();
            this[PinType.IO1] = new Map_NY3CA_IO1_OptionRegister();
            this[PinType.IO2] = new Map_NY3CA_IO2_OptionRegister();
        }

        /// <summary>
        /// Unlike the IO pins, OKY1 has no PinIOMode or output-type entries, but it adds Reset and
        /// TriggerFunction.
        /// </summary>
        internal class Map_NY3CA_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3CA_OKY1_OptionRegister()
            {
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>
                {
                    { 0,PinTriggerMode1.Edge },
                    { 1,PinTriggerMode1.Level }
                }, 8450, 0, 1);

                // UH and RI share 8449 at positions 7 and 6, and EL and Debounce share 8450 at
                // positions 0 and 1. The one-wide fields are packed side by side, so a new field
                // in the same group has to avoid these positions.
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>
                {
                    { 0,PinTriggerMode2.Unhold },
                    { 1,PinTriggerMode2.Hold }
                }, 8449, 7, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>
                {
                    { 0,PinTriggerMode3.Retrigger },
                    { 1,PinTriggerMode3.Irretrigger }
                }, 8449, 6, 1);

                // Debounce defaults to Long, which is code 1 rather than 0, so a default is not
                // simply the zero code. Every default in this file does appear among its own
                // table's values.
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>
                {
                    { 0,DebounceType.Short },
                    { 1,DebounceType.Long }
                }, 8450, 1, 1);

                // All four codes from 0 to 3 are listed, which is the count of values a width of 2
                // can hold, so every possible stored value has an input type.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int,  PinInputType>
                {
                    { 0,PinInputType.Floating },
                    { 1,PinInputType.CDS },
                    { 2,PinInputType.K300 },
                    { 3,PinInputType.CDS_K300 },
                }, 8448, 0, 2);

                this[OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF, new Dictionary<int, OKYResetSwitch>
                {
                    { 0,OKYResetSwitch.OFF },
                    { 1,OKYResetSwitch.ON },
                }, 8452, 5, 1);

                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton>
                {
                    { 0,PinTriggerFunciton.Sequential },
                    { 1,PinTriggerFunciton.Random },
                }, 8452, 7, 1);
            }
        }

        /// <summary>
        /// Compared with OKY1, IO1 adds PinIOMode, PinOutputType and PinQioOutputType. Its EL and
        /// Debounce fields move from 8450 to 8451, and its UH and RI fields move from 8449 to 8450.
        /// </summary>
        internal class Map_NY3CA_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3CA_IO1_OptionRegister()
            {
                // Input is both the default and code 1, while code 0 means Output. IO2's matching
                // entry sits at 8449 position 4, next to this one at position 3.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>
                {
                    { 0,PinIoModeType.Output },
                    { 1,PinIoModeType.Input }
                }, 8449, 3, 1);

                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>
                {
                    { 0,PinTriggerMode1.Edge },
                    { 1,PinTriggerMode1.Level }
                }, 8451, 0, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>
                {
                    { 0,PinTriggerMode2.Unhold },
                    { 1,PinTriggerMode2.Hold }
                }, 8450, 7, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>
                {
                    { 0,PinTriggerMode3.Retrigger },
                    { 1,PinTriggerMode3.Irretrigger }
                }, 8450, 6, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>
                {
                    { 0,DebounceType.Short },
                    { 1,DebounceType.Long }
                }, 8451, 1, 1);

                // The PinInputType entries of all three pins share 8448 and differ only in
                // position: 0, 4 and 6, each with width 2. This keeps the ranges 0–1, 4–5 and 6–7
                // apart.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int, PinInputType>
                {
                    { 0,PinInputType.Floating },
                    { 1,PinInputType.CDS },
                    { 2,PinInputType.K300 },
                    { 3,PinInputType.CDS_K300 },
                }, 8448, 4, 2);

                // The codes are sparse: 1, 5, 9 and 13 step by four, while 16 to 19 are
                // consecutive, so a stored code such as 0 or 2 has no entry. The largest key, 19,
                // fits the width of 5, whose values run from 0 to 31. The default, Busy_LowActive,
                // is code 13.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>
                {
                    { 16,PinOutputType.LED_DynamicSinkSignal_12},
                    { 17,PinOutputType.LED_SinkSignal_30},
                    { 18,PinOutputType.LED_SinkSignal_60},
                    { 19,PinOutputType.LED_SinkSignal_120},
                    { 1,PinOutputType.Stop_LowPulse },
                    { 5,PinOutputType.Stop_HighPulse },
                    { 9,PinOutputType.Busy_HighActive },
                    { 13,PinOutputType.Busy_LowActive }
                }, 8454, 0, 5);

                this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(QioOutputType.BL, new Dictionary<int, QioOutputType>
                {
                    { 0,QioOutputType.BL },
                    { 1,QioOutputType.BH }
                }, 8453, 7, 1);
            }
        }

        /// <summary>
        /// IO2 has the same option set as IO1. It moves its trigger and debounce fields to
        /// positions 2 to 5 of 8451, next to IO1's positions 0 and 1, and it splits PinOutputType
        /// over two locations.
        /// </summary>
        internal class Map_NY3CA_IO2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3CA_IO2_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>
                {
                    { 0,PinIoModeType.Output },
                    { 1,PinIoModeType.Input }
                }, 8449, 4, 1);

                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>
                {
                    { 0,PinTriggerMode1.Edge },
                    { 1,PinTriggerMode1.Level }
                }, 8451, 4, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>
                {
                    { 0,PinTriggerMode2.Unhold },
                    { 1,PinTriggerMode2.Hold }
                }, 8451, 3, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>
                {
                    { 0,PinTriggerMode3.Retrigger },
                    { 1,PinTriggerMode3.Irretrigger }
                }, 8451, 2, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>
                {
                    { 0,DebounceType.Short },
                    { 1,DebounceType.Long }
                }, 8451, 5, 1);

                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_K300, new Dictionary<int, PinInputType>
                {
                    { 0,PinInputType.Floating },
                    { 1,PinInputType.CDS },
                    { 2,PinInputType.K300 },
                    { 3,PinInputType.CDS_K300 },
                }, 8448, 6, 2);

                // MultiRegister uses the same code table as IO1 but takes an array of IntRegister
                // pieces: 8454 at position 6 with width 2, and 8455 at position 0 with width 3.
                // The two widths add up to 5, the single width IO1 uses, so the same codes up to
                // 19 fit.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>
                {
                    { 16,PinOutputType.LED_DynamicSinkSignal_12},
                    { 17,PinOutputType.LED_SinkSignal_30},
                    { 18,PinOutputType.LED_SinkSignal_60},
                    { 19,PinOutputType.LED_SinkSignal_120},
                    { 1,PinOutputType.Stop_LowPulse },
                    { 5,PinOutputType.Stop_HighPulse },
                    { 9,PinOutputType.Busy_HighActive },
                    { 13,PinOutputType.Busy_LowActive }
                }, new IntRegister[] { new IntRegister(8454, 6, 2), new IntRegister(8455, 0, 3) });

                // This entry takes position 5 of 8454. With IO1's PinOutputType at positions 0 to
                // 4 and IO2's two-wide piece at positions 6 and 7, all eight positions of 8454 are
                // in use.
                this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(QioOutputType.BL, new Dictionary<int, QioOutputType>
                {
                    { 0,QioOutputType.BL },
                    { 1,QioOutputType.BH }
                }, 8454, 5, 1);

            }
        }
    }
}
