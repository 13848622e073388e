/*
 * Collects version constants from the two shared version classes in one place; only Build is set
 * here.
 */
using System;

internal static class Global_SVN_Revision
{
    public const String Major = global::GlobalAssemblyInfo.Major;
    public const String Minor = global::GlobalAssemblyInfo.Minor;
    public const String Build = "00";
    public const String QuanenoBuild = global::QuanenoAssemblyInfo.QuanenoBuild;
    public const String Revision = global::GlobalAssemblyInfo.Revision;
}
