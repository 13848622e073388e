/*
 * These nested classes build per-chip lookup tables that map an IRC frequency and an
 * instruction-clock selection to the LVR voltages allowed there, each paired with a byte code.
 * Each constructor stores one table per frequency through the indexer inherited from absLvrList.
 * Several entries reuse a dictionary already stored instead of building a new one, so the order of
 * assignments matters and one object can serve several frequency and clock pairs. Within a class a
 * voltage always maps to the same byte, so a chip's tables differ only in which voltages they
 * list. Each list is a leading run of the chip's voltages from the highest down, never shorter at
 * a lower frequency and never shorter with Clock4 than with Clock2.
 */
using System.Collections.Generic;

namespace Quaneno.Core {
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter {
        private partial class NY8A051CLvrList : NY8ConfigBlockConverter.absLvrList {
            /// <summary>
            /// Fills seven frequencies, 20 down to 4 MHz, using one fixed voltage-to-byte pairing
            /// (V42→0, V36→2, V33→3 … V14→255). For example, at 20 MHz a lookup of V36 gives 2 with
            /// either clock, while V33 appears only in the Clock4 list, where it gives 3.
            /// </summary>
            internal NY8A051CLvrList() {
                // 20 MHz has the chip's shortest lists: Clock2 holds only V42 and V36, and Clock4
                // runs down to V24 (64), six entries.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 0 }, { LvrVoltage.V36, 2 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 0 }, { LvrVoltage.V36, 2 }, { LvrVoltage.V33, 3 }, { LvrVoltage.V30, 6 }, { LvrVoltage.V27, 7 }, { LvrVoltage.V24, 64 } } } };
                // 16 MHz Clock4 (seven entries, down to V22 at 67) is reused below as the 8 MHz
                // Clock2 table, so this line must run before that one.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 0 }, { LvrVoltage.V36, 2 }, { LvrVoltage.V33, 3 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 0 }, { LvrVoltage.V36, 2 }, { LvrVoltage.V33, 3 }, { LvrVoltage.V30, 6 }, { LvrVoltage.V27, 7 }, { LvrVoltage.V24, 64 }, { LvrVoltage.V22, 67 } } } };
                // 12 MHz Clock2 reaches V22 (seven entries) and Clock4 reaches V18 at 238 (nine
                // entries); the Clock2 dictionary is shared by the 10 MHz line.
                this[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 0 }, { LvrVoltage.V36, 2 }, { LvrVoltage.V33, 3 }, { LvrVoltage.V30, 6 }, { LvrVoltage.V27, 7 }, { LvrVoltage.V24, 64 }, { LvrVoltage.V22, 67 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 0 }, { LvrVoltage.V36, 2 }, { LvrVoltage.V33, 3 }, { LvrVoltage.V30, 6 }, { LvrVoltage.V27, 7 }, { LvrVoltage.V24, 64 }, { LvrVoltage.V22, 67 }, { LvrVoltage.V20, 225 }, { LvrVoltage.V18, 238 } } } };
                // The Clock2 entry is the same dictionary instance as the 12 MHz Clock2 entry, not
                // a copy, so changing either one changes both. The 12 MHz line must therefore run
                // before this one.
                this[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_12][InstructionClockSelection.Clock2] }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 0 }, { LvrVoltage.V36, 2 }, { LvrVoltage.V33, 3 }, { LvrVoltage.V30, 6 }, { LvrVoltage.V27, 7 }, { LvrVoltage.V24, 64 }, { LvrVoltage.V22, 67 }, { LvrVoltage.V20, 225 }, { LvrVoltage.V18, 238 } } } };
                // Clock2 is the 16 MHz Clock4 object, so 8 MHz with Clock2 allows exactly V42 to
                // V22. Clock4 gets the chip's longest list, eleven entries ending at V14 (255).
                // The 6 MHz and 4 MHz lines reuse that Clock4 dictionary, so it must be stored
                // first.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 0 }, { LvrVoltage.V36, 2 }, { LvrVoltage.V33, 3 }, { LvrVoltage.V30, 6 }, { LvrVoltage.V27, 7 }, { LvrVoltage.V24, 64 }, { LvrVoltage.V22, 67 }, { LvrVoltage.V20, 225 }, { LvrVoltage.V18, 238 }, { LvrVoltage.V16, 222 }, { LvrVoltage.V14, 255 } } } };
                // Clock2 is a new dictionary whose nine entries match the 12 MHz and 10 MHz Clock4
                // lists, but it is a separate object, so editing one of those leaves this one
                // unchanged.
                this[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 0 }, { LvrVoltage.V36, 2 }, { LvrVoltage.V33, 3 }, { LvrVoltage.V30, 6 }, { LvrVoltage.V27, 7 }, { LvrVoltage.V24, 64 }, { LvrVoltage.V22, 67 }, { LvrVoltage.V20, 225 }, { LvrVoltage.V18, 238 } } }, { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] } };
                // Both 4 MHz keys point at the 8 MHz Clock4 object, so that one dictionary fills
                // four slots (8 MHz Clock4, 6 MHz Clock4, 4 MHz Clock2 and Clock4). Adding or
                // removing a voltage through any of them changes all four.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] } };
            }
        }

        /// <summary>
        /// Table set for the A051F chip. Its voltages include V28 (211). The bytes do not rise with
        /// falling voltage (V33 is 212, below V36 at 214), so code must look up by voltage rather
        /// than rely on byte order.
        /// </summary>
        private class NY8A051FLvrList : NY8ConfigBlockConverter.absLvrList {
            /// <summary>
            /// Returns a new dictionary on every read, holding all eleven voltages with the same
            /// bytes as the 8 MHz Clock4 table. Because nothing is cached, a caller that changes
            /// the result does not affect the stored tables or later reads.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                get {
                    return new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 }, { LvrVoltage.V28, 211 }, { LvrVoltage.V27, 222 }, { LvrVoltage.V24, 232 }, { LvrVoltage.V22, 238 }, { LvrVoltage.V20, 246 }, { LvrVoltage.V18, 251 }, { LvrVoltage.V16, 255 } };
                }
            }

            /// <summary>
            /// Same seven frequencies as A051C, but the 10 MHz Clock2 entry reuses the 20 MHz
            /// Clock4 table rather than the 12 MHz Clock2 one.
            /// </summary>
            internal NY8A051FLvrList() {
                // 20 MHz Clock2 stops at V30 (four entries). Clock4 runs to V20 at 246 (nine
                // entries) and is later shared as the 10 MHz Clock2 table.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 }, { LvrVoltage.V28, 211 }, { LvrVoltage.V27, 222 }, { LvrVoltage.V24, 232 }, { LvrVoltage.V22, 238 }, { LvrVoltage.V20, 246 } } } };
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 }, { LvrVoltage.V28, 211 }, { LvrVoltage.V27, 222 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 }, { LvrVoltage.V28, 211 }, { LvrVoltage.V27, 222 }, { LvrVoltage.V24, 232 }, { LvrVoltage.V22, 238 }, { LvrVoltage.V20, 246 }, { LvrVoltage.V18, 251 } } } };
                this[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 }, { LvrVoltage.V28, 211 }, { LvrVoltage.V27, 222 }, { LvrVoltage.V24, 232 }, { LvrVoltage.V22, 238 }, { LvrVoltage.V20, 246 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 }, { LvrVoltage.V28, 211 }, { LvrVoltage.V27, 222 }, { LvrVoltage.V24, 232 }, { LvrVoltage.V22, 238 }, { LvrVoltage.V20, 246 }, { LvrVoltage.V18, 251 } } } };
                // Clock2 here is the same object as 20 MHz Clock4, so the 20 MHz line must run
                // first and an edit to either changes both. For example, V22 gives 238 here, while
                // V18 is absent until the Clock4 list.
                this[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 }, { LvrVoltage.V28, 211 }, { LvrVoltage.V27, 222 }, { LvrVoltage.V24, 232 }, { LvrVoltage.V22, 238 }, { LvrVoltage.V20, 246 }, { LvrVoltage.V18, 251 } } } };
                // Clock2 shares the 16 MHz Clock4 dictionary (ten entries, ending at V18 at 251).
                // Clock4 is the full eleven-entry list ending at V16 (255), which the next two
                // lines reuse.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 }, { LvrVoltage.V28, 211 }, { LvrVoltage.V27, 222 }, { LvrVoltage.V24, 232 }, { LvrVoltage.V22, 238 }, { LvrVoltage.V20, 246 }, { LvrVoltage.V18, 251 }, { LvrVoltage.V16, 255 } } } };
                // Clock2 is a new eleven-entry dictionary with the same contents as the 8 MHz
                // Clock4 list; Clock4 is that 8 MHz object itself.
                this[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 193 }, { LvrVoltage.V36, 214 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 224 }, { LvrVoltage.V28, 211 }, { LvrVoltage.V27, 222 }, { LvrVoltage.V24, 232 }, { LvrVoltage.V22, 238 }, { LvrVoltage.V20, 246 }, { LvrVoltage.V18, 251 }, { LvrVoltage.V16, 255 } } }, { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] } };
                // Both 4 MHz entries and the 6 MHz Clock4 entry refer to the one 8 MHz Clock4
                // dictionary.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] } };
            }
        }

        /// <summary>
        /// Table set for the A051G chip: ten voltages from V42 (145) to V16 (246), with no V28
        /// entry.
        /// </summary>
        private class NY8A051GLvrList : NY8ConfigBlockConverter.absLvrList {
            /// <summary>
            /// Builds a fresh ten-entry dictionary on each read, identical in contents to the 8 MHz
            /// Clock4 and 6 MHz Clock2 tables.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                get {
                    return new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 }, { LvrVoltage.V27, 209 }, { LvrVoltage.V24, 218 }, { LvrVoltage.V22, 230 }, { LvrVoltage.V20, 234 }, { LvrVoltage.V18, 238 }, { LvrVoltage.V16, 246 } };
                }
            }

            /// <summary>
            /// Same sharing pattern as A051F: 10 MHz Clock2 reuses 20 MHz Clock4, 8 MHz Clock2
            /// reuses 16 MHz Clock4, and the 8 MHz Clock4 object also serves 6 MHz Clock4 and both
            /// 4 MHz keys.
            /// </summary>
            internal NY8A051GLvrList() {
                // 20 MHz Clock2 allows V42 to V30. Clock4 allows down to V20 (234), eight entries,
                // and is reused at 10 MHz.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 }, { LvrVoltage.V27, 209 }, { LvrVoltage.V24, 218 }, { LvrVoltage.V22, 230 }, { LvrVoltage.V20, 234 } } } };
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 }, { LvrVoltage.V27, 209 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 }, { LvrVoltage.V27, 209 }, { LvrVoltage.V24, 218 }, { LvrVoltage.V22, 230 }, { LvrVoltage.V20, 234 }, { LvrVoltage.V18, 238 } } } };
                this[IrcFreq.FREQ_12] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 }, { LvrVoltage.V27, 209 }, { LvrVoltage.V24, 218 }, { LvrVoltage.V22, 230 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 }, { LvrVoltage.V27, 209 }, { LvrVoltage.V24, 218 }, { LvrVoltage.V22, 230 }, { LvrVoltage.V20, 234 }, { LvrVoltage.V18, 238 } } } };
                // Clock2 refers to the 20 MHz Clock4 object, so 10 MHz Clock2 offers eight
                // voltages down to V20; Clock4 adds V18 (238).
                this[IrcFreq.FREQ_10] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_20][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 }, { LvrVoltage.V27, 209 }, { LvrVoltage.V24, 218 }, { LvrVoltage.V22, 230 }, { LvrVoltage.V20, 234 }, { LvrVoltage.V18, 238 } } } };
                // Clock4 is the only table here that reaches V16 (246); Clock2 borrows the
                // nine-entry 16 MHz Clock4 list ending at V18.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 }, { LvrVoltage.V27, 209 }, { LvrVoltage.V24, 218 }, { LvrVoltage.V22, 230 }, { LvrVoltage.V20, 234 }, { LvrVoltage.V18, 238 }, { LvrVoltage.V16, 246 } } } };
                this[IrcFreq.FREQ_6] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 145 }, { LvrVoltage.V36, 154 }, { LvrVoltage.V33, 171 }, { LvrVoltage.V30, 198 }, { LvrVoltage.V27, 209 }, { LvrVoltage.V24, 218 }, { LvrVoltage.V22, 230 }, { LvrVoltage.V20, 234 }, { LvrVoltage.V18, 238 }, { LvrVoltage.V16, 246 } } }, { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] } };
                // Four slots share this one dictionary, so changing any of them changes all four.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] } };
            }
        }

        /// <summary>
        /// Table set for the A051K chip. It has no V42 entry: every list starts at V36 (40). Only
        /// 20, 16, 8 and 4 MHz are assigned.
        /// </summary>
        private class NY8A051KLvrList : NY8ConfigBlockConverter.absLvrList {
            /// <summary>
            /// Each read creates a new nine-entry dictionary from V36 (40) down to V16 (127).
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                get {
                    return new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V36, 40 }, { LvrVoltage.V33, 71 }, { LvrVoltage.V30, 73 }, { LvrVoltage.V27, 76 }, { LvrVoltage.V24, 92 }, { LvrVoltage.V22, 94 }, { LvrVoltage.V20, 110 }, { LvrVoltage.V18, 126 }, { LvrVoltage.V16, 127 } };
                }
            }

            /// <summary>
            /// Builds four frequencies. Unlike most of the other chips, the two 4 MHz entries here
            /// are separate objects with different lengths.
            /// </summary>
            internal NY8A051KLvrList() {
                // At 20 MHz with Clock2 the only voltage is V36 (40). Clock4 adds V33 through V24
                // (92), five entries in all.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V36, 40 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V36, 40 }, { LvrVoltage.V33, 71 }, { LvrVoltage.V30, 73 }, { LvrVoltage.V27, 76 }, { LvrVoltage.V24, 92 } } } };
                // The 16 MHz Clock4 list (six entries, down to V22 at 94) becomes the 8 MHz Clock2
                // table, so this line must come first.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V36, 40 }, { LvrVoltage.V33, 71 }, { LvrVoltage.V30, 73 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V36, 40 }, { LvrVoltage.V33, 71 }, { LvrVoltage.V30, 73 }, { LvrVoltage.V27, 76 }, { LvrVoltage.V24, 92 }, { LvrVoltage.V22, 94 } } } };
                // Clock2 shares the 16 MHz Clock4 object. Clock4 is a new dictionary with the same
                // six entries, so editing one of them does not alter the other.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V36, 40 }, { LvrVoltage.V33, 71 }, { LvrVoltage.V30, 73 }, { LvrVoltage.V27, 76 }, { LvrVoltage.V24, 92 }, { LvrVoltage.V22, 94 } } } };
                // Clock2 reuses the six-entry 8 MHz Clock4 table. Clock4 is new, with eight
                // entries reaching V20 (110) and V18 (126), so at 4 MHz the two clocks give
                // different choices.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V36, 40 }, { LvrVoltage.V33, 71 }, { LvrVoltage.V30, 73 }, { LvrVoltage.V27, 76 }, { LvrVoltage.V24, 92 }, { LvrVoltage.V22, 94 }, { LvrVoltage.V20, 110 }, { LvrVoltage.V18, 126 } } } };
            }
        }


        /// <summary>
        /// Table set for the AE51D chip, with four frequencies and ten voltages. Its bytes are not
        /// ordered by voltage: V22 (76) and V20 (78) are lower than V24 (92), and V42 is 22.
        /// </summary>
        private class NY8AE51DLvrList : NY8ConfigBlockConverter.absLvrList {
            /// <summary>
            /// Returns a new ten-entry dictionary per read, with the same contents as the 8 MHz
            /// Clock4 table.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                get {
                    return new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 22 }, { LvrVoltage.V36, 82 }, { LvrVoltage.V33, 84 }, { LvrVoltage.V30, 87 }, { LvrVoltage.V27, 90 }, { LvrVoltage.V24, 92 }, { LvrVoltage.V22, 76 }, { LvrVoltage.V20, 78 }, { LvrVoltage.V18, 100 }, { LvrVoltage.V16, 106 } };
                }
            }

            /// <summary>
            /// Same four-frequency shape as A051K, except that both 4 MHz keys share the 8 MHz
            /// Clock4 dictionary.
            /// </summary>
            internal NY8AE51DLvrList() {
                // 20 MHz Clock2 holds V42 to V33 (three entries); Clock4 runs to V22 (76), seven
                // entries.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 22 }, { LvrVoltage.V36, 82 }, { LvrVoltage.V33, 84 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 22 }, { LvrVoltage.V36, 82 }, { LvrVoltage.V33, 84 }, { LvrVoltage.V30, 87 }, { LvrVoltage.V27, 90 }, { LvrVoltage.V24, 92 }, { LvrVoltage.V22, 76 } } } };
                // The 16 MHz Clock4 list, eight entries ending at V20 (78), is reused by the 8 MHz
                // line as its Clock2 table.
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 22 }, { LvrVoltage.V36, 82 }, { LvrVoltage.V33, 84 }, { LvrVoltage.V30, 87 } } }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 22 }, { LvrVoltage.V36, 82 }, { LvrVoltage.V33, 84 }, { LvrVoltage.V30, 87 }, { LvrVoltage.V27, 90 }, { LvrVoltage.V24, 92 }, { LvrVoltage.V22, 76 }, { LvrVoltage.V20, 78 } } } };
                // Clock4 lists all ten voltages down to V16 (106), the only table reaching V18 and
                // V16. Clock2 is the 16 MHz Clock4 object.
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V42, 22 }, { LvrVoltage.V36, 82 }, { LvrVoltage.V33, 84 }, { LvrVoltage.V30, 87 }, { LvrVoltage.V27, 90 }, { LvrVoltage.V24, 92 }, { LvrVoltage.V22, 76 }, { LvrVoltage.V20, 78 }, { LvrVoltage.V18, 100 }, { LvrVoltage.V16, 106 } } } };
                // Both keys refer to the 8 MHz Clock4 object, so the two 4 MHz entries and 8 MHz
                // Clock4 cannot diverge.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>() { { InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] }, { InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4] } };
            }
        }

        private partial class NY8AE51FLvrList : NY8ConfigBlockConverter.absLvrList {
            /// <summary>
            /// Builds a fresh dictionary per read for the AE51F chip: nine voltages from V36 (209)
            /// to V16 (246), with no V42. The bytes are not ordered by voltage: V24 (205) and V22
            /// (206) sit below V27 (217).
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr {
                get {
                    return new Dictionary<LvrVoltage, byte>() { { LvrVoltage.V36, 209 }, { LvrVoltage.V33, 212 }, { LvrVoltage.V30, 215 }, { LvrVoltage.V27, 217 }, { LvrVoltage.V24, 205 }, { LvrVoltage.V22, 206 }, { LvrVoltage.V20, 235 }, { LvrVoltage.V18, 241 }, { LvrVoltage.V16, 246 } };
                }
            }
        }
    }
}
