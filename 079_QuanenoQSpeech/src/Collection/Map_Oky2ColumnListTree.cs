using System.Collections.Generic;
using Core = Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Collection
{
    /// <summary>
    /// Maps each chip series to the ordered columns shown on this output; an empty array means no
    /// columns, and every series gets an entry, so lookups by a listed series never miss.
    /// </summary>
    internal class Map_Oky2ColumnListTree : Dictionary<ChipSeries, object[]>
    {
        public Map_Oky2ColumnListTree()
        {
            this[ChipSeries.SCC] = new object[] { };
            object[] sharedArray;
            // Chained assignment stores one array instance under both keys and keeps it in sharedArray, so
            // an edit to that array's contents shows up for every series that shares it.
            this[ChipSeries.AY8910] = sharedArray = this[ChipSeries.AY8914] = new object[] { };
            this[ChipSeries.YM2149] = sharedArray;
            this[ChipSeries.SCCI] = sharedArray = this[ChipSeries.YM2610B] = new object[] { };
            this[ChipSeries.YM2608] = sharedArray;
            this[ChipSeries.SEG1] = new object[] { };
            this[ChipSeries.SEG2] = sharedArray = this[ChipSeries.SEG3] = new object[] { };
            this[ChipSeries.YM2203C] = sharedArray;
            this[ChipSeries.AYSGS] = new object[] { };
            // sharedArray is reassigned here, so the later YM2610C line shares the YMF262 array, not the
            // SCCI one.
            this[ChipSeries.YMF262] = sharedArray = new object[] { };
            this[ChipSeries.YM2610C] = sharedArray;
            // These two lines read back the entry set just above, so they must stay after it.
            this[ChipSeries.YM2413] = this[ChipSeries.YM2610C];
            this[ChipSeries.ES8278] = this[ChipSeries.YM2610C];
            this[ChipSeries.YMF271] = new object[]{
                ColumnType.Step, ColumnType.Sentence, ColumnType.Order, ColumnType.Section, ColumnType.PlaySpeed,
                ColumnType.O1, ColumnType.O2, ColumnType.O3, ColumnType.O4,
            };
            // Same instance for YM2612 and YM3438; sharedArray is not read again in this constructor.
            this[ChipSeries.YM2612] = sharedArray = this[ChipSeries.YM3438] = new object[]{
                ColumnType.Step, ColumnType.Sentence, ColumnType.Order, ColumnType.Section, ColumnType.PlaySpeed,
                ColumnType.O1, ColumnType.O2, ColumnType.O3, ColumnType.O4, ColumnType.O5, ColumnType.Invert,
            };
            this[ChipSeries.YM2203] = new object[]{
                ColumnType.Step, ColumnType.Sentence, ColumnType.Order, ColumnType.Section, ColumnType.PlaySpeed,
                ColumnType.O2, ColumnType.O4, ColumnType.O5, ColumnType.Invert,
            };
            this[ChipSeries.YMF286] = new object[] { };
            this[ChipSeries.YM2164] = new object[] { };
            this[ChipSeries.YM2151] = new object[] { };
            this[ChipSeries.YM3801] = new object[] { };
            this[ChipSeries.SID] = new object[] { };
            this[ChipSeries.NES] = new object[] {
                ColumnType.Step, ColumnType.Sentence, ColumnType.Order, ColumnType.Section, ColumnType.PlaySpeed,
                ColumnType.PA0, ColumnType.PA1, ColumnType.PA2, ColumnType.PA3,
                ColumnType.PB0, ColumnType.PB1, ColumnType.PB2, ColumnType.PB3,
            };
        }
    }
}
