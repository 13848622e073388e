using System.Reflection;
using System.Runtime.CompilerServices;

//
// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
[assembly : AssemblyVersion ( GlobalAssemblyInfo.FullVersion )]
[assembly : AssemblyFileVersion ( GlobalAssemblyInfo.FullVersion )]
[assembly : AssemblyTitle ( GlobalAssemblyInfo.Description )]
[assembly : AssemblyCompany ( GlobalAssemblyInfo.Company )]
[assembly : AssemblyProduct ( QuanenoAssemblyInfo.QuanenoProductName )]
[assembly : AssemblyInformationalVersion ( QuanenoAssemblyInfo.QuanenoProductVersion )]
#if DEBUG
    [assembly : AssemblyConfiguration ( "Debug Mode" )]
#endif

internal class GlobalAssemblyInfo {

    /// <summary>
    /// Major version number
    /// </summary>
    public const string Major = "6";

    /// <summary>
    /// Minor version number
    /// </summary>
    public const string Minor = "32";

    /// <summary>
    /// Building version number
    /// </summary>
    public const string Build = "00";

    /// <summary>
    /// Revision version number
    /// </summary>
    public const string Revision = "4267";
    
    public const string MainVersion = Major + "." + Minor;

    /// <summary>
    /// Full version information
    /// </summary>
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

    /// <summary>
    /// Product name
    /// </summary>
    public const string Product = "Q-Writer";
    
    /// <summary>
    /// Product description
    /// </summary>
    public const string Description = "Write \".bin\" to FDB/EV_Board/OTP.";

    /// <summary>
    /// Company name
    /// </summary>
    public const string Company = "Quaneno Technology Co., Ltd.";

}


internal class Global_SVN_Revision {

    /// <summary>
    /// Major version number
    /// </summary>
    public const string Major = "6";

    /// <summary>
    /// Minor version number
    /// </summary>
    public const string Minor = "32";

    /// <summary>
    /// Building version number
    /// </summary>
    public const string Build = "00";

    /// <summary>
    /// Quaneno version number
    /// </summary>
    public const string QuanenoBuild = "250911";

    /// <summary>
    /// Revision version number
    /// </summary>
    public const string Revision = "4267";
    
}
