namespace Quaneno.CodeDom
{
	/// <summary>
	/// 表达式基类; ToString 给出表达式的源代码文本
	/// </summary>
	public abstract class CodeExpression : CodeObject
	{
	}
}
