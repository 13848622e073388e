using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// IO 端口列表表达式: [端口, 端口, ...]
	/// </summary>
	public class CodeIoPinArrayInitializerExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// IO 端口列表表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodeIoPinArrayInitializerExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}
	}
}
