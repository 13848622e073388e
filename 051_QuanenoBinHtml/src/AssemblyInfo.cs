namespace Quaneno.Bin.Html
{
    using System.Resources;
    using System.Runtime.CompilerServices;

    internal class AssemblyInfo
    {
        public const string Major = "1";
        public const string Minor = "33";
        public const string Build = "0";
        public const string Revision = "32774";
        public const string NugetVersion = "1.33.32774";
        public const string MainVersion = "1.33";       // for human readable only
        public const string FullVersion = "1.33.0.32774"; // for human readable only
        public const string Product = "Quaneno.Bin.Html";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
