 // File: SVN_Revision.cs 
// Auto-generated file. Do not modify. 

namespace Quaneno.QTone.Domain
{
	/// <summary>
	/// This revision number stands apart from the global revision and can differ from it.
	/// </summary>
	class SVN_Revision
	{
	// revision: 2923
	public const string Revision = "2923";
	}
}
