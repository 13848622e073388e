/*
 * Creates one project utility per chip series when the collection is constructed, so every lookup
 * by ChipSeries on an instance returns that same object.
 */
using System.Collections.Generic;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;

namespace Quaneno.QTone.Collection
{
   internal class UtilityCollection : Dictionary<ChipSeries, AbstractProjectUtility>
   {
      internal UtilityCollection()
      {
         this[ChipSeries.NY2A] = new NY2AAProjectUtility();
         this[ChipSeries.NY2B] = new NY2BAProjectUtility();
         this[ChipSeries.NY2C] = new NY2CAProjectUtility();
         this[ChipSeries.NY2D] = new NY2DAProjectUtility();
      }
   }
}
