using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Paths
{
	/// <summary>
	/// QCode BG2
	/// </summary>
	internal class NY9TQCodeBgPath2 : NY9TQCodeBgPath
	{
	}
}
