/*
 * Maps each chip series to one chip family; reading a series not set here makes the indexer throw
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Collection
{
   internal class Map_ChipFamilyCollection : Dictionary<ChipSeries, ChipFamily>
   {
      public Map_ChipFamilyCollection()
      {
         this[ChipSeries.NY6] = ChipFamily.FAMILY_NY6_3M;
         this[ChipSeries.VALRATRA] = ChipFamily.FAMILY_VALRATRA_1M;
         this[ChipSeries.NX1] = ChipFamily.FAMILY_NX1;
      }
   }
}
