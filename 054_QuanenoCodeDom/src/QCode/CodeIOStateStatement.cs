namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 指令端语句: Name: Initializer
	/// </summary>
	public class CodeIOStateStatement : CodeStatement
	{
		/// <summary>
		/// 指令端语句
		/// </summary>
		/// <param name="name">名称</param>
		public CodeIOStateStatement(string name)
		{
			Name = name;
		}

		/// <summary>
		/// 指令端语句
		/// </summary>
		/// <param name="name">名称</param>
		/// <param name="initializer">指令项</param>
		public CodeIOStateStatement(string name, CodeExpression initializer) : this(name)
		{
			Initializer = initializer;
		}

		/// <summary>
		/// 名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 指令项
		/// </summary>
		public CodeExpression Initializer { get; set; }
	}
}
