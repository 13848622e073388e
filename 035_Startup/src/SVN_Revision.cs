/*
 * Sets the assembly version and keeps revision and build constants.
 */
using System.Reflection;

[assembly: AssemblyVersion(QSoundAssemblyInfo.FullVersion)]

internal class SVN_Revision
{
    public const string Revision = "355";
    public const string QuanenoBuild = "220823";
}
