using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 指示项目列表表达式: [项 项 ...], 没有项时为空文本
	/// </summary>
	public class CodeIOModeArrayInitializersExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// 空的指示项目列表表达式
		/// </summary>
		public CodeIOModeArrayInitializersExpression()
		{
		}

		/// <summary>
		/// 指示项目列表表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodeIOModeArrayInitializersExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}

		public override string ToString()
		{
			// Brackets only around a non-empty list, as the generator writes it.
			return (Initializers.Count > 0) ? "[" + string.Join(" ", Initializers) + "]" : string.Empty;
		}
	}
}
