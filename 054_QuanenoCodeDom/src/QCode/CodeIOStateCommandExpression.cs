using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 指令端表达式: [项	项 ...] (以 Tab 分隔)
	/// </summary>
	public class CodeIOStateCommandExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// 指令端表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodeIOStateCommandExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}

		public override string ToString()
		{
			return (Initializers.Count > 0) ? "[" + string.Join("\t", Initializers) + "]" : string.Empty;
		}
	}
}
