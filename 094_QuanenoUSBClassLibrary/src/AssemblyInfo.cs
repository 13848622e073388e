class AssemblyInfo
{
    public const string Major = "3";
    public const string Minor = "33";
    public const string Build = "0";
    public const string Revision = "32981";
    public const string MainVersion = "3.33";
    public const string FullVersion = "3.33.0.32981";
    public const string NugetVersion = "3.33.32981";
    public const string Product = "Quaneno.USBClassLibrary";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
