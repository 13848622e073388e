/*
 * Builds fixed lookup tables, one nested class per chip variant, that take an IrcFreq and then an
 * InstructionClockSelection to a dictionary from LvrVoltage to a byte code. Each constructor fills
 * the inherited absLvrList indexer one frequency at a time. Several entries reuse an inner
 * dictionary already stored under another key, so the order of assignments matters: a frequency
 * has to be filled before a later line reads it back. Five of the classes also override
 * DefaultLvr, whose getter builds a new voltage-to-byte map on each read.
 */
using System.Collections.Generic;

namespace Quaneno.Core
{
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        #region NY8B060E LVR
        partial class NY8B060ELvrList : absLvrList
        {
            /// <summary>
            /// Fills the NY8B060E table with seven frequencies, FREQ_20 down to FREQ_4, each
            /// holding a Clock2 and a Clock4 map. Within one frequency the Clock4 map holds the
            /// Clock2 keys plus lower voltages. Lower frequencies mostly admit more voltages:
            /// FREQ_20 Clock2 has two keys, while FREQ_8 Clock4 has nine. A voltage missing from a
            /// map is simply not a key there, so a plain Dictionary indexer read on it throws
            /// KeyNotFoundException; TryGetValue or ContainsKey is the way to probe for it.
            /// </summary>
            internal NY8B060ELvrList()
            {
                // FREQ_20 must be assigned before FREQ_10, because FREQ_10 reads back this
                // frequency's Clock4 map. The Clock2 map here stops at V33 and is the shortest
                // list in the class. The Clock4 map runs down to V22 → 94.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 }
                                                                        } }
                };
                // FREQ_16 has to be stored before FREQ_8, which reuses this Clock4 map (eight
                // keys, down to V18 → 117) as its own Clock2 entry. Because that is the same
                // instance, editing a value here also changes what FREQ_8 Clock2 returns.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // FREQ_12 holds the same keys and codes as FREQ_16, but in newly built
                // dictionaries. Changing one frequency's maps leaves the other as it is, unlike
                // the entries below that share an instance.
                this[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // The Clock2 entry is the Dictionary instance already stored under FREQ_20 Clock4,
                // not a copy. Tracing FREQ_10, Clock2, V27: that map gives 76. V20 is not a key
                // there, even though FREQ_10 Clock4 maps V20 to 109, so the two clock selections
                // admit different voltage ranges at the same frequency.
                this[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // Clock2 shares the FREQ_16 Clock4 instance, which stops at V18. Clock4 is the
                // longest map in the class: nine keys ending at V16 → 125. FREQ_4 below reuses it,
                // so this assignment must run before FREQ_4's.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 },
                                                                        { LvrVoltage.V16    ,125 }
                                                                        } }
                };
                // FREQ_6 builds two separate maps with the same eight entries, V36 down to V18.
                // V16 is absent here even though FREQ_8 Clock4 has it. A frequency's keys
                // therefore can't be inferred from its neighbours and have to be read from its own
                // maps.
                this[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // FREQ_4 stores one instance under both clock keys: the FREQ_8 Clock4 map. It
                // comes last because it reads FREQ_8. Tracing FREQ_4, Clock2, V16: the shared map
                // gives 125. A change to that map shows up in three places: FREQ_8 Clock4, FREQ_4
                // Clock2 and FREQ_4 Clock4.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
            }
        }
        #endregion

        #region NY8B062E LVR
        /// <summary>
        /// The NY8B062E table has the same frequencies, clock keys, voltage keys and sharing as the
        /// NY8B060E one. The only difference is that every map containing V30 here gives 74 instead
        /// of 73. The two classes share no dictionary instances.
        /// </summary>
        class NY8B062ELvrList : absLvrList
        {
            /// <summary>
            /// DefaultLvr gives nine voltages, V36 down to V16. Its codes match this class's FREQ_8
            /// Clock4 map entry for entry, including V30 → 74, though it is a separate object.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                // Each read of the getter builds and returns a new dictionary. A caller may add to
                // or change the result without affecting later reads or any per-frequency map, and
                // each read allocates a new object.
                get {
                    // Keep V30 at 74 here if it is meant to stay in step with the constructor's
                    // maps below. Nothing ties the two sets of literals together.
                    return new Dictionary<LvrVoltage, byte> {
                                                    { LvrVoltage.V36    , 41 },
                                                    { LvrVoltage.V33    , 71 },
                                                    { LvrVoltage.V30    , 74 },
                                                    { LvrVoltage.V27    , 76 },
                                                    { LvrVoltage.V24    , 93 },
                                                    { LvrVoltage.V22    , 94 },
                                                    { LvrVoltage.V20    ,109 },
                                                    { LvrVoltage.V18    ,117 },
                                                    { LvrVoltage.V16    ,125 }
                                                    };
                }
            }

            /// <summary>
            /// The assignment order follows the same rule as the other constructors. FREQ_20 and
            /// FREQ_16 come before FREQ_10 and FREQ_8, which borrow their Clock4 maps, and FREQ_8
            /// comes before FREQ_4.
            /// </summary>
            internal NY8B062ELvrList()
            {
                // FREQ_20 Clock2 admits only V36 and V33. Clock4 runs to V22 → 94. This Clock4
                // instance is reused as FREQ_10 Clock2.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 74 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 }
                                                                        } }
                };
                // The FREQ_16 Clock4 map, eight keys down to V18 → 117, is the instance later
                // stored as FREQ_8 Clock2. Edits here reach both entries.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 74 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 74 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // FREQ_12 builds its own dictionaries with the same contents as FREQ_16. Nothing
                // else in this constructor reads FREQ_12, so it could be moved without affecting
                // the shared entries.
                this[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 74 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 74 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // The Clock2 entry is a reference to the FREQ_20 Clock4 map. FREQ_10, Clock2, V30
                // therefore yields 74, and V20 is not a key in it. Clock4 is a fresh eight-entry
                // map ending at V18.
                this[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 74 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // Clock2 reuses FREQ_16 Clock4. Clock4 adds V16 → 125, giving nine keys, and
                // becomes the shared source for both FREQ_4 entries.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 74 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 },
                                                                        { LvrVoltage.V16    ,125 }
                                                                        } }
                };
                // FREQ_6 has two independent but identical maps stopping at V18. Unlike FREQ_8
                // Clock4, they do not include V16.
                this[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 74 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 74 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // Both clock selections at FREQ_4 point at the FREQ_8 Clock4 instance. For
                // example, FREQ_4, Clock4, V24 gives 93. This has to be the last assignment
                // because it reads FREQ_8.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
            }
        }
        #endregion

        #region NY8B061F LVR
        /// <summary>
        /// The NY8B061F table repeats the NY8B060E one entry for entry, including V30 → 73 and the
        /// same shared instances. The two classes share no dictionaries, so a change to one leaves
        /// the other unchanged.
        /// </summary>
        class NY8B061FLvrList : absLvrList
        {
            /// <summary>
            /// DefaultLvr gives nine voltages, V36 to V16. Its codes equal this class's FREQ_8
            /// Clock4 map, and V30 → 73 here differs from the NY8B062E default.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                // The getter builds a new map on every read. Callers therefore cannot change the
                // defaults seen by later reads.
                get {
                    // These literals are kept apart from the constructor's maps. A change to one
                    // set of codes is not carried to the other.
                    return new Dictionary<LvrVoltage, byte> {
                                                    { LvrVoltage.V36    , 41 },
                                                    { LvrVoltage.V33    , 71 },
                                                    { LvrVoltage.V30    , 73 },
                                                    { LvrVoltage.V27    , 76 },
                                                    { LvrVoltage.V24    , 93 },
                                                    { LvrVoltage.V22    , 94 },
                                                    { LvrVoltage.V20    ,109 },
                                                    { LvrVoltage.V18    ,117 },
                                                    { LvrVoltage.V16    ,125 }
                                                    };
                }
            }

            /// <summary>
            /// The order of assignments carries the dependencies. FREQ_10 reads FREQ_20, FREQ_8
            /// reads FREQ_16, and FREQ_4 reads FREQ_8, so each source frequency has to be stored
            /// first.
            /// </summary>
            internal NY8B061FLvrList()
            {
                // At FREQ_20, Clock2 admits two voltages and Clock4 admits six, down to V22 → 94.
                // The Clock4 instance is reused below as FREQ_10 Clock2.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 }
                                                                        } }
                };
                // FREQ_16 Clock4, eight keys ending at V18 → 117, is shared with FREQ_8 Clock2. An
                // edit here shows up under both frequencies.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // FREQ_12 is built from new dictionaries whose contents equal FREQ_16's. No later
                // line in this constructor reads it.
                this[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // Clock2 is the FREQ_20 Clock4 instance. Tracing FREQ_10, Clock2, V22: that map
                // gives 94, while V20 or V18 are found only under Clock4 here.
                this[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // Clock2 borrows FREQ_16 Clock4. Clock4 is the nine-key map ending at V16 → 125,
                // and FREQ_4 reuses it under both clock keys.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 },
                                                                        { LvrVoltage.V16    ,125 }
                                                                        } }
                };
                // The two FREQ_6 maps are separate instances with equal contents ending at V18.
                // V16 is not offered at this frequency.
                this[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V36    , 41 },
                                                                        { LvrVoltage.V33    , 71 },
                                                                        { LvrVoltage.V30    , 73 },
                                                                        { LvrVoltage.V27    , 76 },
                                                                        { LvrVoltage.V24    , 93 },
                                                                        { LvrVoltage.V22    , 94 },
                                                                        { LvrVoltage.V20    ,109 },
                                                                        { LvrVoltage.V18    ,117 }
                                                                        } }
                };
                // FREQ_4 stores the FREQ_8 Clock4 instance twice, so FREQ_4, Clock2, V16 gives
                // 125. This line depends on FREQ_8 already being set.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
            }
        }
        #endregion

        #region NY8BM72A LVR
        /// <summary>
        /// The NY8BM72A table uses a different set of frequencies: FREQ_20_8, FREQ_20, FREQ_19_2,
        /// FREQ_16, FREQ_8 and FREQ_4. FREQ_12, FREQ_10 and FREQ_6 are never assigned here. Its
        /// byte codes form a separate set from the NY8B06x classes.
        /// </summary>
        class NY8BM72ALvrList : absLvrList
        {
            /// <summary>
            /// DefaultLvr gives nine voltages, V36 to V16. V16 → 106 is in no per-frequency map of
            /// this class, whose deepest entry is V18 → 100 under FREQ_8 Clock4.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                // A new dictionary is built on each read. Changing a returned map does not alter
                // the defaults or the constructor's tables.
                get {
                    // The codes do not rise steadily as the voltage falls: V24 gives 92, then V22
                    // gives 76 and V20 gives 78, then V18 jumps to 100. Code using these maps has
                    // to look each voltage up by key rather than rely on numeric order.
                    return new Dictionary<LvrVoltage, byte> {
                                                    { LvrVoltage.V36    , 82 },
                                                    { LvrVoltage.V33    , 84 },
                                                    { LvrVoltage.V30    , 87 },
                                                    { LvrVoltage.V27    , 90 },
                                                    { LvrVoltage.V24    , 92 },
                                                    { LvrVoltage.V22    , 76 },
                                                    { LvrVoltage.V20    , 78 },
                                                    { LvrVoltage.V18    ,100 },
                                                    { LvrVoltage.V16    ,106 }
                                                    };
                }
            }

            /// <summary>
            /// This constructor has no FREQ_10-style borrowing from FREQ_20. The only reused maps
            /// are FREQ_16 Clock4 inside FREQ_8, and FREQ_8 Clock4 inside FREQ_4, so FREQ_16 and
            /// FREQ_8 must be stored before the lines that read them.
            /// </summary>
            internal NY8BM72ALvrList()
            {
                // FREQ_20_8 is the most restricted frequency here. Clock2 admits only V36 → 82 and
                // V33 → 84, and Clock4 stops at V22 → 76.
                this[IrcFreq.FREQ_20_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                            { LvrVoltage.V36    , 82 },
                                                                            { LvrVoltage.V33    , 84 }
                                                                            } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                            { LvrVoltage.V36    , 82 },
                                                                            { LvrVoltage.V33    , 84 },
                                                                            { LvrVoltage.V30    , 87 },
                                                                            { LvrVoltage.V27    , 90 },
                                                                            { LvrVoltage.V24    , 92 },
                                                                            { LvrVoltage.V22    , 76 }
                                                                            } }
                };
                // FREQ_20 differs from FREQ_20_8 only in Clock2, which adds V30 → 87, giving three
                // keys. Clock4 has the same six entries but is a separate instance.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                            { LvrVoltage.V36    , 82 },
                                                                            { LvrVoltage.V33    , 84 },
                                                                            { LvrVoltage.V30    , 87 }
                                                                            } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                            { LvrVoltage.V36    , 82 },
                                                                            { LvrVoltage.V33    , 84 },
                                                                            { LvrVoltage.V30    , 87 },
                                                                            { LvrVoltage.V27    , 90 },
                                                                            { LvrVoltage.V24    , 92 },
                                                                            { LvrVoltage.V22    , 76 }
                                                                            } }
                };
                // FREQ_19_2 matches FREQ_20 in contents, with three Clock2 keys and six Clock4
                // keys. It is built from new dictionaries, so the two frequencies can be edited
                // independently.
                this[IrcFreq.FREQ_19_2] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                            { LvrVoltage.V36    , 82 },
                                                                            { LvrVoltage.V33    , 84 },
                                                                            { LvrVoltage.V30    , 87 }
                                                                            } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                            { LvrVoltage.V36    , 82 },
                                                                            { LvrVoltage.V33    , 84 },
                                                                            { LvrVoltage.V30    , 87 },
                                                                            { LvrVoltage.V27    , 90 },
                                                                            { LvrVoltage.V24    , 92 },
                                                                            { LvrVoltage.V22    , 76 }
                                                                            } }
                };
                // At FREQ_16, Clock2 has four keys down to V27 → 90. Clock4 has seven, ending at
                // V20 → 78. This Clock4 instance is reused as FREQ_8 Clock2, so it must be
                // assigned first.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                            { LvrVoltage.V36    , 82 },
                                                                            { LvrVoltage.V33    , 84 },
                                                                            { LvrVoltage.V30    , 87 },
                                                                            { LvrVoltage.V27    , 90 }
                                                                            } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                            { LvrVoltage.V36    , 82 },
                                                                            { LvrVoltage.V33    , 84 },
                                                                            { LvrVoltage.V30    , 87 },
                                                                            { LvrVoltage.V27    , 90 },
                                                                            { LvrVoltage.V24    , 92 },
                                                                            { LvrVoltage.V22    , 76 },
                                                                            { LvrVoltage.V20    , 78 }
                                                                            } }
                };
                // Clock2 is the FREQ_16 Clock4 map, without V18. Clock4 adds V18 → 100, giving
                // eight keys, and is the map FREQ_4 reuses.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                            { LvrVoltage.V36    , 82 },
                                                                            { LvrVoltage.V33    , 84 },
                                                                            { LvrVoltage.V30    , 87 },
                                                                            { LvrVoltage.V27    , 90 },
                                                                            { LvrVoltage.V24    , 92 },
                                                                            { LvrVoltage.V22    , 76 },
                                                                            { LvrVoltage.V20    , 78 },
                                                                            { LvrVoltage.V18    ,100 }
                                                                            } }
                };
                // Both clock keys at FREQ_4 hold the FREQ_8 Clock4 instance. Tracing FREQ_4,
                // Clock2, V18 gives 100. V16 is not found, although DefaultLvr maps it to 106.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
            }
        }
        #endregion

        #region NY8TM52D LVR
        /// <summary>
        /// The NY8TM52D table uses a V34 key where the other classes have V36 and V33. It fills
        /// only four frequencies: FREQ_20, FREQ_16, FREQ_8 and FREQ_4. Its codes form their own
        /// set.
        /// </summary>
        class NY8TM52DLvrList : absLvrList
        {
            /// <summary>
            /// DefaultLvr gives eight voltages, V34 to V16. V18 → 240 and V16 → 253 appear in no
            /// per-frequency map below, whose deepest entry is V20 → 191.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                // The getter returns a new map on each read. Changes made by a caller stay local
                // to that returned instance.
                get {
                    // The codes are not ordered by voltage: V34 gives 133, V30 gives 194, then V27
                    // drops to 185 before rising again. Lookups have to go by key, not by
                    // comparing codes.
                    return new Dictionary<LvrVoltage, byte> {
                                                    { LvrVoltage.V34    ,133 },
                                                    { LvrVoltage.V30    ,194 },
                                                    { LvrVoltage.V27    ,185 },
                                                    { LvrVoltage.V24    ,188 },
                                                    { LvrVoltage.V22    ,190 },
                                                    { LvrVoltage.V20    ,191 },
                                                    { LvrVoltage.V18    ,240 },
                                                    { LvrVoltage.V16    ,253 }
                                                    };
                }
            }

            /// <summary>
            /// Only FREQ_8 and FREQ_4 read earlier entries, from FREQ_16 and FREQ_8 respectively.
            /// That fixes the order FREQ_16, then FREQ_8, then FREQ_4. FREQ_20 is independent.
            /// </summary>
            internal NY8TM52DLvrList()
            {
                // At FREQ_20, Clock2 admits V34 and V30. Clock4 extends to V24 → 188, giving four
                // keys. Nothing later reuses these maps.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V34    ,133 },
                                                                        { LvrVoltage.V30    ,194 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V34    ,133 },
                                                                        { LvrVoltage.V30    ,194 },
                                                                        { LvrVoltage.V27    ,185 },
                                                                        { LvrVoltage.V24    ,188 }
                                                                        } }
                };
                // FREQ_16 Clock2 repeats FREQ_20 Clock2's two entries in a separate dictionary.
                // Clock4 has five keys down to V22 → 190 and is the instance FREQ_8 Clock2
                // borrows.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V34    ,133 },
                                                                        { LvrVoltage.V30    ,194 }
                                                                        } },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V34    ,133 },
                                                                        { LvrVoltage.V30    ,194 },
                                                                        { LvrVoltage.V27    ,185 },
                                                                        { LvrVoltage.V24    ,188 },
                                                                        { LvrVoltage.V22    ,190 }
                                                                        } }
                };
                // Clock2 is the shared FREQ_16 Clock4 map, stopping at V22. Clock4 adds V20 → 191,
                // giving six keys, and is reused by FREQ_4.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte> {
                                                                        { LvrVoltage.V34    ,133 },
                                                                        { LvrVoltage.V30    ,194 },
                                                                        { LvrVoltage.V27    ,185 },
                                                                        { LvrVoltage.V24    ,188 },
                                                                        { LvrVoltage.V22    ,190 },
                                                                        { LvrVoltage.V20    ,191 }
                                                                        } }
                };
                // FREQ_4 points both clock keys at the FREQ_8 Clock4 instance. FREQ_4, Clock4, V20
                // gives 191, and V18 is not a key, although DefaultLvr maps it to 240.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>> {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
            }
        }
        #endregion

        #region NY8TM53D LVR
        partial class NY8TM53DLvrList : absLvrList
        {
            /// <summary>
            /// DefaultLvr for NY8TM53D gives nine voltages, V36 to V16, using the V36/V33 keys
            /// rather than V34.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                // The getter builds a new dictionary on every call. Holders of a returned map
                // cannot affect later reads.
                get {
                    // These codes are not ordered by voltage either. V30 gives 202, V27 drops to
                    // 158, and V24 rises to 205, so any use has to look up the exact LvrVoltage
                    // key.
                    return new Dictionary<LvrVoltage, byte> {
                                                    { LvrVoltage.V36    ,209 },
                                                    { LvrVoltage.V33    ,212 },
                                                    { LvrVoltage.V30    ,202 },
                                                    { LvrVoltage.V27    ,158 },
                                                    { LvrVoltage.V24    ,205 },
                                                    { LvrVoltage.V22    ,206 },
                                                    { LvrVoltage.V20    ,235 },
                                                    { LvrVoltage.V18    ,241 },
                                                    { LvrVoltage.V16    ,246 }
                                                    };
                }
            }
        }
        #endregion
    }
}
