namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 注释语句: ; Comment.Text
	/// </summary>
	public class CodeCommentStatement : CodeStatement
	{
		/// <summary>
		/// 注释语句
		/// </summary>
		/// <param name="text">注释文本</param>
		public CodeCommentStatement(string text)
		{
			Comment = new CodeComment(text);
		}

		/// <summary>
		/// 注释
		/// </summary>
		public CodeComment Comment { get; set; }
	}

	/// <summary>
	/// 注释
	/// </summary>
	public class CodeComment : CodeObject
	{
		/// <summary>
		/// 注释
		/// </summary>
		/// <param name="text">注释文本</param>
		public CodeComment(string text)
		{
			Text = text;
		}

		/// <summary>
		/// 注释文本
		/// </summary>
		public string Text { get; set; }
	}
}
