/// <summary>
/// Compile-time string constants giving the library's version parts, full version, product and
/// description texts, with the revision repeated in a second class.
/// </summary>
internal class AssemblyInfo
{
	public const string Major = "1";
	public const string Minor = "00";
	public const string Build = "0";
	public const string Revision = "784";
	public const string MainVersion = "1.00";
	public const string FullVersion = "1.00.0.784";
	public const string Product = "Quaneno.OTP_Writing-Times.Core";
	public const string Description = "Quaneno OTP_Writing-Times Library";
	public const string Company = "Quaneno Technology Co., Ltd.";
}

internal class SVN_Revision
{
	public const string Revision = "784";
}
