namespace Quaneno.CodeDom
{
	/// <summary>
	/// 语句基类
	/// </summary>
	public abstract class CodeStatement : CodeObject
	{
	}
}
