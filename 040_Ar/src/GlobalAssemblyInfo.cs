using System;
using System.Reflection;
using System.Runtime.InteropServices;


// 建議完整 4 個版本號碼皆使用在新專案裡
[assembly: AssemblyVersion(GlobalAssemblyInfo.FullVersion)]

[assembly: ComVisible(true)]
[assembly: CLSCompliant(true)] // .Net 程式組件有提供其他語言呼叫的時候要求

internal class GlobalAssemblyInfo
{
    /// <summary>
    /// 主要版本號碼: 自有的主要版本號碼
    /// </summary>
    public const string Major = "2";

    /// <summary>
    /// 次要版本號碼: 自有的次要版本號碼
    /// </summary>
    public const string Minor = "71";

    /// <summary>
    /// 組建版本號碼: 自有版本號碼
    /// </summary>
    public const string Build = "0";
    /// <summary>
    /// The quaneno build
    /// </summary>
    public const string QuanenoBuild = "250909";
    /// <summary>
    /// The quaneno revision
    /// </summary>
    public const string QuanenoRevision = "00";
    /// <summary>
    /// 使用授權: 試用版本一般寫 UWP（Unlimit with Permissions）
    /// </summary>
    public const string PeriodOfUse = "Unlimit";
    /// <summary>
    /// 使用在 GUI 至少要有兩個元件或是引用顯示，若僅發行 console 可移除
    /// 主要版號: 主要版號.次要版號
    /// </summary>
    public const string MainVersion = Major + "." + Minor;

    /// <summary>
    /// 單一版本號碼: 主要版本號碼.次要版本號碼.組建版本號碼
    /// </summary>
    public const string FullVersion = Major + "." + Minor + "." + Build + ".4617";

    public const string QuanenoProductVersion = "[Build " + QuanenoBuild + "." + QuanenoRevision + "]";

    /// <summary>
    /// 組件名稱: 產品名稱
    /// </summary>
    public const string Product = "ZENNONIX";

    /// <summary>
    /// 組件名稱: 公司名稱
    /// </summary>
    public const string Company = "Quaneno Technology Co., Ltd.";

    /// <summary>
    /// 組件名稱: 產品展示名稱
    /// </summary>
    public const string Description = "Quaneno Assembler";

    /// <summary>
    /// 內部展示用省略產品名稱和當前版本
    /// </summary>
    public const string QuanenoShortProductName = Product + " " + MainVersion;

    /// <summary>
    /// 內部展示用完整產品名稱和當前版本
    /// </summary>
    public const string QuanenoProductName = Product + " " + MainVersion;


    /// <summary>
    /// Converts to product version.
    /// </summary>
    /// <returns>Quaneno.Common.ProductVersion.</returns>
    public static Quaneno.Core.ProductVersion ToProductVersion()
    {
        Quaneno.Core.ProductVersion productVersion = new Quaneno.Core.ProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, QuanenoBuild, QuanenoRevision);

        if (QuanenoProductName.Contains("Beta"))
            productVersion.ReleaseType = Quaneno.Core.ProductReleaseType.Beta;
        else
            productVersion.ReleaseType = Quaneno.Core.ProductReleaseType.Official;

        return productVersion;
    }
}
