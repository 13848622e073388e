using System;
using System.Reflection;
using Quaneno.Core;

[assembly: AssemblyProduct(GlobalAssemblyInfo.Product)]
[assembly: AssemblyDescription(GlobalAssemblyInfo.Description)]
[assembly: AssemblyCompany(GlobalAssemblyInfo.Company)]
[assembly: AssemblyCulture("")]
[assembly: CLSCompliant(true)]
// The window title, the update request, the bin files and the About dialog read the product name
// and version from the entry assembly; About reads the copyright too, the year that of the build.
[assembly: QuanenoProductName(QuanenoAssemblyInfo.QuanenoProductName, QuanenoAssemblyInfo.QuanenoShortProductName)]
[assembly: QuanenoProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, QuanenoAssemblyInfo.QuanenoBuild, QuanenoAssemblyInfo.QuanenoRevision)]
[assembly: QuanenoCopyright("2025")]
[assembly: AssemblyVersion(GlobalAssemblyInfo.MainVersion + ".0." + GlobalAssemblyInfo.Revision)]
[assembly: AssemblyFileVersion(GlobalAssemblyInfo.FullVersion)]
