using System.Resources;
using System.Windows;

internal class QuanenoAssemblyInfo {
    public const string QuanenoBuild = "230823";
    public const string QuanenoRevision = "00";
    public const string QuanenoBuildVersion = "[Build: " + QuanenoBuild + "." + QuanenoRevision + "]";
    public const string QuanenoProductVersion = GlobalAssemblyInfo.MainVersion + " " + QuanenoBuildVersion;
    public const string QuanenoShortProductName = "Q-Tone" + " " + GlobalAssemblyInfo.MainVersion;
    public const string QuanenoProductName = "Q-Tone" + " " + GlobalAssemblyInfo.MainVersion;
    public const string QuanenoSpecialProductName = "Q-Tone" + " " + "{0}" + " " + GlobalAssemblyInfo.MainVersion;
}
