using System;

namespace Quaneno.QSound
{
    class Version
    {
        public const string Major = "1";
        public const string Minor = "70";
        public const string NyBuild = "112514";
        public const string Revision = "00";
        public const string MainVersion = Major + "." + Minor;

        public const string QuanenoMainVersion = Version.Major + "." + Version.Minor;
    }

    class QuanenoAssemblyInfo
    {
        public const string Title = QuanenoProductName;
        public const string Product = "Q-Sound";
        public const string Description = "";
        public const string Company = "Quaneno Technology Co., Ltd.";
        public const string Copyright = "Copyright(c)  2012 Quaneno Technology Co. Ltd.";

        public const string QuanenoProductName = "Q-Sound 1.70";
        public const string QuanenoProductVersion = "1.70";
    }
}
