/*
 * Turns a reference to a named asm block into NYASM output, checking through IAsmService that the
 * name exists and counting its uses. Code generation copies the block's raw lines inline inside
 * interrupts, emits the prefixed name directly for METHOD expansion, and otherwise emits a CALL to
 * the prefixed name.
 */
using System;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.CodeGen;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	internal class StepAsm : Step
	{
		public string AsmName { get; set; }

		public StepAsm()
		{
			this.AsmName = "";
			this.Type = StepType.TYPE_ASM;
		}
		
		public override void collectInformation (IServiceProvider provider)
		{
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var service = provider.GetService<IAsmService>();
			// An unknown name is added to the error collection as ASM_IS_UNDEFINED rather than
			// thrown.
			if (!service.Contains(AsmName))
			{
				ec.Add(this.Location, QCodeErrorId.ASM_IS_UNDEFINED, AsmName);
			}
		}

		public override void calcRefCount(IServiceProvider provider)
		{
			var service = provider.GetService<IAsmService>();
			service.GetAsm(AsmName).AddRefCount();
		}
		
		public override INyasmCode codegen(IServiceProvider provider)
		{
			var service = provider.GetService<IAsmService>();
			var qcodeAsm = service.GetAsm(AsmName);
			// Inside an interrupt the block is copied inline, and each raw line is preceded by a
			// record of its source location.
			if (this.InInterrupt) {
			    var codes = new NyasmCodeCollection();
			    foreach (var l in qcodeAsm.Lines) {
			        codes.AddCode(new NyasmRecordLocation(l.Location))
			            .AddCode(new NyasmRawLine(l.OriginalText));
			    }
			    return codes;
			} else if (qcodeAsm.ExpansionType == ExpansionType.METHOD) {
			    return new NyasmCommand(RenderFormat.ASM_PREFIX + AsmName);
			} else {
			    return new NyasmCommand(AsmCommandNY45.CALL, CodegenHelper.AsExpression(RenderFormat.ASM_PREFIX + AsmName));
			}
		}
	}
}
