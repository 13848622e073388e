/// <summary>
/// Same build and revision as the QuanenoAssemblyInfo version strings.
/// </summary>
internal class Quaneno_SVN_Revision
{
    public const string QuanenoBuild = "250828";
    public const string QuanenoRevision = "00";
}
