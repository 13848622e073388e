/*
 * Maps each chip series to the ColumnType and PinType pairs that apply to it. Each pair is stored
 * as a Tuple inside an Object[], so a reader must cast every element back to Tuple<ColumnType,
 * PinType>. Only Nu1405, the Nu728 group and Nu7802M carry pairs. Every other series, including
 * those that share arrays through chained or copied assignments, maps to an empty array.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Collection
{
    class Map_IoColumnToPinTypComparisonListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_IoColumnToPinTypComparisonListTree()
        {
            this[ChipSeries.Nu0416G] = new Object[] { };
            this[ChipSeries.Nu04162] = this[ChipSeries.Nu0432_EC144] = this[ChipSeries.Nu0432_EC042] = new Object[] { };
            this[ChipSeries.Nu0424M] = this[ChipSeries.Nu0402] = this[ChipSeries.Nu0464_EC400] = new Object[] { };
            // A single pair, mapping column O1 to pin type Utura1IO.
            this[ChipSeries.Nu1405] = new Object[] { new Tuple<ColumnType, PinType>(ColumnType.O1, PinType.Utura1IO) };
            this[ChipSeries.Nu728] = this[ChipSeries.Nu748] = this[ChipSeries.Nu756] = new Object[]
            {
                new Tuple<ColumnType, PinType>(ColumnType.OKY, PinType.Utura1),
                new Tuple<ColumnType, PinType>(ColumnType.O1, PinType.Utura1IO)
            };

            this[ChipSeries.Hx6528] = new Object[] { };
            this[ChipSeries.Nu7102] = this[ChipSeries.Nu7402] = new Object[] { };
            this[ChipSeries.Nu7702] = this[ChipSeries.Nu7102];
            this[ChipSeries.Nu7802] = this[ChipSeries.Nu7102];
            // Four pairs, O1 to O4. The Oky2 comparison map also gives this series a fifth pair,
            // O5 to Utura1, which is absent here.
            this[ChipSeries.Nu7802M] = new Object[]
            {
                new Tuple<ColumnType, PinType>(ColumnType.O1, PinType.Utura1IO),
                new Tuple<ColumnType, PinType>(ColumnType.O2, PinType.PCDT),
                new Tuple<ColumnType, PinType>(ColumnType.O3, PinType.PGDT),
                new Tuple<ColumnType, PinType>(ColumnType.O4, PinType.Utura2)
            };

            this[ChipSeries.Nu4302Compatible432] = this[ChipSeries.Nu7802MFP] = new Object[] { };

            this[ChipSeries.Nu7802MWin] = this[ChipSeries.Nu4302Compatible432];

            this[ChipSeries.Nu9428] = new Object[] { };
            this[ChipSeries.Nu9448] = new Object[] { };
            this[ChipSeries.Nu9456] = new Object[] { };
            this[ChipSeries.Nu4102] = new Object[] { };
            this[ChipSeries.Nu7502] = new Object[] { };

            this[ChipSeries.Nu0412] = new Object[] { };


        }
    }
}
