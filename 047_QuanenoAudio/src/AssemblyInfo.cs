#region [ AssemblyInfo ]

/// <summary>
/// 程序集属性。
/// </summary>
internal class AssemblyInfo
{
    #region === 版本 ===

    /// <summary>
    /// 主版本
    /// </summary>
    public const string Major = "3";
    /// <summary>
    /// 次版本
    /// </summary>
    public const string Minor = "01";
    /// <summary>
    /// 生成号
    /// </summary>
    public const string Build = "0";
    /// <summary>
    /// 修订号
    /// </summary>
    public const string Revision = "8901";

    /// <summary>
    /// 主版本信息
    /// </summary>
    public const string MainVersion = Major + "." + Minor;         // X.Y

    /// <summary>
    /// 完整版本信息
    /// </summary>
    public const string FullVersion = MainVersion + "." + Build + "." + Revision; // X.Y.W.Z

    #endregion === 版本 ===

    #region === 程序文件属性 ===

    /// <summary>
    /// Product (产品信息)
    /// </summary>
    public const string Product = "Quaneno.Audio";
    /// <summary>
    /// Description (描述信息)
    /// </summary>
    public const string Description = "Quaneno Library";
    /// <summary>
    /// Company (公司名称)
    /// </summary>
    public const string Company = "Quaneno Technology Co., Ltd.";

    #endregion === 程序文件属性 ===
}

#endregion [ AssemblyInfo ]
