/*
 * Gives the step-table columns for the Sentence pin type per chip series, as ColumnType values in
 * Object arrays; Map_PinColumnListTree stores it under PinType.Sentence. The lists grow with the
 * output columns a series has: NY2A ends at O1, NY2B at O2 and NY2C at O5. NY2D instead keeps a
 * shorter five-column list without Sentence, Order or PlaySpeed.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.QTone.Core;

    internal class Map_Oky1ColumnListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_Oky1ColumnListTree()
            : base()
        {
            this[ChipSeries.NY2A] = new Object[] {
                                        ColumnType.Step
                                        ,ColumnType.Sentence
                                        ,ColumnType.Order
                                        ,ColumnType.Section
                                        ,ColumnType.PlaySpeed
                                        ,ColumnType.Tempo
                                        ,ColumnType.EnvelopeLength
                                        ,ColumnType.O1
                                    };

            // NY2B is the NY2A list plus O2, nine columns in all.
            this[ChipSeries.NY2B] = new Object[] {
                                        ColumnType.Step
                                        ,ColumnType.Sentence
                                        ,ColumnType.Order
                                        ,ColumnType.Section
                                        ,ColumnType.PlaySpeed
                                        ,ColumnType.Tempo
                                        ,ColumnType.EnvelopeLength
                                        ,ColumnType.O1
                                        ,ColumnType.O2
                                    };

            // NY2C carries O1 to O5, twelve columns; the same twelve columns appear in the
            // SectionSentence table, where this is the only series with a non-empty list.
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

            // NY2D keeps only Step, Section, Tempo, EnvelopeLength and O1, and its single pin pair
            // in the comparison table is O1 to B.
            this[ChipSeries.NY2D] = new Object[] {
                                        ColumnType.Step
                                        ,ColumnType.Section
                                        ,ColumnType.Tempo
                                        ,ColumnType.EnvelopeLength
                                        ,ColumnType.O1
                                    };
        } // Map_Oky1ColumnListTree
    }
}
