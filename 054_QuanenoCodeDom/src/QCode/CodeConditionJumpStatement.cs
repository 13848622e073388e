namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 条件跳转语句: Condition ? TrueBranch{FalseBranch}
	/// </summary>
	public class CodeConditionJumpStatement : CodeStatement
	{
		/// <summary>
		/// 条件跳转语句
		/// </summary>
		/// <param name="condition">条件</param>
		/// <param name="trueBranch">条件成立时的目标</param>
		/// <param name="falseBranch">条件不成立时的目标, 可为 null</param>
		public CodeConditionJumpStatement(CodeExpression condition, CodeExpression trueBranch, CodeExpression falseBranch = null)
		{
			Condition = condition;
			TrueBranch = trueBranch;
			FalseBranch = falseBranch;
		}

		/// <summary>
		/// 条件
		/// </summary>
		public CodeExpression Condition { get; set; }

		/// <summary>
		/// 条件成立时的目标
		/// </summary>
		public CodeExpression TrueBranch { get; set; }

		/// <summary>
		/// 条件不成立时的目标
		/// </summary>
		public CodeExpression FalseBranch { get; set; }
	}
}
