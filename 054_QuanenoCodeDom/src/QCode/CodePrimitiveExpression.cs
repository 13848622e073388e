using System;
using System.Globalization;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 基础表达式: 数值与其源代码原文
	/// </summary>
	public class CodePrimitiveExpression : CodeExpression
	{
		/// <summary>
		/// 基础表达式, 原文取值的文本
		/// </summary>
		/// <param name="value">值</param>
		public CodePrimitiveExpression(object value) : this(value, Convert.ToString(value, CultureInfo.InvariantCulture))
		{
		}

		/// <summary>
		/// 基础表达式
		/// </summary>
		/// <param name="value">值</param>
		/// <param name="literal">源代码原文, 如 "0x10"</param>
		public CodePrimitiveExpression(object value, string literal)
		{
			Value = value;
			Literal = literal;
		}

		/// <summary>
		/// 值
		/// </summary>
		public object Value { get; set; }

		/// <summary>
		/// 源代码原文
		/// </summary>
		public string Literal { get; set; }

		public override string ToString()
		{
			return Literal ?? string.Empty;
		}
	}
}
