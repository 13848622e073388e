/*
 * Maps each chip series to the ordered column kinds for its MIDI-section table, stored as object[]
 * of ColumnType values. NY6 and NX1 both get section, file name and memory size.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Collection
{
   internal class Map_MidiSectionColumnListTree : Dictionary<ChipSeries, object[]>
   {
      public Map_MidiSectionColumnListTree()
      {
         this[ChipSeries.NY6] = new object[]
         {
            ColumnType.Sec
            , ColumnType.FileName
            , ColumnType.RomSize
         };
         // VALRATRA has no MIDI-section columns.
         this[ChipSeries.VALRATRA] = new object[] { };
         this[ChipSeries.NX1] = new object[]
         {
            ColumnType.Sec
            , ColumnType.FileName
            , ColumnType.RomSize
         };
      }
   }
}
