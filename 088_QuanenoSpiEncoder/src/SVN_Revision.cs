/// <summary>
/// The Globle Assembly Info
/// </summary>
internal class SVN_Revision
{
    /// <summary>
    /// Becomes the fourth version part, giving assembly version 1.0.0.2013.
    /// </summary>
    public const string Revision = "2013";
};
