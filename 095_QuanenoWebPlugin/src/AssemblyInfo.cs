internal class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "00";
    public const string Build = "0";
    public const string Revision = "32670";
    public const string MainVersion = "1.00";
    public const string FullVersion = "1.00.0.32670";
    public const string Product = "Quaneno.Web.Plugin";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
