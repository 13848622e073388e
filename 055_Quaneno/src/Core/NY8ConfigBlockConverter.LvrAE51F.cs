/*
 * Holds per-chip lookup tables, each nested in the converter as a subclass of absLvrList, that map
 * each LvrVoltage level to a byte code. Each subclass constructor fills the inherited indexer with
 * one table per IrcFreq value. Each of those holds one inner table per InstructionClockSelection,
 * keyed by LvrVoltage. Within a class a given voltage carries the same byte in every table and in
 * DefaultLvr; the tables differ only in which voltages they list. Several slots reuse an inner
 * dictionary built earlier by reference, not as a copy, so the assignment order in each
 * constructor matters and a change made through one slot shows in every slot sharing it.
 */
using System.Collections.Generic;

namespace Quaneno.Core
{
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        private partial class NY8AE51FLvrList : absLvrList
        {
            /// <summary>
            /// Runs the absLvrList constructor first, then assigns tables for only four
            /// frequencies: FREQ_20, FREQ_16, FREQ_8 and FREQ_4, in that order.
            /// </summary>
            internal NY8AE51FLvrList()
                : base()
            {
                // The top frequency gives the shortest lists: Clock2 stops at V27 with four
                // entries, while Clock4 reaches V20 with seven. For example, V24 yields 205 under
                // Clock4 but has no key in the Clock2 table.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 209 },
                            { LvrVoltage.V33, 212 },
                            { LvrVoltage.V30, 215 },
                            { LvrVoltage.V27, 217 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 209 },
                            { LvrVoltage.V33, 212 },
                            { LvrVoltage.V30, 215 },
                            { LvrVoltage.V27, 217 },
                            { LvrVoltage.V24, 205 },
                            { LvrVoltage.V22, 206 },
                            { LvrVoltage.V20, 235 }
                        }
                    }
                };
                // Clock2 gains V24 compared with its FREQ_20 counterpart. Clock4 is a separate
                // object with the same seven entries as FREQ_20 Clock4, and it must be assigned
                // before the next statement reads it.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 209 },
                            { LvrVoltage.V33, 212 },
                            { LvrVoltage.V30, 215 },
                            { LvrVoltage.V27, 217 },
                            { LvrVoltage.V24, 205 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 209 },
                            { LvrVoltage.V33, 212 },
                            { LvrVoltage.V30, 215 },
                            { LvrVoltage.V27, 217 },
                            { LvrVoltage.V24, 205 },
                            { LvrVoltage.V22, 206 },
                            { LvrVoltage.V20, 235 }
                        }
                    }
                };
                // Clock2 here is not a new table but the FREQ_16 Clock4 dictionary itself, so this
                // statement depends on FREQ_16 having been assigned above. Clock4 extends the list
                // down to V16, giving nine entries.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 209 },
                            { LvrVoltage.V33, 212 },
                            { LvrVoltage.V30, 215 },
                            { LvrVoltage.V27, 217 },
                            { LvrVoltage.V24, 205 },
                            { LvrVoltage.V22, 206 },
                            { LvrVoltage.V20, 235 },
                            { LvrVoltage.V18, 241 },
                            { LvrVoltage.V16, 246 }
                        }
                    }
                };
                // Both clock selections point at the one FREQ_8 Clock4 dictionary, so three slots
                // now share a single object, and editing any of them edits all three.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
            }
        }

        /// <summary>
        /// Table set built in the same pattern as NY8AE51FLvrList, with its own byte codes and a
        /// DefaultLvr override listing nine voltages from V36 to V16.
        /// </summary>
        private class NY8BM62DLvrList : absLvrList
        {
            /// <summary>
            /// Full voltage-to-byte set for this class. Every inner table built in the constructor
            /// is a subset of it and keeps identical values for the keys it includes.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                // Builds a fresh dictionary on every read, so a caller can change the returned
                // object without affecting later reads or the per-frequency tables.
                get
                {
                    // Keys run from V36 down to V16, so a lookup of V42 or V14 in this set finds
                    // no entry.
                    return new Dictionary<LvrVoltage, byte>
                    {
                        { LvrVoltage.V36, 81 },
                        { LvrVoltage.V33, 84 },
                        { LvrVoltage.V30, 74 },
                        { LvrVoltage.V27, 89 },
                        { LvrVoltage.V24, 77 },
                        { LvrVoltage.V22, 78 },
                        { LvrVoltage.V20, 107 },
                        { LvrVoltage.V18, 113 },
                        { LvrVoltage.V16, 118 }
                    };
                }
            }

            /// <summary>
            /// Assigns the same four frequencies as NY8AE51FLvrList, in the same order, and reuses
            /// dictionaries in the same pattern.
            /// </summary>
            internal NY8BM62DLvrList()
                : base()
            {
                // Clock2 keeps only the three highest levels, V36 to V30, while Clock4 reaches
                // V20. For example, V27 maps to 89 under Clock4 but has no entry under Clock2.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 81 },
                            { LvrVoltage.V33, 84 },
                            { LvrVoltage.V30, 74 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 81 },
                            { LvrVoltage.V33, 84 },
                            { LvrVoltage.V30, 74 },
                            { LvrVoltage.V27, 89 },
                            { LvrVoltage.V24, 77 },
                            { LvrVoltage.V22, 78 },
                            { LvrVoltage.V20, 107 }
                        }
                    }
                };
                // Clock2 adds V27 compared with FREQ_20. The seven-entry Clock4 object built here
                // is the one FREQ_8 Clock2 aliases below.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 81 },
                            { LvrVoltage.V33, 84 },
                            { LvrVoltage.V30, 74 },
                            { LvrVoltage.V27, 89 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 81 },
                            { LvrVoltage.V33, 84 },
                            { LvrVoltage.V30, 74 },
                            { LvrVoltage.V27, 89 },
                            { LvrVoltage.V24, 77 },
                            { LvrVoltage.V22, 78 },
                            { LvrVoltage.V20, 107 }
                        }
                    }
                };
                // Clock2 aliases FREQ_16 Clock4, so it holds seven levels ending at V20. The fresh
                // Clock4 table covers all nine levels of DefaultLvr.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 81 },
                            { LvrVoltage.V33, 84 },
                            { LvrVoltage.V30, 74 },
                            { LvrVoltage.V27, 89 },
                            { LvrVoltage.V24, 77 },
                            { LvrVoltage.V22, 78 },
                            { LvrVoltage.V20, 107 },
                            { LvrVoltage.V18, 113 },
                            { LvrVoltage.V16, 118 }
                        }
                    }
                };
                // Both selections reuse the FREQ_8 Clock4 object. It matches DefaultLvr in content
                // but is a single shared instance, not a fresh copy.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
            }
        }

        /// <summary>
        /// Same layout as NY8BM62DLvrList with a different code for each voltage. The codes do not
        /// run in voltage order (V20 maps to 191, below V22's 205), so a code can only be found by
        /// its voltage key.
        /// </summary>
        private class NY8BE62DLvrList : absLvrList
        {
            /// <summary>
            /// Nine-level full set for this class, V36 to V16. The per-frequency tables below reuse
            /// these exact bytes for the keys they include.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                // Returns a new dictionary on each access, so the result is never one of the
                // constructor's table objects.
                get
                {
                    return new Dictionary<LvrVoltage, byte>
                    {
                        { LvrVoltage.V36, 132 },
                        { LvrVoltage.V33, 135 },
                        { LvrVoltage.V30, 194 },
                        { LvrVoltage.V27, 199 },
                        { LvrVoltage.V24, 203 },
                        { LvrVoltage.V22, 205 },
                        { LvrVoltage.V20, 191 },
                        { LvrVoltage.V18, 242 },
                        { LvrVoltage.V16, 253 }
                    };
                }
            }

            /// <summary>
            /// Fills FREQ_20, FREQ_16, FREQ_8 and FREQ_4 in that order. The order is required
            /// because FREQ_8 and FREQ_4 read back entries stored by earlier statements.
            /// </summary>
            internal NY8BE62DLvrList()
                : base()
            {
                // At the top frequency, Clock2 lists three voltages and Clock4 lists seven.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 132 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 132 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 199 },
                            { LvrVoltage.V24, 203 },
                            { LvrVoltage.V22, 205 },
                            { LvrVoltage.V20, 191 }
                        }
                    }
                };
                // Clock2 now includes V27 (199). The Clock4 object built here is later reused as
                // FREQ_8 Clock2.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 132 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 199 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 132 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 199 },
                            { LvrVoltage.V24, 203 },
                            { LvrVoltage.V22, 205 },
                            { LvrVoltage.V20, 191 }
                        }
                    }
                };
                // Clock2 is the FREQ_16 Clock4 instance. Clock4 is a new nine-entry table whose
                // contents equal DefaultLvr.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 132 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 199 },
                            { LvrVoltage.V24, 203 },
                            { LvrVoltage.V22, 205 },
                            { LvrVoltage.V20, 191 },
                            { LvrVoltage.V18, 242 },
                            { LvrVoltage.V16, 253 }
                        }
                    }
                };
                // Both FREQ_4 selections share the FREQ_8 Clock4 instance, so that object is now
                // reachable through three slots.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
            }
        }

        /// <summary>
        /// The constructor of this class assigns seven frequencies, adding FREQ_12, FREQ_10 and
        /// FREQ_6 to the four used by the three classes above.
        /// </summary>
        private class NY8TE64ALvrList : absLvrList
        {
            /// <summary>
            /// Nine levels, V36 to V16. Five of the codes differ from NY8BE62DLvrList: for example,
            /// V36 is 131 here and 132 there, and V27 is 185 here and 199 there.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                // Returns a fresh instance each time it is read.
                get
                {
                    return new Dictionary<LvrVoltage, byte>
                    {
                        { LvrVoltage.V36, 131 },
                        { LvrVoltage.V33, 135 },
                        { LvrVoltage.V30, 194 },
                        { LvrVoltage.V27, 185 },
                        { LvrVoltage.V24, 188 },
                        { LvrVoltage.V22, 190 },
                        { LvrVoltage.V20, 191 },
                        { LvrVoltage.V18, 240 },
                        { LvrVoltage.V16, 253 }
                    };
                }
            }

            /// <summary>
            /// Builds seven frequency entries in descending order. FREQ_10, FREQ_8 and FREQ_4 each
            /// read a Clock4 table stored by an earlier statement, so moving a block above the one
            /// it reads from would read before that entry exists.
            /// </summary>
            internal NY8TE64ALvrList()
                : base()
            {
                // Clock2 admits only V36 and V33, the narrowest table in this class, while Clock4
                // stops at V22. The trailing comma after the V33 entry is allowed in a C#
                // collection initializer.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 185 },
                            { LvrVoltage.V24, 188 },
                            { LvrVoltage.V22, 190 }
                        }
                    }
                };
                // Clock2 reaches V24 and Clock4 reaches V18 with eight entries. This Clock4 object
                // is the one FREQ_8 Clock2 aliases.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 185 },
                            { LvrVoltage.V24, 188 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 185 },
                            { LvrVoltage.V24, 188 },
                            { LvrVoltage.V22, 190 },
                            { LvrVoltage.V20, 191 },
                            { LvrVoltage.V18, 240 }
                        }
                    }
                };
                // Both selections use fresh dictionaries: Clock2 ends at V22 and Clock4 at V18.
                this[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 185 },
                            { LvrVoltage.V24, 188 },
                            { LvrVoltage.V22, 190 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 185 },
                            { LvrVoltage.V24, 188 },
                            { LvrVoltage.V22, 190 },
                            { LvrVoltage.V20, 191 },
                            { LvrVoltage.V18, 240 }
                        }
                    }
                };
                // Clock2 is the FREQ_20 Clock4 object, six levels ending at V22. It equals FREQ_12
                // Clock2 in content but is a different instance. Clock4 is a fresh eight-level
                // table ending at V18.
                this[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 185 },
                            { LvrVoltage.V24, 188 },
                            { LvrVoltage.V22, 190 },
                            { LvrVoltage.V20, 191 },
                            { LvrVoltage.V18, 240 }
                        }
                    }
                };
                // Clock2 aliases FREQ_16 Clock4, which has eight levels. Clock4 is the only table
                // object in this class that lists V16, and it is also reached through both FREQ_4
                // slots.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 185 },
                            { LvrVoltage.V24, 188 },
                            { LvrVoltage.V22, 190 },
                            { LvrVoltage.V20, 191 },
                            { LvrVoltage.V18, 240 },
                            { LvrVoltage.V16, 253 }
                        }
                    }
                };
                // Builds two separate dictionaries with identical eight-entry contents ending at
                // V18, so neither lists V16, unlike FREQ_8 Clock4.
                this[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 185 },
                            { LvrVoltage.V24, 188 },
                            { LvrVoltage.V22, 190 },
                            { LvrVoltage.V20, 191 },
                            { LvrVoltage.V18, 240 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V36, 131 },
                            { LvrVoltage.V33, 135 },
                            { LvrVoltage.V30, 194 },
                            { LvrVoltage.V27, 185 },
                            { LvrVoltage.V24, 188 },
                            { LvrVoltage.V22, 190 },
                            { LvrVoltage.V20, 191 },
                            { LvrVoltage.V18, 240 }
                        }
                    }

                };
                // Both selections alias FREQ_8 Clock4, so FREQ_4 offers V16 while the higher
                // FREQ_6 does not.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
            }
        }

        /// <summary>
        /// Table set with eleven voltage levels, adding V42 above and V14 below the nine used by
        /// the earlier classes. Its constructor assigns the same seven frequencies as
        /// NY8TE64ALvrList.
        /// </summary>
        private class NY8B071ALvrList : absLvrList
        {
            /// <summary>
            /// Full eleven-level set, V42 to V14. Each per-frequency table below repeats these
            /// codes exactly for the voltages it keeps.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                // Allocates a new dictionary on each read, separate from every table in the
                // constructor.
                get
                {
                    return new Dictionary<LvrVoltage, byte>
                    {
                        { LvrVoltage.V42, 1 },
                        { LvrVoltage.V36, 2 },
                        { LvrVoltage.V33, 3 },
                        { LvrVoltage.V30, 6 },
                        { LvrVoltage.V27, 7 },
                        { LvrVoltage.V24, 14 },
                        { LvrVoltage.V22, 39 },
                        { LvrVoltage.V20, 70 },
                        { LvrVoltage.V18, 230 },
                        { LvrVoltage.V16, 222 },
                        { LvrVoltage.V14, 255 }
                    };
                }
            }

            /// <summary>
            /// Assigns seven frequencies in descending order. FREQ_10 reads FREQ_20, FREQ_8 reads
            /// FREQ_16, and FREQ_6 and FREQ_4 read FREQ_8, so each referenced block must stay above
            /// the blocks that read it.
            /// </summary>
            internal NY8B071ALvrList()
                : base()
            {
                // Clock2 has three levels, V42 to V33, and Clock4 has eight, down to V20.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V42, 1 },
                            { LvrVoltage.V36, 2 },
                            { LvrVoltage.V33, 3 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V42, 1 },
                            { LvrVoltage.V36, 2 },
                            { LvrVoltage.V33, 3 },
                            { LvrVoltage.V30, 6 },
                            { LvrVoltage.V27, 7 },
                            { LvrVoltage.V24, 14 },
                            { LvrVoltage.V22, 39 },
                            { LvrVoltage.V20, 70 }
                        }
                    }
                };
                // Clock2 extends to V27. Clock4 again ends at V20 and is the object that FREQ_8
                // Clock2 aliases later.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V42, 1 },
                            { LvrVoltage.V36, 2 },
                            { LvrVoltage.V33, 3 },
                            { LvrVoltage.V30, 6 },
                            { LvrVoltage.V27, 7 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V42, 1 },
                            { LvrVoltage.V36, 2 },
                            { LvrVoltage.V33, 3 },
                            { LvrVoltage.V30, 6 },
                            { LvrVoltage.V27, 7 },
                            { LvrVoltage.V24, 14 },
                            { LvrVoltage.V22, 39 },
                            { LvrVoltage.V20, 70 }
                        }
                    }
                };
                // Both selections are fresh objects: Clock2 ends at V22 and Clock4 at V18.
                this[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V42, 1 },
                            { LvrVoltage.V36, 2 },
                            { LvrVoltage.V33, 3 },
                            { LvrVoltage.V30, 6 },
                            { LvrVoltage.V27, 7 },
                            { LvrVoltage.V24, 14 },
                            { LvrVoltage.V22, 39 }
                        }
                    },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V42, 1 },
                            { LvrVoltage.V36, 2 },
                            { LvrVoltage.V33, 3 },
                            { LvrVoltage.V30, 6 },
                            { LvrVoltage.V27, 7 },
                            { LvrVoltage.V24, 14 },
                            { LvrVoltage.V22, 39 },
                            { LvrVoltage.V20, 70 },
                            { LvrVoltage.V18, 230 }
                        }
                    }
                };
                // Clock2 reuses the FREQ_20 Clock4 object, so it includes V20 even though FREQ_12
                // Clock2 stops at V22. For example, V20 under FREQ_10 Clock2 yields 70, while
                // under FREQ_12 Clock2 it has no entry.
                this[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V42, 1 },
                            { LvrVoltage.V36, 2 },
                            { LvrVoltage.V33, 3 },
                            { LvrVoltage.V30, 6 },
                            { LvrVoltage.V27, 7 },
                            { LvrVoltage.V24, 14 },
                            { LvrVoltage.V22, 39 },
                            { LvrVoltage.V20, 70 },
                            { LvrVoltage.V18, 230 }
                        }
                    }
                };
                // Clock4 is the only table here that covers every DefaultLvr key, V42 through V14.
                // It is shared by FREQ_6 Clock4 and both FREQ_4 slots.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V42, 1 },
                            { LvrVoltage.V36, 2 },
                            { LvrVoltage.V33, 3 },
                            { LvrVoltage.V30, 6 },
                            { LvrVoltage.V27, 7 },
                            { LvrVoltage.V24, 14 },
                            { LvrVoltage.V22, 39 },
                            { LvrVoltage.V20, 70 },
                            { LvrVoltage.V18, 230 },
                            { LvrVoltage.V16, 222 },
                            { LvrVoltage.V14, 255 }
                        }
                    }
                };
                // Only Clock2 is a new dictionary here, with nine levels ending at V18. Clock4 is
                // the FREQ_8 Clock4 object, so once FREQ_4 is set, four slots refer to that one
                // instance.
                this[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>
                        {
                            { LvrVoltage.V42, 1 },
                            { LvrVoltage.V36, 2 },
                            { LvrVoltage.V33, 3 },
                            { LvrVoltage.V30, 6 },
                            { LvrVoltage.V27, 7 },
                            { LvrVoltage.V24, 14 },
                            { LvrVoltage.V22, 39 },
                            { LvrVoltage.V20, 70 },
                            { LvrVoltage.V18, 230 }
                        }
                    },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };
                // Both selections also point to the FREQ_8 Clock4 object, so FREQ_4 lists V16 and
                // V14, which FREQ_6 Clock2 does not.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] },
                    { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }
                };

            }
        }

        private partial class NY8A054ALvrList : absLvrList
        {
            /// <summary>
            /// Eleven-level set, V42 to V14. It has the same keys as NY8B071ALvrList but different
            /// codes: for example, V42 gives 5 here and 1 there.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                // Each read yields a fresh dictionary, so changes to a returned set never carry
                // over to the next read.
                get
                {
                    // The codes do not follow voltage order (V36 maps to 2, below V42's 5), so
                    // each one is found only by its key.
                    return new Dictionary<LvrVoltage, byte>
                    {
                        { LvrVoltage.V42, 5 },
                        { LvrVoltage.V36, 2 },
                        { LvrVoltage.V33, 19 },
                        { LvrVoltage.V30, 29 },
                        { LvrVoltage.V27, 46 },
                        { LvrVoltage.V24, 63 },
                        { LvrVoltage.V22, 93 },
                        { LvrVoltage.V20, 95 },
                        { LvrVoltage.V18, 111 },
                        { LvrVoltage.V16, 125 },
                        { LvrVoltage.V14, 255 }
                    };
                }
            }
        }
    }
}
