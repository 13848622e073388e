internal class QuanenoAssemblyInfo
{
    public const string QuanenoBuild = "250822";
    public const string QuanenoRevision = "00";
    public const string QuanenoBuildVersion = "[Build: 250822.00]";
    public const string QuanenoProductVersion = "2.39 [Build: 250822.00]";
    public const string QuanenoShortProductName = "OTP_Writing-Times 2.39";
    public const string QuanenoProductName = "OTP_Writing-Times 2.39";
}
