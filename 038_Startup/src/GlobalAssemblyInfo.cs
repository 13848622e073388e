/// <summary>
/// 自動化工具使用的全域AssemblyInfo。
/// </summary>
class GlobalAssemblyInfo
{
    /// <summary>
    /// Major版本號碼。
    /// </summary>
    public const string Major = "4";

    /// <summary>
    /// Minor版本號碼。
    /// </summary>
    public const string Minor = "17";

    /// <summary>
    /// Build版本號碼。
    /// </summary>
    public const string Build = "0";

    /// <summary>
    /// Revision號碼。
    /// </summary>
    public const string Revision = SVN_Revision.Revision;

    /// <summary>
    /// 客戶版本的Build編號。
    /// </summary>
    public const string QuanenoBuild = "240221";

    /// <summary>
    /// 客戶版本的Revision編號。
    /// </summary>
    public const string QuanenoRevision = "00";

    /// <summary>
    /// 主要版本號碼(共分[Major].[Minor])，不包括Build與Revision號碼。
    /// </summary>
    public const string MainVersion = Major + "." + Minor;

    /// <summary>
    /// 完整版本號碼(共分[Major].[Minor].[Build].[Revision])。
    /// </summary>
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

    /// <summary>
    /// 產品名稱。
    /// </summary>
    public const string Product = "Voice_Encoder";

    /// <summary>
    /// 描述。
    /// </summary>
    public const string Description = "NY2 / 3 / 4 / 5 / 6 / 7 / 8L & NX1 Voice Encoder & Rehearsal.";

    /// <summary>
    /// 廠商。
    /// </summary>
    public const string Company = "Quaneno Technology Co., Ltd.";
}
