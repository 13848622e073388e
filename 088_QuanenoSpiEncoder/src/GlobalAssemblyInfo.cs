using System.Reflection;
using System.Windows;
using System.Windows.Threading;

/// <summary>
/// The Globle Assembly Info
/// </summary>
internal class GlobalAssemblyInfo
{
    public const string Major = "2";
    public const string Minor = "14";
    public const string Build = "00";
    public const string Revision = "2013";

    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = MainVersion + "." + Build + "." + Revision;
    public const string Product = "SPI_Encoder";
    public const string Description = "NY6 / 7 / 8L & NX1 SPI_Encoder & Rehearsal.";
    public const string Company = "Quaneno Technology Co., Ltd.";
};
