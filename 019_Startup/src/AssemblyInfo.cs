using System;
using System.Reflection;
using Quaneno.Core;

[assembly: AssemblyProduct(GlobalAssemblyInfo.Product)]
[assembly: AssemblyDescription(GlobalAssemblyInfo.Description)]
[assembly: AssemblyCompany(GlobalAssemblyInfo.Company)]
[assembly: AssemblyCopyright("Copyright © " + GlobalAssemblyInfo.Company + " 2025")]
[assembly: AssemblyCulture("")]
// The About dialog, the history and the update check read the product name, version and copyright
// from the entry assembly; the build is the one of QuanenoBuildVersion, the year that of the build.
[assembly: QuanenoProductName(QuanenoAssemblyInfo.QuanenoProductName)]
[assembly: QuanenoProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, QuanenoAssemblyInfo.NyBuild, QuanenoAssemblyInfo.QuanenoRevision)]
[assembly: QuanenoCopyright("2025")]
[assembly: AssemblyVersion(GlobalAssemblyInfo.MainVersion + ".0." + GlobalAssemblyInfo.Revision)]
[assembly: AssemblyFileVersion(GlobalAssemblyInfo.FullVersion)]
