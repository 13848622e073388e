using System.Reflection;
using Quaneno.Core;

[assembly: AssemblyVersion(GlobalAssemblyInfo.MainVersion + "." + GlobalAssemblyInfo.Build + "." + GlobalAssemblyInfo.Revision)]
[assembly: AssemblyFileVersion(GlobalAssemblyInfo.MainVersion + "." + GlobalAssemblyInfo.Build + "." + GlobalAssemblyInfo.Revision)]
[assembly: AssemblyProduct(GlobalAssemblyInfo.Product)]
[assembly: AssemblyTitle(GlobalAssemblyInfo.Product)]
[assembly: AssemblyDescription(GlobalAssemblyInfo.Description)]
[assembly: AssemblyCompany(GlobalAssemblyInfo.Company)]
[assembly: AssemblyCopyright("Copyright © 2025 Quaneno Technology Co., Ltd.")]
[assembly: AssemblyTrademark("QUANENO")]
// The About dialog and Check for Updates read the product name, version and copyright from the
// entry assembly; the build is the one of QuanenoBuildVersion, the year that of the copyright.
[assembly: QuanenoProductName(QuanenoAssemblyInfo.QuanenoProductName)]
[assembly: QuanenoProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, QuanenoAssemblyInfo.NyBuild, QuanenoAssemblyInfo.QuanenoRevision)]
[assembly: QuanenoCopyright("2025")]


internal class GlobalAssemblyInfo
{
	public const string Major = "1";
	public const string Minor = "40";
	public const string Build = "0";
	public const string Revision = "141";
	public const string MainVersion = Major + "." + Minor;
	public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

	public const string Product = "CALVAVO";
	public const string Description = "";
	public const string Company = "Quaneno Technology Co., Ltd.";
}
