using System;
using System.Reflection;

[assembly: AssemblyVersion(AssemblyInfo.FullVersion)]
[assembly: AssemblyFileVersion(AssemblyInfo.FullVersion)]
[assembly: AssemblyProduct(AssemblyInfo.Product)]
[assembly: AssemblyDescription(AssemblyInfo.Description)]
[assembly: AssemblyCompany(AssemblyInfo.Company)]
[assembly: AssemblyCopyright("Copyright © " + AssemblyInfo.Company + " 2024")]
[assembly: AssemblyCulture("")]
[assembly: CLSCompliant(false)]
[assembly: NotTestable("Auto generated file.")]
[assembly: AssemblyInformationalVersion(AssemblyInfo.FullVersion)]

internal class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "33";
    public const string Build = "0";
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = Major + "." + Minor + "." + Build + ".32686";
    public const string NugetVersion = Major + "." + Minor + ".32686";
    public const string Product = "Quaneno.Md2FileConverter";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
