using System;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.QFan.Wpf
{
    internal class QuanenoAssemblyInfo
    {
        public static ProductVersion ToProductVersion()
        {
            ProductVersion productVersion = new ProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, GlobalAssemblyInfo.QuanenoBuild, GlobalAssemblyInfo.QuanenoRevision);

            if (GlobalAssemblyInfo.QuanenoProductName.Contains("Beta"))
            {
                productVersion.ReleaseType = ProductReleaseType.Beta;
            }
            else
            {
                productVersion.ReleaseType = ProductReleaseType.Release;
            }
            return productVersion;
        }

        public static string GetProductFullName()
        {
            return string.Format(GlobalAssemblyInfo.QuanenoProductName + " [Build: " + GlobalAssemblyInfo.QuanenoBuild + "." + GlobalAssemblyInfo.QuanenoRevision + "]", new object[0]);
        }
    }
}
