/*
 * Compiles a decrement of one operand. collectInformation asks the variable-decrease implement
 * service for commands and stores them, and validate and codegen then read them, so it must run
 * first. validate reports an expression error when none are found, and codegen frames multi-item
 * output with an "x--" comment and a begin/end group.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {
	internal class StepVarOpDec : AbstractStepVarOp {
		private IEnumerable<IOperandCommand> impls;

		public StepVarOpDec(Quaneno.Core.ITextLocation loc, NY9TOperand op)
			: base(loc) {
			Operands.Add(op);
		}

		public override void collectInformation(System.IServiceProvider provider) {
			base.collectInformation(provider);
			var finder = provider.GetService<Service.IVariableDecreaseImplementService>();
			this.impls = finder.FindImplements(provider, new DecreaseExpression {
				Op = Operands[0]
			});

			foreach (var impl in impls) {
				impl.CollectInformation(provider);
			}
		}

		public override void validate(IErrorCollect ec, System.IServiceProvider provider) {
			base.validate(ec, provider);

			if (impls.Any()) {
				foreach (var impl in impls) {
					impl.Validate(ec, provider);
				}
			} else {
				ec.Add(Location, QCodeErrorId.ERROR_05_EXPR_01);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			var nc = new NyasmCodeCollection().AddCode(impls.Select(o => {
				return o.Codegen(provider);
			}));

			// The chained insert puts the begin marker at index 1, right after the comment at
			// index 0.
			if (nc.CodeCount > 1) {
				nc.InsertCode(0, new NyasmComment(string.Format("{0}--", Operands[0])))
				.InsertCode(1, NyasmBeginGroupCode.Instance);
				nc.AddCode(NyasmEndGroupCode.Instance);
			}
			return nc;
		}
	}
}
