using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
[assembly: AssemblyCompany(GlobalAssemblyInfo.Company)]
[assembly: AssemblyDescription(GlobalAssemblyInfo.Description)]
[assembly: AssemblyCopyright("Copyright © Quaneno Technology Co., Ltd 2016. All Rights Reserved.")]
[assembly: AssemblyTrademark(GlobalAssemblyInfo.Product)]
[assembly: AssemblyVersion(GlobalAssemblyInfo.FullVersion)]
[assembly: AssemblyFileVersion(GlobalAssemblyInfo.FullVersion)]
[assembly: ComVisible(false)]
internal class GlobalAssemblyInfo {
    public const System.String Major = "2";
    public const System.String Minor = "00";
    public const System.String Build = "0";
    public const System.String MainVersion = Major + "." + Minor;
    public const System.String FullVersion = Major + "." + Minor + "." + Build + "." + "741";
    public const System.String Product = "VALNEBEX";
    public const System.String Description = "Quaneno Integrated Development Environment.";
    public const System.String Company = "Quaneno Technology Co., Ltd.";
}
