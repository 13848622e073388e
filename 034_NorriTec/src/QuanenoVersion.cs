// QuanenoVersion.cs

internal class QuanenoVersion
{
    public const string Major          = "1";
    public const string Minor          = "76";
    public const string Build          = "0";
    public const string Revision       = "1806";
    public const string NyBuild        = "230823";
    public const string NyRevision     = "00";
    // 
    // Dependent
    // 
    public const string MainVersion         = Major + "." + Minor;
    /// <summary>
    /// Yields "1.76.0.1806", which should match the literal AssemblyVersion in
    /// QuanenoAssemblyInfo; change both together.
    /// </summary>
    public const string FullVersion         = MainVersion + "." + Build + "." + Revision;
    public const string QuanenoMainVersion  = Major + "." + Minor;
    /// <summary>
    /// Yields "[Build 230823.00]"; QuanenoFullVersion then reads "1.76 [Build 230823.00]".
    /// </summary>
    public const string QuanenoBuildVersion = "[Build " + NyBuild + "." + NyRevision + "]";
    public const string QuanenoFullVersion  = QuanenoMainVersion + " " + QuanenoBuildVersion;
}
