internal class QuanenoAssemblyInfo {

    /// <summary>
    /// Quaneno version number
    /// </summary>
    public const string QuanenoBuild = "250911";

    /// <summary>
    /// Quaneno version number
    /// </summary>
    public const string QuanenoRevision = "00";

    /// <summary>
    /// Quaneno build date version
    /// </summary>
    public const string QuanenoProductBuildDate = "[Build: " + QuanenoBuild + "." + QuanenoRevision + "]";

    /// <summary>
    /// Product version
    /// </summary>
    public const string QuanenoProductVersion = GlobalAssemblyInfo.MainVersion + " " + QuanenoProductBuildDate;

    /// <summary>
    /// Product short name
    /// </summary>
    public const string QuanenoShortProductName = GlobalAssemblyInfo.Product + " " + GlobalAssemblyInfo.MainVersion;

    /// <summary>
    /// Product year name
    /// </summary>
    public const string QuanenoProductName = GlobalAssemblyInfo.Product + " " + GlobalAssemblyInfo.MainVersion;

    /// <summary>
    /// Product full name
    /// </summary>
    public const string QuanenoProductWholeName = GlobalAssemblyInfo.Product + " " + GlobalAssemblyInfo.MainVersion + " " + QuanenoProductBuildDate;
    
}
