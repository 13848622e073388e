/// <summary>
/// 記錄Subversion的Revision號碼。
/// </summary>
class SVN_Revision
{
    #region C# Public Constant

    /// <summary>
    /// Subversion的Revision資訊。
    /// </summary>
    public const string Revision = "1823";

    #endregion C# Public Constant
}
