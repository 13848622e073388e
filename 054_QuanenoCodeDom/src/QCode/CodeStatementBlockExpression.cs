/*
 * Wraps a statement collection so that a block can stand where an expression is expected. It
 * defines no ToString of its own.
 */
namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 以语句块作为目标的表达式 (条件跳转的目标为 { ... } 时)
	/// </summary>
	public class CodeStatementBlockExpression : CodeExpression
	{
		public CodeStatementBlockExpression(CodeStatementCollection statements)
		{
			Statements = statements;
		}

		public CodeStatementCollection Statements { get; set; }
	}
}
