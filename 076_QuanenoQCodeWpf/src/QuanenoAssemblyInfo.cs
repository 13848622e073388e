using Quaneno.Core;

namespace Quaneno.QCode.Wpf
{
    /// <summary>
    /// Product name and version of the Q-Code editor, from the numbers of its version file
    /// (GlobalAssemblyInfo.AsmBuildTime.cs, whose global class builds from another part's copy).
    /// </summary>
    internal class QuanenoAssemblyInfo
    {
        const string Major = "8";
        const string Minor = "10";
        const string QuanenoBuild = "250612";
        const string QuanenoRevision = "00";
        const string QuanenoProductName = "Q-Code " + Major + "." + Minor + " Beta";

        public static ProductVersion ToProductVersion()
        {
            ProductVersion productVersion = new ProductVersion(Major, Minor, QuanenoBuild, QuanenoRevision);
            productVersion.ReleaseType = QuanenoProductName.Contains("Beta") ? ProductReleaseType.Beta : ProductReleaseType.Release;
            return productVersion;
        }

        public static string GetProductFullName()
        {
            return QuanenoProductName + " [Build: " + QuanenoBuild + "." + QuanenoRevision + "]";
        }
    }
}
