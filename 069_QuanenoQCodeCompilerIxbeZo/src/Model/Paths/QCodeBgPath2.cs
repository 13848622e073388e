/*
 * Background path variant that IsBg2 detects, with no behavior of its own.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Paths
{
	internal class QCodeBgPath2 : QCodeBgPath
	{
		public QCodeBgPath2()
		{
		}
	}
}
