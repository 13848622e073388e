/// <summary> 自動產生檔案，請勿直接修改.
/// Auto generated file, do not modify directly.
/// </summary>
internal class GlobalAssemblyInfo
{
    /// <summary>主版本號.
    /// Major version number.
    /// </summary>
    public const string Major = "1";

    /// <summary>次版本號.
    /// Secondary version number.
    /// </summary>
    public const string Minor = "40";

    /// <summary>編譯版本號.
    /// Compile version number.
    /// </summary>
    public const string Build = "0";

    /// <summary>軍次版本號.
    /// Revision number.
    /// </summary>
    public const string Revision = "141";

    /// <summary>主要版本號.
    /// Main version number.
    /// </summary>
    public const string MainVersion = Major + "." + Minor;

    /// <summary>全部版本號.
    /// All version numbers.
    /// </summary>
    public const string FullVersion = MainVersion + "." + Build + "." + Revision;

    /// <summary>產品名稱.
    /// Product Name.
    /// </summary>
    public const string Product = "CALVAVO";

    /// <summary>產品說明.
    /// Product description.
    /// </summary>
    public const string Description = "";

    /// <summary>設計公司.
    /// Design Company.
    /// </summary>
    public const string Company = "Quaneno Technology Co., Ltd.";
}
