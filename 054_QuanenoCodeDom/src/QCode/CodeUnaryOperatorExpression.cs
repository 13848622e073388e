namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 一元运算表达式: 运算符 Operand
	/// </summary>
	public class CodeUnaryOperatorExpression : CodeExpression
	{
		public CodeUnaryOperatorExpression(CodeExpression operand, UnaryOperatorType op)
		{
			Operand = operand;
			Operator = op;
		}

		/// <summary>
		/// 操作数
		/// </summary>
		public CodeExpression Operand { get; set; }

		/// <summary>
		/// 运算符
		/// </summary>
		public UnaryOperatorType Operator { get; set; }

		public override string ToString()
		{
			return Operator + " " + Operand;
		}
	}
}
