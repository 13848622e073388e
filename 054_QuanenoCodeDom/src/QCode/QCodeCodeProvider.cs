using System.IO;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// QCode 语言提供程序, 提供 QCode 代码生成器.
	/// </summary>
	public class QCodeCodeProvider : Compiler.CodeDomProvider
	{
		/// <summary>
		/// 创建编译器
		/// </summary>
		/// <returns>编译器</returns>
		public override Compiler.ICodeCompiler CreateCompiler()
		{
			// No compiler is provided; callers of CreateCompiler always receive null.
			return null;
		}
		
		/// <summary>
		/// 创建代码生成程序
		/// </summary>
		/// <returns>代码生成程序</returns>
		public override Compiler.ICodeGenerator CreateGenerator()
		{
			// A new generator is returned on each call, so each GenerateCode call below works on
			// its own instance and its own stored options.
			return new QCodeCodeGenerator();
		}
		
		#region Generator CodeObject
		/// <summary>
		/// 编译对象-输出
		/// </summary>
		/// <param name="e">编译对象 System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeObject e, out string outText, Compiler.CodeGeneratorOptions options)
		{
			// CreateGenerator returns a QCodeCodeGenerator, so the cast is non-null here; a
			// subclass that returns another generator would make this throw.
			QCodeCodeGenerator gernerator = (this.CreateGenerator() as QCodeCodeGenerator);
			gernerator.GenerateCode(e, out outText, options);
		}
		
		/// <summary>
		/// 编译对象-输出
		/// </summary>
		/// <param name="e">编译对象 System.CodeDom.CodeObject</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeObject e, TextWriter writer, Compiler.CodeGeneratorOptions options)
		{
			// The overload is chosen by the static type of e, so a section passed as CodeObject
			// still reaches the same type dispatch inside the generator.
			QCodeCodeGenerator gernerator = (this.CreateGenerator() as QCodeCodeGenerator);
			gernerator.GenerateCode(e, writer, options);
		}
		#endregion
		#region Generator CodeSection
		/// <summary>
		/// 编译代码段-输出
		/// </summary>
		/// <param name="e">代码段System.CodeDom.CodeSection</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options"></param>
		public void GenerateCode(CodeSection e, out string outText, Compiler.CodeGeneratorOptions options)
		{
			QCodeCodeGenerator gernerator = (this.CreateGenerator() as QCodeCodeGenerator);
			gernerator.GenerateCode(e, out outText, options);
		}
		
		/// <summary>
		/// 编译代码段-输出
		/// </summary>
		/// <param name="e">代码段System.CodeDom.CodeSection</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeSection e, TextWriter writer, Compiler.CodeGeneratorOptions options)
		{
			QCodeCodeGenerator gernerator = (this.CreateGenerator() as QCodeCodeGenerator);
			gernerator.GenerateCode(e, writer, options);
		}
		#endregion
		#region Generator CodeStatement
		/// <summary>
		/// 编译声明块-输出
		/// </summary>
		/// <param name="e">声明块System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeStatement e, out string outText, Compiler.CodeGeneratorOptions options)
		{
			QCodeCodeGenerator gernerator = (this.CreateGenerator() as QCodeCodeGenerator);
			gernerator.GenerateCode(e, out outText, options);
		}
		
		/// <summary>
		/// 编译声明块-输出
		/// </summary>
		/// <param name="e">声明块System.CodeDom.CodeObject</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeStatement e, TextWriter writer, Compiler.CodeGeneratorOptions options)
		{
			QCodeCodeGenerator gernerator = (this.CreateGenerator() as QCodeCodeGenerator);
			gernerator.GenerateCode(e, writer, options);
		}
		#endregion
		#region Generator CodeExpression
		/// <summary>
		/// 编译多项目表达式-输出
		/// </summary>
		/// <param name="e">多项目表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeExpression e, out string outText, Compiler.CodeGeneratorOptions options)
		{
			QCodeCodeGenerator gernerator = (this.CreateGenerator() as QCodeCodeGenerator);
			gernerator.GenerateCode(e, out outText, options);
		}
		
		/// <summary>
		/// 编译多项目表达式-输出
		/// </summary>
		/// <param name="e">多项目表达式System.CodeDom.CodeObject</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeExpression e, TextWriter writer, Compiler.CodeGeneratorOptions options)
		{
			QCodeCodeGenerator gernerator = (this.CreateGenerator() as QCodeCodeGenerator);
			gernerator.GenerateCode(e, writer, options);
		}
		#endregion
	}
}
