using System;

class QuanenoAssemblyInfo
{
    public const String QuanenoBuild    = "230901";
    public const String QuanenoRevision = "00";

    public const String QuanenoBuildVersion   = "[Build: " + QuanenoAssemblyInfo.QuanenoBuild + "." + QuanenoAssemblyInfo.QuanenoRevision + "]";
    public const String QuanenoProductVersion = GlobalAssemblyInfo.MainVersion + " [Build: " + QuanenoAssemblyInfo.QuanenoBuild + "." + QuanenoAssemblyInfo.QuanenoRevision + "]";
    public const String QuanenoProductName    = GlobalAssemblyInfo.Product + " " + GlobalAssemblyInfo.MainVersion;
}
