/*
 * Compiles a result = op1 + op2 step by wrapping the three operands in an assignment with an add
 * expression and letting the variable-add implement service pick the commands. collectInformation
 * stores those commands and must precede validate and codegen, which read them. validate reports
 * an error when none exist, and codegen concatenates their output.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {
	internal class StepVarOpAdd : AbstractStepVarOp {
		private IEnumerable<IOperandCommand> impls;

		public StepVarOpAdd(Quaneno.Core.ITextLocation loc, NY9TOperand result, NY9TOperand op1,
			NY9TOperand op2)
			: base(loc) {
			Operands.Add(result);
			Operands.Add(op1);
			Operands.Add(op2);
		}

		public override void collectInformation(System.IServiceProvider provider) {
			base.collectInformation(provider);
			var finder = provider.GetService<IVariableAddImplementService>();
			this.impls = finder.FindImplements(provider, new AssignExpression {
				Lhs = new SingleVariableExpression {
					Op = Operands[0]
				},
				Rhs = new AddExpression {
					Lhs = Operands[1],
					Rhs = Operands[2]
				}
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


			// More than one item gets a leading "r=a+b" comment and a begin/end group around the
			// commands; a single item is left ungrouped.
			if (nc.CodeCount > 1) {
				nc.InsertCode(0, new NyasmComment(string.Format("{0}={1}+{2}", Operands[0], Operands[1], Operands[2])));
				nc.InsertCode(1, NyasmBeginGroupCode.Instance);
				nc.AddCode(NyasmEndGroupCode.Instance);
			}
			return nc;
		}
	}
}
