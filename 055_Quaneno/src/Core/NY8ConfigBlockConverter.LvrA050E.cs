/*
 * Builds lookup tables for several chip variants, each a nested class derived from absLvrList
 * whose constructor fills the base indexer, keyed by IrcFreq, with a map from
 * InstructionClockSelection to a map from LvrVoltage to a byte. Every constructor covers the same
 * seven keys, FREQ_20 down to FREQ_4, each with a Clock2 and a Clock4 table. Some slots are not
 * built but read back through this[...] from a slot assigned earlier, so one Dictionary instance
 * is shared by several frequency and clock pairs and the blocks must stay in the order written.
 * Four of the classes also override DefaultLvr, which builds a fresh eleven-entry map from V42
 * down to V14 on every get.
 */
using System.Collections.Generic;

namespace Quaneno.Core
{
    using R8CLvrVoltageAndID = Dictionary<LvrVoltage, byte>;

    /// <summary>
    /// NY8ConfigBlockConverter
    /// </summary>
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        partial class NY8A050ELvrList : absLvrList
        {
            /// <summary>
            /// Assigns FREQ_20 and FREQ_16 first because later blocks read their Clock4 tables, and
            /// FREQ_8 before FREQ_6 and FREQ_4 for the same reason. Moving a block above the one it
            /// reads would make it read a slot that has not been assigned yet. These NY8A050E
            /// tables use only V36 down to V16 and never list V42, V27 or V14.
            /// </summary>
            internal NY8A050ELvrList()
            {
                // FREQ_20 Clock2 stops at V30, so only V36, V33 and V30 have entries for that
                // pair. Each inner initializer calls Dictionary.Add, so listing the same voltage
                // twice throws ArgumentException when the constructor runs.
                base[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V36 ,0xB4},
                            { LvrVoltage.V33 ,0xB6},
                            { LvrVoltage.V30 , 0xB9},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V36 ,0xB4},
                            { LvrVoltage.V33 ,0xB6},
                            { LvrVoltage.V30 , 0xB9},
                            { LvrVoltage.V28 , 0xC9},
                            { LvrVoltage.V24 , 0xDB},
                            { LvrVoltage.V22 , 0xEB},
                            { LvrVoltage.V20 , 0xF6},
                        }
                    }
                };

                // FREQ_16 Clock4 is the instance FREQ_8 Clock2 reuses below, so a byte changed
                // here also changes what FREQ_8 gives with Clock2. It is the first table in this
                // class to list V18, at 0xDF, below V20 at 0xF6.
                base[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V36 ,0xB4},
                            { LvrVoltage.V33 ,0xB6},
                            { LvrVoltage.V30 , 0xB9},
                            { LvrVoltage.V28 , 0xC9},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V36 ,0xB4},
                            { LvrVoltage.V33 ,0xB6},
                            { LvrVoltage.V30 , 0xB9},
                            { LvrVoltage.V28 , 0xC9},
                            { LvrVoltage.V24 , 0xDB},
                            { LvrVoltage.V22 , 0xEB},
                            { LvrVoltage.V20 , 0xF6},
                            { LvrVoltage.V18 , 0xDF},
                        }
                    }
                };

                // No other slot refers to the two FREQ_12 tables, so edits here affect only this
                // frequency. Its Clock2 table holds the same seven pairs as FREQ_20 Clock4 but is
                // a separate instance, so an edit to one is not seen through the other.
                base[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V36 ,0xB4},
                            { LvrVoltage.V33 ,0xB6},
                            { LvrVoltage.V30 , 0xB9},
                            { LvrVoltage.V28 , 0xC9},
                            { LvrVoltage.V24 , 0xDB},
                            { LvrVoltage.V22 , 0xEB},
                            { LvrVoltage.V20 , 0xF6},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V36 ,0xB4},
                            { LvrVoltage.V33 ,0xB6},
                            { LvrVoltage.V30 , 0xB9},
                            { LvrVoltage.V28 , 0xC9},
                            { LvrVoltage.V24 , 0xDB},
                            { LvrVoltage.V22 , 0xEB},
                            { LvrVoltage.V20 , 0xF6},
                            { LvrVoltage.V18 , 0xDF},
                        }
                    }
                };

                // Clock2 takes the FREQ_20 Clock4 instance itself, not a copy:
                // this[FREQ_10][Clock2][V28] resolves through that table to 0xC9. V18 has no entry
                // for FREQ_10 with Clock2, even though FREQ_10 Clock4 lists it as 0xDF.
                base[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V36 ,0xB4},
                            { LvrVoltage.V33 ,0xB6},
                            { LvrVoltage.V30 , 0xB9},
                            { LvrVoltage.V28 , 0xC9},
                            { LvrVoltage.V24 , 0xDB},
                            { LvrVoltage.V22 , 0xEB},
                            { LvrVoltage.V20 , 0xF6},
                            { LvrVoltage.V18 , 0xDF},
                        }
                    }
                };

                // Clock2 reuses FREQ_16 Clock4, so FREQ_8 with Clock2 reaches V18 (0xDF) but has
                // no V16 entry. The Clock4 table built here is the first to list V16, at 0xFF, and
                // it is shared by FREQ_6 Clock4 and both FREQ_4 slots, so one edit here changes
                // four lookups.
                base[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V36 ,0xB4},
                            { LvrVoltage.V33 ,0xB6},
                            { LvrVoltage.V30 , 0xB9},
                            { LvrVoltage.V28 , 0xC9},
                            { LvrVoltage.V24 , 0xDB},
                            { LvrVoltage.V22 , 0xEB},
                            { LvrVoltage.V20 , 0xF6},
                            { LvrVoltage.V18 , 0xDF},
                            { LvrVoltage.V16 , 0xFF},
                        }
                    }
                };

                // Clock2 gets a new table whose nine pairs equal those of FREQ_8 Clock4, while
                // Clock4 reuses that FREQ_8 instance itself. Only the Clock4 slot follows later
                // edits to FREQ_8 Clock4; the Clock2 table has to be changed on its own.
                base[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V36 ,0xB4},
                            { LvrVoltage.V33 ,0xB6},
                            { LvrVoltage.V30 , 0xB9},
                            { LvrVoltage.V28 , 0xC9},
                            { LvrVoltage.V24 , 0xDB},
                            { LvrVoltage.V22 , 0xEB},
                            { LvrVoltage.V20 , 0xF6},
                            { LvrVoltage.V18 , 0xDF},
                            { LvrVoltage.V16 , 0xFF},
                        }
                    },

                    {
                        InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    }
                };

                // FREQ_4 builds no table of its own: both clocks point at FREQ_8 Clock4. For
                // example, FREQ_4 with Clock2 and V16 traces as this[FREQ_8][Clock4][V16] and
                // gives 0xFF, the same byte as with Clock4.
                base[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    },
                };
            }
        }


        /// <summary>
        /// Tables for NY8A051A over eleven voltages from V42 down to V14, with the same
        /// seven-frequency layout as the class above plus its own DefaultLvr map.
        /// </summary>
        class NY8A051ALvrList : absLvrList
        {
            /// <summary>
            /// Overrides the base DefaultLvr map for this class; when it is read is up to
            /// absLvrList.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                get
                {
                    // Each get builds a new dictionary, so a caller that changes the returned map
                    // changes only that instance and the next get starts again from these eleven
                    // pairs. The bytes differ from the FREQ_8 Clock4 table at several voltages,
                    // e.g. V27 is 0x20 here but 0x21 there, and V24 is 0x22 here but 0x23 there.
                    return new Dictionary<LvrVoltage, byte>()
                    {
                        {LvrVoltage.V42, 0x01},
                        { LvrVoltage.V36, 0x02},
                        { LvrVoltage.V33, 0x03},
                        { LvrVoltage.V30, 0x06},
                        { LvrVoltage.V27, 0x20},
                        { LvrVoltage.V24, 0x22},
                        { LvrVoltage.V22, 0x41},
                        { LvrVoltage.V20, 0x46},
                        { LvrVoltage.V18, 0xE6},
                        { LvrVoltage.V16, 0xFE},
                        { LvrVoltage.V14, 0xFF},
                    };
                }
            }
            /// <summary>
            /// Reuse in this constructor: FREQ_12 Clock2 and FREQ_10 Clock2 take FREQ_20 Clock4,
            /// FREQ_8 Clock2 takes FREQ_16 Clock4, and FREQ_6 Clock4 plus both FREQ_4 slots take
            /// FREQ_8 Clock4. FREQ_20, FREQ_16 and FREQ_8 are assigned before the blocks that read
            /// them.
            /// </summary>
            internal NY8A051ALvrList()
            {
                // FREQ_20 Clock2 has only two entries, V42 at 0x03 and V36 at 0x06, so every lower
                // voltage has no entry for that pair. Clock4 runs down to V22 (0x46) and is later
                // shared by two more slots.
                base[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V42 ,0x03},
                            { LvrVoltage.V36 ,0x06},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V42 ,0x02},
                            { LvrVoltage.V36 ,0x03},
                            { LvrVoltage.V33 ,0x06},
                            { LvrVoltage.V30 , 0x20},
                            { LvrVoltage.V27 , 0x22},
                            { LvrVoltage.V24 , 0x41},
                            { LvrVoltage.V22 , 0x46},
                        }
                    }
                };

                // FREQ_16 Clock4 repeats the FREQ_20 Clock4 bytes for V42 through V22 and adds V20
                // at 0xE1. Because FREQ_8 Clock2 reuses this instance, editing it changes both
                // frequencies.
                base[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V42 , 0x02},
                            { LvrVoltage.V36 , 0x06},
                            { LvrVoltage.V33 , 0x20},
                            { LvrVoltage.V30 , 0x21},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V42 ,0x02},
                            { LvrVoltage.V36 ,0x03},
                            { LvrVoltage.V33 ,0x06},
                            { LvrVoltage.V30 , 0x20},
                            { LvrVoltage.V27 , 0x22},
                            { LvrVoltage.V24 , 0x41},
                            { LvrVoltage.V22 , 0x46},
                            { LvrVoltage.V20 , 0xE1},
                        }
                    }
                };

                // FREQ_12 Clock2 and, below, FREQ_10 Clock2 both take the FREQ_20 Clock4 instance,
                // so three slots share it; this[FREQ_12][Clock2][V24] traces to 0x41 through that
                // table.
                base[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V42 , 0x02},
                            { LvrVoltage.V36 , 0x03},
                            { LvrVoltage.V33 , 0x06},
                            { LvrVoltage.V30 , 0x20},
                            { LvrVoltage.V27 , 0x21},
                            { LvrVoltage.V24 , 0x41},
                            { LvrVoltage.V22 , 0x60},
                            { LvrVoltage.V20 , 0xE1},
                        }
                    }
                };


                // FREQ_10 Clock4 differs from FREQ_12 Clock4 only at V42 (0x01 against 0x02) and
                // V24 (0x40 against 0x41). They are separate instances, so a change meant for both
                // has to be made in each.
                base[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V42 , 0x01},
                            { LvrVoltage.V36 , 0x03},
                            { LvrVoltage.V33 , 0x06},
                            { LvrVoltage.V30 , 0x20},
                            { LvrVoltage.V27 , 0x21},
                            { LvrVoltage.V24 , 0x40},
                            { LvrVoltage.V22 , 0x60},
                            { LvrVoltage.V20 , 0xE1},
                        }
                    }
                };

                // FREQ_8 Clock4 is the only table this constructor builds that lists V14. It backs
                // FREQ_6 Clock4 and both FREQ_4 slots, so those pairs reach V14 (0xFF) only
                // through this instance.
                base[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            {LvrVoltage.V42, 0x01},
                            { LvrVoltage.V36, 0x03},
                            { LvrVoltage.V33, 0x06},
                            { LvrVoltage.V30, 0x20},
                            { LvrVoltage.V27, 0x21},
                            { LvrVoltage.V24, 0x23},
                            { LvrVoltage.V22, 0x60},
                            { LvrVoltage.V20, 0xE0},
                            { LvrVoltage.V18, 0xE6},
                            { LvrVoltage.V16, 0xFE},
                            { LvrVoltage.V14, 0xFF}
                        }
                    }
                };

                // FREQ_6 Clock2 is its own nine-entry table ending at V18 (0xE7), while Clock4
                // shares FREQ_8 Clock4. So FREQ_6 with Clock2 has no V16 entry, but with Clock4 it
                // gives 0xFE.
                base[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x02},
                            { LvrVoltage.V36, 0x03},
                            { LvrVoltage.V33, 0x06},
                            { LvrVoltage.V30, 0x20},
                            { LvrVoltage.V27, 0x21},
                            { LvrVoltage.V24, 0x41},
                            { LvrVoltage.V22, 0x60},
                            { LvrVoltage.V20, 0xE6},
                            { LvrVoltage.V18, 0xE7},
                        }
                    },

                    {
                        InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    }
                };

                // Both FREQ_4 clocks alias FREQ_8 Clock4, so this[FREQ_4][Clock2][V20] is 0xE0,
                // the FREQ_8 Clock4 value, and the two clocks always agree at this frequency.
                base[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    },
                };
            }
        }

        /// <summary>
        /// Tables for NY8A053A, laid out over the same seven frequencies and eleven voltages as
        /// NY8A051ALvrList, with different bytes and one fewer reused slot.
        /// </summary>
        class NY8A053ALvrList : absLvrList
        {
            /// <summary>
            /// The eleven pairs returned here equal those of FREQ_8 Clock4 in the constructor, yet
            /// they are separate objects; an edit to one has to be repeated in the other for the
            /// two to stay equal.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                get
                {
                    // A new dictionary on every get, so changes a caller makes to the result do
                    // not carry over to the next read.
                    return new Dictionary<LvrVoltage, byte>()
                    {
                        {LvrVoltage.V42, 0x00},
                        { LvrVoltage.V36, 0x02},
                        { LvrVoltage.V33, 0x03},
                        { LvrVoltage.V30, 0x06},
                        { LvrVoltage.V27, 0x07},
                        { LvrVoltage.V24, 0x40},
                        { LvrVoltage.V22, 0x61},
                        { LvrVoltage.V20, 0xE1},
                        { LvrVoltage.V18, 0xE7},
                        { LvrVoltage.V16, 0xFE},
                        { LvrVoltage.V14, 0xFF},
                    };
                }
            }
            /// <summary>
            /// FREQ_20 and FREQ_16 come first because FREQ_10 and FREQ_8 read their Clock4 tables,
            /// and FREQ_8 precedes FREQ_6 and FREQ_4. Unlike NY8A051ALvrList, FREQ_12 Clock2 is
            /// built here rather than reused.
            /// </summary>
            internal NY8A053ALvrList()
            {
                // FREQ_20 Clock2 holds just V42 (0x01) and V36 (0x03). Clock4 goes down to V22
                // (0xE0) and is reused by FREQ_10 Clock2.
                base[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x01},
                            { LvrVoltage.V36, 0x03},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x01},
                            { LvrVoltage.V36 , 0x02},
                            { LvrVoltage.V33 , 0x03},
                            { LvrVoltage.V30 , 0x21},
                            { LvrVoltage.V27 , 0x23},
                            { LvrVoltage.V24 , 0x61},
                            { LvrVoltage.V22 , 0xE0}
                        }
                    }
                };

                // FREQ_16 Clock4 is reused by FREQ_8 Clock2, so FREQ_8 with Clock2 reaches V20
                // (0xE6) but has no V18 entry.
                base[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x01},
                            { LvrVoltage.V36, 0x03},
                            { LvrVoltage.V33, 0x06},
                            { LvrVoltage.V30, 0x07},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x23},
                            { LvrVoltage.V24, 0x60},
                            { LvrVoltage.V22, 0xE0},
                            { LvrVoltage.V20, 0xE6},
                        }
                    }
                };

                // FREQ_12 builds both of its tables, so this frequency shares nothing with the
                // others; its Clock2 entries, such as V33 at 0x20, do not follow edits to FREQ_20
                // Clock4, where V33 is 0x03.
                base[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x01},
                            { LvrVoltage.V36, 0x03},
                            { LvrVoltage.V33, 0x20},
                            { LvrVoltage.V30, 0x21},
                            { LvrVoltage.V27, 0x23},
                            { LvrVoltage.V24, 0x61},
                            { LvrVoltage.V22, 0xE0},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x23},
                            { LvrVoltage.V24, 0x41},
                            { LvrVoltage.V22, 0x46},
                            { LvrVoltage.V20, 0xE1},
                        }
                    }
                };

                // FREQ_10 Clock2 is the FREQ_20 Clock4 instance, so this[FREQ_10][Clock2][V27]
                // traces to 0x23 and V20 has no entry for that pair, while FREQ_10 with Clock4
                // gives 0xE1 for V20.
                base[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                            { LvrVoltage.V24, 0x41},
                            { LvrVoltage.V22, 0x46},
                            { LvrVoltage.V20, 0xE1},
                        }
                    }
                };

                // This eleven-entry FREQ_8 Clock4 table is reused by FREQ_6 Clock4 and both FREQ_4
                // clocks, and its pairs are the ones DefaultLvr repeats.
                base[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                            { LvrVoltage.V24, 0x40},
                            { LvrVoltage.V22, 0x61},
                            { LvrVoltage.V20, 0xE1},
                            { LvrVoltage.V18, 0xE7},
                            { LvrVoltage.V16, 0xFE},
                            { LvrVoltage.V14, 0xFF},
                        }
                    }
                };

                // FREQ_6 Clock2 is a separate nine-entry table ending at V18 (0xE7); it differs
                // from FREQ_8 Clock4 at V27, V24 and V22, which are 0x23, 0x41 and 0x46 here
                // against 0x07, 0x40 and 0x61 there.
                base[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x23},
                            { LvrVoltage.V24, 0x41},
                            { LvrVoltage.V22, 0x46},
                            { LvrVoltage.V20, 0xE1},
                            { LvrVoltage.V18, 0xE7},
                        }
                    },

                    {
                        InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    }
                };

                // Both clocks point at FREQ_8 Clock4, so FREQ_4 gives the same byte at either
                // clock, e.g. 0xFE for V16.
                base[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    },
                };
            }
        }
        /// <summary>
        /// Tables for NY8A056A, where each voltage maps to the same byte in every table that lists
        /// it, including DefaultLvr; the tables differ only in how far down the voltage list they
        /// reach.
        /// </summary>
        class NY8A056ALvrList : absLvrList
        {
            /// <summary>
            /// Lists the same eleven pairs as FREQ_8 Clock4, e.g. V16 at 0xDE and V24 at 0x0E, as a
            /// separate instance.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                get
                {
                    // Built anew on each get, so a caller may change the returned map without
                    // affecting later reads.
                    return new Dictionary<LvrVoltage, byte>()
                    {
                        {LvrVoltage.V42, 0x00},
                        { LvrVoltage.V36, 0x02},
                        { LvrVoltage.V33, 0x03},
                        { LvrVoltage.V30, 0x06},
                        { LvrVoltage.V27, 0x07},
                        { LvrVoltage.V24, 0x0E},
                        { LvrVoltage.V22, 0x27},
                        { LvrVoltage.V20, 0x46},
                        { LvrVoltage.V18, 0xE6},
                        { LvrVoltage.V16, 0xDE},
                        { LvrVoltage.V14, 0xFF},
                    };
                }
            }
            /// <summary>
            /// Same assignment order and reuse as the other constructors: FREQ_10 Clock2 from
            /// FREQ_20 Clock4, FREQ_8 Clock2 from FREQ_16 Clock4, and FREQ_6 Clock4 and both FREQ_4
            /// slots from FREQ_8 Clock4.
            /// </summary>
            internal NY8A056ALvrList()
            {
                // FREQ_20 Clock2 stops at V30 (0x06) and Clock4 at V20 (0x46); that Clock4
                // instance is reused by FREQ_10 Clock2.
                base[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                            { LvrVoltage.V24, 0x0E},
                            { LvrVoltage.V22, 0x27},
                            { LvrVoltage.V20, 0x46},
                        }
                    }
                };

                // FREQ_16 Clock2 reaches one step lower than FREQ_20 Clock2, to V27 (0x07); Clock4
                // stops at V20 and is reused by FREQ_8 Clock2.
                base[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                            { LvrVoltage.V24, 0x0E},
                            { LvrVoltage.V22, 0x27},
                            { LvrVoltage.V20, 0x46},
                        }
                    }
                };

                // FREQ_12 builds both tables; its Clock4 table is the first in this class to list
                // V18, at 0xE6.
                base[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                            { LvrVoltage.V24, 0x0E},
                            { LvrVoltage.V22, 0x27},
                        }
                    },
                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                            { LvrVoltage.V24, 0x0E},
                            { LvrVoltage.V22, 0x27},
                            { LvrVoltage.V20, 0x46},
                            { LvrVoltage.V18, 0xE6},
                        }
                    }
                };

                // Clock2 reuses FREQ_20 Clock4 and stops at V20, while the Clock4 table built here
                // adds V18, so FREQ_10 has a V18 entry only with Clock4.
                base[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                            { LvrVoltage.V24, 0x0E},
                            { LvrVoltage.V22, 0x27},
                            { LvrVoltage.V20, 0x46},
                            { LvrVoltage.V18, 0xE6},
                        }
                    }
                };

                // Clock2 reuses FREQ_16 Clock4, so FREQ_8 with Clock2 ends at V20. The Clock4
                // table covers all eleven voltages and is shared by FREQ_6 Clock4 and both FREQ_4
                // slots.
                base[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                            { LvrVoltage.V24, 0x0E},
                            { LvrVoltage.V22, 0x27},
                            { LvrVoltage.V20, 0x46},
                            { LvrVoltage.V18, 0xE6},
                            { LvrVoltage.V16, 0xDE},
                            { LvrVoltage.V14, 0xFF},
                        }
                    }
                };

                // FREQ_6 Clock2 holds the same nine pairs as FREQ_10 Clock4 and FREQ_12 Clock4 but
                // is a separate instance, so it does not follow edits to either.
                base[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, new Dictionary<LvrVoltage,  byte>()
                        {
                            { LvrVoltage.V42, 0x00},
                            { LvrVoltage.V36, 0x02},
                            { LvrVoltage.V33, 0x03},
                            { LvrVoltage.V30, 0x06},
                            { LvrVoltage.V27, 0x07},
                            { LvrVoltage.V24, 0x0E},
                            { LvrVoltage.V22, 0x27},
                            { LvrVoltage.V20, 0x46},
                            { LvrVoltage.V18, 0xE6},
                        }
                    },

                    {
                        InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    }
                };

                // Both FREQ_4 clocks alias FREQ_8 Clock4, so this[FREQ_4][Clock2][V14] is 0xFF,
                // the same as with Clock4.
                base[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>()
                {
                    {
                        InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    },

                    {
                        InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]
                    },
                };
            }
        }

        partial class NY8A051CLvrList : absLvrList
        {
            /// <summary>
            /// Overrides DefaultLvr for NY8A051CLvrList with eleven pairs from V42 down to V14.
            /// Against the NY8A053A default they differ only at V22 (0x43 against 0x61), V18 (0xEE
            /// against 0xE7) and V16 (0xDE against 0xFE).
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                get
                {
                    // Each get returns a new dictionary, so changes made to one result are not
                    // seen by the next caller.
                    return new Dictionary<LvrVoltage, byte>()
                    {
                        {LvrVoltage.V42, 0x00},
                        { LvrVoltage.V36, 0x02},
                        { LvrVoltage.V33, 0x03},
                        { LvrVoltage.V30, 0x06},
                        { LvrVoltage.V27, 0x07},
                        { LvrVoltage.V24, 0x40},
                        { LvrVoltage.V22, 0x43},
                        { LvrVoltage.V20, 0xE1},
                        { LvrVoltage.V18, 0xEE},
                        { LvrVoltage.V16, 0xDE},
                        { LvrVoltage.V14, 0xFF},
                    };
                }
            }
        }
    }
}
