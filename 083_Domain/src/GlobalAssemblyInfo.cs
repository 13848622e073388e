internal class GlobalAssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "80";
    public const string Build = "00";
    public const string Revision = "1549";

    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

    public const string Product = "Q-Tone";
    public const string Description = "Easy Tone Synthesizer Programmer";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
