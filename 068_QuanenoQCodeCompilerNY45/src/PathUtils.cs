 /*
  * Turns a path label into a parameter pair of screen number followed by formatted label, looking
  * the label up through the IPathService taken from the given provider. Foreground paths are
  * checked first and get screen 0 with FormatPathLabel. Background paths get screen 1 or 2 with
  * FormatBgPathLabel. A label found in neither set throws ArgumentException.
  */
 using System;
 using System.Collections.Generic;
 using Quaneno.QCode.Compiler.NY45.Services;
 
 namespace Quaneno.QCode.Compiler.NY45
 {
     static class PathUtils
     {
         public static IEnumerable<object> ConvertToPathParameter(IServiceProvider provider, string label)
         {
             IOptionService optionService = provider.GetService<IOptionService>();
             IPathService strService = provider.GetService<IPathService>();
             ISubroutineService subroutineService = provider.GetService<ISubroutineService>();
 
             if (strService.ContainsFgPath(label))
             {
                 int screen = 0;
                 return new object[] { screen, RenderFormat.FormatPathLabel(label) };
             }
             if (strService.ContainsBgPath(label))
             {
                 // Stays -1 when the label is a background path but neither the Bg1 nor the Bg2
                 // check matches; if both match, Bg1 wins.
                 int screen = -1;
                 if (strService.ContainsBg1Path(label))
                     screen = 1;
                 else if (strService.ContainsBg2Path(label))
                     screen = 2;
 
                 return new object[] { screen, RenderFormat.FormatBgPathLabel(label) };
             }
 
             throw new ArgumentException("path " + label + " not found");
         }
     }
 }
