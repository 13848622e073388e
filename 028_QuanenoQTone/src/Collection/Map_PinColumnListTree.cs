/*
 * Groups the column lists by pin type: Sentence maps to the first per-series column table and
 * SectionSentence to the second, each then keyed by chip series.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.Bin.Core.Options;

    using Quaneno.QTone.Core;

    internal class Map_PinColumnListTree : Dictionary<PinType, Dictionary<ChipSeries, Object[]>>
    {
        public Map_PinColumnListTree()
            : base()
        {
            this[PinType.Sentence] = new Map_Oky1ColumnListTree();
            this[PinType.SectionSentence] = new Map_Oky2ColumnListTree();
        }
    }
}
