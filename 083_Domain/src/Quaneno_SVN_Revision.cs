/// <summary>
/// Joined by QuanenoAssemblyInfo as "[Build: " + QuanenoBuild + "." + QuanenoRevision + "]",
/// which gives "[Build: 241122.00]".
/// </summary>
internal class Quaneno_SVN_Revision
{
    public const string QuanenoBuild = "241122";
    public const string QuanenoRevision = "00";
}
