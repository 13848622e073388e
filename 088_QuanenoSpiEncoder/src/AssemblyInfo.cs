namespace Quaneno.SpiEncoder
{
    internal class AssemblyInfo
    {
        public const string Major = "1";
        public const string Minor = "00";
        public const string Build = "0";
        public const string Revision = "2013";
        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = MainVersion + "." + Build + "." + Revision;
        public const string Product = "Quaneno.SpiEncoder";
        public const string Description = "Quaneno SPI_Encoder Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
