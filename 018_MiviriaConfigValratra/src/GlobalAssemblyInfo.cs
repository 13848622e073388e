using System;

internal class GlobalAssemblyInfo
{
    public const string Major = "2";
    public const string Minor = "00";
    public const string Build = "0";
    public const string MainVersion = "2.00";
    public const string FullVersion = "2.00.0.741";
    public const string Product = "VALNEBEX";
    public const string Description = "Quaneno Integrated Development Environment.";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
