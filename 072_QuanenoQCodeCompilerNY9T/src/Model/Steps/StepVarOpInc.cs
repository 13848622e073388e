/*
 * Compiles an increment of one operand through the variable-increase implement service, in the
 * same way as the decrement step. collectInformation stores the found commands and must run before
 * validate and codegen. validate reports an expression error when there are none. codegen joins
 * their output and frames it with an "x++" comment and a begin/end group when it has more than one
 * item.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {
	internal class StepVarOpInc : AbstractStepVarOp {
		private IEnumerable<IOperandCommand> impls;

		public StepVarOpInc(Quaneno.Core.ITextLocation loc, NY9TOperand op)
			: base(loc) {
			// Clearing first guarantees the operand ends up at index 0, the only index the other
			// methods read.
			Operands.Clear();
			Operands.Add(op);
		}

		public override void collectInformation(System.IServiceProvider provider) {
			base.collectInformation(provider);
			var finder = provider.GetService<Service.IVariableIncreaseImplementService>();
			this.impls = finder.FindImplements(provider, new IncreaseExpression {
				Op = Operands[0]
			});

			foreach (var impl in impls) {
				impl.CollectInformation(provider);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			var nc = new NyasmCodeCollection().AddCode(impls.Select(o => {
				return o.Codegen(provider);
			}));


			if (nc.CodeCount > 1) {
				nc.InsertCode(0, new NyasmComment(string.Format("{0}++", Operands[0])))
				.InsertCode(1, NyasmBeginGroupCode.Instance);

				nc.AddCode(NyasmEndGroupCode.Instance);
			}
			return nc;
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
	}
}
