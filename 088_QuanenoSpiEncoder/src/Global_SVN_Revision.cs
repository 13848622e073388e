/// <summary>
/// The Globle Assembly Info
/// </summary>
internal class Global_SVN_Revision
{
    /// <summary>
    /// Same values as GlobalAssemblyInfo, repeated as literals rather than referenced.
    /// </summary>
    public const string Revision = "2013";
    public const string Major = "2";
    public const string Minor = "14";
    public const string Build = "00";
};
