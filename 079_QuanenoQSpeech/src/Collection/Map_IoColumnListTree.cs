/*
 * Maps each ChipSeries to an object[] of ColumnType values, filled once in the constructor; most
 * series get an empty array, while SEG1 and the SEG2/SEG3/YM2203C group list columns. Several
 * series hold the same array instance, through chained assignment or by reading back an earlier
 * entry, so replacing an element in one shows up for every series that shares it.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Collection
{
    using Quaneno.QSpeech.Core;

    internal class Map_IoColumnListTree : Dictionary<ChipSeries, object[]>
    {
        public Map_IoColumnListTree()
        {
            this[ChipSeries.SCC] = new object[] { };
            object[] sharedArray;
            this[ChipSeries.AY8910] = sharedArray = this[ChipSeries.AY8914] = new object[] { };
            this[ChipSeries.YM2149] = sharedArray;
            this[ChipSeries.SCCI] = sharedArray = this[ChipSeries.YM2610B] = new object[] { };
            this[ChipSeries.YM2608] = sharedArray;
            this[ChipSeries.SEG1] = new object[]{ ColumnType.Step, ColumnType.Section, ColumnType.O1 };
            this[ChipSeries.SEG2] = sharedArray = this[ChipSeries.SEG3] = new object[] { ColumnType.Step, ColumnType.Section, ColumnType.OKY, ColumnType.O1 };
            this[ChipSeries.YM2203C] = sharedArray;
            this[ChipSeries.AYSGS] = new object[] { };
            // sharedArray is reassigned to a fresh empty array here, so YM2610C, and through it
            // YM2413 and ES8278 below, share the YMF262 array rather than the SEG2 one.
            this[ChipSeries.YMF262] = sharedArray = new object[] { };
            this[ChipSeries.YM2610C] = sharedArray;
            this[ChipSeries.YM2413] = this[ChipSeries.YM2610C];
            this[ChipSeries.ES8278] = this[ChipSeries.YM2610C];
            this[ChipSeries.YMF271] = new object[] { };
            this[ChipSeries.YM3438] = sharedArray = new object[] { };
            this[ChipSeries.YM2612] = sharedArray;
            this[ChipSeries.YM2203] = this[ChipSeries.YM2612];
            this[ChipSeries.YMF286] = new object[] { };
            this[ChipSeries.YM2164] = new object[] { };
            this[ChipSeries.YM2151] = new object[] { };
            this[ChipSeries.YM3801] = new object[] { };
            this[ChipSeries.SID] = new object[] { };
            this[ChipSeries.NES] = new object[] { };
        }
    }
}
