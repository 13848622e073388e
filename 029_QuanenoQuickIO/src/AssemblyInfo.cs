using System;

namespace Quaneno.Quick_IO
{
    internal class AssemblyInfo
    {
        public const String Major = "1";
        public const String Minor = "00";
        public const String Build = "0";
        public const String Revision = "728";
        public const String MainVersion = Major + "." + Minor;
        public const String FullVersion = MainVersion + "." + Build + "." + Revision;

        public const String Product = "Quaneno.Quick-IO";
        public const String Description = "Quaneno Quick-IO Library";
        public const String Company = "Quaneno Technology Co., Ltd.";

        public AssemblyInfo() { }
    }
}
