using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 表格内容表达式: 每项为一行 (CodeArrayInitializerExpression)
	/// </summary>
	public class CodeTableArrayInitializersExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// 表格内容表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodeTableArrayInitializersExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}
	}
}
