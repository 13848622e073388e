/// <summary>
/// 共用的組件版本資訊
/// </summary>
internal class GlobalAssemblyInfo
{
    public const string Major = "3";
    public const string Minor = "01";
    public const string Build = "0";
    public const string Revision = "728";
    public const string MainVersion = "3.01";
    public const string FullVersion = "3.01.0.728";
    public const string Product = "Quick-IO";
    public const string Description = "Easy I/O Output Signal Programmer.";
    public const string Company = "Quaneno Technology Co., Ltd.";
}

/// <summary>
/// 產品建置版本資訊
/// </summary>
internal class QuanenoAssemblyInfo
{
    public const string QuanenoBuild = "230901";
    public const string QuanenoRevision = "00";
    public const string QuanenoBuildVersion = "[Build: 230901.00]";
    public const string QuanenoProductVersion = "3.01 [Build: 230901.00]";
    public const string QuanenoProductName = "Quick-IO 3.01";
}
