namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 变量赋值语句: Name = InitExpression
	/// </summary>
	public class CodeVariableAssignStatement : CodeStatement
	{
		/// <summary>
		/// 变量赋值语句
		/// </summary>
		/// <param name="name">变量名称</param>
		/// <param name="initExpression">值</param>
		public CodeVariableAssignStatement(string name, CodeExpression initExpression)
		{
			Name = name;
			InitExpression = initExpression;
		}

		/// <summary>
		/// 变量名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 值
		/// </summary>
		public CodeExpression InitExpression { get; set; }

		public override string ToString()
		{
			return Name + " = " + InitExpression;
		}
	}
}
