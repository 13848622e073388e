internal class QuanenoAssemblyInfo
{
    public const string QuanenoBuild = "112715";
    public const string QuanenoRevision = "00";
    public const string QuanenoProductVersion = "1.94 [Build: 112715.00]";
    public const string QuanenoShortProductName = "CysaRa 1.94";
    public const string QuanenoProductName = "CysaRa 1.94";
}
