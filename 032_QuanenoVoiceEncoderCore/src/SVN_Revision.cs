/// <summary>
/// Holds the revision as a string constant, equal to GlobalAssemblyInfo.Revision.
/// </summary>
internal class SVN_Revision
{
    public const string Revision = "1898";
}
