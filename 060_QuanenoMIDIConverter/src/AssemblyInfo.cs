using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Quaneno.MIDIConverter.NY2; Quaneno Library")]
[assembly: AssemblyDescription("Quaneno Library")]
[assembly: AssemblyCompany("Quaneno Technology Co., Ltd.")]
[assembly: AssemblyProduct("Quaneno.MIDIConverter.NY2")]
[assembly: AssemblyCopyright("Copyright ©  2013")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]

[assembly: AssemblyVersion("1.3.0.32634")]
[assembly: AssemblyFileVersion("1.3.0.32634")]

/// <summary>
/// Build the version number of assembly
/// <para>"1.03.0.32634", in location "20170707-00/SourceCode/MIDIConverter_NY2"</para>
/// <para>"Current Revision: 32634, Current Path : 20170707-00/SourceCode/MIDIConverter_NY2"</para>
/// <para>"$Revision: 32634 $, $URL: 20170707-00/SourceCode/MIDIConverter_NY2/AssemblyInfo.cs $"</para>
/// </summary>
internal class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "03";
    public const string Build = "0";
    public const string Revision = "32634";

    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = MainVersion + "." + Build + "." + Revision;
    public const string Product = "Quaneno.MIDIConverter.NY2";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
