using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;


[assembly: AssemblyVersion( QuanenoAssemblyInfo.AssemblyVersion )]
[assembly: AssemblyFileVersion( QuanenoAssemblyInfo.AssemblyFileVersion )]
[assembly: AssemblyTitle( QuanenoAssemblyInfo.Title )]
[assembly: AssemblyDescription( QuanenoAssemblyInfo.Description )]
[assembly: AssemblyConfiguration( "" )]
[assembly: AssemblyCompany( QuanenoAssemblyInfo.Company )]
[assembly: AssemblyProduct( QuanenoAssemblyInfo.Product )]
[assembly: AssemblyCopyright( QuanenoAssemblyInfo.Copyright )]
[assembly: AssemblyTrademark( QuanenoAssemblyInfo.Company )]
[assembly: AssemblyCulture( "" )]
[assembly: ComVisible( false )]

#region Quaneno Identification

/// <summary>
/// 基础信息
/// </summary>
public class QuanenoAssemblyInfo
{
    /// <summary>
    /// ASCII string,
    /// will also be used as the name of the application.
    /// </summary>
    public const string Title = "MP3-Like";

    /// <summary>
    /// This assembly product and the manufacturer.
    /// </summary>
    public const string Product = "MP3-Like";

    /// <summary>
    /// ASCII string.
    /// </summary>
    public const string Description = "";

    /// <summary>
    /// the company name, short version.
    /// </summary>
    public const string Company = "Quaneno Technology Co., Ltd.";

    /// <summary>
    /// copyright description, no need localization.
    /// </summary>
    public const string Copyright = "Copyright (c) Quaneno 2011";

    /// <summary>
    /// Version of this assembly.
    /// </summary>
    public const string AssemblyVersion = QuanenoVersion.FullVersion;

    /// <summary>
    /// Version of this assembly.
    /// </summary>
    public const string AssemblyFileVersion = QuanenoVersion.FullVersion;


    /// <summary>
    /// 基础产品Long全称（含：编译号）
    /// </summary>
    public const string QuanenoLongProductName = QuanenoVersion.QuanenoFullVersion + " [" + "Build" + ": "
                                                                                + QuanenoVersion.NyBuild + "."
                                                                                + QuanenoVersion.NyRevision + "]";

    /// <summary>
    /// 基础产品全称
    /// </summary>
    public const string QuanenoProductName = Title + " " + QuanenoVersion.MainVersion;

    /// <summary>
    /// 基础产品版本号
    /// </summary>
    public const string QuanenoProductVersion = QuanenoVersion.QuanenoFullVersion;
}

internal class QuanenoVersion
{
    /// <summary>
    /// 主版本号
    /// </summary>
    public const string Major = "3";

    /// <summary>
    /// 副版本号
    /// </summary>
    public const string Minor = "40";

    /// <summary>
    /// 内部构建号
    /// </summary>
    public const string Build = "0";

    /// <summary>
    /// 日期发布构件号
    /// </summary>
    public const string NyBuild = "250829";

    /// <summary>
    /// 总的修订号
    /// </summary>
    public const string Revision = "809";

    /// <summary>
    /// 对外发布的修订号
    /// </summary>
    public const string NyRevision = "00";


    /// <summary>
    /// 主版本号
    /// </summary>
    public const string MainVersion = Major + "." + Minor;

    /// <summary>
    /// 全版本号
    /// </summary>
    public const string FullVersion = MainVersion + "." + Build + "." + Revision;


    /// <summary>
    /// 主版本号
    /// </summary>
    public const string QuanenoMainVersion = Major + "." + Minor;

    /// <summary>
    /// 编译号
    /// </summary>
    public const string QuanenoBuildVersion = "Build " + NyBuild + "." + Revision;

    /// <summary>
    /// 全版本号
    /// </summary>
    public const string QuanenoFullVersion = QuanenoMainVersion + " " + QuanenoBuildVersion;
}

#endregion
