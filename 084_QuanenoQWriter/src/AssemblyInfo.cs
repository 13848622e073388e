using System;
using System.Reflection;

[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyFile("")]
/// <summary>
/// AssemblyInfo definition.
/// </summary>
internal class AssemblyInfo
{
	public const String Major = "1";
	public const String Minor = "00";
	public const String Build = "0";
	public const String Revision = "4277";
	public const String MainVersion = "1.00";
	public const String FullVersion = "1.00.0.4277";
	public const String Product = "Quaneno.QWriter.Core";
	public const String Description = "Quaneno Q-Writer Library";
	public const String Company = "Quaneno Technology Co., Ltd.";
}
