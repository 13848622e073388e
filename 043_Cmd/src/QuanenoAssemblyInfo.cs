using System.Runtime.CompilerServices;

class QuanenoAssemblyInfo
{
    public const string QuanenoBuild = "112715";

    public const string QuanenoRevision = "00";

    public const string QuanenoProductVersion = "1.94 [Build: 112715.00]";

    public const string QuanenoShortProductName = "SelsaNo 1.94";

    public const string QuanenoProductName = "SelsaNo 1.94";
}
