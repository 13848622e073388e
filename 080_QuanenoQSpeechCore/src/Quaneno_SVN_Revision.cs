internal class Quaneno_SVN_Revision
{
    /// <summary>
    /// Becomes part of QuanenoBuildVersion, e.g. "[Build: 250828.00]".
    /// </summary>
    public const string QuanenoBuild = "250828";
    public const string QuanenoRevision = "00";
}
