using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Quaneno.Core;

[assembly: AssemblyProduct(GlobalAssemblyInfo.Product)]
[assembly: AssemblyDescription(GlobalAssemblyInfo.Description)]
[assembly: AssemblyCompany(GlobalAssemblyInfo.Company)]
[assembly: AssemblyCopyright("Copyright © Quaneno Technology Co., Ltd. 2010-2012")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: CLSCompliant(true)]
// The window title and the bin files read the product name and version from the entry assembly.
[assembly: QuanenoProductName(QuanenoAssemblyInfo.QuanenoProductName, QuanenoAssemblyInfo.QuanenoSpecialProductName)]
[assembly: QuanenoProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, QuanenoAssemblyInfo.QuanenoBuild, QuanenoAssemblyInfo.QuanenoRevision)]
#if !DEBUG
[assembly: AssemblyVersion(GlobalAssemblyInfo.MainVersion + ".0." + GlobalAssemblyInfo.Revision)]
[assembly: AssemblyFileVersion(GlobalAssemblyInfo.FullVersion)]
#else
[assembly: AssemblyVersion("1.78.0.1523")]
[assembly: AssemblyFileVersion("1.78.00.1523")]
#endif
