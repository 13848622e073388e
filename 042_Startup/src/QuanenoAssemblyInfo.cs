internal class QuanenoAssemblyInfo
{
    public const string NyBuild = "250904";

    public const string QuanenoBuild = "0";

    public const string QuanenoRevision = "00";

    public const string QuanenoBuildVersion = "[Build: 250904.00]";

    public const string QuanenoProductVersion = "1.40 [Build: 250904.00]";

    public const string QuanenoProductName = "CALVAVO 1.40";
}
