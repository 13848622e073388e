internal class AssemblyInfo
{
    public const string Major = "1";
    public const string Minor = "00";
    public const string Build = "0";
    public const string Revision = "802";
    public const string MainVersion = "1.00";
    public const string FullVersion = "1.00.0.802";
    public const string Title = "Quaneno.Mp3Like.Core";
    public const string Product = "Quaneno.Mp3Like.Core";
    public const string Description = "Quaneno Library";
    public const string Company = "Quaneno Technology Co., Ltd.";
    public const string Copyright = "Copyright (c) Quaneno 2018";
}
