using System.CodeDom.Compiler;

/// <summary>
/// global information for AutoUpdate
/// </summary>
class GlobalAssemblyInfo
{
	public const string Major = "1";
	public const string Minor = "54";
	public const string Build = "0";
	public const string Revision = "747";
	public const string MainVersion = Major + "." + Minor;
	public const string FullVersion = MainVersion + "." + Build + "." + Revision;
	public const string Product = "AutoUpdate";
	public const string Description = "";
	public const string Company = "Quaneno Technology Co., Ltd.";
}
