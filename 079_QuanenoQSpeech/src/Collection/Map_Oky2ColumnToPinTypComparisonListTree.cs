/*
 * Uses the same shape as the Io comparison map, pairing ColumnType with PinType per chip series as
 * Tuple elements of an Object[], but with different content. Non-empty lists exist only for
 * Nu7802M, Nu4302Compatible432, Nu7802MFP, Nu7802MWin and Nu0412. The rest, including the Nu728
 * group, are empty. Pairs keep the order they are listed in, so a reader walking an array sees O1
 * before O2, and so on.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Collection
{
    class Map_Oky2ColumnToPinTypComparisonListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_Oky2ColumnToPinTypComparisonListTree()
        {
            this[ChipSeries.Nu0416G] = new Object[] { };
            this[ChipSeries.Nu04162] = this[ChipSeries.Nu0432_EC144] = this[ChipSeries.Nu0432_EC042] = new Object[] { };
            this[ChipSeries.Nu0424M] = this[ChipSeries.Nu0402] = this[ChipSeries.Nu0464_EC400] = new Object[] { };
            this[ChipSeries.Nu1405] = new Object[] { };
            this[ChipSeries.Nu728] = this[ChipSeries.Nu748] = this[ChipSeries.Nu756] = new Object[] { };
            this[ChipSeries.Hx6528] = new Object[] { };
            this[ChipSeries.Nu7102] = this[ChipSeries.Nu7402] = new Object[] { };
            this[ChipSeries.Nu7702] = this[ChipSeries.Nu7102];
            this[ChipSeries.Nu7802] = this[ChipSeries.Nu7102];
            // Five pairs, O1 to O5. The Io comparison map gives this series only the first four.
            this[ChipSeries.Nu7802M] = new Object[]
                {
                    new Tuple<ColumnType, PinType>(ColumnType.O1, PinType.Utura1IO),
                    new Tuple<ColumnType, PinType>(ColumnType.O2, PinType.PCDT),
                    new Tuple<ColumnType, PinType>(ColumnType.O3, PinType.PGDT),
                    new Tuple<ColumnType, PinType>(ColumnType.O4, PinType.Utura2),
                    new Tuple<ColumnType, PinType>(ColumnType.O5, PinType.Utura1)
                };

            // Both keys share one array whose pairs equal those of Nu7802M. It is still a separate
            // instance, so changing one array leaves the other alone.
            this[ChipSeries.Nu4302Compatible432] = this[ChipSeries.Nu7802MFP] = new Object[]
                {
                    new Tuple<ColumnType, PinType>(ColumnType.O1, PinType.Utura1IO),
                    new Tuple<ColumnType, PinType>(ColumnType.O2, PinType.PCDT),
                    new Tuple<ColumnType, PinType>(ColumnType.O3, PinType.PGDT),
                    new Tuple<ColumnType, PinType>(ColumnType.O4, PinType.Utura2),
                    new Tuple<ColumnType, PinType>(ColumnType.O5, PinType.Utura1)
                };

            // Gets its own three-pair list of O2, O4 and O5, rather than sharing the
            // Nu4302Compatible432 array as it does in the Io comparison map.
            this[ChipSeries.Nu7802MWin] = new Object[]
                {
                    new Tuple<ColumnType, PinType>(ColumnType.O2, PinType.PCDT),
                    new Tuple<ColumnType, PinType>(ColumnType.O4, PinType.Utura2),
                    new Tuple<ColumnType, PinType>(ColumnType.O5, PinType.Utura1)
                };

            this[ChipSeries.Nu9428] = new Object[] { };
            this[ChipSeries.Nu9448] = new Object[] { };
            this[ChipSeries.Nu9456] = new Object[] { };
            this[ChipSeries.Nu4102] = new Object[] { };
            this[ChipSeries.Nu7502] = new Object[] { };

            // Eight pairs tie columns PA0 to PA3 and PB0 to PB3 to pin types MDT, ADT, BDT, CDT,
            // PADT, PBDT, PEDT and NTE, in that order, so PA0 pairs with MDT and PB3 with NTE.
            this[ChipSeries.Nu0412] = new Object[]
                {
                    new Tuple<ColumnType, PinType>(ColumnType.PA0, PinType.MDT),
                    new Tuple<ColumnType, PinType>(ColumnType.PA1, PinType.ADT),
                    new Tuple<ColumnType, PinType>(ColumnType.PA2, PinType.BDT),
                    new Tuple<ColumnType, PinType>(ColumnType.PA3, PinType.CDT),
                    new Tuple<ColumnType, PinType>(ColumnType.PB0, PinType.PADT),
                    new Tuple<ColumnType, PinType>(ColumnType.PB1, PinType.PBDT),
                    new Tuple<ColumnType, PinType>(ColumnType.PB2, PinType.PEDT),
                    new Tuple<ColumnType, PinType>(ColumnType.PB3, PinType.NTE)

                };
        }
    }
}
