using System;
using System.Reflection;
using Quaneno.Core;

[assembly: AssemblyProduct(GlobalAssemblyInfo.Product)]
[assembly: AssemblyDescription(GlobalAssemblyInfo.Description)]
[assembly: AssemblyCompany(GlobalAssemblyInfo.Company)]
[assembly: AssemblyCulture("")]
[assembly: CLSCompliant(true)]
// The window title, the update request and the bin files read the product name and version from
// the entry assembly.
[assembly: QuanenoProductName(QuanenoAssemblyInfo.QuanenoProductName, QuanenoAssemblyInfo.QuanenoShortProductName)]
[assembly: QuanenoProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, QuanenoAssemblyInfo.QuanenoBuild, QuanenoAssemblyInfo.QuanenoRevision)]
[assembly: AssemblyVersion(GlobalAssemblyInfo.MainVersion + ".0." + GlobalAssemblyInfo.Revision)]
[assembly: AssemblyFileVersion(GlobalAssemblyInfo.FullVersion)]
