/*
 * Maps each ChipSeries to an object[] of Tuple<ColumnType,PinType> pairs, built once in the
 * constructor; Map_ColumnToPinTypComparisonListTree stores an instance under PinType.QsprptOky1.
 * Some series get an empty array. Elements are typed object, so a reader must cast each back to
 * Tuple<ColumnType,PinType>. Some series share one array instance, so an element replaced in it
 * changes every series holding it.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Collection
{
    using Quaneno.QSpeech.Core;
    using Quaneno.Bin.Core.Options;

    internal class Map_Oky1ColumnToPinTypComparisonListTree : Dictionary<ChipSeries, object[]>
    {
        public Map_Oky1ColumnToPinTypComparisonListTree()
        {
            this[ChipSeries.SCC] = new object[] { };

            // Holds the array from the latest chained assignment so a later line can store that
            // same instance under another key; each chain reassigns it.
            object[] sharedArray;

            // AY8910, AY8914 and YM2149 share one single-pair array through sharedArray.
            this[ChipSeries.AY8910] = sharedArray = this[ChipSeries.AY8914] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptOky1),
            };

            this[ChipSeries.YM2149] = sharedArray;

            // A new empty array replaces the one held by sharedArray, so SCCI, YM2610B and YM2608
            // share an array distinct from the AY8910 group.
            this[ChipSeries.SCCI] = sharedArray = this[ChipSeries.YM2610B] = new object[] { };
            this[ChipSeries.YM2608] = sharedArray;
            // SEG1 maps only O1, to QsprptIo; SEG2 below adds an OKY column mapped to QsprptOky1
            // ahead of the same O1 pair.
            this[ChipSeries.SEG1] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptIo),
            };
            this[ChipSeries.SEG2] = sharedArray = this[ChipSeries.SEG3] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.OKY,PinType.QsprptOky1),
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptIo),
            };
            this[ChipSeries.YM2203C] = sharedArray;
            // AYSGS has its own array; its two pairs match the first two of the YM2610C array, but
            // changing one does not touch the other.
            this[ChipSeries.AYSGS] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptIo),
                new Tuple<ColumnType,PinType>( ColumnType.O2,PinType.QsprptOkyM),
            };
            // YM2610C and YMF262 share this three-pair array, and YM2413 picks it up on the next
            // line by reading the YM2610C entry.
            this[ChipSeries.YM2610C] = sharedArray = this[ChipSeries.YMF262] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptIo),
                new Tuple<ColumnType,PinType>( ColumnType.O2,PinType.QsprptOkyM),
                new Tuple<ColumnType,PinType>( ColumnType.O3,PinType.QsprptOky1),
            };
            this[ChipSeries.YM2413] = this[ChipSeries.YM2610C];
            // ES8278 gets a separate array holding the O2 and O3 pairs of the YM2610C set, without
            // the O1/QsprptIo pair.
            this[ChipSeries.ES8278] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O2,PinType.QsprptOkyM),
                new Tuple<ColumnType,PinType>( ColumnType.O3,PinType.QsprptOky1),
            };
            // YMF271 maps O3 to QsprptScci and O4 to QsprptOky2, unlike YM2610C where O3 maps to
            // QsprptOky1.
            this[ChipSeries.YMF271] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptIo),
                new Tuple<ColumnType,PinType>( ColumnType.O2,PinType.QsprptOkyM),
                new Tuple<ColumnType,PinType>( ColumnType.O3,PinType.QsprptScci),
                new Tuple<ColumnType,PinType>( ColumnType.O4,PinType.QsprptOky2),
            };
            // YM2612 and YM3438 share one array; sharedArray holds it afterwards but is not read again.
            this[ChipSeries.YM2612] = sharedArray = this[ChipSeries.YM3438] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptIo),
                new Tuple<ColumnType,PinType>( ColumnType.O2,PinType.QsprptOkyM),
                new Tuple<ColumnType,PinType>( ColumnType.O3,PinType.QsprptScci),
                new Tuple<ColumnType,PinType>( ColumnType.O4,PinType.QsprptOky2),
                new Tuple<ColumnType,PinType>( ColumnType.O5,PinType.QsprptOky1),
            };
            // YM2203 is a separate array taking the O2, O4 and O5 pairs of the YM2612 set, so the
            // two series can be changed independently.
            this[ChipSeries.YM2203] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O2,PinType.QsprptOkyM),
                new Tuple<ColumnType,PinType>( ColumnType.O4,PinType.QsprptOky2),
                new Tuple<ColumnType,PinType>( ColumnType.O5,PinType.QsprptOky1),
            };
            // YMF286 follows the YM2612 layout except that O4 maps to QsprptAux instead of
            // QsprptOky2.
            this[ChipSeries.YMF286] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptIo),
                new Tuple<ColumnType,PinType>( ColumnType.O2,PinType.QsprptOkyM),
                new Tuple<ColumnType,PinType>( ColumnType.O3,PinType.QsprptScci),
                new Tuple<ColumnType,PinType>( ColumnType.O4,PinType.QsprptAux),
                new Tuple<ColumnType,PinType>( ColumnType.O5,PinType.QsprptOky1),
            };
            // YM2164 uses the OUT3 and OUT4 columns where YM2612 uses O3 and O4, with the same pin
            // types.
            this[ChipSeries.YM2164] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptIo),
                new Tuple<ColumnType,PinType>( ColumnType.O2,PinType.QsprptOkyM),
                new Tuple<ColumnType,PinType>( ColumnType.OUT3,PinType.QsprptScci),
                new Tuple<ColumnType,PinType>( ColumnType.OUT4,PinType.QsprptOky2),
                new Tuple<ColumnType,PinType>( ColumnType.O5,PinType.QsprptOky1),
            };
            this[ChipSeries.YM2151] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.O1,PinType.QsprptIo),
                new Tuple<ColumnType,PinType>( ColumnType.O2,PinType.QsprptOkyM),
                new Tuple<ColumnType,PinType>( ColumnType.O3,PinType.QsprptOky1),
            };
            // The last three series map port columns PA0 to PA3, and for SID and NES also PB0 to
            // PB3, in step to QsprptMps, then QsprptMp0 onward.
            this[ChipSeries.YM3801] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.PA0,PinType.QsprptMps),
                new Tuple<ColumnType,PinType>( ColumnType.PA1,PinType.QsprptMp0),
                new Tuple<ColumnType,PinType>( ColumnType.PA2,PinType.QsprptMp1),
                new Tuple<ColumnType,PinType>( ColumnType.PA3,PinType.QsprptMp2),
            };
            this[ChipSeries.SID] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.PA0,PinType.QsprptMps),
                new Tuple<ColumnType,PinType>( ColumnType.PA1,PinType.QsprptMp0),
                new Tuple<ColumnType,PinType>( ColumnType.PA2,PinType.QsprptMp1),
                new Tuple<ColumnType,PinType>( ColumnType.PA3,PinType.QsprptMp2),
                new Tuple<ColumnType,PinType>( ColumnType.PB0,PinType.QsprptMp3),
                new Tuple<ColumnType,PinType>( ColumnType.PB1,PinType.QsprptMp4),
                new Tuple<ColumnType,PinType>( ColumnType.PB2,PinType.QsprptMp5),
                new Tuple<ColumnType,PinType>( ColumnType.PB3,PinType.QsprptMp6),
            };
            // NES repeats the SID pairs in a new array, so the two never share an instance.
            this[ChipSeries.NES] = new object[] {
                new Tuple<ColumnType,PinType>( ColumnType.PA0,PinType.QsprptMps),
                new Tuple<ColumnType,PinType>( ColumnType.PA1,PinType.QsprptMp0),
                new Tuple<ColumnType,PinType>( ColumnType.PA2,PinType.QsprptMp1),
                new Tuple<ColumnType,PinType>( ColumnType.PA3,PinType.QsprptMp2),
                new Tuple<ColumnType,PinType>( ColumnType.PB0,PinType.QsprptMp3),
                new Tuple<ColumnType,PinType>( ColumnType.PB1,PinType.QsprptMp4),
                new Tuple<ColumnType,PinType>( ColumnType.PB2,PinType.QsprptMp5),
                new Tuple<ColumnType,PinType>( ColumnType.PB3,PinType.QsprptMp6),
            };
        }
    }
}
