namespace Quaneno.QSound
{
    class QSoundAssemblyInfo
    {
        public const string Major = "2";
        public const string Minor = "20";
        public const string Build = "0";
        public const string Revision = "381";
        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
        public const string Product = "Q-Sound";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
    class QuanenoQSoundAssemblyInfo
    {
        public const string QuanenoBuild = "250904";
        public const string QuanenoRevision = "00";
        public const string QuanenoPackageName = "Q-Sound 2.20 [Build: 250904.00]";
        public const string QuanenoProductVersion = "2.20 [Build: 250904.00]";
        public const string QuanenoShortProductName = "Q-Sound 2.20";
        public const string QuanenoProductName = "Q-Sound 2.20";
        public const string QuanenoSpecialProductName = "Q-Sound 2.20";
    }
    class SVN_Revision
    {
        public const string Revision = "381";
        public const string QuanenoBuild = "250904";
    }
}
