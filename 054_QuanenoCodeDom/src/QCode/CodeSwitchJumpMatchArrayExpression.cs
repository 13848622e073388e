using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// Switch 各值对应的目标列表表达式: [目标, 目标, ...]
	/// </summary>
	public class CodeSwitchJumpMatchArrayExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// Switch 各值对应的目标列表表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodeSwitchJumpMatchArrayExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}
	}
}
