namespace Quaneno.Resources
{
    internal class QuanenoAssemblyInfo
    {
        public const string Product = "Quaneno.Resources";
        public const string Company = "Quaneno Technology Co., Ltd.";
        public const string AssemblyVersion = Major + "." + Minor + "." + Build + "." + Revision;
        public const string QuanenoProductName = "Quaneno.Resources 1.32";
        public const string Major = "1";
        public const string Minor = "32";
        public const string Build = "0";
        public const string Revision = SVN_Revision.Revision;
        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
        public const string NugetVersion = Major + "." + Minor + "." + Revision;
        public const string QuanenoMainVersion = Major + "." + Minor;
        public const string QuanenoFullVersion = Major + "." + Minor + "." + Build + "." + Revision;
    }
}
