namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// QCode 二元运算符的类型.
	/// </summary>
	public enum CodeBinaryOperatorType
	{
		/// <summary>QCode 加法运算符</summary>
		Add,
		
		/// <summary>QCode 赋值运算符</summary>
		Assign,
		
		/// <summary>QCode 位与运算符</summary>
		BitwiseAnd,
		
		/// <summary>QCode 位或运算符</summary>
		BitwiseOr,
		
		/// <summary>QCode 按位求反运算符</summary>
		BitwiseComplement,
		
		/// <summary>QCode 逻辑与运算符</summary>
		BooleanAnd,
		
		/// <summary>QCode 逻辑或运算符</summary>
		BooleanOr,
		
		/// <summary>QCode 逻辑异或运算符</summary>
		BooleanXor,
		
		/// <summary>QCode 递减运算符</summary>
		Decrement,
		
		/// <summary>QCode 除法运算符</summary>
		Divide,
		
		/// <summary>QCode 等于运算符</summary>
		Equal,
		
		/// <summary>QCode 大于运算符</summary>
		GreaterThan,
		
		/// <summary>QCode 大于或等于运算符</summary>
		GreaterThanOrEqual,
		
		/// <summary>QCode 递增运算符</summary>
		Increment,
		
		/// <summary>QCode 小于运算符</summary>
		LessThan,
		
		/// <summary>QCode 小于或等于运算符</summary>
		LessThanOrEqual,
		
		/// <summary>QCode 模数运算符</summary>
		Modulus,
		
		/// <summary>QCode 乘法运算符</summary>
		Multiply,
		
		/// <summary>QCode 逻辑非运算符</summary>
		Not,
		
		/// <summary>QCode 不等于运算符</summary>
		NotEqual,
		
		/// <summary>QCode 三目运算符</summary>
		Question,
		
		/// <summary>QCode 左移运算</summary>
		ShiftLeft,
		
		/// <summary>QCode 右移运算</summary>
		ShiftRight,
		
		/// <summary>QCode 减法运算符</summary>
		Subtract,
		
		/// <summary>QCode 相等运算符 (同 Equal)</summary>
		Equality,
	}
}
