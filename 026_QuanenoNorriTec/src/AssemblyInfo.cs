/// <summary>
/// Version strings are plain constants and are not derived from one another, so MainVersion and
/// FullVersion must be edited by hand to match Major, Minor, Build and Revision.
/// </summary>
internal class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "76";
    public const string Build = "0";
    public const string Revision = "1806";
    public const string NyBuild = "230823";
    public const string NyRevision = "00";
    public const string MainVersion = "1.76";
    public const string FullVersion = "1.76.0.1806";

    public const string Product = @"Q-Light 1.76";
    public const string Description = @"Quaneno Q-Light";
    public const string Company = @"Quaneno Technology Co., Ltd.";
    public const string NyBuildDate = "[Build 230823.00]";
    /// <summary>
    /// Built at compile time as MainVersion, a space and NyBuildDate, so it follows any edit to
    /// either of those.
    /// </summary>
    public const string NyBuildVersion = MainVersion + " " + NyBuildDate;
    /// <summary>
    /// Same pattern as above, with Product in place of MainVersion.
    /// </summary>
    public const string NyFullBuildVersion = Product + " " + NyBuildDate;
    public const string QuanenoProductName = Product;

}
