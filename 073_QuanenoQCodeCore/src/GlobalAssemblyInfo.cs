using System.Reflection;

[assembly: AssemblyCompany("Quaneno Technology Co., Ltd.")]
[assembly: AssemblyProduct("Q-Code")]
[assembly: AssemblyDescription(
    "Quaneno Integrated Development Environment.")]

[assembly: AssemblyVersion(
    "8.10.00.8353")]

internal class GlobalAssemblyInfo
{
    public const string Major = "8";
    public const string Minor = "10";
    public const string QuanenoBuild = "250612";
    public const string QuanenoRevision = "00";
    public const string PeriodOfUse = "Unlimit";
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = MainVersion + "." + QuanenoRevision + ".8353";
    public const string Product = "Q-Code";
    public const string Description = "Quaneno Integrated Development Environment.";
    public const string Company = "Quaneno Technology Co., Ltd.";
    public const string QuanenoProductName = Product + " " + MainVersion +
            " Beta";
}
