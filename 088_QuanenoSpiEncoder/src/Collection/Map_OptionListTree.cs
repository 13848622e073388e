/*
 * Maps each chip series to an OptionTree, a dictionary from GUI item kinds to arrays of option
 * values that callers read back as typed arrays. Every per-series subclass is constructed empty,
 * so GetItems returns null until entries are added.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Collection
{
   internal class Map_OptionListTree : Dictionary<ChipSeries, OptionTree>
   {
      public Map_OptionListTree()
      {
         this[ChipSeries.NY6] = new OptionTree_NY6();
         this[ChipSeries.VALRATRA] = new OptionTree_VALRATRA();
         this[ChipSeries.NX1] = new OptionTree_NX1();
      }
   }

   internal class OptionTree : Dictionary<GuiItemType, object[]>
   {
      /// <summary>
      /// Copies the stored array into a new T[] by casting each element, so a wrong T throws
      /// InvalidCastException; a missing key gives null rather than an empty array.
      /// </summary>
      public T[] GetItems<T>(GuiItemType type)
      {
         if (ContainsKey(type))
         {
            var items = new T[this[type].Length];
            for (var i = 0; i < this[type].Length; i++)
            {
               items[i] = (T)this[type][i];
            }

            return items;
         }

         return null;
      }
   }

   internal class OptionTree_NY6 : OptionTree
   {
      public OptionTree_NY6()
      {
      }
   }

   internal class OptionTree_VALRATRA : OptionTree
   {
      public OptionTree_VALRATRA()
      {
      }
   }

   internal class OptionTree_NX1 : OptionTree
   {
      public OptionTree_NX1()
      {     
      }
   }
}
