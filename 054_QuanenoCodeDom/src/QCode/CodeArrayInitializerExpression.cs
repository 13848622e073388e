using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 数组初始表达式: [项, 项, ...]; 各种列表表达式的基类
	/// </summary>
	public class CodeArrayInitializerExpression : CodeExpression
	{
		/// <summary>
		/// 空数组初始表达式
		/// </summary>
		public CodeArrayInitializerExpression()
		{
		}

		/// <summary>
		/// 数组初始表达式
		/// </summary>
		/// <param name="initializers">各项, 可为 null</param>
		public CodeArrayInitializerExpression(IEnumerable<CodeExpression> initializers)
		{
			if(initializers != null)
			{
				Initializers.AddRange(initializers);
			}
		}

		/// <summary>
		/// 各项
		/// </summary>
		public CodeExpressionCollection Initializers { get; } = new CodeExpressionCollection();

		public override string ToString()
		{
			return "[" + string.Join(", ", Initializers) + "]";
		}
	}
}
