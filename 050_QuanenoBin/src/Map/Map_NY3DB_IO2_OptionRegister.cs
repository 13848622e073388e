/*
 * Builds two fixed option tables, one per class, by filling the indexer inherited from
 * BaseOptionRegister with one entry per OptionItem. Each entry is a Register or MultiRegister that
 * holds a default enum value, a table from integer codes to enum values, and one or two constant
 * number triples. Both classes assign the same thirteen OptionItem keys with identical code tables
 * and defaults, and differ only in the triples. All the work happens in the constructors, so an
 * instance is filled as soon as it is created.
 */
using Quaneno.Bin.Core;
using Options = Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Every default given in this class is also one of the values in its own code table, and no
    /// two triples in this class share the same first two numbers.
    /// </summary>
    internal class Map_NY3DB_IO2_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// Each of the thirteen keys is assigned exactly once here.
        /// </summary>
        internal Map_NY3DB_IO2_OptionRegister()
        {
            // Codes 0 and 1 map to Output and Input, so the default Input corresponds to code 1.
            this[OptionItem.PinIOMode] = new Register<Options.PinIoModeType>(Options.PinIoModeType.Input, new()
            {
                { 0, Options.PinIoModeType.Output },
                { 1, Options.PinIoModeType.Input }
            }, 517, 6, 1);

            // Unlike every other entry, this one takes two triples, and its table lists only codes
            // 1 to 3, with no entry for code 0. Its two triples start with different first
            // numbers, 517 and 518.
            this[OptionItem.SinkCurrent] = new MultiRegister<Options.SinkCurrentType>(Options.SinkCurrentType.Normal, new()
            {
                { 1, Options.SinkCurrentType.Normal },
                { 2, Options.SinkCurrentType.Constant },
                { 3, Options.SinkCurrentType.Large }
            },
            new(517, 7, 1),
            new(518, 6, 1));

            // All four codes from 0 through 3 are listed, and this is the only single-triple entry
            // whose last number is 2 rather than 1 or 5.
            this[OptionItem.PinInputType] = new Register<Options.PinInputType>(Options.PinInputType.CDS_M15, new()
            {
                { 0, Options.PinInputType.Floating },
                { 1, Options.PinInputType.M15 },
                { 2, Options.PinInputType.CDS },
                { 3, Options.PinInputType.CDS_M15 }
            }, 517, 4, 2);

            // The table is sparse. Codes 0 to 3 name the four LED choices, then the Busy and Stop
            // choices sit on multiples of four (4, 8, 12, 16), so codes such as 5 or 13 are not
            // listed. This is the only entry whose last number is 5.
            this[OptionItem.PinOutputType] = new Register<Options.PinOutputType>(Options.PinOutputType.Busy_LowActive, new()
            {
                { 0 , Options.PinOutputType.LED_SinkSignal_60 },
                { 1 , Options.PinOutputType.LED_SinkSignal_30 },
                { 2 , Options.PinOutputType.LED_SinkSignal_15 },
                { 3 , Options.PinOutputType.LED_DynamicSinkSignal },

                { 4 , Options.PinOutputType.Busy_LowActive },
                { 8 , Options.PinOutputType.Busy_HighActive },

                { 12, Options.PinOutputType.Stop_HighPulse },
                { 16, Options.PinOutputType.Stop_LowPulse }
            }, 522, 0, 5);
            // The six trigger entries and the two debounce entries all share first number 528 and
            // use second numbers 0 to 7 once each: EL, UH, RI and Debounce take 0 to 3, and their
            // _2nd twins take 4 to 7 in the same order.
            this[OptionItem.EL] = new Register<Options.PinTriggerMode1>(Options.PinTriggerMode1.Edge, new()
            {
                { 0, Options.PinTriggerMode1.Level },
                { 1, Options.PinTriggerMode1.Edge }
            }, 528, 0, 1);
            this[OptionItem.UH] = new Register<Options.PinTriggerMode2>(Options.PinTriggerMode2.Unhold, new()
            {
                { 0, Options.PinTriggerMode2.Unhold },
                { 1, Options.PinTriggerMode2.Hold }
            }, 528, 1, 1);
            this[OptionItem.RI] = new Register<Options.PinTriggerMode3>(Options.PinTriggerMode3.Retrigger, new()
            {
                { 0, Options.PinTriggerMode3.Retrigger },
                { 1, Options.PinTriggerMode3.Irretrigger }
            }, 528, 2, 1);
            // Each _2nd entry repeats its first counterpart's table and default, with a second
            // number four higher.
            this[OptionItem.EL_2nd] = new Register<Options.PinTriggerMode1>(Options.PinTriggerMode1.Edge, new()
            {
                { 0, Options.PinTriggerMode1.Level },
                { 1, Options.PinTriggerMode1.Edge }
            }, 528, 4, 1);
            this[OptionItem.UH_2nd] = new Register<Options.PinTriggerMode2>(Options.PinTriggerMode2.Unhold, new()
            {
                { 0, Options.PinTriggerMode2.Unhold },
                { 1, Options.PinTriggerMode2.Hold }
            }, 528, 5, 1);
            this[OptionItem.RI_2nd] = new Register<Options.PinTriggerMode3>(Options.PinTriggerMode3.Retrigger, new()
            {
                { 0, Options.PinTriggerMode3.Retrigger },
                { 1, Options.PinTriggerMode3.Irretrigger }
            }, 528, 6, 1);

            // Code 0 is Long, so this default is the zero code, as Unhold and Retrigger are above,
            // whereas the default Edge is code 1.
            this[OptionItem.Debounce] = new Register<Options.DebounceType>(Options.DebounceType.Long, new()
            {
                { 0, Options.DebounceType.Long },
                { 1, Options.DebounceType.Short }
            }, 528, 3, 1);
            this[OptionItem.Debounce_2nd] = new Register<Options.DebounceType>(Options.DebounceType.Long, new()
            {
                { 0, Options.DebounceType.Long },
                { 1, Options.DebounceType.Short }
            }, 528, 7, 1);
            // Shares first number 522 with PinOutputType. The trailing comma after the last pair
            // is allowed by C# collection initializer syntax.
            this[OptionItem.PinQioOutputType] = new Register<Options.QioOutputType>(Options.QioOutputType.BL, new()
            {
                { 0, Options.QioOutputType.BL },
                { 1, Options.QioOutputType.BH },
            }, 522, 5, 1);

        }
    }
    /// <summary>
    /// Mirrors the class above key for key, with tables and defaults unchanged. Only the triples
    /// move: the 528 group becomes 529, 522 becomes 521, and the entries on 517 now use 518.
    /// </summary>
    internal class Map_NY3DB_IO3_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3DB_IO3_OptionRegister()
        {
            // Uses 518 with second number 2, where the class above used 517 with 6.
            this[OptionItem.PinIOMode] = new Register<Options.PinIoModeType>(Options.PinIoModeType.Input, new()
            {
                { 0, Options.PinIoModeType.Output },
                { 1, Options.PinIoModeType.Input }
            }, 518, 2, 1);

            // Both triples here share first number 518, whereas in the class above they are split
            // across 517 and 518.
            this[OptionItem.SinkCurrent] = new MultiRegister<Options.SinkCurrentType>(Options.SinkCurrentType.Normal, new()
            {
                { 1, Options.SinkCurrentType.Normal },
                { 2, Options.SinkCurrentType.Constant },
                { 3, Options.SinkCurrentType.Large }
            },
            new(518, 3, 1),
            new(518, 7, 1));

            // All four 518 entries in this class (PinIOMode, both SinkCurrent triples and this
            // one) use different second numbers: 0, 2, 3 and 7.
            this[OptionItem.PinInputType] = new Register<Options.PinInputType>(Options.PinInputType.CDS_M15, new()
            {
                { 0, Options.PinInputType.Floating },
                { 1, Options.PinInputType.M15 },
                { 2, Options.PinInputType.CDS },
                { 3, Options.PinInputType.CDS_M15 }
            }, 518, 0, 2);

            // Same sparse code table as in the first class, but on 521 instead of 522.
            this[OptionItem.PinOutputType] = new Register<Options.PinOutputType>(Options.PinOutputType.Busy_LowActive, new()
            {
                { 0 , Options.PinOutputType.LED_SinkSignal_60 },
                { 1 , Options.PinOutputType.LED_SinkSignal_30 },
                { 2 , Options.PinOutputType.LED_SinkSignal_15 },
                { 3 , Options.PinOutputType.LED_DynamicSinkSignal },

                { 4 , Options.PinOutputType.Busy_LowActive },
                { 8 , Options.PinOutputType.Busy_HighActive },

                { 12, Options.PinOutputType.Stop_HighPulse },
                { 16, Options.PinOutputType.Stop_LowPulse }
            }, 521, 0, 5);
            // Repeats the first class's trigger and debounce layout on 529: second numbers 0 to 3
            // for the first set and 4 to 7 for the _2nd set.
            this[OptionItem.EL] = new Register<Options.PinTriggerMode1>(Options.PinTriggerMode1.Edge, new()
            {
                { 0, Options.PinTriggerMode1.Level },
                { 1, Options.PinTriggerMode1.Edge }
            }, 529, 0, 1);
            this[OptionItem.UH] = new Register<Options.PinTriggerMode2>(Options.PinTriggerMode2.Unhold, new()
            {
                { 0, Options.PinTriggerMode2.Unhold },
                { 1, Options.PinTriggerMode2.Hold }
            }, 529, 1, 1);
            this[OptionItem.RI] = new Register<Options.PinTriggerMode3>(Options.PinTriggerMode3.Retrigger, new()
            {
                { 0, Options.PinTriggerMode3.Retrigger },
                { 1, Options.PinTriggerMode3.Irretrigger }
            }, 529, 2, 1);
            this[OptionItem.EL_2nd] = new Register<Options.PinTriggerMode1>(Options.PinTriggerMode1.Edge, new()
            {
                { 0, Options.PinTriggerMode1.Level },
                { 1, Options.PinTriggerMode1.Edge }
            }, 529, 4, 1);
            this[OptionItem.UH_2nd] = new Register<Options.PinTriggerMode2>(Options.PinTriggerMode2.Unhold, new()
            {
                { 0, Options.PinTriggerMode2.Unhold },
                { 1, Options.PinTriggerMode2.Hold }
            }, 529, 5, 1);
            this[OptionItem.RI_2nd] = new Register<Options.PinTriggerMode3>(Options.PinTriggerMode3.Retrigger, new()
            {
                { 0, Options.PinTriggerMode3.Retrigger },
                { 1, Options.PinTriggerMode3.Irretrigger }
            }, 529, 6, 1);
            // The debounce statements come after all six trigger statements here, yet they keep
            // second numbers 3 and 7, the same slots as above.
            this[OptionItem.Debounce] = new Register<Options.DebounceType>(Options.DebounceType.Long, new()
            {
                { 0, Options.DebounceType.Long },
                { 1, Options.DebounceType.Short }
            }, 529, 3, 1);
            this[OptionItem.Debounce_2nd] = new Register<Options.DebounceType>(Options.DebounceType.Long, new()
            {
                { 0, Options.DebounceType.Long },
                { 1, Options.DebounceType.Short }
            }, 529, 7, 1);

            // Paired with PinOutputType on 521, mirroring the pairing on 522 in the first class.
            this[OptionItem.PinQioOutputType] = new Register<Options.QioOutputType>(Options.QioOutputType.BL, new()
            {
                { 0, Options.QioOutputType.BL },
                { 1, Options.QioOutputType.BH },
            }, 521, 5, 1);
        }
    }
}
