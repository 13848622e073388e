/// <summary>
/// String constants for the revision and for the major, minor and build version parts.
/// </summary>
internal class Global_SVN_Revision
{
    public const string Revision = "2013";
    public const string Major = "2";
    public const string Minor = "14";
    public const string Build = "00";
}
