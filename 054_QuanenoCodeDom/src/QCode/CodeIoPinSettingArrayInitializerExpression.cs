using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// IO 端口设置表达式: [选项:值, 选项:值, ...]
	/// </summary>
	public class CodeIoPinSettingArrayInitializerExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// IO 端口设置表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodeIoPinSettingArrayInitializerExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}
	}
}
