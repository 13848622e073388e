using System.Security;

/// <summary>
/// バージョン情報
/// </summary>
internal class AssemblyInfo
{
	public const string Major = "1";
	public const string Minor = "00";
	public const string Build = "0";
	public const string Revision = "8362";
	public const string MainVersion = Major + "." + Minor;	// メインバージョン
	public const string FullVersion = MainVersion + "." + Build + "." + Revision;
	public const string Product = "Quaneno.Tools";
	public const string Description = "Quaneno Library";
	public const string Company = "Quaneno Technology Co., Ltd.";
}
