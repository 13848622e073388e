/// <summary>
/// Holds one revision string, which differs from Global_SVN_Revision.Revision.
/// </summary>
internal class SVN_Revision
{
    public const string Revision = "1989";
}
