using Quaneno.Core;

class GlobalAssemblyInfo
{
    public const string Major = "2";

    public const string Minor = "71";

    public const string Build = "0";

    public const string QuanenoBuild = "250909";

    public const string QuanenoRevision = "00";

    public const string PeriodOfUse = "Unlimit";

    public const string MainVersion = Major + "." + Minor;

    public const string FullVersion = "2.71.0.4617";

    public const string QuanenoProductVersion = "[Build " + QuanenoBuild + "." + QuanenoRevision + "]";

    public const string Product = "ZENNONIX";
    
    public const string Company = "Quaneno Technology Co., Ltd.";

    public const string Description = "Quaneno Assembler";

    public const string QuanenoShortProductName = Product + " " + MainVersion;

    public const string QuanenoProductName = Product + " " + MainVersion;



    public static ProductVersion ToProductVersion()
    {
        ProductVersion result = new ProductVersion(Major,  Minor, QuanenoBuild, QuanenoRevision);
        if (QuanenoProductName.Contains("Beta"))
        {
            result.ReleaseType = ProductReleaseType.Beta;
        }
        else
        {
            result.ReleaseType = ProductReleaseType.Release;
        }
        return result;
    }
}
