/*
 * Background path variant that IsBg1 detects; logs a debug line when constructed.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Paths
{
	internal class QCodeBgPath1 : QCodeBgPath
	{
		public QCodeBgPath1()
		{
			Logger.Logger.Debug("new bg1 path: " + Id);
		}
	}
}
