internal partial class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "01";
    public const string Build = "0";
    public const string Revision = "805";
    /// <summary>
    /// MainVersion repeats Major and Minor joined by a dot, and FullVersion joins all four parts
    /// the same way, so changing one part means editing these combined strings by hand as well.
    /// </summary>
    public const string MainVersion = "1.01";
    public const string FullVersion = "1.01.0.805";

}

internal partial class AssemblyInfo
{
    public const string Title = "Mp3Like.Domain.Qcode";
    public const string Product = "Mp3Like.Domain.Qcode";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
    public const string Copyright = "Copyright (c) Quaneno 2018";
}
