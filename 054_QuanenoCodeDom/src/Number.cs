namespace Quaneno.CodeDom
{
	/// <summary>
	/// 源代码中的数值: 数值与其原文
	/// </summary>
	public class Number
	{
		/// <summary>
		/// 数值
		/// </summary>
		/// <param name="value">数值</param>
		/// <param name="literal">原文, 如 "0x1F"</param>
		public Number(double value, string literal)
		{
			Value = value;
			Literal = literal;
		}

		/// <summary>
		/// 数值
		/// </summary>
		public double Value { get; }

		/// <summary>
		/// 原文
		/// </summary>
		public string Literal { get; }

		public override string ToString()
		{
			return Literal;
		}
	}
}
