/*
 * Maps each CodeBinaryOperatorType to the text that printed code uses for it. The mapping includes
 * unary operators and the ternary "?", and both Equal and Equality print as "==".
 */
namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 二元运算符在源代码中的写法
	/// </summary>
	public static class CodeBinaryOperatorTypeWord
	{
		/// <summary>
		/// 取运算符的写法
		/// </summary>
		/// <param name="type">运算符</param>
		/// <returns>写法, 如 "+"</returns>
		public static string Get(CodeBinaryOperatorType type)
		{
			// Any value without a case returns the empty string rather than throwing, so the
			// caller prints no operator text for it.
			switch(type)
			{
				case CodeBinaryOperatorType.Add: return "+";
				case CodeBinaryOperatorType.Assign: return "=";
				case CodeBinaryOperatorType.BitwiseAnd: return "&";
				case CodeBinaryOperatorType.BitwiseOr: return "|";
				case CodeBinaryOperatorType.BitwiseComplement: return "~";
				case CodeBinaryOperatorType.BooleanAnd: return "&&";
				case CodeBinaryOperatorType.BooleanOr: return "||";
				// BooleanXor prints as a single caret, the same text a bitwise exclusive or would
				// use.
				case CodeBinaryOperatorType.BooleanXor: return "^";
				case CodeBinaryOperatorType.Decrement: return "--";
				case CodeBinaryOperatorType.Divide: return "/";
				case CodeBinaryOperatorType.Equal: return "==";
				case CodeBinaryOperatorType.Equality: return "==";
				case CodeBinaryOperatorType.GreaterThan: return ">";
				case CodeBinaryOperatorType.GreaterThanOrEqual: return ">=";
				case CodeBinaryOperatorType.Increment: return "++";
				case CodeBinaryOperatorType.LessThan: return "<";
				case CodeBinaryOperatorType.LessThanOrEqual: return "<=";
				case CodeBinaryOperatorType.Modulus: return "%";
				case CodeBinaryOperatorType.Multiply: return "*";
				case CodeBinaryOperatorType.Not: return "!";
				case CodeBinaryOperatorType.NotEqual: return "!=";
				// Only the "?" is produced here. Nothing in this mapping yields the ":" of a
				// conditional.
				case CodeBinaryOperatorType.Question: return "?";
				case CodeBinaryOperatorType.ShiftLeft: return "<<";
				case CodeBinaryOperatorType.ShiftRight: return ">>";
				case CodeBinaryOperatorType.Subtract: return "-";
				default: return string.Empty;
			}
		}
	}
}
