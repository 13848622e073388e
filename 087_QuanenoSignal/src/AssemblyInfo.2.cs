using System;
using System.Reflection;


//
// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//


class AssemblyInfo
{
	public const string Major = "1";
	public const string Minor = "01";
	public const string Build = "0";
	public const string Revision = "8139";

    public const string MainVersion = Major + "." + Minor;
    public const string FullVersion = MainVersion + "." + Build + "." + Revision;

    public const string Product = "Quaneno.Signal";
    public const string Description = "Quaneno Library";

    public const string Company = "Quaneno Technology Co., Ltd.";
}
