/*
 * Builds, once per process, the static lookup data that the hardware-option view model reads. It
 * creates a 41-step list of trim-offset labels with a parallel enum list, an 11-value LvrVoltage
 * array, and many dictionaries that map an IrcFreq to an array of LvrConfig entries. Last, it
 * builds two dictionaries that pick one of those tables for each MaskRomId. The per-variant tables
 * are assigned first and the two MaskRomId mappings last, because the mappings copy the table
 * references as they stand when their initializers run. Several MaskRomId keys share one table
 * instance, so a change made to a table through one key is seen by every key that points at it.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public partial class HwOptionNy8ViewModelBase : AbstractHwOptionViewModel
    {
        /// <summary>
        /// The runtime runs this static constructor once, before the first instance is created or
        /// any static member is read, so every assignment below is complete before other code sees
        /// the fields. If an initializer throws, the type fails with TypeInitializationException
        /// and later uses of it throw again. For example, a collection initializer that adds the
        /// same dictionary key twice throws, because Dictionary.Add raises ArgumentException on a
        /// duplicate. The first list, TrimOffsetStrings, holds 41 labels from "+ 10%" down to "-
        /// 10%" in 0.5% steps. Its second TrimOffsetItem argument is true for exactly one entry, "+
        /// 0%" at index 20.
        /// </summary>
        static HwOptionNy8ViewModelBase()
        {
            // Internal OSC Trim
            TrimOffsetStrings = new List<TrimOffsetItem>
            {
                new TrimOffsetItem("+ 10%", false),
                new TrimOffsetItem("+ 9.5%", false),
                new TrimOffsetItem("+ 9.0%", false),
                new TrimOffsetItem("+ 8.5%", false),
                new TrimOffsetItem("+ 8.0%", false),
                new TrimOffsetItem("+ 7.5%", false),
                new TrimOffsetItem("+ 7.0%", false),
                new TrimOffsetItem("+ 6.5%", false),
                new TrimOffsetItem("+ 6.0%", false),
                new TrimOffsetItem("+ 5.5%", false),
                new TrimOffsetItem("+ 5.0%", false),
                new TrimOffsetItem("+ 4.5%", false),
                new TrimOffsetItem("+ 4.0%", false),
                new TrimOffsetItem("+ 3.5%", false),
                new TrimOffsetItem("+ 3.0%", false),
                new TrimOffsetItem("+ 2.5%", false),
                new TrimOffsetItem("+ 2.0%", false),
                new TrimOffsetItem("+ 1.5%", false),
                new TrimOffsetItem("+ 1.0%", false),
                new TrimOffsetItem("+ 0.5%", false),
                new TrimOffsetItem("+ 0%", true),
                new TrimOffsetItem("- 0.5%", false),
                new TrimOffsetItem("- 1.0%", false),
                new TrimOffsetItem("- 1.5%", false),
                new TrimOffsetItem("- 2.0%", false),
                new TrimOffsetItem("- 2.5%", false),
                new TrimOffsetItem("- 3.0%", false),
                new TrimOffsetItem("- 3.5%", false),
                new TrimOffsetItem("- 4.0%", false),
                new TrimOffsetItem("- 4.5%", false),
                new TrimOffsetItem("- 5.0%", false),
                new TrimOffsetItem("- 5.5%", false),
                new TrimOffsetItem("- 6.0%", false),
                new TrimOffsetItem("- 6.5%", false),
                new TrimOffsetItem("- 7.0%", false),
                new TrimOffsetItem("- 7.5%", false),
                new TrimOffsetItem("- 8.0%", false),
                new TrimOffsetItem("- 8.5%", false),
                new TrimOffsetItem("- 9.0%", false),
                new TrimOffsetItem("- 9.5%", false),
                new TrimOffsetItem("- 10%", false)
            };

            // Parallel to TrimOffsetStrings: both lists hold 41 entries in the same order, so
            // index i names the same step in each. The step is +10% minus 0.5% times i. Worked
            // example: i = 20 gives "+ 0%" and Plus_0Percent, and i = 27 gives 10 − 13.5 = −3.5,
            // which is "- 3.5%" and Minus_3_5Percent. Code that finds an index in one list and
            // reads the other with it stays correct only while both lists are edited together.
            // Adding, removing or reordering a line in only one list shifts every later pairing by
            // one.
            TrimOffsetEnumList = new List<TrimOffset>()
            {
                TrimOffset.Plus_10_0Percent,   // * 0
                TrimOffset.Plus_9_5Percent,    // * 1
                TrimOffset.Plus_9_0Percent,    // * 2
                TrimOffset.Plus_8_5Percent,    // * 3
                TrimOffset.Plus_8_0Percent,    // * 4
                TrimOffset.Plus_7_5Percent,    // * 5
                TrimOffset.Plus_7_0Percent,    // * 6
                TrimOffset.Plus_6_5Percent,    // * 7
                TrimOffset.Plus_6_0Percent,    // * 8
                TrimOffset.Plus_5_5Percent,    // * 9
                TrimOffset.Plus_5_0Percent,    // * 10
                TrimOffset.Plus_4_5Percent,    // * 11
                TrimOffset.Plus_4_0Percent,    // * 12
                TrimOffset.Plus_3_5Percent,    // * 13
                TrimOffset.Plus_3_0Percent,    // * 14
                TrimOffset.Plus_2_5Percent,    // * 15
                TrimOffset.Plus_2_0Percent,    // * 16
                TrimOffset.Plus_1_5Percent,    // * 17
                TrimOffset.Plus_1_0Percent,    // * 18
                TrimOffset.Plus_0_5Percent,    // * 19
                TrimOffset.Plus_0Percent,      // * 20
                TrimOffset.Minus_0_5Percent,   // * 21
                TrimOffset.Minus_1_0Percent,   // * 22
                TrimOffset.Minus_1_5Percent,   // * 23
                TrimOffset.Minus_2_0Percent,   // * 24
                TrimOffset.Minus_2_5Percent,   // * 25
                TrimOffset.Minus_3_0Percent,   // * 26
                TrimOffset.Minus_3_5Percent,   // * 27
                TrimOffset.Minus_4_0Percent,   // * 28
                TrimOffset.Minus_4_5Percent,   // * 29
                TrimOffset.Minus_5_0Percent,   // * 30
                TrimOffset.Minus_5_5Percent,   // * 31
                TrimOffset.Minus_6_0Percent,   // * 32
                TrimOffset.Minus_6_5Percent,   // * 33
                TrimOffset.Minus_7_0Percent,   // * 34
                TrimOffset.Minus_7_5Percent,   // * 35
                TrimOffset.Minus_8_0Percent,   // * 36
                TrimOffset.Minus_8_5Percent,   // * 37
                TrimOffset.Minus_9_0Percent,   // * 38
                TrimOffset.Minus_9_5Percent,   // * 39
                TrimOffset.Minus_10_0Percent   // * 40
            };

            // Eleven LvrVoltage values that are not in voltage order: V_5_5 and V_5_1 come first,
            // then V_2_2 rising to V_3_5, then V_4_5, V_4_8 and V_4_3. Anything that turns an
            // index into a voltage must read this array by position rather than assume a sorted
            // scale. Inserting or moving an entry changes the voltage found at every later index.
            // The bool arrays passed to LvrConfig in the tables below also have eleven entries,
            // the same count as this array.
            LvrVoltageMapping = new LvrVoltage[]
            {
                LvrVoltage.V_5_5,            // 13
                LvrVoltage.V_5_1,            // 11
                LvrVoltage.V_2_2,            // 0
                LvrVoltage.V_2_4,            // 1
                LvrVoltage.V_2_7,            // 2
                LvrVoltage.V_2_9,            // 3
                LvrVoltage.V_3_2,            // 4
                LvrVoltage.V_3_5,            // 5
                LvrVoltage.V_4_5,            // 9
                LvrVoltage.V_4_8,            // 10
                LvrVoltage.V_4_3             // 8
            };

            // Six IrcFreq keys, from F_24576 to F_131072, each with two LvrConfig entries. A key
            // not listed here, such as F_4096 or F_1109, has no row, so the dictionary indexer
            // would throw KeyNotFoundException while TryGetValue returns false. Across the keys
            // the first entry's voltage rises from V_2_2 to V_4_8, and its bool array starts its
            // run of true later as it rises. It is true from index 2 for V_2_2 at F_24576, but
            // only at indices 9 and 10 for V_4_8 at F_131072. Index 10 is true throughout and
            // every third argument is true. MaskRom8768 and MaskRom8769 select this table.
            LvrHighExtTable = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, false, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Only three keys, F_32768, F_90112 and F_131072, against six in LvrHighExtTable. The
            // F_90112 and F_131072 rows repeat the values LvrHighExtTable holds for the same keys.
            // At F_32768, however, the second entry's V_2_2 array is true from index 1, where the
            // high-ext V_2_2 arrays start at index 2. MaskRom8768 and MaskRom8769 select this
            // table through LvrIrcTableMapping and LvrHighExtTable through the other mapping, so
            // both tables apply to those two ROMs.
            LvrIrcTable = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, false, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Same six keys as LvrHighExtTable, with different values at several of them. F_24576
            // starts with V_2_4 instead of V_2_2, F_65536 with V_2_7 instead of V_2_9, and F_73728
            // with V_2_9 instead of V_3_2. F_131072 pairs V_4_8 with V_2_7 rather than V_2_9. The
            // V_3_5 array at F_90112 is true from index 6, not 7, and the V_4_8 array at F_131072
            // is true from index 8, not 9. Nine MaskRomId keys point at this one instance,
            // including MaskRom8791, MaskRom8801 and MaskRom9024, so editing a row here changes it
            // for all nine.
            LvrHighExtTable56A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Three keys, like LvrIrcTable. The F_90112 and F_131072 rows match
            // LvrHighExtTable56A: V_3_5 true from index 6, and V_4_8 true from index 8 paired with
            // V_2_7. F_32768 has its V_2_2 array true from index 1. Only MaskRom8770 selects this
            // table. The other ROMs that share LvrHighExtTable56A take their IRC table from
            // elsewhere, for example MaskRom8791 from LvrIrcTable51F and MaskRom9024 from
            // LvrIrcTableTM52D.
            LvrIrcTable56A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Row for row the same values as LvrHighExtTable56A, yet it is a separate dictionary
            // with separate arrays, so editing one leaves the other unchanged. MaskRom8772 and
            // MaskRom8773 read it. Worked lookup: for F_73728 the first LvrConfig is V_2_9 with
            // true at indices 4 through 10, and the second is V_2_4 with true from index 2.
            LvrHighExtTable53B = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Same values as LvrIrcTable56A, in a distinct instance. Only MaskRom8773 maps here.
            // MaskRom8772 shares LvrHighExtTable53B but maps to LvrIrcTable51B, so the two ROMs
            // get the same high-ext rows and different IRC rows at F_90112 and F_131072. For
            // example, at F_90112 this table gives V_3_5 true from index 6, while LvrIrcTable51B
            // gives V_4_5 true from index 7.
            LvrIrcTable53B = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Differs from LvrIrcTable only at F_90112, where the first entry is V_4_5 instead of
            // V_3_5 with the same array, true from index 7. F_131072 equals LvrIrcTable's row:
            // V_4_8 true only at indices 9 and 10, paired with V_2_9 true from index 4. F_32768
            // pairs V_2_7 from index 3 with V_2_2 from index 1. Only MaskRom8772 reads this table.
            LvrIrcTable51B = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Six keys, two entries each, with higher values at the top than LvrHighExtTable53B.
            // F_90112 uses V_4_8 (true from index 8) with V_2_9, and F_131072 uses V_4_3 (true at
            // 9 and 10) with V_3_2 (true from index 5). F_24576 has V_2_4 in both entries, and
            // F_32768 starts with V_2_9, true from index 4. Only MaskRom8774 maps here.
            LvrHighExtTable53C = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_3, new bool[] { false, false, false, false, false, false, false, false, false, true, true }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, true }, true)
                    }
                }
            };

            // The IRC counterpart for MaskRom8774, with the same three-key layout as LvrIrcTable.
            // At F_131072 the V_4_3 array has a single true, at index 10, whereas the V_4_3 entry
            // in LvrHighExtTable53C for the same key is true at 9 and 10. At F_90112 the rows
            // match 53C: V_4_8 from index 8 and V_2_9 from index 4. F_32768 pairs V_2_9 with V_2_2
            // true from index 1.
            LvrIrcTable51C = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_3, new bool[] { false, false, false, false, false, false, false, false, false, false, true }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Six keys, two entries each, rising more steeply than LvrHighExtTable56A. It has
            // V_3_2 at F_73728, V_4_5 (true from index 7) at F_90112, and then V_4_8 from index 8
            // with V_2_9 at F_131072. F_24576 has V_2_4 twice. Example: for F_65536 the pair is
            // V_2_9 from index 4 and V_2_4 from index 2. Only MaskRom8782 maps here.
            LvrHighExtTable53D = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // The F_90112 and F_131072 rows repeat LvrHighExtTable53D for the same keys, so
            // MaskRom8782, which reads both tables, gets the same pairs there from either lookup.
            // F_32768 differs: it has V_2_7 from index 3 with V_2_2 from index 1, one index
            // earlier than the V_2_2 arrays in the high-ext table.
            LvrIrcTable53D = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Read by MaskRom8781. Its F_32768 and F_90112 rows match LvrIrcTable56A, but F_131072
            // pairs V_4_5, true from index 7, with V_2_9 true from index 4. At that key
            // LvrIrcTable56A has V_4_8 with V_2_7 instead. MaskRom8781 takes its high-ext rows
            // from LvrHighExtTable56A.
            LvrIrcTable51D = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Adds the low keys F_4096, F_8192 and F_16384, each with two V_5_1 entries true at
            // indices 1 through 9. Here, and in most IRC tables after it, index 10 is false. At
            // F_32768 the first entry is V_2_2 and the second is V_5_1, so in this row the first
            // entry does not carry the higher voltage. F_90112 pairs V_3_2 from index 6 with
            // V_2_2. Three ROMs map here: MaskRom8791, MaskRom8788 and MaskRom8794.
            LvrIrcTable51F = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Equal to LvrIrcTable51F at every key except F_131072. There, V_4_5 true only at
            // indices 8 and 9 replaces V_3_5 true from 7 to 9, while the second entry stays V_2_4
            // from index 3. Only MaskRom8805 selects this table, and that ROM takes its high-ext
            // rows from LvrHighExtTable62D.
            LvrIrcTable51H = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_5_1, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Shaped like LvrIrcTable51H, but with V_2_2 wherever 51H uses V_5_1. That covers both
            // entries at the three low keys and the second entry at F_32768. The arrays are
            // unchanged, true at indices 1 through 9. The F_90112 and F_131072 rows are the same
            // as in 51H. MaskRom8813 maps here.
            LvrIrcTable51H1 = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Every entry here passes false as the third LvrConfig argument, while the other
            // tables in this constructor pass true. F_4096 and F_8192 hold V_2_2 twice, F_16384
            // has V_2_4 then V_2_2, and F_32768 has V_2_7 from index 3 with V_2_4 from index 1.
            // F_131072 has V_4_8 at indices 8 and 9 with V_2_9 from index 4. MaskRom8814,
            // MaskRom8815 and MaskRom8816 all point at this one instance.
            LvrIrcTable51K = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, false),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, false)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, false),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, false)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, false),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, false)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, false),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, false)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, false),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, false)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, false),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, false)
                    }
                }
            };

            // All voltages are V_2_9 except the first entries at F_90112 (V_3_2 from index 6) and
            // F_131072 (V_3_5 from index 7). The low keys have V_2_9 arrays true from index 1,
            // while from F_32768 up most V_2_9 arrays start at index 3. So the same voltage
            // carries different arrays depending on the key and the entry. Only MaskRom8793 uses
            // this table.
            LvrIrcTableE51D = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Same keys and voltages as LvrIrcTableE51D, with different arrays. The low-key V_2_9
            // arrays start at index 3 here instead of 1, and the first entry at F_32768 starts at
            // index 4 instead of 3. In the other direction, V_3_2 at F_90112 starts at index 5
            // instead of 6, and V_3_5 at F_131072 starts at index 6 instead of 7. Only MaskRom8775
            // maps here.
            LvrIrcTableE51F = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Same values as LvrHighExtTable56A except at F_131072, where the second entry is
            // V_2_9 from index 4 rather than V_2_7 from index 3. Index 10 stays true, as in the
            // earlier high-ext tables. Worked lookup: F_90112 yields V_3_5 true from index 6 and
            // V_2_7 true from index 3. Only MaskRom8787 uses it.
            LvrHighExtTable51E = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // A three-key IRC table whose F_90112 and F_131072 rows repeat LvrHighExtTable51E.
            // F_32768 pairs V_2_7 with V_2_2 true from index 1. It has no F_4096, F_8192 or
            // F_16384 row, so a lookup of those keys for MaskRom8787 finds nothing. Index 10 is
            // true throughout, unlike most of the six-key IRC tables.
            LvrIrcTable51E = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, true }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, true }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, true }, true)
                    }
                }
            };

            // Same six keys and two-entry shape as the earlier high-ext tables, but every array
            // here ends with false at index 10. F_73728 pairs V_3_2 (from index 5) with V_2_4
            // (from index 2). F_131072 pairs V_4_8, true at 8 and 9, with V_2_9 from index 4.
            // MaskRom8783 and MaskRom8785 read it. LvrHighExtTable52E and LvrHighExtTable71A hold
            // the same values in separate instances.
            LvrHighExtTable54A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Six keys. The low keys hold V_2_2 from index 1 twice, and F_32768 has V_2_7 from
            // index 3 with V_2_2. F_90112 has V_3_5 from index 6 with V_2_7, and F_131072 has
            // V_4_8 at 8 and 9 with V_2_9 from index 4. LvrIrcTable52E and LvrIrcTable71A carry
            // the same values as separate instances, so an edit here does not reach them.
            // MaskRom8783 and MaskRom8785 map here.
            LvrIrcTable54A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // The same values as LvrHighExtTable54A, held in a separate instance, so editing one
            // leaves the others unchanged. Only MaskRom8810 uses it. Worked lookup: F_24576 gives
            // V_2_4 true from index 2 and V_2_2 true from index 2, both false at index 10.
            LvrHighExtTable52E = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // The same values as LvrIrcTable54A in its own instance. MaskRom8810 reads this table
            // together with LvrHighExtTable52E. Worked lookup: F_90112 gives V_3_5 true at indices
            // 6 through 9, then V_2_7 true at 3 through 9. F_4096 gives two V_2_2 entries true
            // from index 1.
            LvrIrcTable52E = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Differs from LvrHighExtTable54A at two keys. F_32768 begins with V_2_4 from index 2
            // instead of V_2_7 from index 3, and F_90112 pairs V_3_5 with V_2_4 rather than V_2_7.
            // The rows at F_24576, F_65536, F_73728 and F_131072 match 54A. Only MaskRom8789 maps
            // here.
            LvrHighExtTable53E = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Like LvrIrcTable54A with the same two changes seen in LvrHighExtTable53E. F_32768's
            // first entry is V_2_4 from index 2, and F_90112's second entry is V_2_4 from index 2.
            // The low keys still hold V_2_2 from index 1, and F_131072 keeps V_4_8 at 8 and 9 with
            // V_2_9. MaskRom8789 reads it.
            LvrIrcTable53E = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // The arrays here start one index later than the same voltages in most high-ext
            // tables. V_2_4 is true from index 3 instead of 2, V_2_7 from 4, V_2_9 from 5 and
            // V_3_2 from 6, while V_2_2 still starts at 2. Example: F_65536 gives V_2_7 from index
            // 4 and V_2_4 from index 3. F_131072 pairs V_4_5 at 8 and 9 with V_2_7. MaskRom8798
            // and MaskRom8819 map here.
            LvrHighExtTable54E = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Uses the same later-starting arrays. The low keys hold V_2_2 from index 2, where
            // LvrIrcTable54A starts V_2_2 at index 1. From F_32768 up, the rows equal
            // LvrHighExtTable54E for the same keys, for example V_3_2 from index 6 with V_2_4 from
            // index 3 at F_90112. MaskRom8798 and MaskRom8819 read it.
            LvrIrcTable54E = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Uses other keys (F_79360, F_82944, F_90112, F_102912 and F_133120) and ten LvrConfig
            // entries per key instead of two. Code that indexes these arrays must allow for length
            // ten here and length two elsewhere. An index of 2 or more is valid only in the
            // ten-entry tables: this one, LvrIrcTableE62D and LvrIrcTableM72A. Within each array
            // the voltage never rises. For example, F_102912 runs V_4_3 (index 9 only), V_3_2
            // twice, V_2_4 twice, then V_2_2 five times. MaskRom8790 and MaskRom8792 use it.
            LvrIrcTable62A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_79360, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_82944, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_102912, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_3, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_133120, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_3, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // A two-entry, six-key table, although LvrIrcTable62A for the same MaskRom8790 and
            // MaskRom8792 has ten entries per key, so the two lookups for those ROMs return arrays
            // of different lengths. The rows match LvrHighExtTable54A except at F_131072. There,
            // V_4_3 with only index 9 true is paired with V_3_2 true from index 5.
            LvrHighExtTable62A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_3, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Thirteen MaskRomId keys in LvrIrcTableMapping point at this instance, more than at
            // any other IRC table, so a change here reaches all of them. It differs from
            // LvrIrcTable54A only at F_90112, where V_4_5 true from index 7 replaces V_3_5 true
            // from index 6. Worked lookup: F_131072 gives V_4_8 at indices 8 and 9, then V_2_9
            // from index 4.
            LvrIrcTable62D = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Twenty-one keys in LvrHighExtTableMapping point here, the widest sharing in this
            // constructor. They include ROMs with quite different IRC tables: LvrIrcTable51H for
            // MaskRom8805, LvrIrcTable51K for MaskRom8814 to MaskRom8816, and LvrIrcTableM84A for
            // MaskRom8812 and MaskRom9028. The rows match LvrHighExtTable54A except at F_90112,
            // where V_4_5 true from index 7 replaces V_3_5 from index 6.
            LvrHighExtTable62D = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Equal to LvrIrcTable62D except that each V_2_2 array here is true from index 2
            // rather than 1. That covers the low keys and the second entry at F_32768. Only
            // MaskRom8817 maps here, and that ROM takes its high-ext rows from LvrHighExtTable62D.
            LvrIrcTable62F1 = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Ten entries per key, with the same five keys as LvrIrcTable62A. The lowest voltage
            // is V_2_7 rather than V_2_2: after the first three entries, the other seven are V_2_7
            // true from index 3. The F_79360, F_82944 and F_90112 rows are identical, starting
            // with V_4_5 from index 7 and then V_2_9 twice. F_102912 and F_133120 open with V_4_8
            // true only at index 9, then V_3_2 twice. Only MaskRom8800 uses this table.
            LvrIrcTableE62D = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_79360, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_82944, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_102912, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_133120, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // The only high-ext table with an F_1109 key, giving seven keys in all. F_1109 and
            // F_24576 both carry V_2_7 from index 3 twice. The first entries then rise: V_2_9 at
            // F_32768, V_3_2, V_3_5, V_4_5, and V_4_8 true only at index 9 at F_131072, paired
            // with V_3_2 from index 5. Only MaskRom8800 maps here.
            LvrHighExtTableE62D = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_1109, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true)
                    }
                }
            };

            // The same values as LvrIrcTable54A and LvrIrcTable52E, held as a separate instance.
            // MaskRom8777 reads it together with LvrHighExtTable71A. Worked lookup: F_32768 gives
            // V_2_7 true from index 3 and V_2_2 true from index 1, both false at index 10.
            LvrIrcTable71A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // The same values as LvrHighExtTable54A and LvrHighExtTable52E, in its own instance.
            // Only MaskRom8777 uses it. Worked lookup: F_131072 gives V_4_8 true at indices 8 and
            // 9, then V_2_9 true at 4 through 9.
            LvrHighExtTable71A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Matches LvrIrcTable71A except at F_131072. There, V_4_5 true from index 7 is paired
            // with V_2_9, where 71A has V_4_8 true only at indices 8 and 9. The low keys, F_32768
            // and F_90112 are unchanged. MaskRom8778 maps here.
            LvrIrcTable72A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Has the same single difference from LvrHighExtTable71A, at F_131072, where V_4_5
            // from index 7 is paired with V_2_9. MaskRom8778 reads both of the 72A tables, so its
            // F_131072 row is the same pair from either lookup.
            LvrHighExtTable72A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // The third ten-entry table, with the same five keys as LvrIrcTable62A. Its arrays
            // step down through more levels. F_102912 and F_133120 run V_4_8 (index 9 only), V_3_2
            // twice, V_2_7 twice, V_2_4 twice, then V_2_2 three times. F_79360 and F_82944 share
            // one row. F_90112 differs from them only at positions 1 and 2, with V_2_9 from index
            // 4 instead of V_2_7 from index 3. Only MaskRom8795 uses it.
            LvrIrcTableM72A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_79360, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_82944, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_102912, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_133120, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Six keys with two entries each, where the lowest voltage is V_2_4 rather than V_2_2.
            // From F_32768 up, the first entries match LvrHighExtTableE62D: V_2_9, V_3_2, V_3_5,
            // V_4_5, then V_4_8 true only at index 9. The second entries differ: V_2_4 up to
            // F_65536, then V_2_7, V_2_9 and V_3_2. MaskRom8795 maps here.
            LvrHighExtTableM72A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Indices 9 and 10 are false in every array here, a trait shared only with the two
            // 2481 tables. The first entry at F_131072 is V_4_0, true at indices 7 and 8, paired
            // with V_2_9 true from index 5. The low keys hold V_2_7 from index 3 twice. Only
            // MaskRom9024 maps here, and it takes its high-ext rows from LvrHighExtTable56A.
            LvrIrcTableTM52D = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, false, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_0, new bool[] { false, false, false, false, false, false, false, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, false, true, true, true, true, false, false }, true)
                    }
                }
            };

            // The low keys hold V_2_7 from index 3, and F_32768 holds V_2_9 with V_2_7. V_4_8
            // appears with two different arrays. At F_90112 it is true at 8 and 9 and paired with
            // V_2_9, and at F_131072 it is true only at 9 and paired with V_3_2. MaskRom8807,
            // MaskRom9025 and MaskRom9027 share this instance, and they also share
            // LvrHighExtTableTE64A.
            LvrIrcTableTE64A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true)
                    }
                }
            };

            // V_4_8 is the first entry at three keys. At F_73728 and F_90112 it is true at indices
            // 8 and 9, and at F_131072 only at index 9. The second entries stay V_2_7 through
            // F_73728, then become V_2_9 and V_3_2. F_24576 holds V_2_7 twice. The same three ROMs
            // as LvrIrcTableTE64A read it.
            LvrHighExtTableTE64A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, false, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Like LvrIrcTable53E at the low keys, F_32768 and F_90112. At F_131072 it pairs V_4_5
            // from index 7 with V_2_7 from index 3, where 53E has V_4_8 with V_2_9. MaskRom8801
            // maps here and takes its high-ext rows from LvrHighExtTable56A.
            LvrIrcTable50E = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Each entry at the four lower keys is V_2_7 true from index 4, one index later than
            // the V_2_7 arrays in most tables. F_90112 and F_131072 keep V_2_7 as the second
            // entry, behind V_3_5 (from 6) and V_4_5 (from 7). Only MaskRom8821 maps here.
            LvrIrcTable50E1 = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, false, true, true, true, true, true, true, false }, true)
                    }
                }
            };

            // F_147456 takes the place of F_131072 as the top key. A lookup of F_131072 for
            // MaskRom8812 or MaskRom9028 finds no row here, and F_147456 finds none in their
            // high-ext table, LvrHighExtTable62D. F_147456 holds V_4_8 at indices 8 and 9 with
            // V_3_2 from index 5. The low keys hold V_2_2 from index 2, and F_90112 holds V_4_5
            // from index 7 with V_2_7.
            LvrIrcTableM84A = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, false, true, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, true, false }, true)
                    }
                },
                {
                    IrcFreq.F_147456, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_8, new bool[] { false, false, false, false, false, false, false, false, true, true, false }, true),
                        new LvrConfig(LvrVoltage.V_3_2, new bool[] { false, false, false, false, false, true, true, true, true, true, false }, true)
                    }
                }
            };

            // Seven keys, holding both F_131072 and F_147456, and indices 9 and 10 are false
            // throughout. V_4_5 carries different arrays per key: at F_131072 it is true at 7 and
            // 8, paired with V_2_7 from index 3. At F_147456 it is true only at 8, paired with
            // V_2_9 from index 4. MaskRom8818 maps here.
            LvrIrcTable2481 = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_4096, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_8192, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_16384, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_147456, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, false, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, false, false }, true)
                    }
                }
            };

            // Six keys with indices 9 and 10 false. The second entry at F_24576 and F_32768 is
            // V_2_2 true from index 1, earlier than the V_2_2 arrays in the other high-ext tables,
            // which start at index 2. Those two rows are identical. F_131072 pairs V_4_5 at 7 and
            // 8 with V_2_7. Only MaskRom8818 uses it.
            LvrHighExtTable2481 = new Dictionary<IrcFreq, LvrConfig[]>
            {
                {
                    IrcFreq.F_24576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_32768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_2, new bool[] { false, true, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_65536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_73728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_2_9, new bool[] { false, false, false, false, true, true, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_90112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_3_5, new bool[] { false, false, false, false, false, false, true, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_4, new bool[] { false, false, true, true, true, true, true, true, true, false, false }, true)
                    }
                },
                {
                    IrcFreq.F_131072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.V_4_5, new bool[] { false, false, false, false, false, false, false, true, true, false, false }, true),
                        new LvrConfig(LvrVoltage.V_2_7, new bool[] { false, false, false, true, true, true, true, true, true, false, false }, true)
                    }
                }
            };

            // Picks the high-ext table for each MaskRomId, with 53 entries. Several keys share one
            // instance: 21 point at LvrHighExtTable62D, 9 at LvrHighExtTable56A and 3 at
            // LvrHighExtTableTE64A. The initializer calls Dictionary.Add, so listing a MaskRomId
            // twice throws during static construction. MaskRom8794 is in LvrIrcTableMapping but
            // not here, so a high-ext lookup for it finds nothing. The table fields are read at
            // this point, so each must be assigned above. Moving this block higher would store the
            // fields' earlier values.
            LvrHighExtTableMapping = new Dictionary<MaskRomId, Dictionary<IrcFreq, LvrConfig[]>>
            {
                { MaskRomId.MaskRom8791, LvrHighExtTable56A },
                { MaskRomId.MaskRom8801, LvrHighExtTable56A },
                { MaskRomId.MaskRom8821, LvrHighExtTable56A },
                { MaskRomId.MaskRom8768, LvrHighExtTable },
                { MaskRomId.MaskRom8772, LvrHighExtTable53B },
                { MaskRomId.MaskRom8774, LvrHighExtTable53C },
                { MaskRomId.MaskRom8781, LvrHighExtTable56A },
                { MaskRomId.MaskRom8787, LvrHighExtTable51E },
                { MaskRomId.MaskRom8788, LvrHighExtTable56A },
                { MaskRomId.MaskRom8805, LvrHighExtTable62D },
                { MaskRomId.MaskRom8813, LvrHighExtTable62D },
                { MaskRomId.MaskRom8814, LvrHighExtTable62D },
                { MaskRomId.MaskRom8815, LvrHighExtTable62D },
                { MaskRomId.MaskRom8816, LvrHighExtTable62D },
                { MaskRomId.MaskRom8810, LvrHighExtTable52E },
                { MaskRomId.MaskRom8769, LvrHighExtTable },
                { MaskRomId.MaskRom8773, LvrHighExtTable53B },
                { MaskRomId.MaskRom8782, LvrHighExtTable53D },
                { MaskRomId.MaskRom8789, LvrHighExtTable53E },
                { MaskRomId.MaskRom8783, LvrHighExtTable54A },
                { MaskRomId.MaskRom8785, LvrHighExtTable54A },
                { MaskRomId.MaskRom8798, LvrHighExtTable54E },
                { MaskRomId.MaskRom8819, LvrHighExtTable54E },
                { MaskRomId.MaskRom8770, LvrHighExtTable56A },
                { MaskRomId.MaskRom8793, LvrHighExtTable56A },
                { MaskRomId.MaskRom8775, LvrHighExtTable56A },
                { MaskRomId.MaskRom8799, LvrHighExtTable62D },
                { MaskRomId.MaskRom8804, LvrHighExtTable62D },
                { MaskRomId.MaskRom8824, LvrHighExtTable62D },
                { MaskRomId.MaskRom8796, LvrHighExtTable62D },
                { MaskRomId.MaskRom8780, LvrHighExtTable62D },
                { MaskRomId.MaskRom8822, LvrHighExtTable62D },
                { MaskRomId.MaskRom8790, LvrHighExtTable62A },
                { MaskRomId.MaskRom8792, LvrHighExtTable62A },
                { MaskRomId.MaskRom8786, LvrHighExtTable62D },
                { MaskRomId.MaskRom8771, LvrHighExtTable62D },
                { MaskRomId.MaskRom8809, LvrHighExtTable62D },
                { MaskRomId.MaskRom8817, LvrHighExtTable62D },
                { MaskRomId.MaskRom8777, LvrHighExtTable71A },
                { MaskRomId.MaskRom8778, LvrHighExtTable72A },
                { MaskRomId.MaskRom8800, LvrHighExtTableE62D },
                { MaskRomId.MaskRom8807, LvrHighExtTableTE64A },
                { MaskRomId.MaskRom8811, LvrHighExtTable62D },
                { MaskRomId.MaskRom8797, LvrHighExtTable62D },
                { MaskRomId.MaskRom8795, LvrHighExtTableM72A },
                { MaskRomId.MaskRom8812, LvrHighExtTable62D },
                { MaskRomId.MaskRom8823, LvrHighExtTable62D },
                { MaskRomId.MaskRom8820, LvrHighExtTable62D },
                { MaskRomId.MaskRom8818, LvrHighExtTable2481 },
                { MaskRomId.MaskRom9025, LvrHighExtTableTE64A },
                { MaskRomId.MaskRom9024, LvrHighExtTable56A },
                { MaskRomId.MaskRom9028, LvrHighExtTable62D },
                { MaskRomId.MaskRom9027, LvrHighExtTableTE64A }
            };

            // Picks the IRC table for each MaskRomId, with 54 entries: the 53 keys of
            // LvrHighExtTableMapping plus MaskRom8794. For a given ROM the two mappings may name
            // unrelated tables, for example LvrHighExtTable56A with LvrIrcTable51F for
            // MaskRom8791. Worked lookup: MaskRom8814 leads to LvrIrcTable51K, and its F_16384 row
            // gives V_2_4 then V_2_2, both with false as the third argument. Thirteen keys share
            // LvrIrcTable62D.
            LvrIrcTableMapping = new Dictionary<MaskRomId, Dictionary<IrcFreq, LvrConfig[]>>
            {
                { MaskRomId.MaskRom8791, LvrIrcTable51F },
                { MaskRomId.MaskRom8801, LvrIrcTable50E },
                { MaskRomId.MaskRom8821, LvrIrcTable50E1 },
                { MaskRomId.MaskRom8768, LvrIrcTable },
                { MaskRomId.MaskRom8772, LvrIrcTable51B },
                { MaskRomId.MaskRom8774, LvrIrcTable51C },
                { MaskRomId.MaskRom8781, LvrIrcTable51D },
                { MaskRomId.MaskRom8787, LvrIrcTable51E },
                { MaskRomId.MaskRom8788, LvrIrcTable51F },
                { MaskRomId.MaskRom8794, LvrIrcTable51F },
                { MaskRomId.MaskRom8805, LvrIrcTable51H },
                { MaskRomId.MaskRom8813, LvrIrcTable51H1 },
                { MaskRomId.MaskRom8814, LvrIrcTable51K },
                { MaskRomId.MaskRom8815, LvrIrcTable51K },
                { MaskRomId.MaskRom8816, LvrIrcTable51K },
                { MaskRomId.MaskRom8810, LvrIrcTable52E },
                { MaskRomId.MaskRom8769, LvrIrcTable },
                { MaskRomId.MaskRom8773, LvrIrcTable53B },
                { MaskRomId.MaskRom8782, LvrIrcTable53D },
                { MaskRomId.MaskRom8789, LvrIrcTable53E },
                { MaskRomId.MaskRom8783, LvrIrcTable54A },
                { MaskRomId.MaskRom8785, LvrIrcTable54A },
                { MaskRomId.MaskRom8798, LvrIrcTable54E },
                { MaskRomId.MaskRom8819, LvrIrcTable54E },
                { MaskRomId.MaskRom8770, LvrIrcTable56A },
                { MaskRomId.MaskRom8793, LvrIrcTableE51D },
                { MaskRomId.MaskRom8775, LvrIrcTableE51F },
                { MaskRomId.MaskRom8799, LvrIrcTable62D },
                { MaskRomId.MaskRom8804, LvrIrcTable62D },
                { MaskRomId.MaskRom8824, LvrIrcTable62D },
                { MaskRomId.MaskRom8796, LvrIrcTable62D },
                { MaskRomId.MaskRom8780, LvrIrcTable62D },
                { MaskRomId.MaskRom8822, LvrIrcTable62D },
                { MaskRomId.MaskRom8790, LvrIrcTable62A },
                { MaskRomId.MaskRom8792, LvrIrcTable62A },
                { MaskRomId.MaskRom8786, LvrIrcTable62D },
                { MaskRomId.MaskRom8771, LvrIrcTable62D },
                { MaskRomId.MaskRom8809, LvrIrcTable62D },
                { MaskRomId.MaskRom8817, LvrIrcTable62F1 },
                { MaskRomId.MaskRom8777, LvrIrcTable71A },
                { MaskRomId.MaskRom8778, LvrIrcTable72A },
                { MaskRomId.MaskRom8800, LvrIrcTableE62D },
                { MaskRomId.MaskRom8807, LvrIrcTableTE64A },
                { MaskRomId.MaskRom8811, LvrIrcTable62D },
                { MaskRomId.MaskRom8797, LvrIrcTable62D },
                { MaskRomId.MaskRom8795, LvrIrcTableM72A },
                { MaskRomId.MaskRom8812, LvrIrcTableM84A },
                { MaskRomId.MaskRom8823, LvrIrcTable62D },
                { MaskRomId.MaskRom8820, LvrIrcTable62D },
                { MaskRomId.MaskRom8818, LvrIrcTable2481 },
                { MaskRomId.MaskRom9025, LvrIrcTableTE64A },
                { MaskRomId.MaskRom9024, LvrIrcTableTM52D },
                { MaskRomId.MaskRom9028, LvrIrcTableM84A },
                { MaskRomId.MaskRom9027, LvrIrcTableTE64A }
            };
        }
    }
}
