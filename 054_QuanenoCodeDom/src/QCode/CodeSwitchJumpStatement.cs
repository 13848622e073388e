namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// Switch 跳转语句: Switch(Condition) = 目标列表
	/// </summary>
	public class CodeSwitchJumpStatement : CodeStatement
	{
		/// <summary>
		/// Switch 跳转语句
		/// </summary>
		/// <param name="condition">条件</param>
		/// <param name="targets">各值对应的目标</param>
		public CodeSwitchJumpStatement(CodeExpression condition, CodeExpression targets)
		{
			Condition = condition;
			Targets = targets;
		}

		/// <summary>
		/// 条件
		/// </summary>
		public CodeExpression Condition { get; set; }

		/// <summary>
		/// 各值对应的目标
		/// </summary>
		public CodeExpression Targets { get; set; }
	}
}
