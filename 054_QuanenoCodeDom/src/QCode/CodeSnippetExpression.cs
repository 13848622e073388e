namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 文本表达式: 原样的源代码文本
	/// </summary>
	public class CodeSnippetExpression : CodeExpression
	{
		/// <summary>
		/// 文本表达式
		/// </summary>
		/// <param name="value">文本</param>
		public CodeSnippetExpression(string value)
		{
			Value = value;
		}

		/// <summary>
		/// 文本
		/// </summary>
		public string Value { get; set; }

		public override string ToString()
		{
			return Value ?? string.Empty;
		}
	}
}
