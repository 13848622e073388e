namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 表格语句: Name: { [..], [..] }
	/// </summary>
	public class CodeTableStatement : CodeStatement
	{
		/// <summary>
		/// 表格语句
		/// </summary>
		/// <param name="name">名称</param>
		public CodeTableStatement(string name)
		{
			Name = name;
		}

		/// <summary>
		/// 表格语句
		/// </summary>
		/// <param name="name">名称</param>
		/// <param name="initializer">表格内容, 每行一个 CodeArrayInitializerExpression</param>
		public CodeTableStatement(string name, CodeExpression initializer) : this(name)
		{
			Initializer = initializer;
		}

		/// <summary>
		/// 名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 表格内容
		/// </summary>
		public CodeExpression Initializer { get; set; }
	}
}
