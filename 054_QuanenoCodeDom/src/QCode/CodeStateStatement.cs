using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 状态语句: Name: 语句 语句 ...
	/// </summary>
	public class CodeStateStatement : CodeStatement
	{
		/// <summary>
		/// 状态语句
		/// </summary>
		/// <param name="name">状态名称</param>
		public CodeStateStatement(string name)
		{
			Name = name;
		}

		/// <summary>
		/// 状态语句
		/// </summary>
		/// <param name="name">状态名称</param>
		/// <param name="stateStatements">状态中的语句</param>
		public CodeStateStatement(string name, IEnumerable<CodeStatement> stateStatements) : this(name)
		{
			if(stateStatements != null)
			{
				StateStatements.AddRange(stateStatements);
			}
		}

		/// <summary>
		/// 状态名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 状态中的语句
		/// </summary>
		public CodeStatementCollection StateStatements { get; } = new CodeStatementCollection();
	}
}
