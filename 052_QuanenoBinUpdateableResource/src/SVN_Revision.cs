/*
 * Holds the source revision number as a compile-time string constant.
 */
namespace Quaneno.Bin.UpdateableResource
{
	internal class SVN_Revision
	{
		public const string Revision = "32668";
	}
}
