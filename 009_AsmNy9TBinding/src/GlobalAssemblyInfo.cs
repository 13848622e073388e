using System;

/// <summary>
/// The global AssemblyInfo contains the information of the current IDE version.
/// The Maintainer should modify this 
/// </summary>
class GlobalAssemblyInfo
{
	/// <summary>The major version, eg, 2 in the 2.20.0</summary>
	public const string Major = "2"; 
	/// <summary>The minor version, eg, 20 in the 2.20.0</summary>
	public const string Minor = "20";
	/// <summary>The easy macros version, set to 0 for production, set 1~99 for test.</summary>
	public const string Build = "0"; 

	/// <summary>The main version, eg, 2.20</summary>
	public const string MainVersion =  Major + "." + Minor;
	/// <summary>The full version is 2.20.0.804</summary>
	public const string FullVersion = Major + "." + Minor + "." + Build + "." + "804";
	
	public const string Product = "VALNEBEX";

	public const string Description = "Quaneno Integrated Development Environment.";
	public const string Company = "Quaneno Technology Co., Ltd.";
}
