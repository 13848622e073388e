/*
 * Turns each ASM block returned by AsmCodegenHelper.GetAsmsAsMacro into a Nyasm macro definition
 * exposed through Macros. Collect puts all macros into one collection and stores it even when
 * empty; collectSingle wraps a block's converted lines in a macro and a group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
	internal class AsmAsMacroCodeCollector : INyasmMacroProvider, INyasmContentProvider
	{
		public IEnumerable<INyasmCodeCollection> Macros
		{
			get { return codes; }
		}

		public void Collect(IServiceProvider provider)
		{
			var collection = new NyasmCodeCollection();
			foreach (var asm in AsmCodegenHelper.GetAsmsAsMacro(provider)) {
				collection.AddCode(collectSingle(asm, provider));
			}
			// The header block comment is inserted at the front only when at least one macro
			// exists.
			if(collection.CodeCount>0){
				collection.InsertCode(0, new NyasmCodeCollection().AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("ASM(s) as macro")).AddCode(NyasmEndBlockComment.Instance));
			}
			codes.Add(collection);
		}

		INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
		{
			var name = RenderFormat.ASM_PREFIX + asm.Name;
			
			var lines = asm.Lines;
			// A single-line block is split on '\n', and each piece is located at the original
			// start line, from column 0 to its length.
			if (lines.Count() == 1) {
				var lineSplited = asm.Lines.First().OriginalText.Split('\n');
				lines = new List<QCodeAsmLine>();
				var originalLine = asm.Lines.First().Location.StartLine;
				foreach (var line in lineSplited) {
					lines.Add(new QCodeAsmLine()
						{
							OriginalText = line,
							Location = new Quaneno.QCode.Syntax.Location(originalLine, 0, originalLine, line.Length)
						});
				}
			}
			
			
			var collection = new NyasmCodeCollection();
			collection.AddCode(new NyasmComment("ASM " + asm.Name));
			//define macro
			collection.AddCode(new NyasmBeginMacro(name, new string[] { }));
			//ASM content are single group
			collection.AddCode(NyasmBeginGroupCode.Instance);
			foreach (var line in lines)
			{
				// Records each line's source location before its converted code.
				collection.AddCode(new NyasmRecordLocation(line.Location));
				collection.AddCode(AsmCodegenHelper.ConvertLine(line.OriginalText, provider));
			}

			collection.AddCode(NyasmEndGroupCode.Instance);
			//end define
			collection.AddCode(NyasmEndMacro.Instance);

			return collection;
		}

		
		public List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();
	}
}
