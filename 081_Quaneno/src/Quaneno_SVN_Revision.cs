 // File: Quaneno_SVN_Revision.cs 
// Auto-generated file. Do not modify. 

class Quaneno_SVN_Revision
{
	/// <summary>
	/// This build number must match QuanenoBuild in QuanenoAssemblyInfo.
	/// </summary>
	public const string QuanenoBuild = "250710";
	/// <summary>
	/// This revision must match QuanenoRevision in QuanenoAssemblyInfo.
	/// </summary>
	public const string QuanenoRevision = "00";
}
