namespace Quaneno.Core
{
    class AssemblyInfo
    {
        public const string Major = "1";
        public const string Minor = "33";
        public const string Build = "0";
        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = MainVersion + "." + Build + "." + SVN_Revision.Revision;
        public const string NugetVersion = MainVersion + "." + SVN_Revision.Revision;

        /// <summary>
        ///     Name and desc for assembly
        /// </summary>
        public const string Product = "Quaneno.Core";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
    class SVN_Revision
    {
        public const string Revision = "32950";
        public const string BuildDate = "250911";
    }
}
