/// <summary>
/// 客戶版本使用的AssemblyInfo。(若該專案的Product Name和客戶版本名稱不一致，才使用這裡的資訊)
/// </summary>
class QuanenoAssemblyInfo
{
    #region C# Public Constant

    /// <summary>
    /// 客戶版本的Build編號。
    /// </summary>
    public const string QuanenoBuild = GlobalAssemblyInfo.QuanenoBuild;

    /// <summary>
    /// 客戶版本的Revision編號。
    /// </summary>
    public const string QuanenoRevision = GlobalAssemblyInfo.QuanenoRevision;

    /// <summary>
    /// 客戶版本的Build資訊(組合)。
    /// </summary>
    public const string QuanenoBuildVersion = "[Build: " + QuanenoBuild + "." + QuanenoRevision + "]";

    /// <summary>
    /// 客戶版本的Product Version (PC Software視窗中的Title)。
    /// </summary>
    public const string QuanenoProductVersion = GlobalAssemblyInfo.MainVersion + " " + QuanenoBuildVersion;

    /// <summary>
    /// 客戶版本的Product Name。
    /// </summary>
    public const string QuanenoProductName = GlobalAssemblyInfo.Product + " " + GlobalAssemblyInfo.MainVersion;

    #endregion C# Public Constant
}
