namespace Quaneno.CodeDom.Compiler
{
	/// <summary>
	/// 代码生成器选项
	/// </summary>
	public class CodeGeneratorOptions : System.CodeDom.Compiler.CodeGeneratorOptions
	{
		/// <summary>
		/// 代码生成器选项
		/// </summary>
		public CodeGeneratorOptions()
		{
		}
	}
}
