using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 方法调用表达式: MethodName(参数, 参数)
	/// </summary>
	public class CodeMethodInvokeExpression : CodeExpression
	{
		/// <summary>
		/// 方法调用表达式
		/// </summary>
		/// <param name="methodName">方法名称</param>
		/// <param name="parameters">参数</param>
		public CodeMethodInvokeExpression(string methodName, params CodeExpression[] parameters)
			: this(methodName, (IEnumerable<CodeExpression>)parameters)
		{
		}

		/// <summary>
		/// 方法调用表达式
		/// </summary>
		/// <param name="methodName">方法名称</param>
		/// <param name="parameters">参数, 可为 null</param>
		public CodeMethodInvokeExpression(string methodName, IEnumerable<CodeExpression> parameters)
		{
			MethodName = methodName;
			if(parameters != null)
			{
				Parameters.AddRange(parameters);
			}
		}

		/// <summary>
		/// 方法名称
		/// </summary>
		public string MethodName { get; set; }

		/// <summary>
		/// 参数
		/// </summary>
		public CodeExpressionCollection Parameters { get; } = new CodeExpressionCollection();

		public override string ToString()
		{
			return MethodName + "(" + string.Join(", ", Parameters) + ")";
		}
	}
}
