/*
 * Pairs output columns with pins for the SectionSentence pin type per chip series;
 * Map_ColumnToPinTypComparisonListTree stores it under that key. Every series has an entry, so a
 * lookup by any key succeeds, and the three empty arrays yield no pairs.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.Bin.Core.Options;

    using Quaneno.QTone.Core;

    using Tuple_ColumnIsPin = System.Tuple<Quaneno.QTone.Core.ColumnType, Quaneno.Bin.Core.Options.PinType>;

    /// <summary>
    /// Only NY2C has pairs for this pin type, the same five as the Oky1 table.
    /// </summary>
    internal class Map_Oky2ColumnToPinTypComparisonListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_Oky2ColumnToPinTypComparisonListTree()
            : base()
        {
            this[ChipSeries.NY2A] = new Object[0];

            this[ChipSeries.NY2B] = new Object[0];

            // These tuples are new instances with the same values as the NY2C pairs in the
            // Sentence table, O1 with B through O5 with F.
            this[ChipSeries.NY2C] = new Object[] {
                                        new Tuple_ColumnIsPin(ColumnType.O1, PinType.B)
                                        ,new Tuple_ColumnIsPin(ColumnType.O2, PinType.C)
                                        ,new Tuple_ColumnIsPin(ColumnType.O3, PinType.D)
                                        ,new Tuple_ColumnIsPin(ColumnType.O4, PinType.E)
                                        ,new Tuple_ColumnIsPin(ColumnType.O5, PinType.F)
                                    };

            this[ChipSeries.NY2D] = new Object[0];
        }
    }
}
