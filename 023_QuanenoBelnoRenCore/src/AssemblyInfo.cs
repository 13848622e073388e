namespace Quaneno.BelnoRen.Core
{
    class AssemblyInfo
    {
        public const string Major = "1";
        public const string Minor = "00";
        public const string Build = "0";
        public const string Revision = "1606";

        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = MainVersion + "." + Build + "." + Revision;

        public const string Product = "Quaneno.BelnoRen.Core";
        public const string Description = "Quaneno BelnoRen Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
