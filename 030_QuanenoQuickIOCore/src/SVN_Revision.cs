/// <summary>
/// 共用的版本控制修訂資訊
/// </summary>
internal class Global_SVN_Revision
{
    /// <summary>
    /// Version parts are kept as strings; Revision and QuanenoBuild match the values in the other
    /// assembly info classes.
    /// </summary>
    public const string Major = "3";
    public const string Minor = "01";
    public const string Build = "00";
    public const string QuanenoBuild = "230901";
    public const string Revision = "728";
}

/// <summary>
/// 版本控制修訂資訊
/// </summary>
internal class SVN_Revision
{
    public const string Revision = "728";
}
