/*
 * Builds a fixed lookup that lists, for each of five pins, which options the pin supports and how
 * each option's setting is encoded. The outer dictionary is keyed by PinType and filled once in
 * its constructor. Each value is a nested BaseOptionRegister subclass whose constructor adds one
 * Register per OptionItem. Each Register gets a default enum value, a table from raw integers to
 * enum values, and three numbers. Entries that share a first number divide it between them using
 * the other two numbers, and some of that sharing crosses pin classes, so changing one pin's
 * layout can collide with another pin's layout.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using System;


namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Subclasses Dictionary so callers can index by PinType directly. It holds only the five pins
    /// set in the constructor, so the plain indexer throws KeyNotFoundException for any other
    /// PinType unless it is added later.
    /// </summary>
    internal class Map_NY3LA_PinsOptionRegister : System.Collections.Generic.Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY3LA_PinsOptionRegister()
        {
            // Uses indexer assignment rather than Add, so assigning the same pin twice replaces
            // the earlier register instead of throwing.
            this[PinType.OKY1] = new Map_NY3LA_OKY1_OptionRegister();
            this[PinType.IO1] = new Map_NY3LA_IO1_OptionRegister();
            this[PinType.IO2] = new Map_NY3LA_IO2_OptionRegister();
            this[PinType.IO3] = new Map_NY3LA_IO3_OptionRegister();
            // The IO4 entry uses a class named Map_N3YLA_IO4_OptionRegister, so searching for the
            // Map_NY3LA prefix alone will not find it.
            this[PinType.IO4] = new Map_N3YLA_IO4_OptionRegister();
        }

        /// <summary>
        /// OKY1 has the widest option set: it is the only pin with TriggerFunction and Reset, and
        /// it shares NoiseTrigger only with IO4.
        /// </summary>
        internal class Map_NY3LA_OKY1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3LA_OKY1_OptionRegister() : base()
            {
                // Every Register here follows the same pattern. The default is always one of the
                // table's values, and the last number is the smallest bit count that holds every
                // key in the table: 1 for keys 0–1, as here; 2 for 0–3; and 5 for 0–31.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new System.Collections.Generic.Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.Output },{ 1, PinIoModeType.Input }
                }, 8448, 0, 1);
                // Three entries share 8448, with starts 0, 1 and 3 and lengths 1, 2 and 1. Read as
                // ranges, they cover 0, 1–2 and 3 and abut without overlapping, so widening one
                // field means shifting the start of the fields after it.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.M15, new System.Collections.Generic.Dictionary<int, PinInputType>()
                {
                     {0,PinInputType.Floating},{1,PinInputType.M15},{2,PinInputType.CDS},{3,PinInputType.CDS_M15},
                }, 8448, 1, 2);
                // NoiseTrigger fills start 3 of 8448 here and of 8450 in IO4; IO3 leaves start 3
                // of 8449 unassigned.
                this[OptionItem.NoiseTrigger] = new Register<SwitchType>(SwitchType.Disabled, new System.Collections.Generic.Dictionary<int, SwitchType>()
                {
                    {0,SwitchType.Disabled },{1,SwitchType.Enabled }
                }, 8448, 3, 1);

                // Four one-wide entries at 8451 take starts 0 to 3. IO3 and IO4 repeat this exact
                // layout at 8452 and 8453, one number higher per pin.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new System.Collections.Generic.Dictionary<int, PinTriggerMode1>()
                {
                   {0,PinTriggerMode1.Edge},{1,PinTriggerMode1.Level}
                }, 8451, 0, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new System.Collections.Generic.Dictionary<int, PinTriggerMode2>()
                {
                    {0,PinTriggerMode2.Hold},{1,PinTriggerMode2.Unhold}
                }, 8451, 1, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new System.Collections.Generic.Dictionary<int, PinTriggerMode3>()
                {
                     {0,PinTriggerMode3.Irretrigger},{1,PinTriggerMode3.Retrigger}
                }, 8451, 2, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Short, new System.Collections.Generic.Dictionary<int, DebounceType>()
                {
                    {0,DebounceType.Short },{1,DebounceType.Long }
                }, 8451, 3, 1);
                // OKY1 and IO1 share 8454: this entry takes start 0 with length 2, and IO1's
                // OutputCurrent takes start 2 with length 2. The four keys map in falling order,
                // so key 2 gives the default C50.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C50, new System.Collections.Generic.Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100},{1,PercentageType.C80 },{2,PercentageType.C50 },{3,PercentageType.C30}
                }, 8454, 0, 2);
                // The 32 keys map onto four values, eight keys each, by three of the five key
                // bits. If the 4 bit is clear, the 1 bit picks Busy_HighActive (0) or
                // Busy_LowActive (1). If the 4 bit is set, the 8 bit picks
                // LED_DynamicSinkSignal_34 (0) or LED_SinkSignal_30 (1). For example, 9 has the 4
                // bit clear and the 1 bit set, giving Busy_LowActive; 13 has both the 4 and 8 bits
                // set, giving LED_SinkSignal_30. Going from a value back to a key has eight
                // candidates.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new System.Collections.Generic.Dictionary<int, PinOutputType>()
                {
                   {0,PinOutputType.Busy_HighActive},{2,PinOutputType.Busy_HighActive},{8,PinOutputType.Busy_HighActive},{10,PinOutputType.Busy_HighActive},{16,PinOutputType.Busy_HighActive},{18,PinOutputType.Busy_HighActive},{24,PinOutputType.Busy_HighActive},{26,PinOutputType.Busy_HighActive},
                   {1,PinOutputType.Busy_LowActive},{3,PinOutputType.Busy_LowActive},{9,PinOutputType.Busy_LowActive},{11,PinOutputType.Busy_LowActive},{17,PinOutputType.Busy_LowActive},{19,PinOutputType.Busy_LowActive},{25,PinOutputType.Busy_LowActive},{27,PinOutputType.Busy_LowActive},
                   {4,PinOutputType.LED_DynamicSinkSignal_34},{5,PinOutputType.LED_DynamicSinkSignal_34},{6,PinOutputType.LED_DynamicSinkSignal_34},{7,PinOutputType.LED_DynamicSinkSignal_34},{20,PinOutputType.LED_DynamicSinkSignal_34},{21,PinOutputType.LED_DynamicSinkSignal_34},{22,PinOutputType.LED_DynamicSinkSignal_34},{23,PinOutputType.LED_DynamicSinkSignal_34},
                   {12,PinOutputType.LED_SinkSignal_30},{13,PinOutputType.LED_SinkSignal_30},{14,PinOutputType.LED_SinkSignal_30},{15,PinOutputType.LED_SinkSignal_30},{28,PinOutputType.LED_SinkSignal_30},{29,PinOutputType.LED_SinkSignal_30},{30,PinOutputType.LED_SinkSignal_30},{31,PinOutputType.LED_SinkSignal_30},
                }, 8457, 0, 5);
                // Only these two entries use 8465, at starts 1 and 2; start 0 of 8465 is not
                // assigned by any entry in this class.
                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new System.Collections.Generic.Dictionary<int, PinTriggerFunciton>()
                {
                    {0,PinTriggerFunciton.Sequential},{1,PinTriggerFunciton.Random},
                }, 8465, 1, 1);
                // The Reset default is OFF, which is key 0.
                this[OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF, new System.Collections.Generic.Dictionary<int, OKYResetSwitch>()
                {
                    {0,OKYResetSwitch.OFF},{1,OKYResetSwitch.ON},
                }, 8465, 2, 1);
            }
        }

        /// <summary>
        /// IO1 and IO2 carry only the three output-side options and have no PinIOMode, input or
        /// trigger entries.
        /// </summary>
        internal class Map_NY3LA_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3LA_IO1_OptionRegister() : base()
            {
                // This shares 8454 with OKY1's OutputCurrent, taking start 2 with length 2 next to
                // OKY1's start 0 with length 2.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C50, new System.Collections.Generic.Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100},{1,PercentageType.C80 },{2,PercentageType.C50 },{3,PercentageType.C30}
                }, 8454, 2, 2);
                // 8456 is split across four pins: IO4's OutputCurrent takes starts 0–1, and the
                // PinQioOutputType entries of IO1, IO2 and IO3 take starts 2, 3 and 4. Moving any
                // of them means checking the other three classes.
                this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(QioOutputType.BL, new System.Collections.Generic.Dictionary<int, QioOutputType>()
                {
                   {0,QioOutputType.BL},{1,QioOutputType.BH }
                }, 8456, 2, 1);
                // This is the same 32-key table as OKY1's. Only the first number differs, running
                // 8457 through 8461 in the order OKY1, IO1, IO2, IO3, IO4.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new System.Collections.Generic.Dictionary<int, PinOutputType>()
                {
                   {0,PinOutputType.Busy_HighActive},{2,PinOutputType.Busy_HighActive},{8,PinOutputType.Busy_HighActive},{10,PinOutputType.Busy_HighActive},{16,PinOutputType.Busy_HighActive},{18,PinOutputType.Busy_HighActive},{24,PinOutputType.Busy_HighActive},{26,PinOutputType.Busy_HighActive},
                   {1,PinOutputType.Busy_LowActive},{3,PinOutputType.Busy_LowActive},{9,PinOutputType.Busy_LowActive},{11,PinOutputType.Busy_LowActive},{17,PinOutputType.Busy_LowActive},{19,PinOutputType.Busy_LowActive},{25,PinOutputType.Busy_LowActive},{27,PinOutputType.Busy_LowActive},
                   {4,PinOutputType.LED_DynamicSinkSignal_34},{5,PinOutputType.LED_DynamicSinkSignal_34},{6,PinOutputType.LED_DynamicSinkSignal_34},{7,PinOutputType.LED_DynamicSinkSignal_34},{20,PinOutputType.LED_DynamicSinkSignal_34},{21,PinOutputType.LED_DynamicSinkSignal_34},{22,PinOutputType.LED_DynamicSinkSignal_34},{23,PinOutputType.LED_DynamicSinkSignal_34},
                   {12,PinOutputType.LED_SinkSignal_30},{13,PinOutputType.LED_SinkSignal_30},{14,PinOutputType.LED_SinkSignal_30},{15,PinOutputType.LED_SinkSignal_30},{28,PinOutputType.LED_SinkSignal_30},{29,PinOutputType.LED_SinkSignal_30},{30,PinOutputType.LED_SinkSignal_30},{31,PinOutputType.LED_SinkSignal_30},
                }, 8458, 0, 5);
            }
        }
        internal class Map_NY3LA_IO2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3LA_IO2_OptionRegister() : base()
            {
                // IO2 and IO3 share 8455: IO2 takes start 0 with length 2 and IO3 takes start 2
                // with length 2, matching the OKY1/IO1 pairing at 8454.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C50, new System.Collections.Generic.Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100},{1,PercentageType.C80 },{2,PercentageType.C50 },{3,PercentageType.C30}
                }, 8455, 0, 2);
                // This is the middle of the three one-wide PinQioOutputType entries at 8456, after
                // IO1's start 2 and before IO3's start 4.
                this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(QioOutputType.BL, new System.Collections.Generic.Dictionary<int, QioOutputType>()
                {
                   {0,QioOutputType.BL},{1,QioOutputType.BH }
                }, 8456, 3, 1);
                // This takes 8459, the fourth of the five consecutive PinOutputType numbers.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new System.Collections.Generic.Dictionary<int, PinOutputType>()
                {
                   {0,PinOutputType.Busy_HighActive},{2,PinOutputType.Busy_HighActive},{8,PinOutputType.Busy_HighActive},{10,PinOutputType.Busy_HighActive},{16,PinOutputType.Busy_HighActive},{18,PinOutputType.Busy_HighActive},{24,PinOutputType.Busy_HighActive},{26,PinOutputType.Busy_HighActive},
                   {1,PinOutputType.Busy_LowActive},{3,PinOutputType.Busy_LowActive},{9,PinOutputType.Busy_LowActive},{11,PinOutputType.Busy_LowActive},{17,PinOutputType.Busy_LowActive},{19,PinOutputType.Busy_LowActive},{25,PinOutputType.Busy_LowActive},{27,PinOutputType.Busy_LowActive},
                   {4,PinOutputType.LED_DynamicSinkSignal_34},{5,PinOutputType.LED_DynamicSinkSignal_34},{6,PinOutputType.LED_DynamicSinkSignal_34},{7,PinOutputType.LED_DynamicSinkSignal_34},{20,PinOutputType.LED_DynamicSinkSignal_34},{21,PinOutputType.LED_DynamicSinkSignal_34},{22,PinOutputType.LED_DynamicSinkSignal_34},{23,PinOutputType.LED_DynamicSinkSignal_34},
                   {12,PinOutputType.LED_SinkSignal_30},{13,PinOutputType.LED_SinkSignal_30},{14,PinOutputType.LED_SinkSignal_30},{15,PinOutputType.LED_SinkSignal_30},{28,PinOutputType.LED_SinkSignal_30},{29,PinOutputType.LED_SinkSignal_30},{30,PinOutputType.LED_SinkSignal_30},{31,PinOutputType.LED_SinkSignal_30},
                }, 8459, 0, 5);
            }
        }
        /// <summary>
        /// IO3 mirrors IO4's input and trigger layout, one number lower, but omits NoiseTrigger. It
        /// also includes PinQioOutputType, which IO4 lacks.
        /// </summary>
        internal class Map_NY3LA_IO3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY3LA_IO3_OptionRegister() : base()
            {
                // 8449 holds IO3's mode and input type at starts 0 and 1–2, the same layout OKY1
                // uses at 8448 and IO4 uses at 8450.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new System.Collections.Generic.Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.Output },{ 1, PinIoModeType.Input }
                }, 8449, 0, 1);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.M15, new System.Collections.Generic.Dictionary<int, PinInputType>()
                {
                     {0,PinInputType.Floating},{1,PinInputType.M15},{2,PinInputType.CDS},{3,PinInputType.CDS_M15},
                }, 8449, 1, 2);

                // Four one-wide trigger entries at 8452 take starts 0 to 3, between OKY1's 8451
                // and IO4's 8453.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new System.Collections.Generic.Dictionary<int, PinTriggerMode1>()
                {
                   {0,PinTriggerMode1.Edge},{1,PinTriggerMode1.Level}
                }, 8452, 0, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new System.Collections.Generic.Dictionary<int, PinTriggerMode2>()
                {
                    {0,PinTriggerMode2.Hold},{1,PinTriggerMode2.Unhold}
                }, 8452, 1, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new System.Collections.Generic.Dictionary<int, PinTriggerMode3>()
                {
                     {0,PinTriggerMode3.Irretrigger},{1,PinTriggerMode3.Retrigger}
                }, 8452, 2, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Short, new System.Collections.Generic.Dictionary<int, DebounceType>()
                {
                    {0,DebounceType.Short },{1,DebounceType.Long }
                }, 8452, 3, 1);

                // This takes start 2 with length 2 of 8455, after IO2's OutputCurrent at starts
                // 0–1.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C50, new System.Collections.Generic.Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100},{1,PercentageType.C80 },{2,PercentageType.C50 },{3,PercentageType.C30}
                }, 8455, 2, 2);
                // This is the highest of the shared 8456 entries, at start 4 with length 1.
                this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(QioOutputType.BL, new System.Collections.Generic.Dictionary<int, QioOutputType>()
                {
                   {0,QioOutputType.BL},{1,QioOutputType.BH }
                }, 8456, 4, 1);
                // This takes 8460, the fourth of the five consecutive PinOutputType numbers, and
                // uses the same 32-key decoding as the other pins.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new System.Collections.Generic.Dictionary<int, PinOutputType>()
                {
                   {0,PinOutputType.Busy_HighActive},{2,PinOutputType.Busy_HighActive},{8,PinOutputType.Busy_HighActive},{10,PinOutputType.Busy_HighActive},{16,PinOutputType.Busy_HighActive},{18,PinOutputType.Busy_HighActive},{24,PinOutputType.Busy_HighActive},{26,PinOutputType.Busy_HighActive},
                   {1,PinOutputType.Busy_LowActive},{3,PinOutputType.Busy_LowActive},{9,PinOutputType.Busy_LowActive},{11,PinOutputType.Busy_LowActive},{17,PinOutputType.Busy_LowActive},{19,PinOutputType.Busy_LowActive},{25,PinOutputType.Busy_LowActive},{27,PinOutputType.Busy_LowActive},
                   {4,PinOutputType.LED_DynamicSinkSignal_34},{5,PinOutputType.LED_DynamicSinkSignal_34},{6,PinOutputType.LED_DynamicSinkSignal_34},{7,PinOutputType.LED_DynamicSinkSignal_34},{20,PinOutputType.LED_DynamicSinkSignal_34},{21,PinOutputType.LED_DynamicSinkSignal_34},{22,PinOutputType.LED_DynamicSinkSignal_34},{23,PinOutputType.LED_DynamicSinkSignal_34},
                   {12,PinOutputType.LED_SinkSignal_30},{13,PinOutputType.LED_SinkSignal_30},{14,PinOutputType.LED_SinkSignal_30},{15,PinOutputType.LED_SinkSignal_30},{28,PinOutputType.LED_SinkSignal_30},{29,PinOutputType.LED_SinkSignal_30},{30,PinOutputType.LED_SinkSignal_30},{31,PinOutputType.LED_SinkSignal_30},
                }, 8460, 0, 5);

            }
        }
        /// <summary>
        /// IO4 has the same input and trigger set as OKY1, at numbers two higher (8450 and 8453),
        /// but has no TriggerFunction, Reset or PinQioOutputType entry.
        /// </summary>
        internal class Map_N3YLA_IO4_OptionRegister : BaseOptionRegister
        {
            internal Map_N3YLA_IO4_OptionRegister() : base()
            {
                // Mode and input type sit at 8450 starts 0 and 1–2, with NoiseTrigger after them
                // at start 3.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new System.Collections.Generic.Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.Output },{ 1, PinIoModeType.Input }
                }, 8450, 0, 1);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.M15, new System.Collections.Generic.Dictionary<int, PinInputType>()
                {
                     {0,PinInputType.Floating},{1,PinInputType.M15},{2,PinInputType.CDS},{3,PinInputType.CDS_M15},
                }, 8450, 1, 2);
                this[OptionItem.NoiseTrigger] = new Register<SwitchType>(SwitchType.Disabled, new System.Collections.Generic.Dictionary<int, SwitchType>()
                {
                     {0,SwitchType.Disabled },{1,SwitchType.Enabled }
                }, 8450, 3, 1);

                // Four one-wide trigger entries at 8453 take starts 0 to 3, the last of the three
                // trigger numbers 8451–8453.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new System.Collections.Generic.Dictionary<int, PinTriggerMode1>()
                {
                    {0,PinTriggerMode1.Edge},{1,PinTriggerMode1.Level}
                }, 8453, 0, 1);
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new System.Collections.Generic.Dictionary<int, PinTriggerMode2>()
                {
                    {0,PinTriggerMode2.Hold},{1,PinTriggerMode2.Unhold}
                }, 8453, 1, 1);
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new System.Collections.Generic.Dictionary<int, PinTriggerMode3>()
                {
                     {0,PinTriggerMode3.Irretrigger},{1,PinTriggerMode3.Retrigger}
                }, 8453, 2, 1);
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Short, new System.Collections.Generic.Dictionary<int, DebounceType>()
                {
                   {0,DebounceType.Short },{1,DebounceType.Long }
                }, 8453, 3, 1);


                // This takes starts 0–1 of 8456, below the three one-wide PinQioOutputType entries
                // that IO1, IO2 and IO3 place at starts 2, 3 and 4.
                this[OptionItem.OutputCurrent] = new Register<PercentageType>(PercentageType.C50, new System.Collections.Generic.Dictionary<int, PercentageType>()
                {
                    {0,PercentageType.C100},{1,PercentageType.C80 },{2,PercentageType.C50 },{3,PercentageType.C30}
                }, 8456, 0, 2);
                // This takes 8461, the last of the five PinOutputType numbers. As in every pin,
                // its default Busy_LowActive corresponds to keys with the 1 bit set and the 4 bit
                // clear.
                this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new System.Collections.Generic.Dictionary<int, PinOutputType>()
                {
                   {0,PinOutputType.Busy_HighActive},{2,PinOutputType.Busy_HighActive},{8,PinOutputType.Busy_HighActive},{10,PinOutputType.Busy_HighActive},{16,PinOutputType.Busy_HighActive},{18,PinOutputType.Busy_HighActive},{24,PinOutputType.Busy_HighActive},{26,PinOutputType.Busy_HighActive},
                   {1,PinOutputType.Busy_LowActive},{3,PinOutputType.Busy_LowActive},{9,PinOutputType.Busy_LowActive},{11,PinOutputType.Busy_LowActive},{17,PinOutputType.Busy_LowActive},{19,PinOutputType.Busy_LowActive},{25,PinOutputType.Busy_LowActive},{27,PinOutputType.Busy_LowActive},
                   {4,PinOutputType.LED_DynamicSinkSignal_34},{5,PinOutputType.LED_DynamicSinkSignal_34},{6,PinOutputType.LED_DynamicSinkSignal_34},{7,PinOutputType.LED_DynamicSinkSignal_34},{20,PinOutputType.LED_DynamicSinkSignal_34},{21,PinOutputType.LED_DynamicSinkSignal_34},{22,PinOutputType.LED_DynamicSinkSignal_34},{23,PinOutputType.LED_DynamicSinkSignal_34},
                   {12,PinOutputType.LED_SinkSignal_30},{13,PinOutputType.LED_SinkSignal_30},{14,PinOutputType.LED_SinkSignal_30},{15,PinOutputType.LED_SinkSignal_30},{28,PinOutputType.LED_SinkSignal_30},{29,PinOutputType.LED_SinkSignal_30},{30,PinOutputType.LED_SinkSignal_30},{31,PinOutputType.LED_SinkSignal_30},
                }, 8461, 0, 5);

            }
        }
    }
}
