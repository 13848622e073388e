/// <summary>
/// Holds compile-time version and product constants; the version strings are built by
/// concatenation, so NugetVersion is "1.18.25251" (Build is skipped), MainVersion "1.18" and
/// FullVersion "1.18.0.25251".
/// </summary>
internal class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "18";
    public const string Build = "0";
    public const string Revision = "25251";

    public const string NugetVersion = Major + "." + Minor + "." + Revision;
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

    public const string Product = "Quaneno.Bin.Html";
    public const string Description = "Quaneno Library";
    public const string Company = @"Quaneno Technology Co., Ltd.";
}
