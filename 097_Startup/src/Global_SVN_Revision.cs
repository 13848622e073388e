using System;

/// <summary>
/// Keep these equal to the values in GlobalAssemblyInfo and QuanenoAssemblyInfo.
/// </summary>
class Global_SVN_Revision
{
	public const String Revision = "2814";
	public const String Major = "4";
	public const String Minor = "00";
    public const String Build = "00";
}
class Quaneno_SVN_Revision
{
	public const String QuanenoBuild = "240229";
	public const String QuanenoRevision = "00";
}
