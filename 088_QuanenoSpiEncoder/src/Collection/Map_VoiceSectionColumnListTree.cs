/*
 * Maps each chip series to the ordered column kinds for its voice-section table, stored as
 * object[] of ColumnType values. Each series starts with section, file name and sample rate and
 * ends with memory size; the columns in between depend on the series.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Collection
{
   internal class Map_VoiceSectionColumnListTree : Dictionary<ChipSeries, object[]>
   {
      public Map_VoiceSectionColumnListTree()
      {
         this[ChipSeries.NY6] = new object[]
         {
            ColumnType.Sec
            , ColumnType.FileName
            , ColumnType.SampleRate
            , ColumnType.PlaySpeed
            , ColumnType.NY6Factor
            , ColumnType.NoiseFilter
            , ColumnType.Optimizer
            , ColumnType.RomSize
         };
         // VALRATRA uses its own play-speed and factor kinds, whose Description text matches the
         // NY6 ones, so headers look the same.
         this[ChipSeries.VALRATRA] = new object[]
         {
            ColumnType.Sec
            , ColumnType.FileName
            , ColumnType.SampleRate
            , ColumnType.NY7PlaySpeed
            , ColumnType.NY7Factor
            , ColumnType.RomSize
         };
         // NX1 has the widest table at thirteen columns, adding algorithm, bit rate, bandwidth,
         // mark, QIO number and loop columns.
         this[ChipSeries.NX1] = new object[]
         {
            ColumnType.Sec
            , ColumnType.FileName
            , ColumnType.SampleRate
            , ColumnType.Algorithm
            , ColumnType.NX1Factor
            , ColumnType.BitRate
            , ColumnType.Bandwidth
            , ColumnType.Mark
            , ColumnType.QIONumber
            , ColumnType.NoiseFilter
            , ColumnType.PlayLoop
            , ColumnType.Optimizer
            , ColumnType.RomSize
         };
      }
   }
}
