using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 指示选项表达式: 项:项:...
	/// </summary>
	public class CodeIOModeSubExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// 指示选项表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodeIOModeSubExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}

		public override string ToString()
		{
			return string.Join(":", Initializers);
		}
	}
}
