/// <summary>
/// Holds the source revision number as a compile-time string constant.
/// </summary>
internal class SVN_Revision
{
    public const string Revision = "32634";
}
