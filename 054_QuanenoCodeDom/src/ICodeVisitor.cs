namespace Quaneno.CodeDom
{
	/// <summary>
	/// 代码对象的访问器; 各语言的访问器由此扩展 (如 IQCodeCodeVisitor).
	/// </summary>
	public interface ICodeVisitor
	{
	}
}
