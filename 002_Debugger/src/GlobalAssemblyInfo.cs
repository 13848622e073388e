using System;

internal class GlobalAssemblyInfo
{
	public const string FullVersion = "2.20.0.804";
    public const string Major = "2";
    public const string Minor = "20";
    public const string Build = "0";
    public const string MainVersion = "2.20";
	public const string Product = "VALNEBEX";
	public const string Description = "Quaneno Integrated Development Environment.";
	public const string Company = "Quaneno Technology Co., Ltd.";
}
