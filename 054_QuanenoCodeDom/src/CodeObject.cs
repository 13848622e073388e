namespace Quaneno.CodeDom
{
	/// <summary>
	/// 代码对象基类, 记录其在源代码中的起止位置
	/// </summary>
	public abstract class CodeObject : IVisitable<ICodeVisitor>
	{
		/// <summary>
		/// 起始位置
		/// </summary>
		public CodeLocation StartLocation { get; set; }

		/// <summary>
		/// 结束位置
		/// </summary>
		public CodeLocation EndLocation { get; set; }

		/// <summary>
		/// 接受访问器; 不处理访问器的对象返回 null
		/// </summary>
		/// <param name="visitor">访问器</param>
		/// <returns></returns>
		public virtual object Accept(ICodeVisitor visitor)
		{
			return null;
		}
	}
}
