namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 表达式语句
	/// </summary>
	public class CodeExpressionStatement : CodeStatement
	{
		/// <summary>
		/// 表达式语句
		/// </summary>
		/// <param name="expression">表达式</param>
		public CodeExpressionStatement(CodeExpression expression)
		{
			Expression = expression;
		}

		/// <summary>
		/// 表达式
		/// </summary>
		public CodeExpression Expression { get; set; }

		public override string ToString()
		{
			return Expression?.ToString() ?? string.Empty;
		}
	}
}
