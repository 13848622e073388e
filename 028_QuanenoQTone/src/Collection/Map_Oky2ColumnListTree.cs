/*
 * Gives the step-table columns for the SectionSentence pin type per chip series. Only NY2C has
 * columns, the same twelve as its Sentence list, while the other series map to empty arrays.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.QTone.Core;

    internal class Map_Oky2ColumnListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_Oky2ColumnListTree()
            : base()
        {
            // Empty arrays rather than missing keys, so indexing by any of the four series returns
            // no columns instead of throwing KeyNotFoundException.
            this[ChipSeries.NY2A] = new Object[0];
            this[ChipSeries.NY2B] = new Object[0];
            this[ChipSeries.NY2C] = new Object[] {
                                        ColumnType.Step
                                        ,ColumnType.Sentence
                                        ,ColumnType.Order
                                        ,ColumnType.Section
                                        ,ColumnType.PlaySpeed
                                        ,ColumnType.Tempo
                                        ,ColumnType.EnvelopeLength
                                        ,ColumnType.O1
                                        ,ColumnType.O2
                                        ,ColumnType.O3
                                        ,ColumnType.O4
                                        ,ColumnType.O5
                                    };
            this[ChipSeries.NY2D] = new Object[0];
        }
    } // Map_Oky2ColumnListTree
}
