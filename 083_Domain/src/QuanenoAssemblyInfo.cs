internal class QuanenoAssemblyInfo
{
    public const string QuanenoBuild = Quaneno_SVN_Revision.QuanenoBuild;
    public const string QuanenoRevision = Quaneno_SVN_Revision.QuanenoRevision;
    public const string QuanenoBuildVersion = "[Build: " + QuanenoBuild + "." + QuanenoRevision + "]";
    public const string QuanenoProductVersion = GlobalAssemblyInfo.MainVersion + " " + QuanenoBuildVersion;
    public const string QuanenoShortProductName = "Q-Tone " + GlobalAssemblyInfo.MainVersion;
    public const string QuanenoProductName = "Q-Tone " + GlobalAssemblyInfo.MainVersion;
    public const string QuanenoSpecialProductName = "Q-Tone {0} " + GlobalAssemblyInfo.MainVersion;
}
