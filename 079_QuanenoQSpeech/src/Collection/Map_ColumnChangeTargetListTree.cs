/*
 * Builds fixed lookup tables that give, for each of three pin types and each chip series, an
 * Object[] of ColumnType values. The outer map stores one inner map per pin type, and each inner
 * map fills itself in its constructor, so creating the outer map builds all three at once. Most
 * chip series map to an empty array. Only Nu728, Nu748 and Nu756 carry an entry: OKY under Utura1
 * and O1 under Utura1IO. Every Utura2 list is empty.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Collection
{
    /// <summary>
    /// Using the indexer with a pin type other than these three throws KeyNotFoundException, while
    /// TryGetValue returns false instead.
    /// </summary>
    class Map_ColumnChangeTargetListTree : Dictionary<PinType, Dictionary<ChipSeries, Object[]>>
    {
        public Map_ColumnChangeTargetListTree()
        {
            this[PinType.Utura1] = new Map_Oky1ColumnChangeTargetListTree();
            this[PinType.Utura2] = new Map_Oky2ColumnChangeTargetListTree();
            this[PinType.Utura1IO] = new Map_IoColumnChangeTargetListTree();

        }
    }

    class Map_Oky1ColumnChangeTargetListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_Oky1ColumnChangeTargetListTree()
        {
            this[ChipSeries.Nu0416G] = new Object[] { };
            // A chained assignment stores one array instance under every key on the line, so those
            // keys share the same Object[], and changing an element through one key shows through
            // the others.
            this[ChipSeries.Nu04162] = this[ChipSeries.Nu0432_EC144] = this[ChipSeries.Nu0432_EC042] = new Object[] { };
            this[ChipSeries.Nu0424M] = this[ChipSeries.Nu0402] = this[ChipSeries.Nu0464_EC400] = new Object[] { };
            this[ChipSeries.Nu1405] = new Object[] { };
            // Nu728, Nu748 and Nu756 share a one-element list holding ColumnType.OKY, which is the
            // only non-empty entry in this map.
            this[ChipSeries.Nu728] = this[ChipSeries.Nu748] = this[ChipSeries.Nu756] = new Object[] { ColumnType.OKY };
            this[ChipSeries.Hx6528] = new Object[] { };
            this[ChipSeries.Nu7102] = this[ChipSeries.Nu7402] = new Object[] { };
            // This reads the array already stored for Nu7102, so that assignment must stay above
            // this line or the read throws KeyNotFoundException. The key then shares that same
            // instance.
            this[ChipSeries.Nu7702] = this[ChipSeries.Nu7102];
            this[ChipSeries.Nu7802] = this[ChipSeries.Nu7102];
            this[ChipSeries.Nu7802M] = new Object[] { };
            this[ChipSeries.Nu4302Compatible432] = this[ChipSeries.Nu7802MFP] = new Object[] { };
            // Shares the array set on the line above for Nu4302Compatible432 and Nu7802MFP.
            this[ChipSeries.Nu7802MWin] = this[ChipSeries.Nu4302Compatible432];
            this[ChipSeries.Nu9428] = new Object[] { };
            this[ChipSeries.Nu9448] = new Object[] { };
            this[ChipSeries.Nu9456] = new Object[] { };
            this[ChipSeries.Nu4102] = new Object[] { };
            this[ChipSeries.Nu7502] = new Object[] { };
            this[ChipSeries.Nu0412] = new Object[] { };

        }
    }

    class Map_Oky2ColumnChangeTargetListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_Oky2ColumnChangeTargetListTree()
        {
            this[ChipSeries.Nu0416G] = new Object[] { };
            this[ChipSeries.Nu04162] = this[ChipSeries.Nu0432_EC144] = this[ChipSeries.Nu0432_EC042] = new Object[] { };
            this[ChipSeries.Nu0424M] = this[ChipSeries.Nu0402] = this[ChipSeries.Nu0464_EC400] = new Object[] { };
            this[ChipSeries.Nu1405] = new Object[] { };
            // Unlike in the Utura1 and Utura1IO maps, this group is empty here, as is every other
            // entry in this map.
            this[ChipSeries.Nu728] = this[ChipSeries.Nu748] = this[ChipSeries.Nu756] = new Object[] { };
            this[ChipSeries.Hx6528] = new Object[] { };
            this[ChipSeries.Nu7102] = this[ChipSeries.Nu7402] = new Object[] { };
            this[ChipSeries.Nu7702] = this[ChipSeries.Nu7102];
            this[ChipSeries.Nu7802] = this[ChipSeries.Nu7102];
            this[ChipSeries.Nu7802M] = new Object[] { };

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

    class Map_IoColumnChangeTargetListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_IoColumnChangeTargetListTree()
        {
            this[ChipSeries.Nu0416G] = new Object[] { };
            this[ChipSeries.Nu04162] = this[ChipSeries.Nu0432_EC144] = this[ChipSeries.Nu0432_EC042] = new Object[] { };
            this[ChipSeries.Nu0424M] = this[ChipSeries.Nu0402] = this[ChipSeries.Nu0464_EC400] = new Object[] { };
            this[ChipSeries.Nu1405] = new Object[] { };
            // The same three series hold ColumnType.O1 here instead of OKY.
            this[ChipSeries.Nu728] = this[ChipSeries.Nu748] = this[ChipSeries.Nu756] = new Object[] { ColumnType.O1 };
            this[ChipSeries.Hx6528] = new Object[] { };
            this[ChipSeries.Nu7102] = this[ChipSeries.Nu7402] = new Object[] { };
            this[ChipSeries.Nu7702] = this[ChipSeries.Nu7102];
            this[ChipSeries.Nu7802] = this[ChipSeries.Nu7102];
            this[ChipSeries.Nu7802M] = new Object[] { };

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
