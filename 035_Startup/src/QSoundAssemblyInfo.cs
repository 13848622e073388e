using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// 組件的一般資訊是由下列的屬性集控制。
// 變更這些屬性的值即可修改組件的相關
// 資訊。
[assembly: AssemblyTitle("Q-Sound")]
[assembly: AssemblyDescription("Quaneno Library")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Quaneno Technology Co., Ltd.")]
[assembly: AssemblyProduct("Q-Sound")]
[assembly: AssemblyCopyright("Copyright © Quaneno Technology Co., Ltd. 2009")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]


[ComVisible(false)]
internal class QSoundAssemblyInfo
{
    public const string Major = "2";
    public const string Minor = "10";
    public const string Build = "0";
    public const string Revision = "355";
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

    public const string Product = "Q-Sound";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
