using System;
using System.Reflection;
using Quaneno.Core;

[assembly: AssemblyTitle(GlobalAssemblyInfo.Product)]
[assembly: AssemblyProduct(GlobalAssemblyInfo.Product)]
[assembly: AssemblyDescription(GlobalAssemblyInfo.Description)]
[assembly: AssemblyCompany(GlobalAssemblyInfo.Company)]
[assembly: AssemblyCulture("")]
[assembly: CLSCompliant(false)]
// The window titles and the bin files read the product name and version from the entry assembly:
// the short name is a format whose {0} takes the chip series of the window.
[assembly: QuanenoProductName(QuanenoAssemblyInfo.QuanenoProductName, QuanenoAssemblyInfo.QuanenoSpecialProductName)]
[assembly: QuanenoProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, QuanenoAssemblyInfo.QuanenoBuild, QuanenoAssemblyInfo.QuanenoRevision)]
[assembly: AssemblyVersion(GlobalAssemblyInfo.MainVersion + ".0." + GlobalAssemblyInfo.Revision)]
[assembly: AssemblyFileVersion(GlobalAssemblyInfo.FullVersion)]
