// Auto-generated file. Do not modify. 
using System.Runtime.CompilerServices;

/// <summary>
/// Version pieces are kept as strings so they can be joined into constants; FullVersion here is
/// "4.31.00.2930".
/// </summary>
class GlobalAssemblyInfo
{
    /// <summary>
    /// Must match the values in Global_SVN_Revision.
    /// </summary>
    public const string Major = "4";
    public const string Minor = "31";
    public const string Build = "00";
    public const string Revision = "2930";

    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

    public const string Product = "Q-Speech";
    public const string Description = "Easy Speech Synthesizer Programmer";
    public const string Company = "Quaneno Technology Co., Ltd.";
} 
