namespace Quaneno.CodeDom.Compiler
{
	/// <summary>
	/// 编译器接口 (QCode 不提供编译器, 见 QCodeCodeProvider.CreateCompiler)
	/// </summary>
	public interface ICodeCompiler
	{
	}
}
