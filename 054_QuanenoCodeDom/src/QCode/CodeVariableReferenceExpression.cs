namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 变量引用表达式
	/// </summary>
	public class CodeVariableReferenceExpression : CodeExpression
	{
		/// <summary>
		/// 变量引用表达式
		/// </summary>
		/// <param name="variableName">变量名称</param>
		public CodeVariableReferenceExpression(string variableName)
		{
			VariableName = variableName;
		}

		/// <summary>
		/// 变量名称
		/// </summary>
		public string VariableName { get; set; }

		public override string ToString()
		{
			return VariableName ?? string.Empty;
		}
	}
}
