using System.Reflection;

[assembly: AssemblyTitle("Quaneno.SpiEncoder")]
[assembly: AssemblyDescription(GlobalAssemblyInfo.Description)]
[assembly: AssemblyCompany(GlobalAssemblyInfo.Company)]
[assembly: AssemblyDefaultAlias(GlobalAssemblyInfo.Product)]
[assembly: AssemblyCopyright("Copyright © Quaneno" + "2015")]
[assembly: AssemblyProduct(GlobalAssemblyInfo.Product)]
[assembly: AssemblyTrademark(GlobalAssemblyInfo.Product)]
[assembly: AssemblyVersion("1.0.0." + SVN_Revision.Revision)]
[assembly: AssemblyFileVersion("1.0.0." + SVN_Revision.Revision)]
