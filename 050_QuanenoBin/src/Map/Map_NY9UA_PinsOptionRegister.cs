/*
 * Builds a fixed two-level lookup of pin option data: a dictionary from each of sixteen pins, PA0
 * through PD3, to an option register object whose constructor fills five OptionItem entries. Each
 * entry pairs a leading enum value with a table from integer keys to enum values and with an
 * integer triple passed to Register, or, for TScan, two IntRegister triples passed to
 * MultiRegister. The sixteen nested classes carry the same tables and leading values and differ
 * only in the first number of every triple. That number runs from 0x20 for PA0 up to 0x2F for PD3,
 * one step per pin in declaration order. All of the work happens in constructors, and nothing here
 * changes after they finish.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    /// <summary>
    /// Because this class inherits Dictionary&lt;PinType, BaseOptionRegister&gt;, callers get the
    /// whole Dictionary API. A PinType value not among the sixteen set below makes the indexer
    /// getter throw KeyNotFoundException, and makes TryGetValue return false.
    /// </summary>
    internal class Map_NY9UA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Fills all sixteen entries through the indexer setter, which adds a missing key and
        /// overwrites an existing one. A duplicated line would therefore quietly replace the
        /// earlier object instead of throwing as Add would. Each entry is a freshly constructed
        /// nested object, so two instances of this map share no option register objects.
        /// </summary>
        internal Map_NY9UA_PinsOptionRegister()
        {
            // Entries go in port-then-pin order. This is the same order in which the first triple
            // argument of the nested classes rises from 0x20, so PA0 here pairs with 0x20.
            this[PinType.PA0] = new Map_NY9UA_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY9UA_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY9UA_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY9UA_PA3_OptionRegister();
            // PB0 is the fifth pin set, so its class starts every triple at 0x20 + 4 = 0x24.
            this[PinType.PB0] = new Map_NY9UA_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY9UA_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY9UA_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY9UA_PB3_OptionRegister();
            // Port C starts at the ninth pin, so PC0 uses 0x20 + 8 = 0x28. The step is four per
            // port and one per pin, so PC2 is 0x28 + 2 = 0x2A.
            this[PinType.PC0] = new Map_NY9UA_PC0_OptionRegister();
            this[PinType.PC1] = new Map_NY9UA_PC1_OptionRegister();
            this[PinType.PC2] = new Map_NY9UA_PC2_OptionRegister();
            this[PinType.PC3] = new Map_NY9UA_PC3_OptionRegister();
            // PD0 opens the last group of four. PD3 closes it with 0x2F, the highest first
            // argument anywhere in this file.
            this[PinType.PD0] = new Map_NY9UA_PD0_OptionRegister();
            this[PinType.PD1] = new Map_NY9UA_PD1_OptionRegister();
            this[PinType.PD2] = new Map_NY9UA_PD2_OptionRegister();
            // The last assignment leaves the dictionary with sixteen entries, one per pin from PA0
            // to PD3, and none for any other PinType value.
            this[PinType.PD3] = new Map_NY9UA_PD3_OptionRegister();
        }

        /// <summary>
        /// Option register for PA0. Every triple in its constructor begins with 0x20, the base from
        /// which the other fifteen classes count up by one per pin.
        /// </summary>
        internal class Map_NY9UA_PA0_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Sets five OptionItem entries in a fixed sequence. Three of them share the triple
            /// (0x20, 0x0, 0x4) and differ only in their tables: PinIOMode uses keys 0x0, 0x2 and
            /// 0x4–0xF, PinInputType uses 0x4–0xF, and OutputInitial uses 0x0 and 0x2.
            /// </summary>
            internal Map_NY9UA_PA0_OptionRegister()
            {
                // The leading value is InOut. Keys 0x1 and 0x3 have no entry. Of the rest, 0x0 and
                // 0x2 map to Output, 0x4 and 0x6 to Input, 0x5 and 0x7 to Reset, and all eight
                // keys 0x8–0xF to InOut. For example, key 0xB gives InOut.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x20, 0x0, 0x4);
                // Has no entries for 0x0–0x3, which are the keys PinIOMode maps to Output or
                // leaves out. Within 0x8–0xF the values come in pairs: 0x8–0x9 give PullHigh,
                // 0xA–0xB OpenDrain, 0xC–0xD PullHigh, and 0xE–0xF OpenDrain. So 0xC and 0xE, two
                // apart, give different types.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x20, 0x0, 0x4);
                // Covers exactly the two keys that PinIOMode maps to Output: 0x0 gives Low and 0x2
                // gives High. No Input, Reset or InOut key has an entry here.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x20, 0x0, 0x4);
                // Uses the same first argument as the other options but 0x4, 0x1 after it. Its
                // table has only keys 0x0 (Normal) and 0x1 (Large), unlike the tables paired with
                // (0x20, 0x0, 0x4), which reach up to 0xF.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x20, 0x4, 0x1);
                // Uses MultiRegister with two IntRegister triples instead of one bare triple. The
                // first repeats the PinIOMode triple (0x20, 0x0, 0x4); the second is (0x20, 0x7,
                // 0x1). The Disabled keys 0x8–0xF are the same keys PinIOMode maps to InOut, and
                // each Enabled key is a Disabled key plus 0x10, so 0xA pairs with 0x1A.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x20, 0x0, 0x4), new IntRegister(0x20, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PA1, the second pin in the map. Every triple starts with 0x20 + 1 =
        /// 0x21, and its tables and leading values match PA0 entry for entry.
        /// </summary>
        internal class Map_NY9UA_PA1_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Builds its entries in the same order as PA0: PinIOMode, PinInputType, OutputInitial,
            /// OutputCurrent, then TScan.
            /// </summary>
            internal Map_NY9UA_PA1_OptionRegister()
            {
                // As a worked case, key 0x5 gives Reset. The same key gives Floating in
                // PinInputType, while 0x7, also Reset, gives PullHigh there.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x21, 0x0, 0x4);
                // Among the keys PinIOMode treats as Input or Reset, the smaller key of each pair
                // gives Floating and the larger gives PullHigh: 0x4 and 0x5 give Floating, 0x6 and
                // 0x7 give PullHigh.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x21, 0x0, 0x4);
                // The leading value Low is the same value stored for key 0x0. Key 0x2 is the only
                // entry that yields High.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x21, 0x0, 0x4);
                // The second argument, 0x4, differs from the 0x0 used by the three options above
                // and from the 0x7 used by TScan's second triple. Its last argument, 0x1, matches
                // only that second TScan triple.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x21, 0x4, 0x1);
                // For example, key 0x1F returns Enabled and 0xF returns Disabled. Keys 0x0–0x7 and
                // 0x10–0x17 have no entry in this table.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x21, 0x0, 0x4), new IntRegister(0x21, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PA2, the third pin, so every triple starts with 0x22.
        /// </summary>
        internal class Map_NY9UA_PA2_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Each Register, MultiRegister, IntRegister and Dictionary created here is a new
            /// object held by this PA2 instance. No table object is shared with another pin, even
            /// though the contents are identical.
            /// </summary>
            internal Map_NY9UA_PA2_OptionRegister()
            {
                // Holds fourteen entries over the sixteen keys 0x0–0xF, with 0x1 and 0x3 as the
                // only gaps.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x22, 0x0, 0x4);
                // Holds twelve entries for keys 0x4–0xF. Key 0x9, which PinIOMode maps to InOut,
                // gives PullHigh here.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x22, 0x0, 0x4);
                // Both of its keys are Output keys in PinIOMode, and it shares that option's
                // triple (0x22, 0x0, 0x4).
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x22, 0x0, 0x4);
                // The leading value Normal matches the value for key 0x0. Large appears only under
                // key 0x1.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x22, 0x4, 0x1);
                // Holds sixteen entries: eight Disabled at 0x8–0xF and eight Enabled at 0x18–0x1F.
                // The leading value is Disabled.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x22, 0x0, 0x4), new IntRegister(0x22, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PA3, the last pin of port A, at 0x23. The next class begins port B
        /// at 0x24, with no gap in the numbering.
        /// </summary>
        internal class Map_NY9UA_PA3_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Same five assignments as the earlier pins. Only the first number of each triple,
            /// 0x23, marks this class as PA3.
            /// </summary>
            internal Map_NY9UA_PA3_OptionRegister()
            {
                // As a worked key, 0xD gives InOut here. It also gives PullHigh in PinInputType
                // and Disabled in TScan, and it has no OutputInitial entry.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x23, 0x0, 0x4);
                // Key 0xE gives OpenDrain. Among the InOut keys, the ones mapped to OpenDrain are
                // 0xA, 0xB, 0xE and 0xF, and the other four give PullHigh.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x23, 0x0, 0x4);
                // Key 0x2 gives High. In PinIOMode that key is Output and in PinInputType it has
                // no entry.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x23, 0x0, 0x4);
                // Key 0x1 gives Large. PinIOMode lists no entry for that same key value.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x23, 0x4, 0x1);
                // Key 0x1D is 0xD + 0x10 and gives Enabled, forming a pair with the Disabled entry
                // for 0xD. The second triple here is (0x23, 0x7, 0x1).
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x23, 0x0, 0x4), new IntRegister(0x23, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PB0, the fifth pin, at 0x20 + 4 = 0x24. It is the first pin of port
        /// B.
        /// </summary>
        internal class Map_NY9UA_PB0_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Repeats the PA0 layout with 0x24 as the first argument of all six triples: four
            /// direct ones plus two inside TScan.
            /// </summary>
            internal Map_NY9UA_PB0_OptionRegister()
            {
                // Key 0x0 gives Output, and so does 0x2. The next key, 0x4, gives Input, and 0x4
                // is also the lowest key present in PinInputType.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x24, 0x0, 0x4);
                // Key 0x4 gives Floating and 0x8 gives PullHigh, so the first Input key and the
                // first InOut key map to different input types.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x24, 0x0, 0x4);
                // Key 0x0 gives Low, the same as the leading value. A key such as 0x8 has no entry
                // here, even though PinIOMode maps it to InOut.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x24, 0x0, 0x4);
                // Shares only the first argument 0x24 with PB0's other triples. The keys 0x0 and
                // 0x1 give Normal and Large.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x24, 0x4, 0x1);
                // Key 0x8 gives Disabled and 0x18 gives Enabled, the lowest key of each half of
                // the table. The first triple (0x24, 0x0, 0x4) equals the one used by PinIOMode.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x24, 0x0, 0x4), new IntRegister(0x24, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PB1, the sixth pin, so its first argument is 0x20 + 5 = 0x25.
        /// </summary>
        internal class Map_NY9UA_PB1_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Five options are set, with no conditions or loops. The only per-pin input is the
            /// constant 0x25 repeated in each triple.
            /// </summary>
            internal Map_NY9UA_PB1_OptionRegister()
            {
                // Key 0x6 gives Input, the same mode as 0x4. The odd key 0x7 between them in
                // sequence gives Reset.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x25, 0x0, 0x4);
                // Key 0x6 gives PullHigh and key 0x4 gives Floating, though PinIOMode treats both
                // as Input.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x25, 0x0, 0x4);
                // Key 0x2 gives High and 0x0 gives Low. These are the only two keys, and both map
                // to Output in PinIOMode.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x25, 0x0, 0x4);
                // The leading value Normal is also the entry for key 0x0. The triple is (0x25,
                // 0x4, 0x1).
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x25, 0x4, 0x1);
                // Key 0x1B gives Enabled, and 0xB, which is 0x10 lower, gives Disabled. In both
                // PinIOMode and TScan's own Disabled half, 0xB is an InOut key.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x25, 0x0, 0x4), new IntRegister(0x25, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PB2, the seventh pin, using 0x20 + 6 = 0x26.
        /// </summary>
        internal class Map_NY9UA_PB2_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Built the same way as PB1, with 0x26 in place of 0x25 in every triple.
            /// </summary>
            internal Map_NY9UA_PB2_OptionRegister()
            {
                // Key 0x9 gives InOut. So does every key from 0x8 to 0xF, which accounts for eight
                // of the fourteen entries.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x26, 0x0, 0x4);
                // Key 0xA gives OpenDrain and key 0x9 gives PullHigh, so adjacent InOut keys can
                // map to different input types.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x26, 0x0, 0x4);
                // Has two entries only. A lookup for any Input, Reset or InOut key finds no entry
                // in this table.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x26, 0x0, 0x4);
                // The keys 0x0 and 0x1 are the only ones present. 0x1 gives Large.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x26, 0x4, 0x1);
                // Key 0x1C gives Enabled and key 0xC gives Disabled. The second triple, (0x26,
                // 0x7, 0x1), has no counterpart among the other options.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x26, 0x0, 0x4), new IntRegister(0x26, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PB3, the last pin of port B, at 0x27. The next class starts port C
        /// at 0x28.
        /// </summary>
        internal class Map_NY9UA_PB3_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// The five assignments run in the same order as in every other pin class, each with
            /// 0x27 as its first argument.
            /// </summary>
            internal Map_NY9UA_PB3_OptionRegister()
            {
                // Key 0x7 gives Reset, the second of the two Reset keys. Key 0x5 is the first.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x27, 0x0, 0x4);
                // Key 0x7 gives PullHigh and key 0x5 gives Floating, so the two Reset keys map to
                // different input types.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x27, 0x0, 0x4);
                // Uses the same triple as PinIOMode, (0x27, 0x0, 0x4), with keys 0x0 (Low) and 0x2
                // (High).
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x27, 0x0, 0x4);
                // Key 0x0 gives Normal. The table has no third key.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x27, 0x4, 0x1);
                // Key 0x1E gives Enabled, being 0xE + 0x10. Key 0xE gives Disabled here and
                // OpenDrain in PinInputType.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x27, 0x0, 0x4), new IntRegister(0x27, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PC0, the ninth pin, at 0x20 + 8 = 0x28. It is the first pin of port
        /// C.
        /// </summary>
        internal class Map_NY9UA_PC0_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Follows the shared pin layout, with 0x28 as the first argument of all six triples.
            /// </summary>
            internal Map_NY9UA_PC0_OptionRegister()
            {
                // Key 0xC gives InOut. The leading value is also InOut.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x28, 0x0, 0x4);
                // Key 0xC gives PullHigh, as does 0xD. The leading value, Floating, equals the
                // entries for 0x4 and 0x5.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x28, 0x0, 0x4);
                // Key 0x0 gives Low and 0x2 gives High, under the triple (0x28, 0x0, 0x4).
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x28, 0x0, 0x4);
                // The triple (0x28, 0x4, 0x1) pairs with keys 0x0 and 0x1 only.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x28, 0x4, 0x1);
                // Key 0x18 gives Enabled, the lowest Enabled key, and key 0xF gives Disabled, the
                // highest Disabled key. The keys 0x10–0x17 fall between them and have no entry.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x28, 0x0, 0x4), new IntRegister(0x28, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PC1, the tenth pin, at 0x20 + 9 = 0x29.
        /// </summary>
        internal class Map_NY9UA_PC1_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Same structure as PC0, with 0x29 in place of 0x28.
            /// </summary>
            internal Map_NY9UA_PC1_OptionRegister()
            {
                // Key 0xA gives InOut. Key 0x1 has no entry, so the keys 0x0–0x2 give Output,
                // nothing, and Output.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x29, 0x0, 0x4);
                // Key 0xB gives OpenDrain, the same as 0xA. Key 0x3 is missing here as well as in
                // PinIOMode.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x29, 0x0, 0x4);
                // Key 0x2 gives High. It is the larger of the two keys PinIOMode maps to Output.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x29, 0x0, 0x4);
                // Key 0x1 gives Large. The leading value is Normal.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x29, 0x4, 0x1);
                // Key 0x19 gives Enabled and key 0x9 gives Disabled. Both TScan triples carry 0x29
                // as their first argument.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x29, 0x0, 0x4), new IntRegister(0x29, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PC2, the eleventh pin. Its first argument is 0x20 + 10 = 0x2A.
        /// </summary>
        internal class Map_NY9UA_PC2_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// The constructor mirrors the other pin classes, with 0x2A as the first argument
            /// throughout.
            /// </summary>
            internal Map_NY9UA_PC2_OptionRegister()
            {
                // Key 0xE gives InOut, and key 0x4 gives Input. The leading value here is InOut.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x2A, 0x0, 0x4);
                // Key 0xF gives OpenDrain, and key 0x8 gives PullHigh. Both are InOut keys in
                // PinIOMode.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x2A, 0x0, 0x4);
                // Two entries, Low at 0x0 and High at 0x2, paired with the triple (0x2A, 0x0,
                // 0x4).
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x2A, 0x0, 0x4);
                // The triple is (0x2A, 0x4, 0x1), and its two keys give Normal and Large.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x2A, 0x4, 0x1);
                // Key 0x1A gives Enabled and 0xA gives Disabled. 0xA is also an OpenDrain key in
                // PinInputType.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x2A, 0x0, 0x4), new IntRegister(0x2A, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PC3, the last pin of port C, at 0x2B. Port D follows from 0x2C.
        /// </summary>
        internal class Map_NY9UA_PC3_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Five assignments, identical to PC2's except that 0x2B replaces 0x2A.
            /// </summary>
            internal Map_NY9UA_PC3_OptionRegister()
            {
                // Key 0x8 gives InOut. It is the lowest of the eight InOut keys.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x2B, 0x0, 0x4);
                // Key 0x8 gives PullHigh. Key 0x5, which is Reset in PinIOMode, gives Floating.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x2B, 0x0, 0x4);
                // Key 0x0 gives Low. Input keys such as 0x6 have no entry here.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x2B, 0x0, 0x4);
                // Key 0x0 gives Normal and key 0x1 gives Large, under the triple (0x2B, 0x4, 0x1).
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x2B, 0x4, 0x1);
                // Key 0x1F gives Enabled. It is the highest key in the table, equal to 0xF + 0x10.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x2B, 0x0, 0x4), new IntRegister(0x2B, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PD0, the thirteenth pin, at 0x20 + 12 = 0x2C. It is the first pin of
        /// port D.
        /// </summary>
        internal class Map_NY9UA_PD0_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Uses the shared layout, with 0x2C as the first argument of every triple.
            /// </summary>
            internal Map_NY9UA_PD0_OptionRegister()
            {
                // Key 0x4 gives Input and 0x5 gives Reset, so adjacent keys from 0x4 to 0x7
                // alternate between Input and Reset.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x2C, 0x0, 0x4);
                // Key 0x9 gives PullHigh. Key 0x4, an Input key, gives Floating.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x2C, 0x0, 0x4);
                // Has no entries for 0x4–0xF. The only entries are Low at 0x0 and High at 0x2.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x2C, 0x0, 0x4);
                // The triple (0x2C, 0x4, 0x1) pairs with keys 0x0 and 0x1.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x2C, 0x4, 0x1);
                // Key 0x1C gives Enabled. Key 0xC, which gives Disabled here, gives PullHigh in
                // PinInputType.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x2C, 0x0, 0x4), new IntRegister(0x2C, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PD1, the fourteenth pin, at 0x2D.
        /// </summary>
        internal class Map_NY9UA_PD1_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Built exactly as PD0, with 0x2D in each triple.
            /// </summary>
            internal Map_NY9UA_PD1_OptionRegister()
            {
                // Key 0xF gives InOut. Together with 0x8 it bounds the eight InOut keys.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x2D, 0x0, 0x4);
                // Key 0xD gives PullHigh and key 0xE gives OpenDrain. That is where the third pair
                // of InOut keys meets the fourth.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x2D, 0x0, 0x4);
                // Key 0x2 gives High. The leading value, Low, is what key 0x0 stores.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x2D, 0x0, 0x4);
                // Key 0x1 gives Large. No other key besides 0x0 is listed.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x2D, 0x4, 0x1);
                // Key 0x18 gives Enabled and key 0x8 gives Disabled. The first triple, (0x2D, 0x0,
                // 0x4), matches the one used by PinIOMode.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x2D, 0x0, 0x4), new IntRegister(0x2D, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PD2, the fifteenth pin, at 0x20 + 14 = 0x2E.
        /// </summary>
        internal class Map_NY9UA_PD2_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Same sequence of five entries, with 0x2E as every first argument.
            /// </summary>
            internal Map_NY9UA_PD2_OptionRegister()
            {
                // Key 0x7 gives Reset and key 0x6 gives Input. Both lie below the InOut range
                // 0x8–0xF.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x2E, 0x0, 0x4);
                // Key 0x6 gives PullHigh and key 0xA gives OpenDrain. Key 0x2 has no entry.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x2E, 0x0, 0x4);
                // Uses the same triple as PinIOMode, (0x2E, 0x0, 0x4). Key 0x0 gives Low.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x2E, 0x0, 0x4);
                // The triple is (0x2E, 0x4, 0x1). Key 0x0 gives Normal.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x2E, 0x4, 0x1);
                // Key 0x1E gives Enabled and key 0xE gives Disabled. The second triple is (0x2E,
                // 0x7, 0x1).
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x2E, 0x0, 0x4), new IntRegister(0x2E, 0x7, 0x1));
            }
        }

        /// <summary>
        /// Option register for PD3, the sixteenth and last pin. Its first argument, 0x20 + 15 =
        /// 0x2F, is the highest in the file.
        /// </summary>
        internal class Map_NY9UA_PD3_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// The final constructor repeats the shared layout with 0x2F. No pin class in this file
            /// adds, removes or reorders any of the five options.
            /// </summary>
            internal Map_NY9UA_PD3_OptionRegister()
            {
                // Key 0x3 has no entry, like 0x1. Key 0x2 gives Output.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                    PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0x0, PinIoModeType.Output },
                        { 0x2, PinIoModeType.Output },
                        { 0x4, PinIoModeType.Input },
                        { 0x5, PinIoModeType.Reset },
                        { 0x6, PinIoModeType.Input },
                        { 0x7, PinIoModeType.Reset },
                        { 0x8, PinIoModeType.InOut },
                        { 0x9, PinIoModeType.InOut },
                        { 0xA, PinIoModeType.InOut },
                        { 0xB, PinIoModeType.InOut },
                        { 0xC, PinIoModeType.InOut },
                        { 0xD, PinIoModeType.InOut },
                        { 0xE, PinIoModeType.InOut },
                        { 0xF, PinIoModeType.InOut },
                    },
                    0x2F, 0x0, 0x4);
                // Key 0xF gives OpenDrain. Key 0x7, a Reset key, gives PullHigh.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                    PinInputType.Floating,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0x4, PinInputType.Floating },
                        { 0x5, PinInputType.Floating },
                        { 0x6, PinInputType.PullHigh },
                        { 0x7, PinInputType.PullHigh },
                        { 0x8, PinInputType.PullHigh },
                        { 0x9, PinInputType.PullHigh },
                        { 0xA, PinInputType.OpenDrain },
                        { 0xB, PinInputType.OpenDrain },
                        { 0xC, PinInputType.PullHigh },
                        { 0xD, PinInputType.PullHigh },
                        { 0xE, PinInputType.OpenDrain },
                        { 0xF, PinInputType.OpenDrain },
                    },
                    0x2F, 0x0, 0x4);
                // Key 0x2 gives High and key 0x0 gives Low, the only two entries.
                this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                    OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>()
                    {
                        { 0x0, OutputInitialType.Low },
                        { 0x2, OutputInitialType.High },
                    },
                    0x2F, 0x0, 0x4);
                // The triple (0x2F, 0x4, 0x1) pairs with keys 0x0, giving Normal, and 0x1, giving
                // Large.
                this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                    SinkCurrentType.Normal,
                    new Dictionary<int, SinkCurrentType>()
                    {
                        { 0x0, SinkCurrentType.Normal },
                        { 0x1, SinkCurrentType.Large },
                    },
                    0x2F, 0x4, 0x1);
                // Key 0x1F gives Enabled and key 0xF gives Disabled. Both TScan triples start with
                // 0x2F, as do all other triples in this class.
                this[OptionItem.TScan] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        { 0x8, SwitchType.Disabled },
                        { 0x9, SwitchType.Disabled },
                        { 0xA, SwitchType.Disabled },
                        { 0xB, SwitchType.Disabled },
                        { 0xC, SwitchType.Disabled },
                        { 0xD, SwitchType.Disabled },
                        { 0xE, SwitchType.Disabled },
                        { 0xF, SwitchType.Disabled },
                        { 0x18, SwitchType.Enabled },
                        { 0x19, SwitchType.Enabled },
                        { 0x1A, SwitchType.Enabled },
                        { 0x1B, SwitchType.Enabled },
                        { 0x1C, SwitchType.Enabled },
                        { 0x1D, SwitchType.Enabled },
                        { 0x1E, SwitchType.Enabled },
                        { 0x1F, SwitchType.Enabled },
                    },
                    new IntRegister(0x2F, 0x0, 0x4), new IntRegister(0x2F, 0x7, 0x1));
            }
        }
    }
}
