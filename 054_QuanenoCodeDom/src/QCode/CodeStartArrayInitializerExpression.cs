namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 两组端口列表组成的表达式, 按源代码顺序
	/// </summary>
	public class CodeStartArrayInitializerExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// 两组端口列表组成的表达式
		/// </summary>
		/// <param name="first">分隔符前的列表</param>
		/// <param name="second">分隔符后的列表</param>
		public CodeStartArrayInitializerExpression(CodeExpression first, CodeExpression second)
			: base(new[] { first, second })
		{
		}
	}
}
