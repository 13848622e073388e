using System.IO;

namespace Quaneno.CodeDom.Compiler
{
	/// <summary>
	/// 代码提供程序基类
	/// </summary>
	public abstract class CodeDomProvider
	{
		/// <summary>
		/// 代码提供程序
		/// </summary>
		protected CodeDomProvider()
		{
		}

		/// <summary>
		/// 创建编译器
		/// </summary>
		/// <returns>编译器</returns>
		public abstract ICodeCompiler CreateCompiler();

		/// <summary>
		/// 创建代码生成程序
		/// </summary>
		/// <returns>代码生成程序</returns>
		public abstract ICodeGenerator CreateGenerator();

		/// <summary>
		/// 编译单元-输出
		/// </summary>
		/// <param name="compileUnit">编译单元</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public virtual void GenerateCode(CodeCompileUnit compileUnit, TextWriter writer, CodeGeneratorOptions options)
		{
			// A provider whose CreateGenerator returns null writes nothing and raises no error.
			ICodeGenerator generator = CreateGenerator();
			if(generator != null)
			{
				generator.GenerateCode(compileUnit, writer, options);
			}
		}

		/// <summary>
		/// 编译单元-输出
		/// </summary>
		/// <param name="compileUnit">编译单元</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options">选项</param>
		public virtual void GenerateCode(CodeCompileUnit compileUnit, out string outText, CodeGeneratorOptions options)
		{
			// outText is set to empty first so it holds a value even when no generator is
			// returned.
			outText = string.Empty;
			ICodeGenerator generator = CreateGenerator();
			if(generator != null)
			{
				generator.GenerateCode(compileUnit, out outText, options);
			}
		}
	}
}
