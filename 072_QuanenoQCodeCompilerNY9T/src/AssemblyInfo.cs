using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T;


namespace Quaneno.QCode.Compiler.NY9T
{
    #region QuanenoVersion
    class QuanenoVersion
    {
        public const string Major = "1";
        public const string Minor = "32";
        public const string Build = "0";
        public const string Revision = "32323";

        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
        public const string NugetVersion = Major + "." + Minor + "." + Revision;

        public const string QuanenoMainVersion = MainVersion;
        public const string QuanenoFullVersion = FullVersion;

    }
    #endregion QuanenoVersion

    #region QuanenoAssemblyInfo

    class QuanenoAssemblyInfo
    {
        public const string Title = "Quaneno.QCode.Compiler.NY9T";
        public const string Product = "Quaneno.QCode.Compiler.NY9T"; 
        public const string Description = "QCode.Compiler plugin for NY9T series";
        public const string Company = "Quaneno Technology Co., Ltd.";
        public const string AssemblyVersion = QuanenoVersion.FullVersion;

        public const string QuanenoProductName = Product+" "+QuanenoVersion.MainVersion;
        public const string QuanenoProductVersion = QuanenoVersion.FullVersion;


    }
    #endregion QuanenoAssemblyInfo
}
