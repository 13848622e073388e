/*
 * Holds a single revision string as a compile-time constant.
 */
namespace Quaneno.QCode.Compiler.NY9T.Properties
{
	internal class SVN_Revision
	{
		public const string Revision = "32323";
	}
}
