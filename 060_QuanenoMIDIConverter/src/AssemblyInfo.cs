using System.Reflection;
using System.Runtime.InteropServices;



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
