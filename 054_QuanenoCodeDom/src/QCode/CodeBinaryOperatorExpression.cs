namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 二元运算表达式: Left 运算符 Right
	/// </summary>
	public class CodeBinaryOperatorExpression : CodeExpression
	{
		/// <summary>
		/// 二元运算表达式
		/// </summary>
		/// <param name="left">左操作数</param>
		/// <param name="op">运算符</param>
		/// <param name="right">右操作数</param>
		public CodeBinaryOperatorExpression(CodeExpression left, CodeBinaryOperatorType op, CodeExpression right)
		{
			Left = left;
			Operator = op;
			Right = right;
		}

		/// <summary>
		/// 左操作数
		/// </summary>
		public CodeExpression Left { get; set; }

		/// <summary>
		/// 运算符
		/// </summary>
		public CodeBinaryOperatorType Operator { get; set; }

		/// <summary>
		/// 右操作数
		/// </summary>
		public CodeExpression Right { get; set; }

		public override string ToString()
		{
			return Left + " " + CodeBinaryOperatorTypeWord.Get(Operator) + " " + Right;
		}
	}
}
