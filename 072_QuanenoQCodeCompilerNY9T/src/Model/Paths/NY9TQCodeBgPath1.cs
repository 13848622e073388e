/*
 * Marks the first background path kind, which IsBg1 tests for, and writes a debug log line
 * whenever one is created.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Paths
{
	/// <summary>
	/// QCode BG1 部分
	/// </summary>
	internal class NY9TQCodeBgPath1 : NY9TQCodeBgPath
	{
		public NY9TQCodeBgPath1()
		{
            Quaneno.Logger.Logger.Debug("new bg1 path: " + this.Id.ToString()); 
		}
	}
}
