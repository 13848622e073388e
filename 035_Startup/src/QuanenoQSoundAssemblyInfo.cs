using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComVisible(false)]
internal class QuanenoQSoundAssemblyInfo
{
    public const string QuanenoBuild = "220823";
    public const string QuanenoRevision = "00";

    public const string QuanenoPackageName = "Q-Sound " + QSoundAssemblyInfo.MainVersion +
                                             " [Build: " + QuanenoBuild + "." + QuanenoRevision + "]";
    public const string QuanenoProductVersion = QSoundAssemblyInfo.MainVersion + " [Build: " + QuanenoBuild + "." + QuanenoRevision + "]";

    public const string QuanenoShortProductName = "Q-Sound " + QSoundAssemblyInfo.MainVersion;
    public const string QuanenoProductName = "Q-Sound " + QSoundAssemblyInfo.MainVersion;
    public const string QuanenoSpecialProductName = "Q-Sound " + QSoundAssemblyInfo.MainVersion;
    
}
