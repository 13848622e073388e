internal class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "43";
    public const string Build = "0";
    public const string Revision = "8139";
    public const string MainVersion = "1.43";
    public const string FullVersion = "1.43.0.8139";
    public const string Product = "Quaneno.Action";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
