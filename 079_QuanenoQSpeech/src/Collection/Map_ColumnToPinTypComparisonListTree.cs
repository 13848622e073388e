/*
 * Builds a lookup keyed by PinType whose entries are per-ChipSeries tables; the constructor fills
 * three keys, QsprptOky1, QsprptOky2 and QsprptIo, each with its own map object.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Collection
{
    using Quaneno.QSpeech.Core;
    using Quaneno.Bin.Core.Options;

    internal class Map_ColumnToPinTypComparisonListTree : Dictionary<PinType, Dictionary<ChipSeries, object[]>>
    {
        public Map_ColumnToPinTypComparisonListTree()
        {
            this[PinType.QsprptOky1] = new Map_Oky1ColumnToPinTypComparisonListTree();
            this[PinType.QsprptOky2] = new Map_Oky2ColumnToPinTypComparisonListTree();
            this[PinType.QsprptIo] = new Map_IoColumnToPinTypComparisonListTree();
        }
    }
}
