class GlobalAssemblyInfo {
    // 身分相關資訊 (不允許更改)
    public const string Major = "2";
    public const string Minor = "71";
    public const string Build = "0";
    public const string QuanenoBuild = "250909";
    public const string QuanenoRevision = "00";
    public const string PeriodOfUse = "Unlimit";

    // 使用者變數
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = MainVersion + "." + Build + ".4617";
    public const string QuanenoProductVersion = "[Build " + QuanenoBuild + "." + QuanenoRevision + "]";
    public const string Product = "NYASM";
    public const string Company = "Quaneno Technology Co., Ltd.";
    public const string Description = "Quaneno Assembler";
    public const string QuanenoShortProductName = Product + " " + MainVersion;
    public const string QuanenoProductName = Product + " " + MainVersion;

    public static Quaneno.Core.ProductVersion ToProductVersion() {
        var productVersion = new Quaneno.Core.ProductVersion(Major, Minor, QuanenoBuild, QuanenoRevision);
        if (QuanenoProductName.Contains("Beta")) {
            productVersion.ReleaseType = Quaneno.Core.ProductReleaseType.Beta;
        }
        else {
            productVersion.ReleaseType = Quaneno.Core.ProductReleaseType.Official;
        }
        return productVersion;
    }
}
