namespace Quaneno.CodeDom
{
	/// <summary>
	/// 编译单元基类. 不是 CodeObject, 所以代码提供程序按编译单元输出整个单元.
	/// </summary>
	public class CodeCompileUnit : IVisitable<ICodeVisitor>
	{
		/// <summary>
		/// 接受访问器; 不处理访问器的单元返回 null
		/// </summary>
		/// <param name="visitor">访问器</param>
		/// <returns></returns>
		public virtual object Accept(ICodeVisitor visitor)
		{
			return null;
		}
	}
}
