namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 文件名称表达式: 文件名 参数 参数 ...
	/// </summary>
	public class CodeFileNameExpression : CodeExpression
	{
		/// <summary>
		/// 文件名称表达式
		/// </summary>
		/// <param name="fileName">文件名</param>
		public CodeFileNameExpression(CodeExpression fileName)
		{
			FileName = fileName;
		}

		/// <summary>
		/// 文件名
		/// </summary>
		public CodeExpression FileName { get; set; }

		/// <summary>
		/// 文件名后的参数
		/// </summary>
		public CodeExpressionCollection Argses { get; } = new CodeExpressionCollection();

		public override string ToString()
		{
			string text = FileName?.ToString() ?? string.Empty;
			foreach(CodeExpression args in Argses)
			{
				text += " " + args;
			}
			return text;
		}
	}
}
