internal static class GlobalAssemblyInfo
{
    public const string Major = "2";
    public const string Minor = "00";
    public const string Build = "0";
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = MainVersion + "." + Build + "." + "741";
    public const string Product = "VALNEBEX";
    public const string Description = "Quaneno Integrated Development Environment.";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
