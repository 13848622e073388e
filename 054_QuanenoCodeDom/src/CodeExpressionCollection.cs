using System.Collections.Generic;

namespace Quaneno.CodeDom
{
	/// <summary>
	/// 表达式列表
	/// </summary>
	public class CodeExpressionCollection : CodeObjectCollectrion<CodeExpression>
	{
		/// <summary>
		/// 空列表
		/// </summary>
		public CodeExpressionCollection()
		{
		}

		/// <summary>
		/// 含有给定表达式的列表
		/// </summary>
		/// <param name="expressions">表达式</param>
		public CodeExpressionCollection(IEnumerable<CodeExpression> expressions) : base(expressions)
		{
		}
	}
}
