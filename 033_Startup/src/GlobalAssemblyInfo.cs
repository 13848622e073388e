internal class GlobalAssemblyInfo
{
    public const string Major = "2";
    public const string Minor = "39";
    public const string Build = "0";
    public const string Revision = "785";
    public const string MainVersion = "2.39";
    public const string FullVersion = "2.39.0.785";
    public const string Product = "OTP_Writing-Times";
    public const string Description = "Tool of Limitting Writing Times for .bin files.";
    public const string Company = "Quaneno Technology Co., Ltd.";
}
