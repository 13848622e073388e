/*
 * Exposes the revision number as a compile-time string constant.
 */
namespace Quaneno.QCode.Compiler.Common.Properties
{
	class SVN_Revision
	{
		public const string Revision = "32344";
	}
}
