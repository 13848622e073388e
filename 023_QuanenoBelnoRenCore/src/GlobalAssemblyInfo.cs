/// <summary>
/// Version and product strings shared by assembly attributes; FullVersion here is "3.20.0.1614".
/// </summary>
internal class GlobalAssemblyInfo
{
    public const string Major = "3";
    public const string Minor = "20";
    public const string Build = "0";
    public const string Revision = "1614";
    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = MainVersion + "." + Build + "." + Revision;
    public const string Product = "NY8 Code Converter";
    public const string Description = "Easy 8-bit MCU Code Converter.";
    public const string Company = "Sample Chip Works Ltd.";
}
