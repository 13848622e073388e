using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 路径中的指令项列表表达式: 项    项 ...
	/// </summary>
	public class CodePathIOStateExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// 路径中的指令项列表表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodePathIOStateExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}

		public override string ToString()
		{
			return string.Join("    ", Initializers);
		}
	}
}
