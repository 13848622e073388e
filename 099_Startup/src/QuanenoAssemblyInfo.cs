internal class QuanenoAssemblyInfo
{
    public const string QuanenoBuild = "250828";
    public const string QuanenoRevision = "00";

    public const string QuanenoBuildVersion = "[Build: 250828.00]";
    public const string QuanenoProductVersion = "2.14 [Build: 250828.00]";

    public const string QuanenoShortProductName = "SPI_Encoder 2.14";
    public const string QuanenoProductName = "SPI_Encoder 2.14";
}
