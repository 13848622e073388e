using System.Reflection;


internal class AssemblyInfo
{
    public const string Major = "2";
    public const string Minor = "02";
    public const string Build = "0";
    public const string Revision = "32634";
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
    public const string Product = "Quaneno.Web";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
