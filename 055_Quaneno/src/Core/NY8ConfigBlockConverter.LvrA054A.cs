/*
 * Holds per-model lookup tables that map an internal oscillator frequency and an instruction clock
 * selection to the LvrVoltage values allowed in that setting, with each voltage paired with a byte
 * code. Each nested class fills its tables in its constructor by assigning one frequency at a time
 * through the absLvrList indexer. Several later frequencies read back a list that was assigned
 * earlier, so the order of those assignments matters. Within one model, a given voltage maps to
 * the same byte in every list; the frequency and clock selection only decide which voltages are
 * present. Four of the classes here also override DefaultLvr with a list that is built fresh on
 * each read.
 */
using System.Collections.Generic;

namespace Quaneno.Core {
    partial class NY8ConfigBlockConverter : IConfigBlockConverter {
        # region Large Voltage Regulator Lists
        partial class NY8A054ALvrList : absLvrList {
            /// <summary>
            /// Fills seven frequencies, FREQ_20 down to FREQ_4. Lower frequencies and the Clock4
            /// selection admit longer lists that reach lower voltages: FREQ_20 Clock2 has three
            /// entries, and FREQ_8 Clock4 has eleven. The FREQ_8 Clock4 list is the only one built
            /// with V14, and FREQ_6 and FREQ_4 later share it. These lists start at V42, which no
            /// other model in this file lists.
            /// </summary>
            internal NY8A054ALvrList() {
                // FREQ_20 is assigned first because the FREQ_10 entry below reads its Clock4 list
                // back through the indexer. Moving this block below FREQ_10 would make that read
                // happen before anything was assigned for FREQ_20. Each byte here, for example V33
                // to 0x13, repeats unchanged in every later list of this class.
                base[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2,  new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V42, 0x05},
                        {LvrVoltage.V36, 0x02},
                        {LvrVoltage.V33, 0x13}
                    }},
                    {InstructionClockSelection.Clock4,  new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V42, 0x05},
                        {LvrVoltage.V36, 0x02},
                        {LvrVoltage.V33, 0x13},
                        {LvrVoltage.V30, 0x1D},
                        {LvrVoltage.V27, 0x2E},
                        {LvrVoltage.V24, 0x3F},
                        {LvrVoltage.V22, 0x5D}
                    }}
                };
                // The FREQ_16 Clock4 list has eight entries, from V42 down to V20. It must exist
                // before FREQ_8 is built, because FREQ_8 reuses this instance as its Clock2 list.
                base[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2,  new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V42, 0x05},
                        {LvrVoltage.V36, 0x02},
                        {LvrVoltage.V33, 0x13},
                        {LvrVoltage.V30, 0x1D},
                        {LvrVoltage.V27, 0x2E}
                    }},
                    {InstructionClockSelection.Clock4,  new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V42, 0x05},
                        {LvrVoltage.V36, 0x02},
                        {LvrVoltage.V33, 0x13},
                        {LvrVoltage.V30, 0x1D},
                        {LvrVoltage.V27, 0x2E},
                        {LvrVoltage.V24, 0x3F},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x5F}
                    }}
                };
                // No later entry reads FREQ_12 back, so these lists can be edited without
                // affecting other frequencies. A lookup of V20 under Clock2 finds no key here,
                // because Clock2 stops at V24 while Clock4 continues to V18.
                base[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2,  new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V42, 0x05},
                        {LvrVoltage.V36, 0x02},
                        {LvrVoltage.V33, 0x13},
                        {LvrVoltage.V30, 0x1D},
                        {LvrVoltage.V27, 0x2E},
                        {LvrVoltage.V24, 0x3F}
                    }},
                    {InstructionClockSelection.Clock4,  new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V42, 0x05},
                        {LvrVoltage.V36, 0x02},
                        {LvrVoltage.V33, 0x13},
                        {LvrVoltage.V30, 0x1D},
                        {LvrVoltage.V27, 0x2E},
                        {LvrVoltage.V24, 0x3F},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x5F},
                        {LvrVoltage.V18, 0x6F}
                    }}
                };
                // Clock2 at FREQ_10 stores the inner dictionary returned for FREQ_20 Clock4 as is,
                // without copying it. It therefore offers V42 down to V22, and editing that one
                // instance changes both entries.
                base[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_20][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4,  new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V42, 0x05},
                        {LvrVoltage.V36, 0x02},
                        {LvrVoltage.V33, 0x13},
                        {LvrVoltage.V30, 0x1D},
                        {LvrVoltage.V27, 0x2E},
                        {LvrVoltage.V24, 0x3F},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x5F},
                        {LvrVoltage.V18, 0x6F}
                    }}
                };
                // FREQ_8 Clock4 is the longest list in this class, ending with V16 at 0x7D and V14
                // at 0xFF. FREQ_6 and FREQ_4 read it back, so it has to be assigned before them.
                // Its Clock2 entry is the FREQ_16 Clock4 instance.
                base[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_16][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4,  new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V42, 0x05},
                        {LvrVoltage.V36, 0x02},
                        {LvrVoltage.V33, 0x13},
                        {LvrVoltage.V30, 0x1D},
                        {LvrVoltage.V27, 0x2E},
                        {LvrVoltage.V24, 0x3F},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x5F},
                        {LvrVoltage.V18, 0x6F},
                        {LvrVoltage.V16, 0x7D},
                        {LvrVoltage.V14, 0xFF}
                    }}
                };
                // FREQ_6 Clock2 is a new nine-entry list with the same contents as FREQ_12 Clock4,
                // but it is a separate instance. Clock4 reuses the FREQ_8 Clock4 instance, so a 6
                // MHz Clock4 selection allows voltages down to V14 while Clock2 stops at V18.
                base[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2,  new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V42, 0x05},
                        {LvrVoltage.V36, 0x02},
                        {LvrVoltage.V33, 0x13},
                        {LvrVoltage.V30, 0x1D},
                        {LvrVoltage.V27, 0x2E},
                        {LvrVoltage.V24, 0x3F},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x5F},
                        {LvrVoltage.V18, 0x6F}
                    }},
                    {InstructionClockSelection.Clock4 , base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]}
                };
                // Both selections point at the same FREQ_8 Clock4 instance, so at FREQ_4 the clock
                // selection makes no difference to which voltages are allowed or to their bytes.
                base[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]},
                };
            }
        }

        /// <summary>
        /// Uses the same table layout as the class above, but with its own byte codes and a voltage
        /// range of V36 to V16. Every list built in its constructor uses, for each voltage, the
        /// byte that DefaultLvr gives.
        /// </summary>
        class NY8A054ELvrList : absLvrList {
            /// <summary>
            /// Lists all nine voltages this model uses, with the same entries as the FREQ_8 Clock4
            /// list and the separately built FREQ_6 Clock2 list in the constructor.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                get {
                    // A new dictionary is created on each read. A caller that adds or removes
                    // entries changes only the instance it received, not later reads and not the
                    // frequency tables.
                    return new Dictionary<LvrVoltage, byte> {
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x3D},
                        {LvrVoltage.V24, 0x4D},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x71},
                        {LvrVoltage.V16, 0x79},
                    };
                }
            }

            /// <summary>
            /// Follows the same order as the other models: FREQ_20, FREQ_16 and FREQ_8 are each
            /// assigned before the entries that read their Clock4 lists back.
            /// </summary>
            internal NY8A054ELvrList() {
                // Collection initializers call Add, so listing a voltage twice in one list throws
                // ArgumentException when this constructor runs. Here Clock2 holds V36 to V30 and
                // Clock4 holds V36 to V20.
                base[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x3D},
                        {LvrVoltage.V24, 0x4D},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x6D}
                    }}
                };
                // Clock2 runs to V27 and Clock4 runs to V18. The Clock4 instance is reused as the
                // FREQ_8 Clock2 list, so editing it changes both.
                base[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x3D}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x3D},
                        {LvrVoltage.V24, 0x4D},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x71}
                    }}
                };
                // Clock2 reaches V22 and Clock4 reaches V18. No later entry reads this frequency
                // back, so these two lists stand alone.
                base[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x3D},
                        {LvrVoltage.V24, 0x4D},
                        {LvrVoltage.V22, 0x5D}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x3D},
                        {LvrVoltage.V24, 0x4D},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x71}
                    }}
                };
                // Clock2 reuses the FREQ_20 Clock4 instance, V36 to V20. Clock4 is a separate
                // eight-entry list to V18 that matches FREQ_12 Clock4 in content only.
                base[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_20][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x3D},
                        {LvrVoltage.V24, 0x4D},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x71}
                    }}
                };
                // Clock4 reaches V16 and is shared by FREQ_6 Clock4 and by both FREQ_4 entries. An
                // edit to this one instance therefore changes four table entries.
                base[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_16][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x3D},
                        {LvrVoltage.V24, 0x4D},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x71},
                        {LvrVoltage.V16, 0x79}
                    }}
                };
                // Clock2 is built anew with the same nine entries as the FREQ_8 Clock4 list.
                // Unlike the Clock4 entry beside it, it does not change if that shared instance is
                // edited.
                base[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x45},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x3D},
                        {LvrVoltage.V24, 0x4D},
                        {LvrVoltage.V22, 0x5D},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x71},
                        {LvrVoltage.V16, 0x79}
                    }},
                    {InstructionClockSelection.Clock4 , base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]}
                };
                // Either key at FREQ_4 yields the full V36 to V16 list.
                base[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]},
                };
            }
        }

        /// <summary>
        /// Has the same structure as the NY8A054E class, and the same voltage set for each
        /// frequency and clock selection, except FREQ_12 Clock2, which reaches V20 here. Only the
        /// byte codes differ otherwise.
        /// </summary>
        class NY8A052ELvrList : absLvrList {
            /// <summary>
            /// Nine voltages from V36 to V16, matching the FREQ_8 Clock4 and FREQ_6 Clock2 lists
            /// below entry for entry.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                get {
                    // As in the other overrides, each read builds a separate instance, so changes
                    // made by a caller do not persist.
                    return new Dictionary<LvrVoltage, byte> {
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9},
                        {LvrVoltage.V27, 0xC9},
                        {LvrVoltage.V24, 0xDB},
                        {LvrVoltage.V22, 0xEB},
                        {LvrVoltage.V20, 0xF6},
                        {LvrVoltage.V18, 0xDF},
                        {LvrVoltage.V16, 0xFF}
                    };
                }
            }

            /// <summary>
            /// Assigns FREQ_20 and FREQ_16 before FREQ_10 and FREQ_8, and FREQ_8 before FREQ_6 and
            /// FREQ_4, because each of those later entries reads an earlier Clock4 list back.
            /// </summary>
            internal NY8A052ELvrList() {
                // Clock2 holds V36 to V30 and Clock4 holds V36 to V20. The Clock4 list becomes
                // FREQ_10 Clock2.
                base[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9},
                        {LvrVoltage.V27, 0xC9},
                        {LvrVoltage.V24, 0xDB},
                        {LvrVoltage.V22, 0xEB},
                        {LvrVoltage.V20, 0xF6}
                    }}
                };
                // Clock2 reaches V27. The Clock4 list, which runs to V18, is reused by FREQ_8 as
                // its Clock2 list, so an edit here also changes what FREQ_8 Clock2 allows.
                base[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9},
                        {LvrVoltage.V27, 0xC9}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9},
                        {LvrVoltage.V27, 0xC9},
                        {LvrVoltage.V24, 0xDB},
                        {LvrVoltage.V22, 0xEB},
                        {LvrVoltage.V20, 0xF6},
                        {LvrVoltage.V18, 0xDF}
                    }}
                };
                // Clock2 here has seven entries and reaches V20, one step lower than the matching
                // NY8A054E list. No later entry reads this frequency back.
                base[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9},
                        {LvrVoltage.V27, 0xC9},
                        {LvrVoltage.V24, 0xDB},
                        {LvrVoltage.V22, 0xEB},
                        {LvrVoltage.V20, 0xF6}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9},
                        {LvrVoltage.V27, 0xC9},
                        {LvrVoltage.V24, 0xDB},
                        {LvrVoltage.V22, 0xEB},
                        {LvrVoltage.V20, 0xF6},
                        {LvrVoltage.V18, 0xDF}
                    }}
                };
                // Clock2 is the FREQ_20 Clock4 instance, V36 to V20. Clock4 is its own list to
                // V18.
                base[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_20][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9},
                        {LvrVoltage.V27, 0xC9},
                        {LvrVoltage.V24, 0xDB},
                        {LvrVoltage.V22, 0xEB},
                        {LvrVoltage.V20, 0xF6},
                        {LvrVoltage.V18, 0xDF}
                    }}
                };
                // Clock4 adds V16 at 0xFF. This instance is shared by FREQ_6 Clock4 and both
                // FREQ_4 entries, so it must be assigned before them.
                base[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_16][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9},
                        {LvrVoltage.V27, 0xC9},
                        {LvrVoltage.V24, 0xDB},
                        {LvrVoltage.V22, 0xEB},
                        {LvrVoltage.V20, 0xF6},
                        {LvrVoltage.V18, 0xDF},
                        {LvrVoltage.V16, 0xFF}
                    }}
                };
                // Clock2 is a separate copy of the nine FREQ_8 Clock4 entries, while Clock4 reuses
                // the FREQ_8 instance itself.
                base[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0xB4},
                        {LvrVoltage.V33, 0xB6},
                        {LvrVoltage.V30, 0xB9},
                        {LvrVoltage.V27, 0xC9},
                        {LvrVoltage.V24, 0xDB},
                        {LvrVoltage.V22, 0xEB},
                        {LvrVoltage.V20, 0xF6},
                        {LvrVoltage.V18, 0xDF},
                        {LvrVoltage.V16, 0xFF}
                    }},
                    {InstructionClockSelection.Clock4 , base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]}
                };
                // Both selections give the same FREQ_8 Clock4 list, so at FREQ_4 every voltage
                // from V36 to V16 is available.
                base[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]},
                };
            }
        }

        /// <summary>
        /// Its lists are shorter at the top frequency: FREQ_20 Clock2 holds only V36 and V33.
        /// FREQ_12 repeats the FREQ_16 voltage sets as separate instances.
        /// </summary>
        class NY8A053ELvrList : absLvrList {
            /// <summary>
            /// Nine entries from V36 to V16, equal to the FREQ_8 Clock4 list and to the separately
            /// built FREQ_6 Clock4 list.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                get {
                    return new Dictionary<LvrVoltage, byte> {
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D},
                        {LvrVoltage.V22, 0x5E},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x73},
                        {LvrVoltage.V16, 0x7D},
                    };
                }
            }

            /// <summary>
            /// Keeps the shared read-back order: FREQ_20, FREQ_16 and FREQ_8 come before the
            /// frequencies that reuse their Clock4 lists.
            /// </summary>
            internal NY8A053ELvrList() {
                // FREQ_20 Clock2 holds just two entries, so a V30 lookup under it finds no key.
                // Clock4 goes down to V22 and is reused by FREQ_10 Clock2.
                base[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D},
                        {LvrVoltage.V22, 0x5E}
                    }}
                };
                // Clock2 reaches V24 and Clock4 reaches V18. The Clock4 instance becomes FREQ_8's
                // Clock2 list.
                base[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D},
                        {LvrVoltage.V22, 0x5E},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x73}
                    }}
                };
                // Has the same voltage sets as FREQ_16 but is built as separate instances, so
                // editing FREQ_16 Clock4 does not change this frequency.
                base[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D},
                        {LvrVoltage.V22, 0x5E},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x73}
                    }}
                };
                // Clock2 reuses the FREQ_20 Clock4 instance, V36 to V22. Clock4 is a separate list
                // to V18.
                base[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_20][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D},
                        {LvrVoltage.V22, 0x5E},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x73}
                    }}
                };
                // This Clock4 list, which reaches V16, is shared by both FREQ_4 entries. It is not
                // shared by FREQ_6, whose Clock4 list is built separately below.
                base[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_16][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> { //4L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D},
                        {LvrVoltage.V22, 0x5E},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x73},
                        {LvrVoltage.V16, 0x7D}
                    }}
                };
                // Unlike the other models, 6 MHz Clock4 here is a separate list, equal to the 8 MHz
                // Clock4 table down to V16. Clock2 stops at V18.
                base[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D},
                        {LvrVoltage.V22, 0x5E},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x73}
                    }},
                    {InstructionClockSelection.Clock4 , new Dictionary<LvrVoltage, byte> { //2L4T
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x4A},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D},
                        {LvrVoltage.V22, 0x5E},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x73},
                        {LvrVoltage.V16, 0x7D}
                    }}
                };
                // Both modes share the 8 MHz Clock4 instance, which includes V16.
                base[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {InstructionClockSelection.Clock2, base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, base[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]},
                };
            }
        }

        partial class NY8B060ELvrList : absLvrList {
            /// <summary>
            /// Nine voltages from V36 to V16, built fresh on each read like the other DefaultLvr
            /// overrides in this file.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                get {
                    return new Dictionary<LvrVoltage, byte> {
                        {LvrVoltage.V36, 0x29},
                        {LvrVoltage.V33, 0x47},
                        {LvrVoltage.V30, 0x49},
                        {LvrVoltage.V27, 0x4C},
                        {LvrVoltage.V24, 0x5D},
                        {LvrVoltage.V22, 0x5E},
                        {LvrVoltage.V20, 0x6D},
                        {LvrVoltage.V18, 0x75},
                        {LvrVoltage.V16, 0x7D},
                    };
                }
            }
        }
        # endregion
    }
}
