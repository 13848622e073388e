/*
 * Builds a fixed two-level lookup from pin type, then chip series, to the column types that a
 * column change may target. The outer dictionary holds one inner map per pin type, each filled by
 * its own constructor. For example, Sentence with NY2C yields O2 and O4, while SectionSentence
 * with NY2A yields an empty array.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Collection
{
   internal class Map_ColumnChangeTargetListTree : Dictionary<PinType, Dictionary<ChipSeries, object[]>>
   {
      public Map_ColumnChangeTargetListTree()
      {
         this[PinType.Sentence] = new Map_Oky1ColumnChangeTargetListTree();
         this[PinType.SectionSentence] = new Map_Oky2ColumnChangeTargetListTree();
      }
   }

   internal class Map_Oky1ColumnChangeTargetListTree : Dictionary<ChipSeries, object[]>
   {
      public Map_Oky1ColumnChangeTargetListTree()
      {
         // Values are object arrays holding boxed ColumnType members, so readers must cast each
         // element back to ColumnType.
         this[ChipSeries.NY2A] = new object[] { ColumnType.O1 };
         this[ChipSeries.NY2B] = new object[] { ColumnType.O2 };
         this[ChipSeries.NY2C] = new object[] { ColumnType.O2, ColumnType.O4 };
         this[ChipSeries.NY2D] = new object[] { ColumnType.O1 };
      }
   }

   internal class Map_Oky2ColumnChangeTargetListTree : Dictionary<ChipSeries, object[]>
   {
      public Map_Oky2ColumnChangeTargetListTree()
      {
         // Series with no targets get an empty array instead of no key, so the indexer returns
         // nothing to iterate rather than throwing KeyNotFoundException.
         this[ChipSeries.NY2A] = new object[] { };
         this[ChipSeries.NY2B] = new object[] { };
         this[ChipSeries.NY2C] = new object[] { ColumnType.O2, ColumnType.O4 };
         this[ChipSeries.NY2D] = new object[] { };
      }
   }
}
