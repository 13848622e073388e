using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 数组元素赋值语句: 名称[索引][索引] = Value
	/// </summary>
	public class CodeArrayAssignStatement : CodeStatement
	{
		/// <summary>
		/// 数组元素赋值语句
		/// </summary>
		/// <param name="indices">索引表达式, 按源代码顺序</param>
		/// <param name="value">值</param>
		public CodeArrayAssignStatement(IEnumerable<CodeExpression> indices, CodeExpression value)
		{
			Indices = new CodeExpressionCollection(indices);
			Value = value;
		}

		/// <summary>
		/// 索引表达式
		/// </summary>
		public CodeExpressionCollection Indices { get; }

		/// <summary>
		/// 值
		/// </summary>
		public CodeExpression Value { get; set; }
	}
}
