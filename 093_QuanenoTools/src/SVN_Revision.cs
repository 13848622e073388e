/*
 * Holds a single revision string as a compile-time constant.
 */
namespace Quaneno.Tools {
	class SVN_Revision
	{
	    public const string Revision = "32955";
	}
}
