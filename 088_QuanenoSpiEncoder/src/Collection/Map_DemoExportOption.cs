/*
 * Maps each chip series to an object giving the extension and file name for its demo export. The
 * three registered series share the QC extension and differ only in file name.
 * DemoExportOption_Null returns empty strings for both and is not placed in the map.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Collection
{
   internal class Map_DemoExportOption : Dictionary<ChipSeries, IDemoExportOption>
   {
      public Map_DemoExportOption()
      {
         this[ChipSeries.NY6] = new DemoExportOption_NY6();
         this[ChipSeries.VALRATRA] = new DemoExportOption_VALRATRA();
         this[ChipSeries.NX1] = new DemoExportOption_NX1();
      }
   }

   internal class DemoExportOption_NY6 : IDemoExportOption
   {
      public string Extension => @"QC";
      public string FileName => @"Demo_NY6";
   }

   internal class DemoExportOption_VALRATRA : IDemoExportOption
   {
      public string Extension => @"QC";
      public string FileName => @"Demo_VALRATRA";
   }

   internal class DemoExportOption_NX1 : IDemoExportOption
   {
      public string Extension => @"QC";
      public string FileName => @"Demo_NX1";
   }
   
   internal class DemoExportOption_Null : IDemoExportOption
   {
      public string Extension => string.Empty;
      public string FileName => string.Empty;
   }

}
