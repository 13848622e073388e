/*
 * Turns a QCode compile unit, or a single section, statement or expression, into QCode source
 * text. Each public GenerateCode overload stores its options in a shared field and then enters a
 * private Generate method. The overloads that take a writer build the whole string first and then
 * write it in one call. The private methods recurse from compile unit to sections, statements and
 * expressions. Each builds its piece in a fresh QCodeGenerateCodeFormatter and hands back the
 * formatter's Text, so a parent splices in its children's text. Node kinds are chosen by ordered
 * runtime type checks, and a type that matches no branch yields an empty string.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// Manages QCode code generation.
	/// </summary>
	internal class QCodeCodeGenerator : Compiler.CodeGenerator
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public QCodeCodeGenerator()
		{
		}

		#region Generator Config | 生成器设置
		/// <summary>
		/// Shared by every entry point and overwritten by each public GenerateCode call.
		/// GenerateSection reads this field rather than a parameter and passes it back into the
		/// statement overload, so nested generation always sees the options of the latest top-level
		/// call.
		/// </summary>
		private Compiler.CodeGeneratorOptions options = new Compiler.CodeGeneratorOptions();
		#endregion

		#region Compiler Unit CodeGenerator
		/// <summary>
		/// 编译单元-输出
		/// </summary>
		/// <param name="e">编译单元 System.CodeDom.CodeCompileUnit</param>
		/// <param name="outText"></param>
		/// <param name="options">选项</param>
		public override void GenerateCode(CodeCompileUnit e, out string outText, Compiler.CodeGeneratorOptions options)
		{
			// The options must be stored before generating, because GenerateSection later reads
			// the field instead of receiving the options as an argument.
			this.options = options;
			GenerateCompileUnit (e, out outText);
		}
		
		/// <summary>
		/// 编译单元-输出
		/// </summary>
		/// <param name="e">编译单元 System.CodeDom.CodeCompileUnit</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public override void GenerateCode(CodeCompileUnit e, TextWriter writer, Compiler.CodeGeneratorOptions options)
		{
			// The text is built completely in memory and then written once, so a failure during
			// generation leaves the writer untouched.
			string outText = string.Empty;
			this.options = options;
			GenerateCompileUnit(e, out outText);
			writer.Write(outText);			
		}
		#endregion
		
		#region Compiler Object
		/// <summary>
		/// 编译对象-输出
		/// </summary>
		/// <param name="e">编译对象 System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeObject e, out string outText, Compiler.CodeGeneratorOptions options)
		{
			this.options = options;
			// Assigned up front so an object matching none of the three branches below still
			// returns an empty string.
			outText = string.Empty;
			
			// The checks run in order and the first match wins, so an object that is both a
			// section and a statement would be generated as a section.
			if(e is CodeSection)
			{
				GenerateSection((e as CodeSection), out outText);
				return;
			}
			else if(e is CodeStatement)
			{
				GenerateStatment((e as CodeStatement), out outText);
				return;
			}
			else if(e is CodeExpression)
			{
				GenerateExpression((e as CodeExpression), out outText);
				return;
			}
		}
		
		/// <summary>
		/// 编译对象-输出
		/// </summary>
		/// <param name="e">编译对象 System.CodeDom.CodeObject</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeObject e, TextWriter writer, Compiler.CodeGeneratorOptions options)
		{
			string outText = string.Empty;
			// Delegates to the out overload, which also stores the options, and then writes its
			// result.
			this.GenerateCode(e, out outText, options);
			writer.Write(outText);
		}
		#endregion
		
		#region Code Object Section
		/// <summary>
		/// 编译代码段-输出
		/// </summary>
		/// <param name="e">代码段System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options"></param>
		public void GenerateCode(CodeSection e, out string outText, Compiler.CodeGeneratorOptions options)
		{
			this.options = options;
			GenerateSection(e, out outText);
		}
		
		/// <summary>
		/// 编译代码段-输出
		/// </summary>
		/// <param name="e">代码段System.CodeDom.CodeObject</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeSection e, TextWriter writer, Compiler.CodeGeneratorOptions options)
		{
			string outText = string.Empty;
			this.GenerateCode(e, out outText, options);
			writer.Write(outText);
		}
		#endregion
		
		#region Code Object Statement
		/// <summary>
		/// 编译声明块-输出
		/// </summary>
		/// <param name="e">声明块System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeStatement e, out string outText, Compiler.CodeGeneratorOptions options)
		{
			this.options = options;
			GenerateStatment(e, out outText);
		}
		
		/// <summary>
		/// 编译声明块-输出
		/// </summary>
		/// <param name="e">声明块 System.CodeDom.CodeObject</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeStatement e, TextWriter writer, Compiler.CodeGeneratorOptions options)
		{
			string outText = string.Empty;
			this.GenerateCode(e, out outText, options);
			writer.Write(outText);
		}
		#endregion
		
		#region Code Object Expression
		/// <summary>
		/// 编译多项目表达式-输出
		/// </summary>
		/// <param name="e">多项目表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeExpression e, out string outText, Compiler.CodeGeneratorOptions options)
		{
			this.options = options;
			GenerateExpression(e, out outText);
		}
		
		/// <summary>
		/// 编译多项目表达式-输出
		/// </summary>
		/// <param name="e">多项目表达式 System.CodeDom.CodeObject</param>
		/// <param name="writer">输出对象</param>
		/// <param name="options">选项</param>
		public void GenerateCode(CodeExpression e, TextWriter writer, Compiler.CodeGeneratorOptions options)
		{
			string outText = string.Empty;
			this.GenerateCode(e, out outText, options);
			writer.Write(outText);
		}
		#endregion

		#region Compiler Code CompileUnit Method
		/// <summary>
		/// 编译单元-输出
		/// </summary>
		/// <param name="e">编译单元 System.CodeDom.CodeCompileUnit</param>
		/// <param name="outText"></param>
		private void GenerateCompileUnit(CodeCompileUnit e, out string outText)
		{
			// A new formatter holds only this unit's text; each nested call builds its own and
			// returns a plain string.
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			if(e is QCodeCodeCompilationUnit)
			{
				foreach(CodeSection section in ((e as QCodeCodeCompilationUnit).Sections))
				{
					string text = string.Empty;
					GenerateSection(section, out text);
					// Each section's text is followed by a line break, so sections are separated
					// and the output ends with one.
					if(text.Length > 0)
					{
						format.PrintText(text);
						format.PrintNewLine();
					}
				}
			}
			outText = format.Text;
		}
		#endregion
		
		#region Code Method
		/// <summary>
		/// 代码段输出
		/// </summary>
		/// <param name="e">代码段System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateSection(CodeSection e, out string outText)
		{
			// The header is the section name in square brackets; Name must be non-null because
			// ToString is called on it.
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			format.PrintSectionDecl(e.Name.ToString());
			foreach(CodeStatement statement in e.Statements)
			{
				// The line break comes before each statement, so the header sits alone on the
				// first line and there is no trailing break. For a section Main with statements "a
				// = 1" and "; x", the result is "[Main]", then "a = 1", then "; x" on separate
				// lines. A statement whose text is empty still leaves a blank line.
				format.PrintNewLine();
				string text = string.Empty;
				// This goes through the public statement overload, which re-stores the options
				// field with its current value before dispatching.
				GenerateCode(statement, out text, options);
				if(text.Length > 0)
				{
					format.PrintText(text);
				}
			}
			outText = format.Text;
		}
		#endregion
		
		#region Code Statement Method
		/// <summary>
		/// 声明块输出
		/// </summary>
		/// <param name="e">声明块System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateStatment(CodeStatement e, out string outText)
		{
			// An unrecognised statement type falls through every branch and yields the empty
			// string set here.
			outText = string.Empty;
			if(e is CodeVariableAssignStatement)
			{
				GenerateVariableAssignStatement((e as CodeVariableAssignStatement), out outText);
				return;
			}
			else if(e is CodeIOStateStatement)
			{
				GenerateIOStateStatement((e as CodeIOStateStatement), out outText);
				return;
			}
			else if(e is CodePathStatement)
			{
				GeneratePathStatement((e as CodePathStatement), out outText);
				return;
			}
			else if(e is CodeExpressionStatement)
			{
				GenerateExpressionStatment((e as CodeExpressionStatement), out outText);
				return;
			}
			else if(e is CodeConditionJumpStatement)
			{
				GenerateConditionJumpStatement((e as CodeConditionJumpStatement), out outText);
				return;
			}
			else if(e is CodeSwitchJumpStatement)
			{
				GenerateSwitchJumpStatment((e as CodeSwitchJumpStatement), out outText);
				return;
			}
			else if(e is CodeTableStatement)
			{
				GenerateTableStatement((e as CodeTableStatement), out outText);
				return;
			}
			else if(e is CodeCommentStatement)
			{
				GenerateCommentStatement((e as CodeCommentStatement), out outText);
				return;
			}
			else if(e is CodeStateStatement)
			{
				GenerateStateStatement((e as CodeStateStatement), out outText);
				return;
			}
		}
		
		/// <summary>
		/// 变量赋值调用输出
		/// </summary>
		/// <param name="e">变量赋值调用CodeJumpStatement</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateVariableAssignStatement(CodeVariableAssignStatement e, out string outText)
		{
			// Produces "Name = expression". For Name X with a primitive literal 5, the result is
			// "X = 5". A null InitExpression renders as empty, giving "X = ".
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			format.PrintText(e.Name);
			format.PrintSpace();
			format.PrintText("=");
			format.PrintSpace();
			string text;
			GenerateExpression(e.InitExpression, out text);
			format.PrintText(text);
			outText = format.Text;
		}
		
		/// <summary>
		/// 指令端调用输出
		/// </summary>
		/// <param name="e">指令端调用CodeIOStatement</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateIOStateStatement(CodeIOStateStatement e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			format.PrintText(e.Name);
			format.PrintText(":");
			// Without an initializer the output is just "Name:". With one, a tab separates the
			// colon from the initializer text.
			if(e.Initializer != null)
			{
				format.PrintTab();
				string text = string.Empty;
				GenerateExpression(e.Initializer, out text);
				format.PrintText(text);
			}
			outText = format.Text;
		}
		
		/// <summary>
		/// 路径输出
		/// </summary>
		/// <param name="e">路径CodePathStatement</param>
		/// <param name="outText">输出的代码</param>
		private void GeneratePathStatement(CodePathStatement e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			format.PrintText(e.Name);
			format.PrintText(":");
			// One tab always follows the colon, and a second is added when there are
			// sub-statements. An empty path P1 gives "P1:" plus one tab; with sub-statements a and
			// b it gives "P1:", two tabs, then "a, b".
			format.PrintTab();
			if(e.Statements.Count > 0)
			{
				format.PrintTab();
			}
			string text = string.Empty;
			string sub_text = string.Empty;
			foreach(CodeStatement e_sub in e.Statements)
			{
				// The separator depends on the previous statement's text, not on the index. It
				// starts empty, so there is no leading comma. For texts "a", "" and "b", the empty
				// one gets ", " before it but suppresses the separator before "b", giving "a, b".
				if(sub_text != string.Empty)
				{
					format.PrintText(",");
					format.PrintSpace();
				}
				GenerateStatment(e_sub, out sub_text);
				if(sub_text.Length > 0)
				{
					format.PrintText(sub_text);
				}
			}
			outText = format.Text;
		}
		
		/// <summary>
		/// 表格块输出
		/// </summary>
		/// <param name="e">路径CodeTableStatement</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateTableStatement(CodeTableStatement e, out string outText)
		{
			// The layout is "Name:" followed by "{" on the next line, then each row on its own
			// tab-indented line as "[c1,<tab>c2]", with commas between rows and "}" on a final
			// line. For rows [1,2] and [3], the body lines are "[1,<tab>2]," and "[3]".
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			format.PrintText(e.Name);
			format.PrintText(":");
			format.PrintNewLine();
			format.PrintText("{");
			if(e.Initializer != null)
			{
				// The initializer is read as an array whose items are themselves arrays of cells.
				// Cells are rendered with their own ToString rather than through
				// GenerateExpression.
				CodeArrayInitializerExpression ini = (e.Initializer) as CodeArrayInitializerExpression;
				for(int i=0;i<ini.Initializers.Count;i++)
				{
					if(i > 0)
						format.PrintText(",");
					format.PrintNewLine();
					format.PrintTab();
					format.PrintText("[");
					// A null row still prints its brackets, giving "[]".
					if(ini.Initializers[i] != null)
					{
						CodeArrayInitializerExpression iniIni = ini.Initializers[i] as CodeArrayInitializerExpression;
						for(int j=0;j<iniIni.Initializers.Count;j++)
						{
							if(j > 0)
							{
								format.PrintText(",");
								format.PrintTab();
							}
							format.PrintText(iniIni.Initializers[j].ToString());
						}
					}
					format.PrintText("]");
				}
			}
			format.PrintNewLine();
			format.PrintText("}");
			outText = format.Text;
		}
		
		/// <summary>
		/// 状态输出
		/// </summary>
		/// <param name="e">状态CodeStateStatement</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateStateStatement(CodeStateStatement e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			format.PrintText(e.Name);
			format.PrintText(":");
			
			// Every sub-statement is preceded by a tab with no other separator, even when its text
			// is empty. Sub-texts a and b give "S:", tab, "a", tab, "b".
			foreach(CodeStatement sub in e.StateStatements)
			{
				format.PrintTab();
				string text = string.Empty;
				GenerateStatment(sub, out text);
				format.PrintText(text);
			}
			
			outText = format.Text;
		}
		
		/// <summary>
		/// 多项目表达式声明块-输出
		/// </summary>
		/// <param name="e">多项目表达式声明块System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateExpressionStatment(CodeExpressionStatement e, out string outText)
		{
			// An expression statement adds nothing of its own; its text is exactly the wrapped
			// expression's text.
			GenerateExpression(e.Expression, out outText);
		}
		
		/// <summary>
		/// 条件跳戳表达式声明块-输出
		/// </summary>
		/// <param name="e">条件跳戳表达式声明块声明块System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateConditionJumpStatement(CodeConditionJumpStatement e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			string text = string.Empty;
			// With a null condition the whole statement renders as empty, whatever its branches
			// hold.
			if(e.Condition != null)
			{
				GenerateExpression(e.Condition, out text);
				format.PrintText(text);
				format.PrintSpace();
				format.PrintText("?");
				// The output shape is "cond ? true{false}", with no space before the brace. For
				// condition "x > 1", true branch J1 and false branch J2, the result is "x > 1 ?
				// J1{J2}". Either branch may be omitted on its own.
				if(e.TrueBranch != null)
				{
					format.PrintSpace();
					GenerateExpression(e.TrueBranch, out text);
					format.PrintText(text);
				}
				if(e.FalseBranch != null)
				{
					format.PrintText("{");
					GenerateExpression(e.FalseBranch, out text);
					format.PrintText(text);
					format.PrintText("}");
				}
			}
			outText = format.Text;
		}
		
		/// <summary>
		/// Switch跳戳表达式声明块-输出
		/// </summary>
		/// <param name="e">Switch跳戳表达式声明块声明块System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateSwitchJumpStatment(CodeSwitchJumpStatement e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			string text = string.Empty;
			if(e.Condition != null)
			{
				// The condition is wrapped in a method-invoke expression built from "Switch" and
				// the condition, and rendered through the normal expression path. It is followed
				// by " = ". A null condition yields an empty string.
				GenerateExpression(new CodeMethodInvokeExpression("Switch", e.Condition), out text);
				format.PrintText(text);
				format.PrintSpace();
				format.PrintText("=");
				format.PrintSpace();
			}
			outText = format.Text;
		}
		
		/// <summary>
		/// 注释块-输出
		/// </summary>
		/// <param name="e">注释块System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateCommentStatement(CodeCommentStatement e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			string text = string.Empty;
			// A comment renders as a semicolon and a space followed by the comment text; Comment
			// must be non-null.
			format.PrintText(";");
			format.PrintSpace();
			format.PrintText(e.Comment.Text);
			outText = format.Text;
		}
		#endregion
		
		#region Code Expression Method
		/// <summary>
		/// 表达式过程-输出
		/// </summary>
		/// <param name="e">表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateExpression(CodeExpression e, out string outText)
		{
			outText = string.Empty;
			// Null expressions render as empty. This lets callers pass optional children such as
			// Left, Right or InitExpression without checking them first.
			if(e == null)
				return;
			
			// The branches are tested in order and the first matching type wins. Their order
			// therefore decides the output for a type that derives from several of these.
			if(e is CodeSnippetExpression)
			{
				GenerateSnippetExpression((e as CodeSnippetExpression), out outText);
				return;
			}
			else if(e is CodePrimitiveExpression)
			{
				GeneratePrimitiveExpression((e as CodePrimitiveExpression), out outText);
				return;
			}
			else if(e is CodeIOModeArrayInitializersExpression)
			{
				GenerateIOModeArrayInitializersExpression((e as CodeIOModeArrayInitializersExpression), out outText);
				return;
			}
			else if(e is CodeMethodInvokeExpression)
			{
				GenerateMethodInvokeExpression((e as CodeMethodInvokeExpression), out outText);
				return;
			}
			else if(e is CodeBinaryOperatorExpression)
			{
				GenerateBinaryOperatorExpression((e as CodeBinaryOperatorExpression), out outText);
				return;
			}
			else if(e is CodeVariableReferenceExpression)
			{
				GenerateVariableReferenceExpression((e as CodeVariableReferenceExpression), out outText);
				return;
			}
			else if(e is CodeIOStateCommandExpression)
			{
				GenerateIOStateCommandExpression((e as CodeIOStateCommandExpression), out outText);
				return;
			}
			else if(e is CodeFileNameExpression)
			{
				GenerateFileNameExpression((e as CodeFileNameExpression), out outText);
				return;
			}
			else if(e is CodeIOModeSubExpression)
			{
				GenerateIOModeSubExpression((e as CodeIOModeSubExpression), out outText);
				return;
			}
			else if(e is CodeIOModeArrayInitializersExpression)
			{
				GenerateIOModeArrayInitializersExpression((e as CodeIOModeArrayInitializersExpression), out outText);
				return;
			}
			else if(e is CodeIOStateSubExpression)
			{
				GenerateIOStateSubExpression((e as CodeIOStateSubExpression), out outText);
				return;
			}
			else if(e is CodeIOStateExpression)
			{
				GenerateIOStateExpression((e as CodeIOStateExpression), out outText);
				return;
			}
			else if(e is CodeArrayInitializerExpression)
			{
				// Plain array initializers use their own ToString instead of a generator method.
				outText = e.ToString();
				return;
			}
		}
		
		/// <summary>
		/// 文本表达式-输出
		/// </summary>
		/// <param name="e">文本表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateSnippetExpression(CodeSnippetExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			if(e != null)
			{
				format.PrintText(e.Value);
			}
			outText = format.Text;
		}
		
		/// <summary>
		/// 基础表达式-输出
		/// </summary>
		/// <param name="e">基础表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GeneratePrimitiveExpression(CodePrimitiveExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			// The literal text is printed as is, with no quoting or escaping added here.
			format.PrintText(e.Literal);
			outText = format.Text;
		}
		
		/// <summary>
		/// 指示项目列表表达式-输出
		/// </summary>
		/// <param name="e">指示项目列表表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateIOModeArrayInitializersExpression(CodeIOModeArrayInitializersExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			// Brackets appear only when the list is non-empty, so an empty list gives "". Items
			// are separated by one space, using the same previous-text rule as paths. For A and B,
			// the result is "[A B]".
			if(e.Initializers.Count > 0)
				format.PrintText("[");
			string text = string.Empty;
			string sub_text = string.Empty;
			foreach(CodeExpression e_sub in e.Initializers)
			{
				if(sub_text != string.Empty)
				{
					format.PrintSpace();
				}
				GenerateExpression(e_sub, out sub_text);
				if(sub_text.Length > 0)
				{
					format.PrintText(sub_text);
				}
			}
			if(e.Initializers.Count > 0)
				format.PrintText("]");
			outText = format.Text;
		}
		
		/// <summary>
		/// 方法调用表达式-输出
		/// </summary>
		/// <param name="e">方法调用表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateMethodInvokeExpression(CodeMethodInvokeExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			// The output is "Name(a, b)"; an empty parameter list gives "Name()". A ", " separator
			// goes before a parameter only when the previous one produced text.
			format.PrintText(e.MethodName);
			format.PrintText("(");
			string text = string.Empty;
			string sub_text = string.Empty;
			foreach(CodeExpression e_sub in e.Parameters)
			{
				if(sub_text != string.Empty)
				{
					format.PrintText(",");
					format.PrintSpace();
				}
				GenerateExpression(e_sub, out sub_text);
				if(sub_text.Length > 0)
				{
					format.PrintText(sub_text);
				}
			}
			format.PrintText(")");
			outText = format.Text;
		}
		
		/// <summary>
		/// 二进制操作符表达式-输出
		/// </summary>
		/// <param name="e">二进制操作符表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateBinaryOperatorExpression(CodeBinaryOperatorExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			string text = string.Empty;
			// The output is "left op right", where op is the word from
			// CodeBinaryOperatorTypeWord.Get. A null side renders empty but keeps its spaces, so a
			// null Right leaves a trailing space after the operator.
			GenerateExpression(e.Left, out text);
			format.PrintText(text);
			format.PrintSpace();
			format.PrintText(CodeBinaryOperatorTypeWord.Get(e.Operator));
			format.PrintSpace();
			GenerateExpression(e.Right, out text);
			format.PrintText(text);
			outText = format.Text;
		}
		
		/// <summary>
		/// 变量引用表达式-输出
		/// </summary>
		/// <param name="e">变量引用表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateVariableReferenceExpression(CodeVariableReferenceExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			format.PrintText(e.VariableName);
			outText = format.Text;
		}

		/// <summary>
		/// 指令端表达式-输出
		/// </summary>
		/// <param name="e">指令端表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateIOStateCommandExpression(CodeIOStateCommandExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			// Works like the IO mode list but separates items with a tab. For A and B, the result
			// is "[A<tab>B]"; no items gives "".
			if(e.Initializers.Count > 0)
				format.PrintText("[");
			string text = string.Empty;
			string sub_text = string.Empty;
			foreach(CodeExpression e_sub in e.Initializers)
			{
				if(sub_text != string.Empty)
				{
					format.PrintTab();
				}
				GenerateExpression(e_sub, out sub_text);
				if(sub_text.Length > 0)
				{
					format.PrintText(sub_text);
				}
			}
			if(e.Initializers.Count > 0)
				format.PrintText("]");
			outText = format.Text;
		}
		
		/// <summary>
		/// 文件名称表达式-输出
		/// </summary>
		/// <param name="e">文件名称表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateFileNameExpression(CodeFileNameExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			string text = string.Empty;
			string sub_text = string.Empty;
			// The file name comes first, then each argument preceded by one space, even when the
			// argument's text is empty. For f with arguments 1 and 2, the result is "f 1 2".
			GenerateExpression(e.FileName, out sub_text);
			format.PrintText(sub_text);
			foreach(CodeExpression e_sub in e.Argses)
			{
				format.PrintSpace();
				GenerateExpression(e_sub, out sub_text);
				format.PrintText(sub_text);
			}
			outText = format.Text;
		}

		/// <summary>
		/// 指示选项表达式-输出
		/// </summary>
		/// <param name="e">指示项列表表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateIOModeSubExpression(CodeIOModeSubExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			string text = string.Empty;
			for(int i=0;i<e.Initializers.Count;i++)
			{
				// Items are joined by ":" regardless of their content, so a, "" and c give "a::c".
				if(i > 0)
				{
					format.PrintText(":");
				}
				string sub_text = string.Empty;
				GenerateExpression(e.Initializers[i], out sub_text);
				format.PrintText(sub_text);
			}
			outText = format.Text;
		}

		/// <summary>
		/// 指令选项表达式-输出
		/// </summary>
		/// <param name="e">指令选表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateIOStateSubExpression(CodeIOStateSubExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			for(int i=0;i<e.Initializers.Count;i++)
			{
				string sub_text = string.Empty;
				GenerateExpression(e.Initializers[i], out sub_text);
				// A slash goes only before a non-empty item after the first. So a, "" and c give
				// "a/c", and "" and b give "/b".
				if(i > 0)
				{
					if(sub_text != string.Empty)
						format.PrintText("/");
				}
				format.PrintText(sub_text);
			}
			outText = format.Text;
		}

		/// <summary>
		/// 指令项列表表达式-输出
		/// </summary>
		/// <param name="e">指令项列表表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateIOStateExpression(CodeIOStateExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			System.Collections.Generic.List<string> text_list = new System.Collections.Generic.List<string>();
			// Items are separated by this fixed run of four spaces, skipped before empty items.
			// For X and Y, the result is "X", four spaces, "Y".
			int lengthAI = 4;

			for(int i=0;i<e.Initializers.Count;i++)
			{
				string sub_text = string.Empty;
				GenerateExpression(e.Initializers[i], out sub_text);
				if(i > 0 && sub_text != string.Empty)
				{
					format.PrintSpace(lengthAI);
				}
				format.PrintText(sub_text);
			}
			outText = format.Text;
		}
		
		/// <summary>
		/// 数组初始表达式-输出
		/// </summary>
		/// <param name="e">数组初始表达式System.CodeDom.CodeObject</param>
		/// <param name="outText">输出的代码</param>
		private void GenerateArrayInitializerExpression(CodeArrayInitializerExpression e, out string outText)
		{
			QCodeGenerateCodeFormatter format = new QCodeGenerateCodeFormatter();
			for(int i=0;i<e.Initializers.Count;i++)
			{
				string sub_text = string.Empty;
				GenerateExpression(e.Initializers[i], out sub_text);
				// A comma and a space go before each non-empty item after the first. For 1 and 2,
				// the result is "1, 2"; an empty item adds nothing.
				if(i > 0 && sub_text != string.Empty)
				{
					format.PrintText(",");
					format.PrintSpace();
				}
				format.PrintText(sub_text);
			}
			outText = format.Text;
		}
		#endregion
	}
}
