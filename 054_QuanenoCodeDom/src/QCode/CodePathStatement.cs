using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 路径语句: Name: 语句, 语句, ...
	/// </summary>
	public class CodePathStatement : CodeStatement
	{
		/// <summary>
		/// 路径语句
		/// </summary>
		/// <param name="name">路径名称</param>
		public CodePathStatement(string name)
		{
			Name = name;
		}

		/// <summary>
		/// 路径语句
		/// </summary>
		/// <param name="name">路径名称</param>
		/// <param name="statements">路径中的语句</param>
		public CodePathStatement(string name, IEnumerable<CodeStatement> statements) : this(name)
		{
			if(statements != null)
			{
				Statements.AddRange(statements);
			}
		}

		/// <summary>
		/// 路径名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 路径中的语句
		/// </summary>
		public CodeStatementCollection Statements { get; } = new CodeStatementCollection();
	}
}
