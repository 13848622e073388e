namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 带标号的语句: Label: Statement
	/// </summary>
	public class CodeLabeledStatement : CodeStatement
	{
		/// <summary>
		/// 标号
		/// </summary>
		public string Label { get; set; }

		/// <summary>
		/// 语句, 只有标号时为 null
		/// </summary>
		public CodeStatement Statement { get; set; }
	}
}
