/*
 * Holds the version parts and descriptive strings as compile-time constants. FullVersion composes
 * them as 1.18.0.25392.
 */
using System.Resources;

#pragma warning disable CS1591
internal class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "18";
    public const string Build = "0";
    public const string Revision = "25392";

    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = MainVersion + "." + Build + "." + Revision;
    /// <summary>
    /// NugetVersion leaves out Build, giving 1.18.25392.
    /// </summary>
    public const string NugetVersion = MainVersion + "." + Revision;

    public const string Product = "Quaneno.Bin";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
