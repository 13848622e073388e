namespace Quaneno.Audio.Gui
{
    class AssemblyInfo
    {
        public const string Major = "1";
        public const string Minor = "33";
        public const string Build = "0";
        public const string Revision = "32832";

        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = MainVersion + "." + Build + "." + Revision;
        public const string NugetVersion = MainVersion + "." + Revision;

        public const string Product = "Quaneno.Audio.Gui";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
