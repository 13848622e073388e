using System.Collections.Generic;

namespace Quaneno.CodeDom
{
	/// <summary>
	/// 语句列表
	/// </summary>
	public class CodeStatementCollection : CodeObjectCollectrion<CodeStatement>
	{
		/// <summary>
		/// 空列表
		/// </summary>
		public CodeStatementCollection()
		{
		}

		/// <summary>
		/// 含有给定语句的列表
		/// </summary>
		/// <param name="statements">语句</param>
		public CodeStatementCollection(IEnumerable<CodeStatement> statements) : base(statements)
		{
		}
	}
}
