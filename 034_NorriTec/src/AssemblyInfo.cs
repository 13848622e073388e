using System.Reflection;
using Quaneno.Core;

[assembly: AssemblyTitle(QuanenoAssemblyInfo.Title)]
[assembly: AssemblyProduct(QuanenoAssemblyInfo.Product)]
[assembly: AssemblyDescription(QuanenoAssemblyInfo.Description)]
[assembly: AssemblyCompany(QuanenoAssemblyInfo.Company)]
// The window caption and the About dialog read the product name, version and copyright from the
// entry assembly.
[assembly: QuanenoProductName(QuanenoAssemblyInfo.QuanenoProductName)]
[assembly: QuanenoProductVersion(QuanenoVersion.Major, QuanenoVersion.Minor, QuanenoVersion.NyBuild, QuanenoVersion.NyRevision)]
[assembly: QuanenoCopyright("2023")]
[assembly: AssemblyVersion(QuanenoAssemblyInfo.AssemblyVersion)]
[assembly: AssemblyFileVersion(QuanenoAssemblyInfo.AssemblyFileVersion)]
