/*
 * Holds version parts as string constants whose values equal those in GlobalAssemblyInfo.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;

internal class Global_SVN_Revision {
    public const string Revision = "1523";
    public const string Major = "1";
    public const string Minor = "78";
    public const string Build = "00";
}
