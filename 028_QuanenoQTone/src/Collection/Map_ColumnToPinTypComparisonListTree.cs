/*
 * Two-level lookup from pin type, then chip series, to Object arrays of column-to-pin tuples; the
 * Sentence and SectionSentence keys each hold a per-series table filled by its own constructor.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.Bin.Core.Options;

    using Quaneno.QTone.Core;

    internal class Map_ColumnToPinTypComparisonListTree : Dictionary<PinType, Dictionary<ChipSeries, Object[]>>
    {
        public Map_ColumnToPinTypComparisonListTree()
            : base()
        {
            this[PinType.Sentence] = new Map_Oky1ColumnToPinTypComparisonListTree();
            this[PinType.SectionSentence] = new Map_Oky2ColumnToPinTypComparisonListTree();
        }
    }
}
