internal class GlobalAssemblyInfo
{
    public const string Major = "4";
    public const string Minor = "17";
    public const string Build = "0";
    public const string Revision = "1898";
    public const string QuanenoBuild = "240221";
    public const string QuanenoRevision = "00";
    public const string MainVersion = "4.17";
    public const string FullVersion = "4.17.0.1898";
    public const string Product = "Voice_Encoder";
    public const string Description = "NY2 / 3 / 4 / 5 / 6 / 7 / 8L & NX1 Voice Encoder & Rehearsal.";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
