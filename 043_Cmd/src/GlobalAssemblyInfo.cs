using System;
using Quaneno.Core;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// This sets the default COM visibility of types in the assembly to invisible.
// If you need to expose a type to COM, use [ComVisible(true)] on that type.

[assembly: ComVisible(false)]

/// <summary>
/// Assembler build-in variables class
/// </summary>
   internal class GlobalAssemblyInfo
   {
       public const string Major = "2";
       public const string Minor = "71";
       public const string Build = "0";

       public const string QuanenoBuild = "250909";
       public const string QuanenoRevision = "00";
       public const string PeriodOfUse = "Unlimit";

       public const string MainVersion = Major + "." + Minor;
       public const string FullVersion = MainVersion + ".0.4617";
       public const string QuanenoProductVersion = "[Build " + QuanenoBuild + "." + QuanenoRevision + "]";
       //The following constants are all string without spaces embeded
       //because they are for file names
       public const string Product = "ZENNONIX";
       public const string Company = "Quaneno Technology Co., Ltd.";
       public const string Description = "Quaneno Assembler";
       public const string QuanenoShortProductName = "ZENNONIX " + MainVersion;
       public const string QuanenoProductName = "ZENNONIX " + MainVersion;
       public static ProductVersion ToProductVersion()
       {
           ProductVersion pv = new ProductVersion(
               Major, Minor, QuanenoBuild, QuanenoRevision
               );
           if (QuanenoShortProductName.Contains("Beta"))
           {
               pv.ReleaseType = ProductReleaseType.Beta;
           }
           else
           {
               pv.ReleaseType = ProductReleaseType.Formal;
           }
           return pv;
       }
   }
