/*
 * Builds a table from chip series to ordered arrays of boxed ColumnType values, set once in the
 * constructor. Every array starts with Step, and all but SCORE4 continue with Sentence, Order and
 * Section. What follows varies by series, from nothing up to PlaySpeed plus O-numbered, OUT,
 * Invert, or PA and PB entries. Chained assignments share one array between keys, and FnPX6 reuses
 * the AnVF67 entry by reading it back.
 */
using System;
using System.Collections.Generic;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Collection
{
    internal class Map_Oky1ColumnListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_Oky1ColumnListTree()
        {
            this[ChipSeries.SEEDLINGX] =
                new object[] {ColumnType.Step, ColumnType.Sentence, ColumnType.Order, ColumnType.Section};
			this[ChipSeries.MD5R] =
			this[ChipSeries.SEEDLING] =
			this[ChipSeries.G10K] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.O1 };
			this[ChipSeries.SCORE2] =
			this[ChipSeries.SCORE1] =
			this[ChipSeries.SCORE3] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,
				ColumnType.Section};
			// The only array without Sentence and Order: three entries, Step, Section, O1, so any
			// code that indexes by position finds Section at index 1 here instead of 3.
			this[ChipSeries.SCORE4] = new object[] { 
				ColumnType.Step,ColumnType.Section,ColumnType.O1 };
			// Three keys share this six-element array, the only one that holds OKY.
			this[ChipSeries.FnV2] =
			this[ChipSeries.FXY67T] =
			this[ChipSeries.FXY63T] =
                new object[] {
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,
				ColumnType.Section,ColumnType.OKY, ColumnType.O1 }; 
			this[ChipSeries.FnV3] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.PlaySpeed,ColumnType.O1,ColumnType.O2 };
			this[ChipSeries.AnVF67] =
			this[ChipSeries.AnV456] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.PlaySpeed,ColumnType.O1,ColumnType.O2,ColumnType.O3 };
			// Must follow the AnVF67 assignment, which it reads; FnPX6 then shares that
			// eight-element array.
			this[ChipSeries.FnPX6] = this[ChipSeries.AnVF67];
			this[ChipSeries.Fn23] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.PlaySpeed,ColumnType.O2,ColumnType.O3 };
			this[ChipSeries.FnP23] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.PlaySpeed,ColumnType.O1,ColumnType.O2,ColumnType.O3,ColumnType.O4 };
			this[ChipSeries.Fn2XX] = 
			this[ChipSeries.Fn2X3] = 
				new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,
                    ColumnType.PlaySpeed,ColumnType.O1,ColumnType.O2,ColumnType.O3,ColumnType.O4,ColumnType.O5,ColumnType.Invert };
			// Nine entries: the Fn2XX list with O1 and O3 removed, built as a separate array
			// rather than a shared one.
			this[ChipSeries.FnBX23] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,
                    ColumnType.PlaySpeed, 
				ColumnType.O2, ColumnType.O4, ColumnType.O5,ColumnType.Invert };
			this[ChipSeries.Fn6] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.O1, 
				ColumnType.O2,ColumnType.O3,ColumnType.O4,ColumnType.O5};
			// Eleven entries like Fn2XX, but with OUT3 and OUT4 where Fn2XX has O3 and O4.
			this[ChipSeries.FXY93] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.PlaySpeed,
				ColumnType.O1,ColumnType.O2,ColumnType.OUT3,ColumnType.OUT4,ColumnType.O5,ColumnType.Invert};
			this[ChipSeries.T2S6] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.PlaySpeed,
				ColumnType.O1,ColumnType.O2,ColumnType.O3,ColumnType.Invert};
			// After PlaySpeed this array has PA0 to PA3 instead of the O entries. H2V6 and H2V5
			// below extend it with PB0 to PB3, giving thirteen entries each in two separate
			// arrays.
			this[ChipSeries.O1O6] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.PlaySpeed,
				ColumnType.PA0,ColumnType.PA1,ColumnType.PA2,ColumnType.PA3};
			this[ChipSeries.H2V6] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.PlaySpeed,
				ColumnType.PA0,ColumnType.PA1,ColumnType.PA2,ColumnType.PA3,
				ColumnType.PB0,ColumnType.PB1,ColumnType.PB2,ColumnType.PB3};
			this[ChipSeries.H2V5] = new object[] { 
				ColumnType.Step,ColumnType.Sentence,ColumnType.Order,ColumnType.Section,ColumnType.PlaySpeed,
				ColumnType.PA0,ColumnType.PA1,ColumnType.PA2,ColumnType.PA3,
				ColumnType.PB0,ColumnType.PB1,ColumnType.PB2,ColumnType.PB3};

        }

    }
}
