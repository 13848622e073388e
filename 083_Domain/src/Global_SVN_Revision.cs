/// <summary>
/// Holds revision 1549 and version parts 1, 80, 00 as constants.
/// </summary>
internal class Global_SVN_Revision
{
    public const string Revision = "1549";
    public const string Major = "1";
    public const string Minor = "80";
    public const string Build = "00";
}
