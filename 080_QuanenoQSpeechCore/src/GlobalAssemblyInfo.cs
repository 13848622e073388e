internal class GlobalAssemblyInfo
{
    public const string Major = "4";
    public const string Minor = "31";
    public const string Build = "00";
    public const string Revision = "2937";
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
    public const string Product = "Q-Speech";

    public const string Description = "Easy Speech Synthesizer Programmer";

    public const string Company = "Quaneno Technology Co., Ltd.";
}
