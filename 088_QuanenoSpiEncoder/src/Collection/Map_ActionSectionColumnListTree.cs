/*
 * Maps each chip series to the ordered column kinds for its action-section table. The arrays are
 * object[] holding ColumnType values, so readers must cast each element. NY6 and NX1 share the
 * same five columns.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Collection
{
   internal class Map_ActionSectionColumnListTree : Dictionary<ChipSeries, object[]>
   {
      public Map_ActionSectionColumnListTree()
      {
         this[ChipSeries.NY6] = new object[]
         {
            ColumnType.Sec
            , ColumnType.FileName
            , ColumnType.Label
            , ColumnType.Name
            , ColumnType.RomSize
         };
         // VALRATRA has no action-section columns, so its table shows none.
         this[ChipSeries.VALRATRA] = new object[] { };
         this[ChipSeries.NX1] = new object[]
         {
            ColumnType.Sec
            , ColumnType.FileName
            , ColumnType.Label
            , ColumnType.Name
            , ColumnType.RomSize
         };
      }
   }
}
