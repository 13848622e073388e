using System.Resources;
using System.Runtime.CompilerServices;

/// <summary>
/// Mirrors the build and revision constants in QuanenoAssemblyInfo; keep them matching.
/// </summary>
internal class Quaneno_SVN_Revision {
    public const string QuanenoBuild = "230823";
    public const string QuanenoRevision = "00";
}
