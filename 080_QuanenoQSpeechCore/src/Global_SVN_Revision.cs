/// <summary>
/// Version parts as string constants, with the same values GlobalAssemblyInfo holds.
/// </summary>
internal class Global_SVN_Revision
{
    public const string Revision = "2937";
    public const string Major = "4";
    public const string Minor = "31";
    public const string Build = "00";
}
