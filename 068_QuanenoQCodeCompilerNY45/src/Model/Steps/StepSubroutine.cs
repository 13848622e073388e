/*
 * Emits a call to a named subroutine and records, during information collection, in which contexts
 * that subroutine is called (BG1, BG2 or foreground). Loops inside the subroutine body read those
 * UsedIn flags, so this collection has to happen before they are read. Validation reports Error551
 * when no subroutine has this name. Code generation picks the call form from where the call sits:
 * inside another subroutine, or on a foreground or background path.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
	class StepSubroutine : StepSystemFunction {
		public StepSubroutine() {
			this.Type = StepType.TYPE_SUBROUTINE;
		}


		public override void collectInformation(IServiceProvider provider) {
			ISubroutineService ss = provider.GetService<ISubroutineService>();
			QCodeSubroutine qcs = ss.GetSubroutine(this.Name);
			if (this.IsBg1) {
				qcs.UsedInBg1 = true;
			} else if (this.IsBg2) {
				qcs.UsedInBg2 = true;
			} else if (this.FgPath != null) {
				qcs.UsedInFg = true;
			}
		}

		protected override IEnumerable<PathType> ForbiddenPaths {
			get {
				return new [] {
					PathType.Subroutine,
					PathType.Interrupt
				};
			}
		}

		/// <summary>
		/// Only the name is checked; the base validation is not called here.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			ISubroutineService ss = provider.GetService<ISubroutineService>();
			if (!ss.Contains(this.Name)) {
				ec.Add(this.Location, QCodeErrorId.Error551, this.Name);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			ISubroutineService ss = provider.GetService<ISubroutineService>();
			NyasmCodeCollection fragment = new NyasmCodeCollection();
			if (this.FgPath  is QCodeSubroutine) {
				QCodeSubroutine current = ss.GetSubroutine(this.FgPath.Name.ToLower());
				QCodeSubroutine called = ss.GetSubroutine(this.Name.ToLower());
				// Between subroutines: when both agree on UseLevel4 and UseLevel5, an XJMP to the
				// name plus '_SUB' is emitted; otherwise LCALL4 if the callee uses level 4, else
				// LCALL5, to the plain prefixed name.
				if (current.UseLevel4 == called.UseLevel4 && current.UseLevel5 == called.UseLevel5) {
					fragment.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, (RenderFormat.SUBROUTINE_PREFIX + this.Name + "_SUB").AsExpression()));
				}
				else {
					fragment.AddCode(new NyasmCommand(called.UseLevel4 ? "LCALL4" : "LCALL5", (RenderFormat.SUBROUTINE_PREFIX + this.Name).AsExpression()));
				}
			}
			else {
				QCodeSubroutine qs = ss.GetSubroutine(this.Name);
				// Outside subroutines the call macro and label suffix follow the context: for a
				// subroutine named beep, BG1 targets the prefixed 'beep_BG1', BG2 'beep_BG2', and
				// foreground the plain prefixed 'beep'.
				if (this.IsBg1) {
					fragment.AddCode(new NyasmCommand(CodegenCommand.Bg1CallMacroName, (RenderFormat.SUBROUTINE_PREFIX + this.Name + "_BG1").AsExpression()));
				}
				else if (this.IsBg2) {
					fragment.AddCode(new NyasmCommand(CodegenCommand.Bg2CallMacroName, (RenderFormat.SUBROUTINE_PREFIX + this.Name + "_BG2").AsExpression()));
				}
				else {
					fragment.AddCode(new NyasmCommand(CodegenCommand.FgCallMacroName, (RenderFormat.SUBROUTINE_PREFIX + this.Name).AsExpression()));
				}
			}
			return fragment;
		}
	}
}
