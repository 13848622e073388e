using Quaneno.Core;
using System;
using System.Resources;

/// <summary>
///     全局组装信息，此类向所有工程提供全局的组装信息。
/// </summary>
internal class GlobalAssemblyInfo
{
    /// <summary>
    ///     主版本号
    /// </summary>
    public const string Major = "2";


    /// <summary>
    ///     次版本号
    /// </summary>
    public const string Minor = "71";


    /// <summary>
    ///     发布版次号
    /// </summary>
    public const string Build = "0";



    // 下面两个字符串随版本变化而变化：

    /// <summary>
    /// 年月日版本号
    /// </summary>
    public const string QuanenoBuild = "250909";

    /// <summary>
    /// 当日代号. 00-99
    /// </summary>
    public const string QuanenoRevision = "00";

    /// <summary>
    /// 使用时限，有以下几种情况：
    ///     Unlimit 不设时间限制;
    ///     Limit 设置时间限制;
    ///     Alpha[宽限日]  alpha测试阶段
    ///     Beta[宽限日]  beta测试阶段
    ///     Run  运行阶段，不检查构件的使用时限
    /// </summary>
    public const string PeriodOfUse = "Unlimit";


    /// <summary>
    /// 简洁的版本号
    /// </summary>
    public const string MainVersion = Major + "." + Minor;

    /// <summary>
    /// 详细的产品版本号
    /// </summary>
    public const string FullVersion = MainVersion + "." + Build + ".4617";

    /// <summary>
    /// 产品版本构件。
    /// </summary>
    public const string QuanenoProductVersion = "[Build " + QuanenoBuild + "." + QuanenoRevision + "]";


    // 以下信息不会随版本变化而变化。

    /// <summary>
    /// 产品名.
    /// </summary>
    public const string Product = "NYASM";

    /// <summary>
    /// 厂商
    /// </summary>
    public const string Company = "Quaneno Technology Co., Ltd.";

    /// <summary>
    /// 描述
    /// </summary>
    public const string Description = "Quaneno Assembler";

    public const string QuanenoShortProductName = "NYASM " + MainVersion;

    public const string QuanenoProductName = Product + " " + MainVersion;


    public static ProductVersion ToProductVersion()
    {
        var pv = new ProductVersion(Major, Minor, QuanenoBuild, QuanenoRevision);
        if (QuanenoProductName.Contains("Beta")) {
            pv.ReleaseType = ProductReleaseType.Beta;
        } else {
            pv.ReleaseType = ProductReleaseType.Release;
        }
        return pv;
    }


};
