using System;
[assembly: System.Reflection.AssemblyVersion ("2.20.0.804")]
internal class GlobalAssemblyInfo
{
	public const string Major = "2";
	public const string Minor = "20";
	public const string Build = "0";
	public const string MainVersion = Major + "." + Minor;
	public const string FullVersion = Major + "." + Minor + "." + Build + "." + "804";
	public const string Product = "VALNEBEX";
	public const string Description = "Quaneno Integrated Development Environment.";
	public const string Company = "Quaneno Technology Co., Ltd.";
}
