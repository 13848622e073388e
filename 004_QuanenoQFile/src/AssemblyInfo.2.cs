[assembly: System.Reflection.AssemblyVersionAttribute("1.00.0.8820")]
[assembly: System.CLSCompliantAttribute(false)]
[assembly: System.Runtime.InteropServices.ComVisibleAttribute(false)]
[assembly: System.Reflection.AssemblyCompanyAttribute("Quaneno Technology Co., Ltd.")]
[assembly: System.Reflection.AssemblyDescriptionAttribute("Quaneno Library")]
[assembly: System.Reflection.AssemblyFileVersionAttribute("1.00.0.8820")]
[assembly: System.Reflection.AssemblyProductAttribute("Quaneno.QFile")]
[assembly: System.Reflection.AssemblyTitleAttribute("Quaneno.QFile")]

internal class AssemblyInfo {
    public const string Major = "1";
    public const string Minor = "00";
    public const string Build = "0";
    public const string Revision = "8820";
    public const string MainVersion = "1.00";
    public const string FullVersion = "1.00.0.8820";
    public const string Product = "Quaneno.QFile";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
