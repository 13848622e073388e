using System;
using System.Reflection;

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
