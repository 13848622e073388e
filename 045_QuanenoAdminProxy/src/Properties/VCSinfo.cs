using System;
using System.Reflection;

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//

namespace Quaneno.AdminProxy.Properties {
	/// <summary>
	/// Version constants referenced by the assembly attributes above.
	/// </summary>
	internal static class VCSinfo{
		public const string VCS_REV = "8df82d9";
		/// <summary>
		/// Used as both the assembly version and the file version, so it must remain a valid dotted
		/// version string.
		/// </summary>
		public const string MAIN_VER = "1.2.0";
	}
}
