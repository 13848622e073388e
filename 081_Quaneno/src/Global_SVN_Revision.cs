 // File: Global_SVN_Revision.cs 
// Auto-generated file. Do not modify. 

class Global_SVN_Revision
{
    /// <summary>
    /// Must match the Revision and version pieces in GlobalAssemblyInfo.
    /// </summary>
    public const string Revision = "2930";

    /// <summary>
    /// The major, minor and build values repeat those of GlobalAssemblyInfo.
    /// </summary>
    public const string Major = "4";
    public const string Minor = "31";
    public const string Build = "00";
}
