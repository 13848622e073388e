using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 代码段, 如 [Option]: 段名与其语句
	/// </summary>
	public class CodeSection : CodeObject
	{
		/// <summary>
		/// 代码段
		/// </summary>
		/// <param name="name">段名</param>
		public CodeSection(string name)
		{
			Name = name;
		}

		/// <summary>
		/// 代码段
		/// </summary>
		/// <param name="name">段名</param>
		/// <param name="statements">语句</param>
		public CodeSection(string name, IEnumerable<CodeStatement> statements) : this(name)
		{
			if(statements != null)
			{
				Statements.AddRange(statements);
			}
		}

		/// <summary>
		/// 段名
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 语句列表
		/// </summary>
		public CodeStatementCollection Statements { get; } = new CodeStatementCollection();
	}
}
