/*
 * Pairs each output column with a pin per chip series for the Sentence pin type, each pair a Tuple
 * of ColumnType and PinType stored in an Object array. Every output column listed for a series in
 * Map_Oky1ColumnListTree has exactly one pair here: O1 alone for NY2A and NY2D, O1 and O2 for
 * NY2B, and O1 to O5 for NY2C.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.Bin.Core.Options;

    using Quaneno.QTone.Core;

    using Tuple_ColumnIsPin = System.Tuple<Quaneno.QTone.Core.ColumnType, Quaneno.Bin.Core.Options.PinType>;

    internal class Map_Oky1ColumnToPinTypComparisonListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_Oky1ColumnToPinTypComparisonListTree()
            : base()
        {
            // NY2A and NY2B pair their columns with the Up_Oky1 and Down_Oky1 pin types, while
            // NY2C and NY2D pair them with lettered pins.
            this[ChipSeries.NY2A] = new Object[] {
                                        new Tuple_ColumnIsPin(ColumnType.O1, PinType.Up_Oky1)
                                    };

            this[ChipSeries.NY2B] = new Object[] {
                                        new Tuple_ColumnIsPin(ColumnType.O1, PinType.Up_Oky1)
                                        ,new Tuple_ColumnIsPin(ColumnType.O2, PinType.Down_Oky1)
                                    };

            // On NY2C the columns O1 to O4 are the pins B to E (IO1 to IO4) and O5 the second OKY
            // pin F, as the project file's out1 to out5 name them.
            this[ChipSeries.NY2C] = new Object[] {
                                        new Tuple_ColumnIsPin(ColumnType.O1, PinType.B)
                                        ,new Tuple_ColumnIsPin(ColumnType.O2, PinType.C)
                                        ,new Tuple_ColumnIsPin(ColumnType.O3, PinType.D)
                                        ,new Tuple_ColumnIsPin(ColumnType.O4, PinType.E)
                                        ,new Tuple_ColumnIsPin(ColumnType.O5, PinType.F)
                                    };

            this[ChipSeries.NY2D] = new Object[] {
                                        new Tuple_ColumnIsPin(ColumnType.O1, PinType.B)
                                    };
        }
    }
}
