internal class GlobalAssemblyInfo
{
    public const string QuanenoBuild = "250909";
    public const string MainVersion = "2.71";
    /// <summary>
    /// Const concatenation yields "[Build: 250909.00]".
    /// </summary>
    public const string QuanenoProductVersion = "[Build: " + QuanenoBuild + ".00]";
    /// <summary>
    /// Yields "NYASM 2.71".
    /// </summary>
    public const string QuanenoProductName = "NYASM " + MainVersion;
}
