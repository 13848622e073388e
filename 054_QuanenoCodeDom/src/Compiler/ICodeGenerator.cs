using System.IO;

namespace Quaneno.CodeDom.Compiler
{
	/// <summary>
	/// 代码生成器接口
	/// </summary>
	public interface ICodeGenerator
	{
		/// <summary>
		/// 编译单元-输出
		/// </summary>
		/// <param name="codeCompileUnit">编译单元</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options">选项</param>
		void GenerateCode(CodeCompileUnit codeCompileUnit, out string outText, CodeGeneratorOptions options);

		/// <summary>
		/// 编译单元-输出
		/// </summary>
		/// <param name="codeCompileUnit">编译单元</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		void GenerateCode(CodeCompileUnit codeCompileUnit, TextWriter writer, CodeGeneratorOptions options);
	}
}
