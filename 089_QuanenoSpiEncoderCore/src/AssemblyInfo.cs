using System.Runtime.CompilerServices;

internal class GlobalAssemblyInfo
{
    public const string Major = "2";
    public const string Minor = "14";
    public const string Build = "00";
    public const string Revision = "2013";
    public const string MainVersion = "2.14";
    public const string FullVersion = "2.14.00.2013";

    public const string Product = "SPI_Encoder";
    public const string Description = "NY6 / 7 / 8L & NX1 SPI_Encoder & Rehearsal.";
    public const string Company = "Quaneno Technology Co., Ltd.";
}

internal class Global_SVN_Revision
{
    public const string Revision = "2013";
    public const string Major = "2";
    public const string Minor = "14";
    public const string Build = "00";
}

internal class Quaneno_SVN_Revision
{
    public const string QuanenoBuild = "250828";
    public const string QuanenoRevision = "00";
}
