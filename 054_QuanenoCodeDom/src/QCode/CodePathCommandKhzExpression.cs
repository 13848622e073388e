namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// Khz语法
	/// </summary>
	public class CodePathCommandKhzExpression : CodeExpression
	{
		/// <summary>
		/// Khz语法
		/// </summary>
		/// <param name="number"></param>
		/// <param name="second"></param>
		public CodePathCommandKhzExpression(CodeExpression number, CodeExpression second)
		{
			this.number = number;
			this.second = second;
		}
		
		/// <summary>
		/// 命令编号
		/// </summary>
		public CodeExpression Number
		{
			get
			{
				return number;
			}
			set
			{
				number = value;
			}
		}
		
		/// <summary>
		/// 参数
		/// </summary>
		public CodeExpression Second
		{
			get
			{
				return second;
			}
			set
			{
				second = value;
			}
		}

		/// <summary>
		/// 用于返回代码
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// A null Number or Second is left out, but "Khz(" and ")" are always written, so a
			// number 3 with a null second gives "3Khz()".
			string text = string.Empty;
			
			if(number != null)
			{
				text += number.ToString();
			}
			text += "Khz";
			text += "(";
			if(second != null)
			{
				text += second.ToString();
			}
			text += ")";
			return text;
		}

		/// <summary>
		/// 基类添加的虚方法
		/// </summary>
		/// <param name="visitor"></param>
		/// <returns></returns>
		public override object Accept(ICodeVisitor visitor)
		{
			// This node never dispatches to a visitor; callers always receive null from Accept.
			return null;
		}

		CodeExpression number;
		CodeExpression second;
	}
}
