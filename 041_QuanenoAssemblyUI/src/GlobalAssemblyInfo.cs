[assembly: System.Reflection.AssemblyCompany("Quaneno Technology Co., Ltd.")]
[assembly: System.Reflection.AssemblyCopyright("Copyright © 2004-2025 Quaneno Technology Co., Ltd.")]
[assembly: System.Reflection.AssemblyDescription("Quaneno Assembler")]
[assembly: System.Reflection.AssemblyFileVersion("2.71.0250909.00")]
[assembly: System.Reflection.AssemblyProduct("ZENNONIX 2.71")]
[assembly: System.Reflection.AssemblyVersion("2.71.0.4617")]

internal class GlobalAssemblyInfo
{
	public const string Major = "2";

	public const string Minor = "71";

	public const string Build = "0";

	public const string QuanenoBuild = "250909";

	public const string QuanenoRevision = "00";

	public const string PeriodOfUse = "Unlimit";

	public const string MainVersion = "2.71";

	public const string FullVersion = "2.71.0.4617";

	public const string QuanenoProductVersion = "[Build 250909.00]";

	public const string Product = "ZENNONIX";

	public const string Company = "Quaneno Technology Co., Ltd.";

	public const string Description = "Quaneno Assembler";

	public const string QuanenoShortProductName = "ZENNONIX 2.71";

	public const string QuanenoProductName = "ZENNONIX 2.71";

	public static Quaneno.Core.ProductVersion ToProductVersion()
	{
		Quaneno.Core.ProductVersion productVersion = new Quaneno.Core.ProductVersion("2", GlobalAssemblyInfo.Minor, GlobalAssemblyInfo.QuanenoBuild, GlobalAssemblyInfo.QuanenoRevision);
		productVersion.ReleaseType = (("ZENNONIX 2.71".Contains("Beta")) ? Quaneno.Core.ProductReleaseType.Beta : Quaneno.Core.ProductReleaseType.Release);
		return productVersion;
	}
}
