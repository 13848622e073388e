using System.Runtime.CompilerServices;

// Version information for an assembly consists of the following four values:
//
//      Major.Minor.Build.Revision

namespace Quaneno.Action
{
    internal class AssemblyInfo
    {
        public const string Major = "1";
        public const string Minor = "45";
        public const string Build = "0";
        public const string Revision = "32686";

        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = MainVersion + "." + Build + "." + Revision;
        public const string NugetVersion = MainVersion + "." + Revision;

        public const string Product = "Quaneno.Action";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
