using Quaneno.Core;
using System;

internal class GlobalAssemblyInfo
{
    public const string Major = "2";
    public const string Minor = "71";
    public const string Build = "0";
    public const string QuanenoBuild = "250909";
    public const string QuanenoRevision = "00";


    public static ProductVersion ToProductVersion()
    {
        ProductVersion info = new ProductVersion(Major, Minor, QuanenoBuild, QuanenoRevision);
        if (QuanenoProductName.Contains("Beta"))
        {
            info.ReleaseType = ProductReleaseType.Beta;
        }
        else
        {
            info.ReleaseType = ProductReleaseType.General;
        }
        return info;
    }

    public const string PeriodOfUse = "Unlimit";
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = Major + "." + Minor + "." + Build + ".4617";
    public const string QuanenoProductVersion = "[Build " + QuanenoBuild + "." + QuanenoRevision + "]";
    public const string Product = "NYASM";
    public const string Company = "Example Company";
    public const string Description = "Example Assembler";
    public const string QuanenoShortProductName = Product + " " + MainVersion;
    public const string QuanenoProductName = Product + " " + MainVersion;
}
