using System;

/// <summary>
/// SVN_Revision definition.
/// </summary>
internal class SVN_Revision
{
	/// <summary>
	/// Kept equal to the revision part of the assembly version constants.
	/// </summary>
	public const String Revision = "4277";
}
