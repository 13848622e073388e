/// <summary>
/// Compile-time string constants for version and product identity; MainVersion, FullVersion and
/// QuanenoProductName are concatenated from the others, so with these values they read "8.10",
/// "8.10.00.8353" and the Product text followed by " 8.10 Beta".
/// </summary>
internal class GlobalAssemblyInfo
{
    public const string Major = "8";
    public const string Minor = "10";
    public const string QuanenoBuild = "250612";
    public const string QuanenoRevision = "00";
    public const string PeriodOfUse = "Unlimit";
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = MainVersion + ".00." + "8353";
    public const string Product = "Q-Code";
    public const string Description = "Quaneno Integrated Development Environment.";
    public const string Company = "Quaneno Technology Co., Ltd.";
    public const string QuanenoProductName = "Q-Code " + MainVersion + " Beta";
}
