internal class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "33";
    public const string Build = "0";
    public const string Revision = "32953";

    /// <summary>
    /// 大改版發佈才調整，例如： 1.1.0
    /// </summary>
    public const string MainVersion = Major + "." + Minor;

    /// <summary>
    /// 完整版號： 1.1.0.4293
    /// </summary>
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

    /// <summary>
    /// 相對於 Nuget 的版號：1.2.1003
    /// </summary>
    public const string NugetVersion = Major + "." + Minor + "." + Revision;


    // 產品名稱
    public const string Product = "Quaneno.Chips.Gui";
    // 軟體描述
    public const string Description = "Quaneno Library";
    // 公司名稱
    public const string Company = "Quaneno Technology Co., Ltd.";
}
