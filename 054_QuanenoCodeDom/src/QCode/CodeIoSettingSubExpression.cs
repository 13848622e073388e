namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// IO 端口设置项表达式: 选项:值, 如 Direction:Input
	/// </summary>
	public class CodeIoSettingSubExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// IO 端口设置项表达式
		/// </summary>
		/// <param name="name">选项</param>
		/// <param name="value">值</param>
		public CodeIoSettingSubExpression(CodeExpression name, CodeExpression value)
			: base(new[] { name, value })
		{
		}

		public override string ToString()
		{
			return string.Join(":", Initializers);
		}
	}
}
